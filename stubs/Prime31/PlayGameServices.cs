// Stand-in for the outside game-services plug-in (not the real thing), written from its caller
// (GooglePlayGameServiceController): a sign-in service for the one local player. Nobody is signed
// in at first; results come back at once through GPGManager's events.
using System;
using System.Collections.Generic;

namespace Prime31
{
	/// <summary>Sign-in and achievements for the local player.</summary>
	public static class PlayGameServices
	{
		/// <summary>The id the local player signs in with.</summary>
		public const string LocalPlayerId = "local-player";

		private static bool signedIn;
		private static bool signedInBefore;
		private static readonly List<string> unlockedAchievements = new List<string>();

		/// <summary>The achievement ids unlocked so far, in order.</summary>
		public static IReadOnlyList<string> UnlockedAchievements => unlockedAchievements;

		/// <summary>Accepted; this stand-in writes no log of its own.</summary>
		public static void enableDebugLog(bool shouldEnable)
		{
		}

		/// <summary>Signs in without asking, only a player who signed in before; else reports the failure.</summary>
		public static void attemptSilentAuthentication()
		{
			if (signedInBefore)
			{
				signedIn = true;
				GPGManager.RaiseAuthenticationSucceeded(LocalPlayerId);
			}
			else
			{
				GPGManager.RaiseAuthenticationFailed("no player has signed in before");
			}
		}

		/// <summary>Signs the local player in and reports its id.</summary>
		public static void authenticate()
		{
			signedIn = true;
			signedInBefore = true;
			GPGManager.RaiseAuthenticationSucceeded(LocalPlayerId);
		}

		/// <summary>Whether the local player is signed in.</summary>
		public static bool isSignedIn()
		{
			return signedIn;
		}

		/// <summary>Records the achievement as unlocked.</summary>
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			unlockedAchievements.Add(achievementId);
		}

		/// <summary>For a host or test: back to nobody ever signed in, no achievements.</summary>
		public static void Reset()
		{
			signedIn = false;
			signedInBefore = false;
			unlockedAchievements.Clear();
		}
	}

	/// <summary>The sign-in results.</summary>
	public static class GPGManager
	{
		/// <summary>Raised with the player id when a sign-in succeeds.</summary>
		public static event Action<string> authenticationSucceededEvent;

		/// <summary>Raised with the reason when a sign-in fails.</summary>
		public static event Action<string> authenticationFailedEvent;

		internal static void RaiseAuthenticationSucceeded(string playerId)
		{
			authenticationSucceededEvent?.Invoke(playerId);
		}

		internal static void RaiseAuthenticationFailed(string error)
		{
			authenticationFailedEvent?.Invoke(error);
		}
	}
}
