/*
 * Alternates between a spinning phase and a paused phase. The spinning phase shows the original
 * texture with the Animation playing. The paused phase shows the tape texture, stops the animation
 * and sets a random 0 to 90° x tilt. Each phase lasts spinTime or pauseTime.
 */
using UnityEngine;

public class TapeWheels : MonoBehaviour 
{
	public Texture tape;
	public float spinTime;
	public float pauseTime;

	protected float timePassed;
	protected float timeToCheck;
	protected Texture originalTexture;

	protected bool isSpinning;

	// Use this for initialization
	void Start ()
	{
		timePassed = 0.0f;
		isSpinning = true;
		timeToCheck = spinTime;
		originalTexture = GetComponent<Renderer>().material.mainTexture;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (timePassed > timeToCheck)
		{
			if (isSpinning)
			{
				GetComponent<Renderer>().material.mainTexture = tape;
				GetComponent<Animation>().Stop();
				timeToCheck = pauseTime;
				transform.eulerAngles = new Vector3(UnityEngine.Random.Range(0.0f, 90.0f), 90.0f, 90.0f);
			}
			else
			{
				GetComponent<Renderer>().material.mainTexture = originalTexture;
				GetComponent<Animation>().Play();
				timeToCheck = spinTime;
			}

			timePassed = 0.0f;
			isSpinning = !isSpinning;
		}

		// Time is added after the check, so a phase switches on the first frame after its time
		// exceeds the limit.
		timePassed += Time.deltaTime;
	}
}
