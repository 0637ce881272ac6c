using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;



/// <summary>
/// A singleton for controlling Dolby audio plugin
/// </summary>
public class DolbyController : MonoBehaviour 
{
    /// <summary>
    /// The number of touches required to swipe up or down for switching dolby on/off
    /// </summary>
	private const int SWITCH_NUM_FINGERS = 3;

    /// <summary>
    /// The minimum dot product for an up or down swipe to be counted
    /// </summary>
    private const float SWITCH_MIN_DOT = 0.8f;

    /// <summary>
    /// The percentage of the screen height the swipe must be for it to count
    /// </summary>
    private const float SWITCH_SCREEN_HEIGHT_PERCENTAGE = 0.25f;

    /// <summary>
    /// Time it takes for the text to fade out
    /// </summary>
    private const float SWITCH_FADE_OUT_TIME = 2f;

    /// <summary>
    /// Dolby Profiles
    /// </summary>
    public enum DolbyProfiles {
        /// <summary>
        /// The numeric values are passed to setProfile as ints, so they must not be reordered or
        /// renumbered.
        /// </summary>
        MOVIE = 0,
        MUSIC = 1,
        GAME = 2,
        VOICE = 3
    };

    /// <summary>
    /// Set by the first Awake only. Later copies destroy themselves, and OnApplicationQuit clears
    /// it.
    /// </summary>
    public static DolbyController Instance { get; private set; }

    /// <summary>
    /// Text mesh prefab to use for status on screen
    /// </summary>
    [SerializeField()]
    private Transform statusTextMeshPrefab;


    /// <summary>
    /// Keep track of state of text
    /// </summary>
    private bool isFadingText;

    /// <summary>
    /// Start time of when the fade started
    /// </summary>
    private float fadeStartTime;

    /// <summary>
    /// Current text mesh being faded out on screen
    /// </summary>
    private TextMesh statusTextMesh;


    /// <summary>
    /// Listen for the secret switch gesture
    /// </summary>
    private enum SecretSwitchStates
    {
        IDLE,
        CHECKING_SWIPE,
        DONE_SWITCHING
    };

    /// <summary>
    /// Current state of the switch
    /// </summary>
    SecretSwitchStates switchState;


    /// <summary>
    /// Native entry points in the DSPlugin library. Every call below goes straight to it, so these
    /// can only be called where that library is present.
    /// </summary>
    [DllImport("DSPlugin")]
    public extern static bool isAvailable();

    [DllImport("DSPlugin")]
    public extern static int initialize();

    [DllImport("DSPlugin")]
    public extern static int setProfile(int profileid);

    [DllImport("DSPlugin")]
    public extern static int suspendSession();

    [DllImport("DSPlugin")]
    public extern static int restartSession();

    [DllImport("DSPlugin")]
    public extern static void release();


    public bool IsTurnedOn { get; private set; }

    public bool IsInitialized { get; private set; }



    // BEGIN PUBLIC FUNCTIONS


    /// <summary>
    /// Turns the dolby device on
    /// </summary>
    public void TurnOn()
    {
        // Does nothing until InitDolby has succeeded. IsTurnedOn is set before restartSession, and
        // its int result is ignored, so the flag changes whatever the plugin returns.
        if (!IsInitialized)
            return;

        if (isAvailable())
        {
            if (Game.DEBUG_BUILD)
                Debug.Log( "(" + GetType() + ") - Dolby turned on!" );

            IsTurnedOn = true;

            restartSession();
        }
    }

    /// <summary>
    /// Turns the dolby device off
    /// </summary>
    public void TurnOff()
    {
        // Mirrors TurnOn. The flag is cleared even if suspendSession reports a failure.
        if (!IsInitialized)
            return;

        if (isAvailable())
        {
            if (Game.DEBUG_BUILD)
                Debug.Log( "(" + GetType() + ") - Dolby turned off!" );

            IsTurnedOn = false;

            suspendSession();
        }
    }

    /// <summary>
    /// Switches dolby on and off
    /// </summary>
    public void ToggleOnOff()
    {
        if (!IsInitialized)
            return;

        if (isAvailable())
        {
            // Picks the direction from the cached flag, not from a query to the plugin.
            if (IsTurnedOn)
                TurnOff();
            else
                TurnOn();         
        }
    }



    // BEGIN PRIVATE FUNCTIONS



    /// <summary>
    /// Awake function of singleton class
    /// </summary>
    void Awake()
    {
        // instance already exists -> destroy and delete singleton pattern
        if (Instance != null)
        {
            // A second copy destroys its whole GameObject, not just this component, so nothing
            // else should live on that object. The return keeps Instance on the first copy.
            Destroy(gameObject);        
            return;
        }
        
        // create instance of singleton
        DontDestroyOnLoad(gameObject);
        Instance = this;

        IsInitialized = false;
        IsTurnedOn = false;

        HelperFuncs.Assert(this, statusTextMeshPrefab != null, "statusTextMeshPrefab is null!");
        HelperFuncs.Assert(this, statusTextMeshPrefab.GetComponent<Renderer>().material != null, "material on statusTextMeshPrefab is null!");
    }       


