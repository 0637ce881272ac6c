/*
 * Each frame, copies the x position of the object named "hero" onto this object, keeping its own y
 * and z.
 */
using UnityEngine;

public class FollowHero : MonoBehaviour {
	GameObject hero = null;

	void Start () {
		hero = GameObject.Find("hero");
	}
	
	void Update () {
		// Searches again every frame until found, so a hero created after Start is still picked
		// up.
		if (hero == null) {
			hero = GameObject.Find("hero");
		}
		else { 
			
			transform.position = new Vector3(hero.transform.position.x, 
			                                 transform.position.y, 
			                                 transform.position.z);
		}
	}
}
