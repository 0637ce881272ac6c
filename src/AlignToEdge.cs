/*
 * Keeps the object a set horizontal distance inside one edge of the main orthographic camera's
 * view, recomputing its x every frame. AnimateDistance either sets that distance at once or starts
 * a constant-speed glide that Update advances.
 */
using UnityEngine;

public class AlignToEdge : MonoBehaviour {
	public enum Edge {
		Left  =  1,
		Right = -1
	}
	public Edge edge = Edge.Left;

	public float distFromEdge;
	private bool isAnimating;
	private float speed = 8f;
	private float animationVal, targetDistFromEdge;

	public void Update() {

		if(Camera.main == null) return;

		if(isAnimating) {
			// The step is capped at speed per second; at 60 fps that is about 0.13 units per
			// frame.
			animationVal += Mathf.Clamp(targetDistFromEdge - animationVal, -speed * Time.deltaTime, speed * Time.deltaTime);
			distFromEdge = animationVal;
			if(Mathf.Abs(targetDistFromEdge - distFromEdge) < .1f) {
				isAnimating = false;
				distFromEdge = targetDistFromEdge;
			}
		}

		// With edge 1, x is camera x plus half the view width minus distFromEdge; with -1, it is
		// camera x minus half the width plus distFromEdge.
		transform.position = new Vector3((Camera.main.orthographicSize * Camera.main.aspect * (int)edge) - (distFromEdge * (int)edge) + Camera.main.transform.position.x, transform.position.y, transform.position.z);
	}

	public void AnimateDistance(float newDist, bool moveImmediately) {
		if(distFromEdge != newDist) {
			if(moveImmediately) {
				distFromEdge = newDist;
			} else {
				animationVal = distFromEdge;
				targetDistFromEdge = newDist;
				isAnimating = true;
			}
		}
	}
}
