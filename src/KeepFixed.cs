using UnityEngine;

public class KeepFixed : MonoBehaviour
{
	private float offset;
	// Use this for initialization
	public void Start () 
	{
		offset = transform.position.x;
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
