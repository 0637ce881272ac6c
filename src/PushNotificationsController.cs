/*
 * Connects the game to OneSignal push notifications: a persistent component initializes the SDK on
 * Android, and static helpers register the device, set or delete user tags and schedule a
 * notification to the current user. Every helper except PostNotification catches SDK exceptions
 * and only logs them in debug builds. When a notification is handled while episode two is still
 * locked, the game is sent toward the episode two montage, either directly from a menu or by
 * saving gameplay state and going through game_start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PushNotificationsController : MonoBehaviour {

	#region Vars
	protected const float CHECK_PURCHASE_STATUS_WAIT_TIME = 20f;						// Time in seconds to wait before checking for the purchase status
	#endregion // Vars

	#region Consts
	protected const string APP_ID = "YOUR_ONESIGNAL_APP_ID";							// TSA
	protected const string GOOGLE_PROJECT_NUMBER = "YOUR_GOOGLE_PROJECT_NUMBER";		// Used for the GCM

	protected const string PURCHASED_EP2 = "purchased:ep2";								// Used for the TAGS
	protected const string TRUE_STRING = "true";										// Used for the TAGS
	protected const string FALSE_STRING = "false";										// Used for the TAGS
	#endregion // Consts

	#region Unity Callbacks
	protected void Awake () {
				
		// Kept alive across scene loads, as HandleNotification, registered below, is a method of
		// this component.
		DontDestroyOnLoad(gameObject);

		if (Game.VERSION == VersionType.ANDROID) {
			
			// Initialize with the app ID and google project
			try {
				
				OneSignal.Init(APP_ID, GOOGLE_PROJECT_NUMBER, HandleNotification, false);

			}
			
			catch {

				if (Game.DEBUG_BUILD) {
		
					Debug.Log("(PushNotificationsController) - Init() failed!");
			
				}

			}

		}

	}
	#endregion // Unity Callbacks

	#region Public Methods
	public static void CheckLevelForRegistering(string levelName) {
	
		// Regisers for push notifications
		if (levelName == "031_police_station_backyard" || levelName == "061_riverbed") {
		
			if (Game.DEBUG_BUILD) {
				
				Debug.Log("(PushNotificationsController) - Asking the user to allow us to send him Push Notification");
			
			}

			RegisterForPushNotifications();

		}

	}

	public static void SendTag(string key, string value) {
		
		if (Game.DEBUG_BUILD) {
			
			Debug.Log("SendTag(" + key + ", " + value + ")");

		}

		try {
			
			OneSignal.SendTag(key, value);

		}
		
		catch {

			if (Game.DEBUG_BUILD) {
			
				Debug.Log("(PushNotificationsController) - SendTag(" + key + ", " + value + ") failed!");

			}

		}

	}

	public static void SendTag(string key) {
		
		if (Game.DEBUG_BUILD) {
			
			Debug.Log("(PushNotificationsController) - SendTag(" + key + ")");

		}

		try {

			OneSignal.SendTag(key, TRUE_STRING);

		}
		
		catch {

			if (Game.DEBUG_BUILD) {
				
				Debug.Log("(PushNotificationsController) - SendTag(" + key + ") failed!");

			}

		}

	}

	public static void SendPurchaseStatus(bool hasPurchased) {

		if (Game.DEBUG_BUILD) {

			Debug.Log("SendPurchaseStatus => " + hasPurchased);

		}

		// Purchase state travels as the purchased:ep2 tag with the string true or false.
		SendTag(PURCHASED_EP2, hasPurchased ? TRUE_STRING : FALSE_STRING);

	}

	public static void DeleteTag(string key) {
		
		if (Game.DEBUG_BUILD) {
			
			Debug.Log("DeleteTag(" + key + ")");

		}

		try {
			
			OneSignal.DeleteTag(key);

		}
		
		catch {

			if (Game.DEBUG_BUILD) {
				
				Debug.Log("(PushNotificationsController) - DeleteTag(" + key + ") failed!");

			}

		}

	}

	public static void RegisterForPushNotifications() {
		
		try {
			
			OneSignal.RegisterForPushNotifications();

		}
		
		catch {

			if (Game.DEBUG_BUILD) {
				
				Debug.Log("(PushNotificationsController) - RegisterForPushNotifications() failed!");

			}

		}

	}

	public static void PostNotification(string message, double sendAfterSeconds) {
						
		// The notification is built only inside the callback that receives the user ID, so it
		// targets this device's own player.
		OneSignal.GetIdsAvailable(
			(userID, pushToken) => {
											
				Dictionary<string, object> notification = new Dictionary<string, object>();
				
				notification["contents"] = new Dictionary<string, string>() { { "en", message } };
				
				notification["include_player_ids"] = new List<string>() { userID };
				
				// The scheduled time is now plus sendAfterSeconds in UTC, formatted with the U
				// pattern, e.g. 3600 sends it an hour later; the message always goes under the en
				// key.
				notification["send_after"] = DateTime.Now.ToUniversalTime().AddSeconds(sendAfterSeconds).ToString("U");

				OneSignal.PostNotification(notification);

			}
			
		);

	}
	#endregion // Public Methods

	#region Private Methods
	protected void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		
		if (Game.DEBUG_BUILD) {

			Debug.Log("HandleNotification => Message: " + message + " isActive: " + isActive);

		}
		
		// Notifications only redirect while episode two is locked; once it is unlocked they do
		// nothing beyond logging.
		if (Game.IsEpisodeUnlocked(Episode.EPISODE_TWO) == false) {
			
			string scene = "ep2_montage";
			
			MenuLevelManager menuLevelManager = GameObject.FindObjectOfType<MenuLevelManager>();
			
			if (menuLevelManager) {

				menuLevelManager.LoadNewLevel(scene, true);
				
			}
			
			else {
				
				// Outside a menu the scene must contain objects named hero and level and a main
				// camera carrying CameraController, MusicController and LevelManager, or these
				// lookups throw.
				HeroController hero = GameObject.Find("hero").GetComponent<HeroController>();
				hero.Quit();
				hero.Save();
				
				Camera.main.GetComponent<CameraController>().SaveHero();
				Camera.main.GetComponent<MusicController>().StopMusic(string.Empty);
				
				TriggerTimer[] triggerTimers = GameObject.Find("level").GetComponentsInChildren<TriggerTimer>();
				
				foreach (TriggerTimer triggerTimer in triggerTimers) {
					
					triggerTimer.SaveAndStop();
				
				}
				
				//Separating scene loading into "game_start" will give other things to be loaded and initialized 
				PersistentData.SetString("MenuScene", scene);
				
				// Loads game_start instead of the montage; the montage name waits under the
				// MenuScene key written just above.
				Camera.main.GetComponent<LevelManager>().LoadNewLevel("game_start", false);
				
			}
			
		}

	}
	#endregion // Private Methods

}