    void Start()
    {
        if (isAvailable()) 
        {   
            if (Game.DEBUG_BUILD)
                Debug.Log( "(" + GetType() + ") - Dolby audio processing is integrated to this device.");
            
            // 10 retries 0.1 s apart gives at most 11 initialize calls over about one second.
            InitDolby( 10 );
        }
        else if (Game.DEBUG_BUILD)
        {
            Debug.Log( "(" + GetType() + ") - Dolby audio processing is not integrated to this device." );
        }
    }
    	
    /// <summary>
    /// Initializes dolby, with a limited number of retries in case the init swallows an exception
    /// and fails on the first pass
    /// </summary>
    void InitDolby( int retries )
    {
            // Only a result of -1 or lower counts as failure. Success also turns Dolby on and
            // selects the GAME profile.
            if (initialize() > -1)
            {
                IsInitialized = true;
                IsTurnedOn = true;

                setProfile( (int)DolbyProfiles.GAME );

                if (Game.DEBUG_BUILD)
                    Debug.Log( "(" + GetType() + ") - Dolby initialized." );
            } else {
                // When retries reach 0 it gives up quietly. IsInitialized stays false, so TurnOn,
                // TurnOff and Update do nothing for the rest of the run.
                if( retries > 0 )
                {
                    retries -= 1;
                    
                    float retryTime = 0.1f;
                    // The coroutine runs on this component, so the retries stop if its GameObject
                    // is disabled or destroyed.
                    StartCoroutine( DelayWithInt( retryTime, retries, InitDolby ) );
                }
            }

    }

