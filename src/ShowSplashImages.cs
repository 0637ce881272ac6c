using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows each splash material for its duration, fades between them, and loads nextScene after the
/// last one.
/// </summary>
public class ShowSplashImages : MonoBehaviour {

	[Serializable]
	private class SplashImages {

		public Material image = null;
		public float displayDuration = 3.0f;
		public Vector2 transformSize = Vector2.one;
		/// <summary>
		/// The default is Vector2.one converted to (1,1,0), so z is not adjusted unless it is set.
		/// </summary>
		public Vector3 transformPosAdjust = Vector2.one;

	};

	#region Vars
	[SerializeField] private SplashImages[] imagesToShow = null;
	[SerializeField] private string nextScene = "game_start";
	
	private int imageIndex = 0;
	private float passedTime = 0.0f;
	private bool shouldCalculateTime = true;
	private FadeController fadeController = null;
	private FadeController.State lastState = FadeController.State.IDLE;

	private Vector3 startPos = Vector3.zero;
	#endregion // Vars

	#region Unity Callbacks
	/// <summary>
	/// The start position is cached so each image's offset is applied from the same base, not added
	/// on top of the last one.
	/// </summary>
	private void Awake() {

		// Store the starting position.
		startPos = transform.position;

	}

	private void Start() {
		
		HelperFuncs.Assert(this, GetComponent<Renderer>() != null, "Missing a renderer!");
		HelperFuncs.Assert(this, imagesToShow.Length > 0, "Needs one or more textures to show!");
		
		// Find fadeController.
		fadeController = GameObject.FindObjectOfType<FadeController>();
		HelperFuncs.Assert(this, fadeController != null, "Unable to find a FadeController!");
		
		// Requires a FadeController in the scene; the Assert above is relied on before this
		// dereference.
		fadeController.AddFadeChangeListener(FadeChange);
		
		AssignNewImage();

	}

	private void Update() {
		
		if (shouldCalculateTime == true) {
			
			passedTime += Time.deltaTime;

			// If passed time is greater than the duration to show the image,
			// prepare to show the next.
			if (passedTime > imagesToShow[imageIndex].displayDuration) {
				
				// The index is advanced before the fade, so it equals Length after the last image;
				// FadeChange checks for that before any array access.
				++imageIndex;
				passedTime = 0;
				shouldCalculateTime = false;
				
				fadeController.Fade();

			}

		}

	}
	#endregion // Unity Callbacks

	#region Private Methods
	private void FadeChange(float fadePercent) {
		
		// Acts only on the first report of a full fade after the controller was idle, so the next
		// image or scene load runs once per fade. lastState keeps the state the fade started from:
		// it is not taken while the controller fades in.
		if (lastState == FadeController.State.IDLE) {
			
			// Load new levels.
			if (fadePercent == 1.0f) {

				if (imageIndex == imagesToShow.Length) {
					
					SceneManager.LoadScene(nextScene, LoadSceneMode.Single);

				}

				else {
					
					shouldCalculateTime = true;
					AssignNewImage();

				}

			}
			
		}

		if (fadeController.state != FadeController.State.FADING_IN) {
			lastState = fadeController.state;
		}

	}
	
	private void AssignNewImage() {
		
		GetComponent<Renderer>().material = imagesToShow[imageIndex].image;
		// Size y goes to local z, which suggests the quad lies flat in x/z; y scale stays at 1.
		transform.localScale = new Vector3(imagesToShow[imageIndex].transformSize.x, 1.0f, imagesToShow[imageIndex].transformSize.y);
		transform.position = startPos + imagesToShow[imageIndex].transformPosAdjust;

	}
	#endregion // Private Methods

}
