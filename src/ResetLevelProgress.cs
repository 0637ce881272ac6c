/*
 * On Start, wipes saved progress via PersistentData.ResetGame, keeping its preserved settings.
 */
using UnityEngine;

public class ResetLevelProgress : MonoBehaviour {
	
	#region Unity Callbacks
	private void Start() {

		// Reset the game.
		PersistentData.ResetGame();

	}
	#endregion // Unity Callbacks

}
