// Stand-in for the outside push-notification plug-in (not the real thing), written from its
// caller (PushNotificationsController): the push service for this one device. Nothing works
// before Init; a notification posted to this device reaches the Init handler at once.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Push notifications and tags for this device.</summary>
public static class OneSignal
{
	private static readonly string playerId = Guid.NewGuid().ToString();
	private static readonly string pushToken = Guid.NewGuid().ToString("N");
	private static Action<string, Dictionary<string, object>, bool> handler;
	private static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

	/// <summary>The device's tags (for a test to read).</summary>
	public static IReadOnlyDictionary<string, string> Tags => tags;

	/// <summary>Whether the device registered for push notifications (for a test to read).</summary>
	public static bool IsRegistered { get; private set; }

	/// <summary>Starts the service; <paramref name="notificationHandler"/> gets this device's notifications.</summary>
	public static void Init(string appId, string googleProjectNumber, Action<string, Dictionary<string, object>, bool> notificationHandler, bool autoRegister)
	{
		handler = notificationHandler;
		if (autoRegister)
		{
			IsRegistered = true;
		}
	}

	/// <summary>Sets the device's tag.</summary>
	public static void SendTag(string key, string value)
	{
		CheckInitialised();
		tags[key] = value;
	}

	/// <summary>Removes the device's tag.</summary>
	public static void DeleteTag(string key)
	{
		CheckInitialised();
		tags.Remove(key);
	}

	/// <summary>Registers the device for push notifications.</summary>
	public static void RegisterForPushNotifications()
	{
		CheckInitialised();
		IsRegistered = true;
	}

	/// <summary>Answers with the device's player id and push token.</summary>
	public static void GetIdsAvailable(Action<string, string> idsAvailable)
	{
		CheckInitialised();
		idsAvailable(playerId, pushToken);
	}

	/// <summary>
	/// Delivers the notification ("contents" "en" as the message) to the Init handler when its
	/// "include_player_ids" names this device; "send_after" is not waited for.
	/// </summary>
	public static void PostNotification(Dictionary<string, object> notification)
	{
		CheckInitialised();
		if (((IEnumerable<string>)notification["include_player_ids"]).Contains(playerId))
		{
			string message = ((IDictionary<string, string>)notification["contents"])["en"];
			handler(message, new Dictionary<string, object>(), true);
		}
	}

	/// <summary>For a host or test: back to not initialised, no tags, not registered.</summary>
	public static void Reset()
	{
		handler = null;
		tags.Clear();
		IsRegistered = false;
	}

	private static void CheckInitialised()
	{
		if (handler == null)
		{
			throw new InvalidOperationException("OneSignal.Init has not been called.");
		}
	}
}
