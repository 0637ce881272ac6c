using UnityEngine;

/// <summary>
/// Plays the level's music through the AudioSource on its object.
/// </summary>
public class MusicController : MonoBehaviour {

	#region Public Methods
	/// <summary>
	/// Stops the music; an empty name stops any clip, else only the clip of that name.
	/// </summary>
	public void StopMusic(string clipName) {

		AudioSource music = GetComponent<AudioSource>();

		if (clipName == string.Empty || (music.clip != null && music.clip.name == clipName)) {

			music.Stop();

		}

	}
	#endregion // Public Methods

}
