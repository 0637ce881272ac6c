/*
 * Checks the wrappers around the store, Play Games achievements, OneSignal push notifications and
 * the Dolby plugin, using the platform flag to pick the Android or the PC path. Helpers reset each
 * service's static state and then add its controller to a new object, since these statics outlive
 * a test. Store, push and achievement tests drive the service fakes directly and check what
 * reached them, while the Dolby tests feed simulated touches frame by frame and read the native
 * plugin's state through its exported functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The outside services: store, achievements, push notifications, Dolby.</summary>
public class ServicesTests : Scene
{
	/// <summary>
	/// Reads the plugin's profile and session state directly, so the tests check what the
	/// controller did to the plugin and not only its own flags.
	/// </summary>
	[DllImport("DSPlugin")] private static extern int getProfile();
	[DllImport("DSPlugin")] private static extern int isSessionActive();
	[DllImport("DSPlugin")] private static extern void release();

	/// <summary>
	/// Indexed by the theory data: entries 0 to 2 count as a successful purchase and 3 and 4 as
	/// failures.
	/// </summary>
	private static readonly Action<string>[] storeEvents =
	{
		s => SmartIAPAgent.RaisePurchaseCompleted(new SmartIAPReceipt { sku = s }),
		SmartIAPAgent.RaiseOwnedItemReported,
		SmartIAPAgent.RaiseItemAlreadyOwned,
		s => SmartIAPAgent.RaisePurchaseFailed(s, "declined"),
		SmartIAPAgent.RaisePurchaseCancelled,
	};

	/// <summary>A store in a fresh run: its statics, which nothing resets, go back to the start.</summary>
	private static StoreController Store(bool android)
	{
		const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		// Clears the single-instance flag and the sku dictionaries so the new controller doesn't
		// destroy itself or see a previous test's prices.
		typeof(StoreController).GetField("_instanceFound", all).SetValue(null, false);
		foreach (string d in new[] { "skuToPrices", "skuToIsPurchased", "skuToPricesDouble" })
			((IDictionary)typeof(StoreController).GetField(d, all).GetValue(null)).Clear();
		SmartIAP.Reset();
		Ixty.Reset();
		// The platform is set before the controller is added, so the component starts on the
		// chosen platform's path.
		Game.VERSION = android ? VersionType.ANDROID : VersionType.PC;
		return new GameObject("store").AddComponent<StoreController>();
	}

	[Fact]
	public void TheStoreFillsItsSkusAndPricesAndASecondOneGoes()
	{
		int ready = 0;
		Action count = () => ready++;
		StoreController.onStoreReady += count;
		Store(false);
		SmartIAP.AddItem("tsa_e2_usd3", 2.5f, "usd");
		Frames(1);
		// The handler is removed before the second store is added, so the count of 1 comes from
		// the first store alone.
		StoreController.onStoreReady -= count;
		StoreController second = new GameObject("store2").AddComponent<StoreController>();
		Frames(1);
		Assert.Equal(new[] { Game.PREORDER_SKU, "tsa_e2", "tsa_e2_usd3", "tsa_e2_usd6", "tsa_e2_usd12", "tsa_e2_usd24" }, StoreController.skuToPrices.Keys);
		// A price is shown as its amount with two decimals and its upper-cased currency; skus
		// without a store item get an empty string.
		Assert.Equal("2.50 USD", StoreController.skuToPrices["tsa_e2_usd3"]);
		Assert.Equal("", StoreController.skuToPrices["tsa_e2_usd6"]);
		Assert.Equal(1, ready);
		// The second controller destroys itself, which Unity's null check reports as false.
		Assert.False(second);
		Assert.DoesNotContain(true, StoreController.skuToIsPurchased.Values);
		Assert.False(Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
	}

	[Fact]
	public void OnAndroidTheSuggestedSkusTakeThePlaceOfTheDefaultsAndPurchasesAreLogged()
	{
		// The episode data is shared static state, so its sku is restored in finally even if an
		// assertion fails.
		Game.EpisodeData two = Game.episodes[Episode.EPISODE_TWO];
		try
		{
			Store(true);
			Ixty.SetSuggestion("tsa_e2", "tsa_e2_x");
			SmartIAP.AddItem("tsa_e2_x", 4.99f, "eur");
			SmartIAP.AddItem("tsa_e2", 1, "eur");
			Frames(1);
			// On Android the suggested sku replaces the default one; the default then has no price
			// of its own.
			Assert.Equal("tsa_e2_x", two.sku);
			Assert.Equal("4.99 EUR", StoreController.skuToPrices["tsa_e2_x"]);
			Assert.Equal("", StoreController.skuToPrices["tsa_e2"]);
			storeEvents[0]("tsa_e2_x");
			Assert.True(StoreController.skuToIsPurchased["tsa_e2_x"]);
			Assert.Equal("tsa_e2_x", Ixty.Purchases.Single().sku);
		}
		finally { two.sku = two.originalSku; }
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, true)]
	[InlineData(2, true)]
	[InlineData(3, false)]
	[InlineData(4, false)]
	public void StoreEventsReachThePurchaseScreen(int storeEvent, bool success)
	{
		MainCamera().gameObject.AddComponent<MenuLevelManager>();
		new GameObject("purchase").AddComponent<PurchaseController>();
		Store(false);
		Frames(1);
		storeEvents[storeEvent]("tsa_e2_usd3");
		Frames(1);
		// A success leads to the episode-two title scene and unlocks the episode, while a failure
		// or cancel leaves the episodes scene; purchases are only logged on Android.
		Assert.Equal(success ? "ep2_title" : "episodes", SceneManager.GetActiveScene().name);
		Assert.Equal(success, Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
		Assert.Equal(success, StoreController.skuToIsPurchased["tsa_e2_usd3"]);
		Assert.Empty(Ixty.Purchases);
	}

	private static GooglePlayGameServiceController Achievements(bool android)
	{
		Game.VERSION = android ? VersionType.ANDROID : VersionType.PC;
		PlayGameServices.Reset();
		new GameObject("services").AddComponent<GooglePlayGameServiceController>();
		return GooglePlayGameServiceController.Instance;
	}

	[Fact]
	public void OnAndroidASignedOutReportAsksSignInAndUnlocksOnceSignedIn()
	{
		GooglePlayGameServiceController s = Achievements(true);
		// The fake signs in at once when asked, so "a" is unlocked and nothing is left waiting.
		s.ReportAchievement("a");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Empty(Get<List<string>>(s, "achievementsWaitingToBeUnlocked"));
		s.ReportAchievement("b");
		Assert.Equal(new[] { "a", "b" }, PlayGameServices.UnlockedAchievements);
	}

	[Fact]
	public void OnAndroidReportsAfterSignInWasAskedWaitForTheNextSignIn()
	{
		GooglePlayGameServiceController s = Achievements(true);
		s.ReportAchievement("a");
		// Signs out again; later reports are queued in order and are sent at the next sign-in,
		// after which the queue is empty.
		PlayGameServices.Reset();
		s.ReportAchievement("b");
		s.ReportAchievement("c");
		Assert.False(PlayGameServices.isSignedIn());
		Assert.Empty(PlayGameServices.UnlockedAchievements);
		PlayGameServices.authenticate();
		Assert.Equal(new[] { "b", "c" }, PlayGameServices.UnlockedAchievements);
		Assert.Empty(Get<List<string>>(s, "achievementsWaitingToBeUnlocked"));
	}

	[Fact]
	public void OffAndroidNoAchievementUnlocks()
	{
		GooglePlayGameServiceController s = Achievements(false);
		s.ReportAchievement("a");
		s.ReportAchievement("b");
		Assert.Empty(PlayGameServices.UnlockedAchievements);
	}

	private static void Push(bool android)
	{
		Game.VERSION = android ? VersionType.ANDROID : VersionType.PC;
		OneSignal.Reset();
		new GameObject("push").AddComponent<PushNotificationsController>();
	}

	[Fact]
	public void OnAndroidTheTagsReachTheDevice()
	{
		Push(true);
		PushNotificationsController.SendTag("a", "1");
		PushNotificationsController.SendTag("b");
		PushNotificationsController.SendPurchaseStatus(false);
		PushNotificationsController.DeleteTag("a");
		// "a" was deleted, a tag without a value is stored as "true", and the purchase status goes
		// under "purchased:ep2".
		Assert.Equal("b=true purchased:ep2=false", string.Join(" ", OneSignal.Tags.OrderBy(t => t.Key).Select(t => t.Key + "=" + t.Value)));
	}

	[Fact]
	public void OffAndroidNothingStartsAndTheWrappersSwallowTheErrors()
	{
		// Off Android the calls must neither throw nor reach the push service, and registration
		// never happens.
		Push(false);
		PushNotificationsController.SendTag("a", "1");
		PushNotificationsController.SendTag("b");
		PushNotificationsController.DeleteTag("a");
		PushNotificationsController.CheckLevelForRegistering("061_riverbed");
		Assert.Empty(OneSignal.Tags);
		Assert.False(OneSignal.IsRegistered);
	}

	[Theory]
	[InlineData("031_police_station_backyard", true)]
	[InlineData("061_riverbed", true)]
	[InlineData("episodes", false)]
	public void OnlyTwoLevelsRegisterForPushNotifications(string level, bool registers)
	{
		Push(true);
		MainCamera().gameObject.AddComponent<LevelManager>().LoadNewLevel(level, false);
		Assert.Equal(registers, OneSignal.IsRegistered);
	}

	[Theory]
	[InlineData(false, "ep2_montage")]
	[InlineData(true, "")]
	public void ANotificationInTheMenusOpensTheMontageWhileEpisodeTwoIsLocked(bool unlocked, string scene)
	{
		if (unlocked) Game.UnlockEpisode(Episode.EPISODE_TWO);
		MainCamera().gameObject.AddComponent<MenuLevelManager>();
		Push(true);
		// While episode two is locked, a notification in the menus opens the montage; once it is
		// unlocked, no scene is loaded and the name stays empty.
		PushNotificationsController.PostNotification("episode two", 0);
		Frames(1);
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ANotificationInGameplaySavesTheLevelAndGoesThroughGameStart()
	{
		HeroController hero = new GameObject("hero").AddComponent<HeroController>();
		hero.transform.position = new Vector3(4, 0, 0);
		GameObject cam = MainCamera().gameObject;
		AudioSource music = cam.AddComponent<AudioSource>();
		music.Play();
		cam.AddComponent<CameraController>();
		cam.AddComponent<MusicController>();
		cam.AddComponent<LevelManager>();
		TriggerTimer timer = new GameObject("timer").AddComponent<TriggerTimer>();
		timer.transform.parent = new GameObject("level").transform;
		Push(true);
		Frames(1);
		// In gameplay the hero is disabled, and its facing, its x position, the timer's value
		// (kept under its object name) and the montage as the next menu scene are saved, with the
		// music stopped; one frame later game_start loads.
		PushNotificationsController.PostNotification("episode two", 0);
		Assert.False(hero.enabled);
		Assert.Equal(PersistentData.State.ENABLED, PersistentData.GetState(PersistentData.PLAYER_IS_FACING_RIGHT));
		Assert.Equal(4f, PersistentData.GetFloat(PersistentData.PLAYER_POS));
		Assert.False(music.isPlaying);
		Assert.Equal(4.9f, PersistentData.GetFloat("timer"), 3);
		Assert.False(timer.enabled);
		Assert.Equal("ep2_montage", PersistentData.GetString("MenuScene"));
		Frames(1);
		Assert.Equal("game_start", SceneManager.GetActiveScene().name);
	}

	private static DolbyController Dolby()
	{
		// Releases the native plugin first so its state doesn't carry over from another test.
		release();
		MainCamera();
		GameObject prefab = new GameObject("status");
		prefab.AddComponent<TextMesh>();
		prefab.AddComponent<Renderer>();
		// Created inactive so the prefab field is set before the component wakes.
		DolbyController d = Inactive<DolbyController>("dolby");
		Set(d, "statusTextMeshPrefab", prefab.transform);
		d.gameObject.SetActive(true);
		Frames(1);
		return d;
	}

	/// <summary>Three fingers down, with ids from firstFinger, moved by fractions of the screen height, then lifted.</summary>
	private static void Swipe(float dx, float dy, int firstFinger = 0)
	{
		for (int step = 0; step < 2; step++)
		{
			// Each step places three fingers 100 pixels apart; step 1 moves them by dx and dy
			// times the screen height, so dy = −0.3 moves them down by 0.3 of the height.
			Input.touches = Enumerable.Range(firstFinger, 3).Select(i => new Touch { fingerId = i, position = new Vector2(300 + 100 * i + step * dx * Screen.height, 400 + step * dy * Screen.height) }).ToArray();
			Frames(1);
		}
		Input.touches = new Touch[0];
		Frames(1);
	}

	private static TextMesh Note() { return Camera.main.transform.GetChild(0).GetComponent<TextMesh>(); }

	[Fact]
	public void ASwipeDownTurnsDolbyOffAndUpOnWithAFadingNote()
	{
		DolbyController d = Dolby();
		Assert.True(d.IsTurnedOn);
		// Right after start-up the plugin reports profile 2, the controller is on and the session
		// is active.
		Assert.Equal(2, getProfile());
		Swipe(0, -0.3f);
		Assert.Equal((false, 0), (d.IsTurnedOn, isSessionActive()));
		TextMesh note = Note();
		Assert.Equal("Dolby Off", note.text);
		// After one frame the note has begun to fade; after 20 more frames of 0.1 s it is
		// destroyed.
		Assert.Equal(0.95f, note.GetComponent<Renderer>().material.color.a, 3);
		Frames(20);
		Assert.False(note);
		// Fingers 1 to 3, as after a fourth finger touched and lifted.
		Swipe(0, 0.3f, 1);
		Assert.Equal((true, 1), (d.IsTurnedOn, isSessionActive()));
		Assert.Equal("Dolby On", Note().text);
	}

	[Theory]
	[InlineData(0, 0.3f)]
	[InlineData(0.3f, -0.3f)]
	[InlineData(0, -0.2f)]
	public void OtherSwipesLeaveDolbyAlone(float dx, float dy)
	{
		DolbyController d = Dolby();
		Swipe(dx, dy);
		Assert.Equal((true, 1), (d.IsTurnedOn, isSessionActive()));
		Assert.Equal(0, Camera.main.transform.childCount);
	}

	[Fact]
	public void PauseSuspendsAndFocusRestartsOnlyWhileOn()
	{
		DolbyController d = Dolby();
		// Pausing ends the session and focus starts it again, but only while the controller is on;
		// the toggle and TurnOn/TurnOff also drive the session.
		d.gameObject.SendMessage("OnApplicationPause", true);
		Assert.Equal(0, isSessionActive());
		d.gameObject.SendMessage("OnApplicationFocus", true);
		Assert.Equal(1, isSessionActive());
		d.ToggleOnOff();
		d.gameObject.SendMessage("OnApplicationFocus", true);
		Assert.Equal((false, 0), (d.IsTurnedOn, isSessionActive()));
		d.ToggleOnOff();
		Assert.Equal((true, 1), (d.IsTurnedOn, isSessionActive()));
		d.TurnOff();
		Assert.Equal(0, isSessionActive());
		d.TurnOn();
		Assert.Equal(1, isSessionActive());
	}

	[Fact]
	public void ASecondDolbyControllerGoesAndQuittingReleasesThePlugin()
	{
		DolbyController d = Dolby();
		DolbyController second = new GameObject("second").AddComponent<DolbyController>();
		Frames(1);
		Assert.False(second);
		Assert.Same(d, DolbyController.Instance);
		// Quitting clears the instance and releases the plugin, which then reports profile −1 and
		// no session.
		Application.Quit();
		Assert.Null(DolbyController.Instance);
		Assert.Equal((-1, 0), (getProfile(), isSessionActive()));
	}
}
