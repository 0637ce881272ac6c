/*
 * Rotates the object in discrete jumps of 360/steps degrees, one per secondsPerStep, about y and
 * then tilted 90° about x. With the defaults that is 45° every 0.05 seconds.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {
	[SerializeField]
	private int steps = 8;
	private float stepsInDegrees;
	[SerializeField]
	private float secondsPerStep = .05f;
	private float passedTime;

	public void Update() {
		stepsInDegrees = 360f / steps;
		// frame rate independent rotation, see http://docs.unity3d.com/ScriptReference/Time-deltaTime.html
		passedTime += Time.deltaTime;
		var step = (int)(passedTime / secondsPerStep);
		transform.rotation = Quaternion.AngleAxis(90, Vector3.right) * Quaternion.AngleAxis(step * stepsInDegrees, Vector3.up);
	}
}
