using UnityEngine;

public class KeepFixed : MonoBehaviour
{
	private float offset;
	// Use this for initialization
	public void Start () 
	{
		// The horizontal offset from the camera is captured once. Without a main camera it becomes
		// the absolute x.
		offset = transform.position.x - (Camera.main != null ? Camera.main.transform.position.x : 0f);
	}
	
	// This handles objects that are parented to a moving object stationary
	public void Update() 
	{
		if(Camera.main != null) {
			float cameraX = Camera.main.transform.position.x;
			transform.position = new Vector3(cameraX + offset, transform.position.y, transform.position.z);
		}
	}
}
