using UnityEngine;

/// <summary>
/// Plays the AudioSource on its object.
/// </summary>
public class AudioController : MonoBehaviour {

	#region Public Methods
	public void Play(bool loop) {

		AudioSource source = GetComponent<AudioSource>();
		source.loop = loop;
		source.Play();

	}
	#endregion // Public Methods

}
