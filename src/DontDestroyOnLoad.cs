using UnityEngine;



/// <summary>
/// Keep an in-scene object in the next scenes, so as to replace it with the new one
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
	/// <summary>
	/// When we awake
	/// </summary>
	protected void Awake()
	{
		// prevent us from being destroyed on next scene
		DontDestroyOnLoad( gameObject );
	}
}
