/*
 * Plays the attached AudioSource's own clip once, overlapping any sound already playing.
 */
using UnityEngine;

public class HotelSoundController : MonoBehaviour {
	
	public void PlaySound() 
	{
		GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
	}

}
