using UnityEngine;
using System.Collections.Generic;
using Prime31;

/** Documentation
 * https://github.com/prime31/PlayGameServices
 * https://github.com/prime31/PlayGameServices/blob/master/Assets/PlayGameServices/Scripts/PlayGameServices.cs
 * https://github.com/prime31/PlayGameServices/blob/master/Scripts/PlayGameServices.cs
*/

public class GooglePlayGameServiceController: MonoBehaviour
{
    //Variables
    //*********************************************************************************
    
	// This will store if the script has asked player to login or not.
	// We don't want to keep asking player to login whenever a achievement is unlocked.
	protected bool hasAskedUserToLogin;
	
	// Save our achievements as list and unlock all of them whenever user successfully login.
	// This way, we won't forget to unlock any achievement if user refused to login the first time while unlocking it.
	protected List<string> achievementsWaitingToBeUnlocked = new List<string>();

    // A static reference variable to this script to make it singleton.
    protected static GooglePlayGameServiceController instance;

    //*********************************************************************************

    public static GooglePlayGameServiceController Instance
    {
		get
        {
			if (instance == null)
			{
				// Only the first search result is cached; if none exists in the scene this returns
				// null and the lookup repeats on every access.
				instance = (GooglePlayGameServiceController)FindObjectOfType(typeof(GooglePlayGameServiceController));
			}
			
			return instance;
		}
	}

    //*********************************************************************************
    // CLASS METHODS
    //*********************************************************************************

    protected void Awake()
    {
        // The object survives scene loads so the queued achievements and the asked-once flag
        // persist across levels.
        DontDestroyOnLoad(gameObject);

        if (Game.DEBUG_BUILD)
        {
            PlayGameServices.enableDebugLog (true);
        }

        if (Game.VERSION == VersionType.ANDROID)
        {
            // Only the Android build signs in at startup; other builds rely on the prompt in
            // ReportAchievement.
            PlayGameServices.attemptSilentAuthentication();
        }
    }

    protected void OnEnable()
    {
        if (Game.VERSION == VersionType.ANDROID)
        {
            // Handlers are added here and removed in OnDisable so a disabled or destroyed
            // controller receives no callbacks.
            GPGManager.authenticationSucceededEvent += OnAuthenticationSucceded;
		    GPGManager.authenticationFailedEvent += OnAuthenticationFailed;
        }
	}

	protected void OnDisable()
    {
        if (Game.VERSION == VersionType.ANDROID)
        {
            GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceded;
		    GPGManager.authenticationFailedEvent -= OnAuthenticationFailed;
        }
	}

    public void ReportAchievement(string achievementID)
    {
        if (Game.DEBUG_BUILD)
        {
            Debug.Log ("1. ReportAchievement(" + achievementID + ")");
        }

		// Sign-in is checked before the platform, so off Android a signed-out player still sets
		// the flag and queues.
		if (PlayGameServices.isSignedIn())
        {
            Debug.Log ("2. ReportAchievement(" + achievementID + ")");

            if (Game.VERSION == VersionType.ANDROID)
            {
                Debug.Log ("3. ReportAchievement(" + achievementID + ")");
                PlayGameServices.unlockAchievement (achievementID, true);
            }
		}
        else
        {
            // Every achievement reported while signed out is queued; only the first one prompts.
            achievementsWaitingToBeUnlocked.Add(achievementID);
            if (!hasAskedUserToLogin)
            {
                Debug.Log ("4. ReportAchievement(" + achievementID + ")");
                // Set before authenticate so a second report arriving before the sign-in result
                // cannot prompt again.
                hasAskedUserToLogin = true;
                PlayGameServices.authenticate();
                return;
            }
		}
	}

	protected void OnAuthenticationSucceded(string userID)
    {
        if (Game.DEBUG_BUILD)
        {
            Debug.Log("1. OnAuthenticationSucceded(" + userID + ")");
        }

        if (Game.VERSION == VersionType.ANDROID)
        {
            Debug.Log ("2. OnAuthenticationSucceded(" + userID + ")");

            // Unlock thoes achievements we missed unlocking because user didn't login.
            if (achievementsWaitingToBeUnlocked.Count > 0)
            {
                // Each ReportAchievement call here runs while signed in, so it unlocks directly
                // and never appends to this list during the loop.
                for (int i = 0; i < achievementsWaitingToBeUnlocked.Count; i++)
                {
                    ReportAchievement(achievementsWaitingToBeUnlocked[i]);
                }

                // Clearing after the loop keeps each pending achievement from being unlocked again
                // on a later authentication success.
                achievementsWaitingToBeUnlocked.Clear();
                Debug.Log ("3. OnAuthenticationSucceded(" + userID + ")");
            }
        }
	}

    protected void OnAuthenticationFailed(string userID) 
    {
        if (Game.DEBUG_BUILD)
        {
            Debug.Log("1. OnAuthenticationFailed(" + userID + ")");
        }
	}
}
