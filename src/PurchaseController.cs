using UnityEngine;

/// <summary>
/// The purchase screen of episode two: it leaves for the title of episode two on success and goes
/// back to the episodes on failure, through the main camera's MenuLevelManager.
/// </summary>
public class PurchaseController : MonoBehaviour {

	#region Public Methods
	/// <summary>
	/// The purchase screen in the scene, or null when none is open.
	/// </summary>
	public static PurchaseController Instance() {

		return FindObjectOfType<PurchaseController>();

	}

	public void OnPurchaseSuccess() {

		LoadLevel(Game.episodes[Episode.EPISODE_TWO].titleScene);

	}

	public void OnPurchaseFailed() {

		LoadLevel("episodes");

	}

	public void OnPurchaseCancelled() {

		LoadLevel("episodes");

	}
	#endregion // Public Methods

	#region Private Methods
	private void LoadLevel(string scene) {

		Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(scene, true);

	}
	#endregion // Private Methods

}
