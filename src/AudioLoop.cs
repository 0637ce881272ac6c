using UnityEngine;

/// <summary>
/// A looping sound on its object's AudioSource.
/// </summary>
public class AudioLoop : MonoBehaviour {

	#region Public Methods
	/// <summary>
	/// Starts the loop; a loop already playing goes on without restarting.
	/// </summary>
	public void Play() {

		AudioSource source = GetComponent<AudioSource>();
		source.loop = true;

		if (source.isPlaying == false) {

			source.Play();

		}

	}

	public void Stop() {

		GetComponent<AudioSource>().Stop();

	}
	#endregion // Public Methods

}
