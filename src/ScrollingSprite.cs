using UnityEngine;

public class ScrollingSprite : MonoBehaviour
{
	//the scrolling speed
	public float scrollingSpeed = 5;
	//if the backdround is moving from left to right, the scrollingSpeed will be 
	//smaller than 0 and jumpDistance will be positive
	//if the backdround is moving from right to left, the scrollingSpeed will be 
	//bigger than 0 and jumpDistance will be negative
	//the how many pices of backbround that is used to make up the scrolling backdround
	public int numTilesToJump = 4;
	private float offset;

	void Start () {
		// With 4 tiles the wrap distance is 4 * 51.1 = 204.4 units.
		offset = numTilesToJump * 51.1f;
	}
	
	// Update is called once per frame
	private void Update () {			

		transform.Translate (Vector3.right * scrollingSpeed * Time.deltaTime);
		if (scrollingSpeed > 0) {
			// Wraps only once the sprite is wholly beyond the half screen width, which is measured
			// from world x 0, not from the camera.
			if (transform.position.x - (GetComponent<Renderer>().bounds.extents.x) > Camera.main.orthographicSize * Camera.main.aspect) {
				transform.Translate (Vector3.right * -offset);
			}
		} else {
			if (transform.position.x + (GetComponent<Renderer>().bounds.extents.x) < -(Camera.main.orthographicSize * Camera.main.aspect)) {
				transform.Translate (Vector3.right * offset);
			}
		}
	}
}
