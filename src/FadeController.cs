using UnityEngine;



/// <summary>
/// Alpha 1 means fully covered. It starts covered and fades out in Start, and each Fade() runs one
/// full in-then-out cycle.
/// </summary>
public class FadeController : MonoBehaviour
{
    /// <summary>
    /// State of the fading controller - are things fading in, fading away, or doing nothing?
    /// </summary>
    public enum State
    {
        FADING_IN,
        FADING_AWAY,
        IDLE,
    }

    /// <summary>
    /// Delegate for fade done events.
    /// </summary>
    public delegate void FadeDone();

    /// <summary>
    /// The delegate container for when things are done fading.
    /// </summary>
    private FadeDone fadeDoneCallbacks;



    /// <summary>
    /// Delegate for fade change events.
    /// </summary>
    /// <param name='percent'>
    /// The percentage of this fade. 1.0f = at the upper end of the fade (black), 0.0f = at the lower end of the fade (not visible). 
    /// </param>
    public delegate void FadeChange( float percent );

    /// <summary>
    /// The delegate container for when the fade percentage changes.
    /// </summary>
    private FadeChange fadeChangeCallbacks;

	
	/// <summary>
	/// Variable to hold the current fade percentage. 
	/// </summary>
	private float fadePercentage;
    
    /// <summary>
    /// The current state being handled by the fade controller. 
    /// </summary>
    public State state = State.IDLE;

    /// <summary>
    /// When are the objects colliders disabled?
    /// </summary>
    public float colliderDisablePercentage = 0.5f;

    /// <summary>
    /// Are the colliders to the object disabled? (Kinda HACK because this is called every frame)
    /// </summary>
    private bool colliderDisabled = true;

	/// <summary>
	/// Variable to hold the current fade color. 
	/// </summary>
	private Color curColor = Color.black;

    /// <summary>
    /// Add a listener to fade done events.
    /// </summary>
    public void AddFadeDoneListener( FadeDone callback )
    {
        fadeDoneCallbacks += callback;
    }

    /// <summary>
    /// Remove a listener to fade done events.
    /// </summary>
    public void RemoveFadeDoneListener( FadeDone callback )
    {
        fadeDoneCallbacks -= callback;
    }
    
    /// <summary>
    /// Add a listener to fade change events.
    /// </summary>
    public void AddFadeChangeListener( FadeChange callback )
    {
        fadeChangeCallbacks += callback;
    }

    /// <summary>
    /// Remove a listener to fade change events.
    /// </summary>
    public void RemoveFadeChangeListener( FadeChange callback )
    {
        fadeChangeCallbacks -= callback;
    }


	/// <summary>
	/// Function called when the fader is loaded
	/// </summary>
	private void Awake()
	{
	}

    public void OnDestroy()
    {
        // Dropping the delegates releases their references to listener objects.
        fadeDoneCallbacks = null;
        fadeChangeCallbacks = null;
    }
	
	/// <summary>
	/// Called before the first update. 
	/// </summary>
    private void Start()
    {
        FadeAway();
    }
	

	/// <summary>
	/// Called once per frame by Unity. 
	/// </summary>
	private void Update()
	{
        if (state == State.IDLE)
            return;

        // fade in
        if (state == State.FADING_IN)
        {
			// Alpha is the clamped smoothstep of fadePercentage, which rises by 1 per second.
			fadePercentage += 1.0f * Time.deltaTime;
            curColor.a = Mathf.Clamp( HelperFuncs.smoothstep( 0.01f, 1.0f, fadePercentage ), 0.0f, 1.0f );
            
            if (fadeChangeCallbacks != null)
                fadeChangeCallbacks(curColor.a);
            
            // The fade-in ends only when the clamped alpha is exactly 1.0.
            if( curColor.a == 1.0f )
    		{
                // At full cover it switches straight to fading away. Done listeners fire at that
                // covered peak, before anything shows through.
                state = State.FADING_AWAY;
                
                // fire the delegate when this fade has completed
                if (fadeDoneCallbacks != null)
                    fadeDoneCallbacks();
			}
        }
        else if (state == State.FADING_AWAY)
        {
            // Fades out at 0.4 per second, so from 1.0 this takes about 2.5 s, 2.5 times slower
            // than fading in.
            fadePercentage -= 0.4f * Time.deltaTime;
            curColor.a = Mathf.Clamp( HelperFuncs.smoothstep( 0.01f, 1.0f, fadePercentage ), 0.0f, 1.0f );
            
            // Below 0.001 the alpha snaps to 0 and the renderer hides. The colour is still written
            // below this frame.
            if( curColor.a < 0.001f )
    		{
  				curColor.a = 0.0f;
                state = State.IDLE;
                GetComponent<Renderer>().enabled = false;
            }
            
            if (fadeChangeCallbacks != null)
                fadeChangeCallbacks(curColor.a);
            
            // disable HUD collider after transition
            if (colliderDisabled == false && curColor.a < colliderDisablePercentage)
            {
                transform.GetChild(0).localScale = Vector3.zero;
                colliderDisabled = true;
            }
        }

		GetComponent<Renderer>().material.color = curColor;

    }

	/// <summary>
	/// Fade the image. 
	/// </summary>
	public void Fade()
	{
        // Calls while fading in are ignored. A call during fade-away reverses from the current
        // fadePercentage, so it reaches full cover sooner.
        if (state == State.IDLE || state == State.FADING_AWAY)
        {
            transform.GetChild(0).localScale = Vector3.one;
           	colliderDisabled = false;
            state = State.FADING_IN;
            GetComponent<Renderer>().material.color = curColor;
            GetComponent<Renderer>().enabled = true;
        }
	}

	/// <summary>
	/// Fade the image away. 
	/// </summary>
    public void FadeAway()
    {
        // Called first only to enable the renderer and child 0. Its FADING_IN state is overwritten
        // at once, so this starts fully covered.
        Fade();
        fadePercentage = 1.0f;
        curColor.a = 1.0f;
        state = State.FADING_AWAY;
    }
}
