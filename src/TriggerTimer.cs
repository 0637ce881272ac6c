using UnityEngine;

/// <summary>
/// Counts delay seconds down, then runs its commands once and disables itself.
/// </summary>
public class TriggerTimer : MonoBehaviour {

	#region Vars
	public float delay = 5f;
	public string commands = "none";

	private float timeLeft;
	#endregion // Vars

	#region Unity Callbacks
	private void Awake() {

		timeLeft = delay;

	}

	private void Update() {

		timeLeft -= Time.deltaTime;

		if (timeLeft <= 0) {

			if (Game.DEBUG_BUILD) {

				Debug.Log(GetType() + " - \"" + name + "\" runs: " + commands);

			}

			// Disabled first, so the commands run once even if they disable or destroy this.
			enabled = false;
			ClickableObject.ExecuteCommands(commands);

		}

	}
	#endregion // Unity Callbacks

	#region Public Methods
	/// <summary>
	/// Saves the time left under the object's name and stops counting.
	/// </summary>
	public void SaveAndStop() {

		PersistentData.SetFloat(name, timeLeft);
		enabled = false;

	}
	#endregion // Public Methods

}
