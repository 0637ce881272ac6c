/*
 * Waits delay seconds after Start, then plays the AudioController on the same object once and
 * disables itself, which stops further Updates.
 */
using UnityEngine;

public class PlayDelayedAudio : MonoBehaviour {

	private const float GAUGE_WIDTH = 10.0f;
	private const float GAUGE_HEIGHT = 2.0f;
	
	private const float SAVE_BUFFER = 1.0f;


	public float delay = 5f;
	public AudioClip clip;
	public float volume = 1f;
	public float repeatDelay;
	float timeLeft;

	protected void Start () {
		
		timeLeft = delay;

	}

	protected void Update () {

		timeLeft -= Time.deltaTime;
		
		if (timeLeft <= 0) {
			
			GetComponent<AudioController>().Play(false);
			enabled = false;

		}
		
	}

	private void OnDrawGizmos() {


		Gizmos.color = new Color(1, 1, 1, 0.2f);
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(
			GAUGE_WIDTH, GAUGE_HEIGHT, 0));
		
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		// Editor gauge: a green bar over a faint backdrop whose width shrinks with timeLeft /
		// delay, e.g. 2.5 of 5 seconds left draws it 5 units wide.
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.1f), new Vector3(
			(timeLeft / delay) * GAUGE_WIDTH, GAUGE_HEIGHT, 0));

	}

}
