using UnityEngine;



/// <summary>
/// Handles the flash controller, which cause effects like getting hit.
/// </summary>
public class FlashController : MonoBehaviour
{
    /// <summary>
    /// Values for the state of flash.
    /// </summary>
    private enum FlashState
    {
        idle,
        flashing,
    }
    
    private FlashState flashState;
	
	/// <summary>
	/// Variable to hold the current fade color. 
	/// </summary>
	private Color curColor = new Color( 1.0f, 1.0f, 1.0f, 0.0f );

    /// <summary>
    /// Function called when the fader is loaded
    /// </summary>
    private void Start()
    {
        flashState = FlashState.idle;
		GetComponent<Renderer>().enabled = false;
    }
    
    
	/// <summary>
	/// Called once per physics step by Unity. 
	/// </summary>
    private void FixedUpdate()
    {
        // fade away
		if( flashState == FlashState.flashing )
		{
		    // Decay is per physics step, not per second. At 0.95 per step, alpha falls below 0.001
		    // after about 135 steps, around 2.7 s with a 0.02 s fixed step.
		    curColor.a *= 0.95f;
		    GetComponent<Renderer>().material.color = curColor;
            
			if( curColor.a <= 0.001 )
			{
                flashState = FlashState.idle;
				GetComponent<Renderer>().enabled = false;
			}

        }
    }

	/// <summary>
	/// Flash the image. 
	/// </summary>
	private void Flash()
	{
		flashState = FlashState.flashing;
        // Color.white has alpha 1, so each flash restarts at full strength and replays the sound.
        curColor = Color.white;
        GetComponent<AudioSource>().Play();
		GetComponent<Renderer>().enabled = true;
	}
}