    // Delays a function call with an int parameter for delay seconds
    private IEnumerator DelayWithInt( float delay, int param, System.Action<int> callback ) 
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the retry back.
        yield return new WaitForSeconds( delay );
        callback( param );
    }
    	
	/// <summary>
	/// Update of MonoBehaviour
	/// </summary>
	void Update() 
    {
		// Both the fade and the swipe gesture are dead until initialization succeeds.
		if (!IsInitialized)
			return;
		
		if (isFadingText)
		{
		    // The text object may have been destroyed elsewhere. In that case the fade stops
		    // instead of touching a destroyed object.
		    if (statusTextMesh == null || statusTextMesh.GetComponent<Renderer>() == null || statusTextMesh.GetComponent<Renderer>().material == null)
		    {
		        isFadingText = false;
		        return;
		    }
		    
            // Alpha falls linearly from 1 to 0 over SWITCH_FADE_OUT_TIME. For example, 0.5 s in
            // gives 1 - 0.5/2 = 0.75. On the last frame it can dip slightly below 0.
            float a = 1 - ( Time.time - fadeStartTime ) / SWITCH_FADE_OUT_TIME;
            // Renderer.material returns this instance's own material, so the prefab's material is
            // not changed.
            SetMaterialAlpha( statusTextMesh.GetComponent<Renderer>().material, a );

            isFadingText = Time.time - fadeStartTime < SWITCH_FADE_OUT_TIME;

            if (!isFadingText && statusTextMesh != null && statusTextMesh.gameObject != null)
                Destroy(statusTextMesh.gameObject);
        }


        CheckSecretSwitch();
    }
    
    /// <summary>
    /// Sets an alpha on a material
    /// </summary>
    void SetMaterialAlpha(Material m, float a)
    {
        // Unity's bool test is false both for null and for destroyed objects.
        if( !m )
        {
            Debug.LogError( "(" + GetType() + ") - Error : Material sent to SetMaterialAlpha() is null!" );
            return;
        }

        Color col = m.color;
        col.a = a;
        m.color = col;
    }






    
    // ---------------
    // CHECK SECRET SWITCH FUNCTIONS
    // ---------------



    /// <summary>
    /// Checks if the secret swipe of dolby was done
    /// </summary>
    private void CheckSecretSwitch()
    {
        // if the number of touches isn't the switch, ignore
        if (Input.touchCount != SWITCH_NUM_FINGERS)
        {
            // Any other touch count, including lifting one finger, resets the gesture. This means
            // one three-finger touch can switch at most once.
            switchState = SecretSwitchStates.IDLE;
            return;
        }
        
        // ignore the rest of the switch if we're done switching
        if (switchState == SecretSwitchStates.DONE_SWITCHING)
            return;
        
        // start switch gesture
        if (switchState == SecretSwitchStates.IDLE)
        {
            // Start points are keyed by fingerId. Entries from earlier gestures are overwritten,
            // never removed.
            foreach (Touch t in Input.touches)
                switchStartPos[t.fingerId] = t.position;
                
            switchState = SecretSwitchStates.CHECKING_SWIPE;
        }
        
        else if (switchState == SecretSwitchStates.CHECKING_SWIPE)
        {
            bool shouldSwitch = true;
            
            foreach (Touch t in Input.touches)
            {
                Vector2 currentPos = t.position;
                
                // Dot with up of the normalized move is 1 straight up, -1 straight down and 0
                // sideways. A zero move normalizes to zero, which gives a dot of 0.
                float dot = Vector2.Dot( Vector2.up, (currentPos-switchStartPos.GetValueOrDefault(t.fingerId)).normalized );
                float distSwiped = Mathf.Abs( currentPos.y - switchStartPos.GetValueOrDefault(t.fingerId).y );
                
                // Mathf.Sign returns 1 for 0, so a dot of 0 counts as up. A finger that has not
                // moved returns early and keeps CHECKING_SWIPE, so the check repeats next frame.
                bool isSwipingUp = Mathf.Sign( dot ) == 1f;
				
				// Ignore strange swipe detection...
				if (dot == 0f && distSwiped == 0f)
					return;
                               
                // if the finger didn't move up or down
                if (isSwipingUp == IsTurnedOn || Mathf.Abs( dot ) < SWITCH_MIN_DOT)
                {
                    // Only the direction that changes state is accepted: up while off, down while
                    // on. A wrong direction or an off-axis move ends the gesture with no switch.
                    switchState = SecretSwitchStates.DONE_SWITCHING;
                    return;
                }
                
                // All three fingers must pass. Each must travel more than a quarter of the screen
                // height vertically, e.g. over 480 px on a 1920 px screen. Until they do, the
                // state stays CHECKING_SWIPE.
                shouldSwitch = shouldSwitch && (Mathf.Abs( dot ) > SWITCH_MIN_DOT && distSwiped > SWITCH_SCREEN_HEIGHT_PERCENTAGE*Screen.height);
            }
            
            if (shouldSwitch)
            {
                // The toggle runs before DisplayTextMesh so that the text shows the new state.
                ToggleOnOff();
                DisplayTextMesh();
                switchState = SecretSwitchStates.DONE_SWITCHING;
            }
        }        
    }

    /// <summary>
    /// Displays a text mesh for current switch state
    /// </summary>
    private void DisplayTextMesh()
    {
        if( !statusTextMeshPrefab )
            return;

        // remove any text mesh previously on screen
        if (statusTextMesh != null && statusTextMesh.gameObject != null)
            Destroy(statusTextMesh.gameObject);
        
        // instantiate text mesh for current state
        Transform statusTextTransform;
        // A new instance is made on each switch. Any previous one was destroyed just above, so
        // only one is ever on screen.
        statusTextTransform = Instantiate(statusTextMeshPrefab);
		
        HelperFuncs.Assert(this, statusTextTransform != null, "statusTextTransform is null!");
		
		// now, make the statusTextMesh one we just created
		statusTextMesh = statusTextTransform.GetComponent<TextMesh>();
        HelperFuncs.Assert(this, statusTextMesh != null, "statusTextMesh is null!");

        // parent to the camera
        Camera cam = FindObjectOfType<Camera>();
        if (cam != null)
        {
            // The text is parented to the first camera found and placed 5 units ahead at centre x,
            // keeping the prefab's y. With no camera it stays where the prefab puts it.
            statusTextMesh.transform.parent = cam.transform;
            
            Vector3 localPos = statusTextMesh.transform.localPosition;
            localPos.x = 0f; 
            localPos.z = 5f;
            
            statusTextMesh.transform.localPosition = localPos;
        }

        statusTextMesh.text = "Dolby " + (IsTurnedOn ? "On" : "Off");
        
        SetMaterialAlpha( statusTextMesh.GetComponent<Renderer>().material, 1f ); 

        // Each switch restarts the fade from full alpha.
        fadeStartTime = Time.time;
        isFadingText = true; 
    }
    private Dictionary<int, Vector2> switchStartPos = new Dictionary<int, Vector2>();






    // ---------------
    // CALLBACKS
    // ---------------



    /// <summary>
    /// Called when the application is paused
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        // Reacts only to pausing. Resuming is handled by focus gain, which restarts the session
        // only if Dolby was on.
        if (!pauseStatus)
            return;
        
        if (IsTurnedOn)
            suspendSession();
    }
    
    /// <summary>
    /// Called when the application focus changes
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        // Restarts on every focus gain while on, including gains with no pause before them.
        if (!focusStatus)
            return;
        
        if (IsTurnedOn)
            restartSession();
    }
    
    /// <summary>
    /// Called when application closes
    /// </summary>
    void OnApplicationQuit()
    {
        // Instance is cleared before the plugin is released.
        Instance = null;
        release();
    }

}
