using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads levels, fading to black first when asked to and a FadeController is in the scene.
/// </summary>
public class LevelManager : MonoBehaviour {

	#region Vars
	private FadeController fadeController = null;
	private string levelToLoad = string.Empty;
	#endregion // Vars

	#region Public Methods
	public void LoadNewLevel(string name, bool fade) {

		if (Game.DEBUG_BUILD) {

			Debug.Log(GetType() + " - LoadNewLevel(" + name + ", " + fade + ")");

		}

		PushNotificationsController.CheckLevelForRegistering(name);

		fadeController = fade ? FindObjectOfType<FadeController>() : null;

		if (fadeController != null) {

			levelToLoad = name;
			// Removed first so a second call during the fade does not load twice.
			fadeController.RemoveFadeDoneListener(FadeDone);
			fadeController.AddFadeDoneListener(FadeDone);
			StartCoroutine(FadeNextFrame());

		}

		else {

			SceneManager.LoadScene(name, LoadSceneMode.Single);

		}

	}
	#endregion // Public Methods

	#region Private Methods
	/// <summary>
	/// Fades a frame later, so a fader woken at the same load has run its Start (FadeAway) first.
	/// </summary>
	private IEnumerator FadeNextFrame() {

		yield return null;
		fadeController.Fade();

	}

	private void FadeDone() {

		fadeController.RemoveFadeDoneListener(FadeDone);
		SceneManager.LoadScene(levelToLoad, LoadSceneMode.Single);

	}
	#endregion // Private Methods

}
