/*
 * Component whose Start only tests whether the game layout is portrait.
 */
using UnityEngine;

public class PhoneScale : MonoBehaviour {

	#region Vars
	private const float scale = .75f;
	#endregion // Vars

	#region Unity Callbacks
	public void Start() {

		if (Game.LAYOUT == ScreenLayout.PORTRAIT) {

		}

	}
	#endregion // Unity Callbacks

}
