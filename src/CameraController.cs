using UnityEngine;

/// <summary>
/// The main camera's controller; here only the saving of the hero's place.
/// </summary>
public class CameraController : MonoBehaviour {

	#region Public Methods
	/// <summary>
	/// Saves the x of the "hero" object under PLAYER_POS (its height has a key of its own).
	/// </summary>
	public void SaveHero() {

		GameObject hero = GameObject.Find("hero");

		PersistentData.SetFloat(PersistentData.PLAYER_POS, hero.transform.position.x);

	}
	#endregion // Public Methods

}
