/*
 * Runs the scene-flow scripts through Engine frames and reads back fader state, splash images and
 * the loaded scene name. Loaded stays empty until some script calls LoadScene, so an empty name
 * means no load has happened yet. Private fields and nested types (splash images, checker options
 * and actions) are reached by reflection. Fader, Logo and Checker build the shared setups, and
 * Until steps frames while waiting on a condition. The ParameterChecker cases first reset Game's
 * enum settings so that each case starts from known values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Fades, splash, beta expiry, level loading and the ParameterChecker.</summary>
public class FlowTests : Scene
{
	private static string Loaded { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>
	/// Gives the fader a renderer and a child named fader_collider. The child's x scale, 1 or 0,
	/// shows whether the fader's collider is on.
	/// </summary>
	private static FadeController Fader()
	{
		GameObject go = new GameObject("fader");
		go.AddComponent<Renderer>();
		new GameObject("fader_collider").transform.parent = go.transform;
		return go.AddComponent<FadeController>();
	}

	/// <summary>Frames until done (100 at most): how many ran.</summary>
	private static int Until(Func<bool> done)
	{
		// The condition is checked before each frame, so 0 means it already held. The cap of 100
		// stops a wait that never ends.
		int n = 0;
		while (!done() && n < 100) { Frames(1); n++; }
		return n;
	}

	/// <summary>A fader and a logo with two splash images.</summary>
	private static GameObject Logo()
	{
		Fader();
		GameObject logo = new GameObject("logo");
		// Kept inactive while the array of the private SplashImages type is built. Its constructor
		// is reached with Activator's nonPublic flag.
		logo.SetActive(false);
		logo.transform.position = new Vector3(10, 0, 0);
		logo.AddComponent<Renderer>();
		ShowSplashImages s = logo.AddComponent<ShowSplashImages>();
		Type t = typeof(ShowSplashImages).GetNestedType("SplashImages", BindingFlags.NonPublic);
		Array images = Array.CreateInstance(t, 2);
		for (int i = 0; i < 2; i++)
		{
			object image = Activator.CreateInstance(t, true);
			t.GetField("image").SetValue(image, new Material { name = "splash" + i });
			t.GetField("transformSize").SetValue(image, new Vector2(i + 2, 3));
			t.GetField("transformPosAdjust").SetValue(image, new Vector3(0, i, 1));
			images.SetValue(image, i);
		}
		Set(s, "imagesToShow", images);
		Set(s, "nextScene", "title");
		logo.SetActive(true);
		return logo;
	}

	private static void Shown(GameObject logo, int i)
	{
		Assert.Equal("splash" + i, logo.GetComponent<Renderer>().material.name);
		// transformSize (x, y) becomes the scale (x, 1, y), and transformPosAdjust is added to the
		// start at (10, 0, 0). Image 1 gives scale (3, 1, 3) and position (10, 1, 1).
		Assert.Equal(new Vector3(i + 2, 1, 3), logo.transform.localScale);
		Assert.Equal(new Vector3(10, i, 1), logo.transform.position);
	}

	private static ParameterChecker Checker(string option, string action)
	{
		ParameterChecker pc = Inactive<ParameterChecker>("checked");
		pc.gameObject.AddComponent<Renderer>();
		// Values of the private nested enums are parsed from their names.
		Set(pc, "parameterToCheck", Enum.Parse(typeof(ParameterChecker).GetNestedType("ParameterOption", BindingFlags.NonPublic), option));
		Set(pc, "actionToTake", Enum.Parse(typeof(ParameterChecker).GetNestedType("ActionOptions", BindingFlags.NonPublic), action));
		return pc;
	}

	[Fact]
	public void FaderFadesAwayAtStartThenToBlackAndAway()
	{
		FadeController f = Fader();
		Renderer r = f.GetComponent<Renderer>();
		Transform child = f.transform.GetChild(0);
		List<float> seen = new List<float>();
		int done = 0;
		f.AddFadeChangeListener(seen.Add);
		f.AddFadeDoneListener(() => done++);
		// On each frame of a fade away, the collider child must be off (0) once the last reported
		// percentage is below colliderDisablePercentage, and on (1) otherwise. The do-while always
		// runs at least one frame, and the fade must end at 0 with the renderer off.
		Action away = () =>
		{
			int n = 0;
			do
			{
				Frames(1);
				Assert.Equal(seen.Last() < f.colliderDisablePercentage ? 0f : 1f, child.localScale.x);
			}
			while (f.state == FadeController.State.FADING_AWAY && ++n < 100);
			Assert.Equal(0f, seen.Last());
			Assert.False(r.enabled);
		};
		// This first call covers the fade away that the fader starts on its own.
		away();
		seen.Clear();
		// Fade turns the renderer and collider on at once. Fading in then reports one rising
		// percentage per frame, up to 1, and calls the done listener once. The second fade away
		// adds no further done call.
		f.Fade();
		Assert.Equal(1f, child.localScale.x);
		Assert.True(r.enabled);
		int frames = Until(() => f.state != FadeController.State.FADING_IN);
		Assert.Equal(frames, seen.Count);
		Assert.Equal(seen.OrderBy(p => p), seen);
		Assert.Equal(1f, seen.Last());
		Assert.Equal(1, done);
		away();
		Assert.Equal(1, done);
	}

	[Fact]
	public void SplashShowsEachImageThenLoadsTheNextScene()
	{
		GameObject logo = Logo();
		Frames(30);
		// Image 0 is up by 30 frames and image 1 by 42, with nothing loaded yet; title follows by
		// 87.
		Shown(logo, 0);
		Frames(12);
		Shown(logo, 1);
		Assert.Equal("", Loaded);
		Frames(45);
		Assert.Equal("title", Loaded);
	}

	[Fact]
	public void ExpiredBetaStopsTheSplash()
	{
		GameObject logo = Logo();
		new GameObject("expire_beta").AddComponent<ExpireBeta>();
		Frames(100);
		// ExpireBeta removes the ShowSplashImages component, so no scene is loaded even after 100
		// frames.
		Assert.Null(logo.GetComponent<ShowSplashImages>());
		Assert.Equal("", Loaded);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void LoadNewLevelFadesToBlackFirstOnlyWithFadeAndAFader(bool fade, bool fader)
	{
		if (fader) Fader();
		LevelManager lm = new GameObject("level").AddComponent<LevelManager>();
		Frames(30);
		lm.LoadNewLevel("credits", fade);
		Frames(1);
		// Without a fade, or without a fader, the load happens within the frame. With both, it
		// waits out the fade to black, which ends within 13 frames.
		Assert.Equal(fade && fader ? "" : "credits", Loaded);
		Frames(12);
		Assert.Equal("credits", Loaded);
	}

	[Theory]
	[InlineData("OnPurchaseSuccess", "ep2_title")]
	[InlineData("OnPurchaseFailed", "episodes")]
	[InlineData("OnPurchaseCancelled", "episodes")]
	public void PurchaseOutcomeLeavesForItsScene(string outcome, string scene)
	{
		MainCamera().gameObject.AddComponent<MenuLevelManager>();
		new GameObject("purchase").AddComponent<PurchaseController>();
		// Each outcome method is called by name on the object Instance returns. Its scene is
		// loaded by the end of the next frame through the MenuLevelManager on the main camera.
		typeof(PurchaseController).GetMethod(outcome).Invoke(PurchaseController.Instance(), null);
		Frames(1);
		Assert.Equal(scene, Loaded);
	}

	[Theory]
	[InlineData("ON_EPISODE_TWO_LOCKED", "", true)]
	[InlineData("ON_EPISODE_TWO_LOCKED", "unlocked", false)]
	[InlineData("ON_EPISODE_TWO_UNLOCKED", "", false)]
	[InlineData("ON_EPISODE_TWO_UNLOCKED", "unlocked", true)]
	[InlineData("ON_DOLBY_AVAILABLE", "", false)]
	[InlineData("ON_DOLBY_AVAILABLE", "dolby", true)]
	[InlineData("ON_DOLBY_AVAILABLE", "dolbyAwake", false)]
	[InlineData("ON_DOLBY_UNAVAILABLE", "", true)]
	[InlineData("ON_DOLBY_UNAVAILABLE", "dolby", false)]
	[InlineData("ON_DOLBY_UNAVAILABLE", "dolbyAwake", true)]
	[InlineData("ON_PC", "PC", true)]
	[InlineData("ON_PC", "XBOX", false)]
	[InlineData("NOT_ON_PC", "PC", false)]
	[InlineData("NOT_ON_PC", "XBOX", true)]
	[InlineData("ON_CONSOLE", "XBOX", true)]
	[InlineData("ON_CONSOLE", "PLAYSTATION", true)]
	[InlineData("ON_CONSOLE", "OUYA", true)]
	[InlineData("ON_CONSOLE", "ANDROID", false)]
	[InlineData("NOT_ON_CONSOLE", "OUYA", false)]
	[InlineData("NOT_ON_CONSOLE", "ANDROID", true)]
	[InlineData("EPISODIC_GAME", "EPISODIC", true)]
	[InlineData("EPISODIC_GAME", "FULL_GAME", false)]
	[InlineData("FULL_GAME", "FULL_GAME", true)]
	[InlineData("FULL_GAME", "EPISODIC", false)]
	[InlineData("CHAPTER_SELECT_MOBILE", "MOBILE", true)]
	[InlineData("CHAPTER_SELECT_MOBILE", "PC", false)]
	[InlineData("NOT_CHAPTER_SELECT_MOBILE", "MOBILE", false)]
	[InlineData("NOT_CHAPTER_SELECT_MOBILE", "PC", true)]
	[InlineData("CHAPTER_SELECT_PC", "PC", true)]
	[InlineData("CHAPTER_SELECT_PC", "MERGED", false)]
	[InlineData("NOT_CHAPTER_SELECT_PC", "PC", false)]
	[InlineData("NOT_CHAPTER_SELECT_PC", "MERGED", true)]
	[InlineData("CHAPTER_SELECT_MERGED", "MERGED", true)]
	[InlineData("CHAPTER_SELECT_MERGED", "MOBILE", false)]
	[InlineData("NOT_CHAPTER_SELECT_MERGED", "MERGED", false)]
	[InlineData("NOT_CHAPTER_SELECT_MERGED", "MOBILE", true)]
	[InlineData("RENRINEX_SPLASH", "RENRINEX", true)]
	[InlineData("RENRINEX_SPLASH", "RENRINEX_MERIDIAN", false)]
	[InlineData("NOT_RENRINEX_SPLASH", "RENRINEX", false)]
	[InlineData("NOT_RENRINEX_SPLASH", "RENRINEX_MERIDIAN", true)]
	[InlineData("RENRINEX_MERIDIAN_SPLASH", "RENRINEX_MERIDIAN", true)]
	[InlineData("RENRINEX_MERIDIAN_SPLASH", "PELLARA_RENRINEX_MERIDIAN", false)]
	[InlineData("NOT_RENRINEX_MERIDIAN_SPLASH", "RENRINEX_MERIDIAN", false)]
	[InlineData("NOT_RENRINEX_MERIDIAN_SPLASH", "PELLARA_RENRINEX_MERIDIAN", true)]
	[InlineData("RENRINEX_MERIDIAN_PELLARA_SPLASH", "PELLARA_RENRINEX_MERIDIAN", true)]
	[InlineData("RENRINEX_MERIDIAN_PELLARA_SPLASH", "RENRINEX", false)]
	[InlineData("NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH", "PELLARA_RENRINEX_MERIDIAN", false)]
	[InlineData("NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH", "RENRINEX", true)]
	[InlineData("IS_SOLRONIA", "SOLRONIA", true)]
	[InlineData("IS_SOLRONIA", "PC", false)]
	[InlineData("IS_NOT_SOLRONIA", "SOLRONIA", false)]
	[InlineData("IS_NOT_SOLRONIA", "PC", true)]
	[InlineData("IS_APPLE_TV", "APPLE_TV", true)]
	[InlineData("IS_APPLE_TV", "PC", false)]
	[InlineData("IS_NOT_APPLE_TV", "APPLE_TV", false)]
	[InlineData("IS_NOT_APPLE_TV", "PC", true)]
	[InlineData("IS_CURRENT_LANGUAGE", "", true)]
	[InlineData("IS_CURRENT_LANGUAGE", "FARSI", false)]
	[InlineData("IS_NOT_CURRENT_LANGUAGE", "", false)]
	[InlineData("IS_NOT_CURRENT_LANGUAGE", "FARSI", true)]
	[InlineData("IS_ANDROID_AND_IMMERSIVE", "Android", true)]
	[InlineData("IS_ANDROID_AND_IMMERSIVE", "", false)]
	[InlineData("IS_ANDROID_AND_NOT_IMMERSIVE", "Android", false)]
	[InlineData("IS_ANDROID_AND_NOT_IMMERSIVE", "", true)]
	[InlineData("IS_DORROTIX", "", false)]
	[InlineData("IS_NOT_DORROTIX", "", false)]
	[InlineData("ON_PC", "disabled", false)]
	public void ParameterCheckerDestroysOnlyWhenItsConditionHolds(string option, string token, bool passes)
	{
		// The token names a value of Game's build settings; the others take their first.
		foreach (FieldInfo f in typeof(Game).GetFields())
			if (f.FieldType.IsEnum) f.SetValue(null, Enum.TryParse(f.FieldType, token, out object v) ? v : Enum.ToObject(f.FieldType, 0));
		// After the enum reset, an empty token leaves every Game enum at the value numbered 0.
		// unlocked, FARSI and Android set state that those enums cannot hold.
		if (token == "unlocked") Game.UnlockEpisode(Episode.EPISODE_TWO);
		if (token == "FARSI") Game.SetSelectedLanguage(GameLanguage.FARSI);
		if (token == "Android") Application.platform = RuntimePlatform.Android;
		// dolby runs one frame after activation and dolbyAwake runs none. The cases show that
		// Dolby counts as available only once that frame has run.
		if (token.StartsWith("dolby"))
		{
			DolbyController d = Inactive<DolbyController>("dolby");
			Set(d, "statusTextMeshPrefab", new GameObject("status").AddComponent<Renderer>().transform);
			d.gameObject.SetActive(true);
			Frames(token == "dolby" ? 1 : 0);
		}
		ParameterChecker pc = Checker(option, "DESTROY_GAMEOBJECT");
		GameObject go = pc.gameObject;
		// A disabled checker must keep its object but still remove itself: go survives while pc
		// becomes null.
		pc.enabled = token != "disabled";
		go.SetActive(true);
		Frames(1);
		// Both comparisons use destroyed-object equality. A condition that holds destroys the
		// object, and the checker with it. IS_DORROTIX and IS_NOT_DORROTIX both keep the object
		// with an empty token.
		Assert.Equal(passes, go == null);
		Assert.Equal(passes || token == "disabled", pc == null);
	}

	[Theory]
	[InlineData("GO_TO_EPISODE_SCENE", "episodes")]
	[InlineData("GO_TO_EP_TWO_TITLE", "ep2_title")]
	[InlineData("GO_TO_EP_TWO_MONTAGE", "ep2_montage")]
	[InlineData("GO_TO_SCENE", "credits")]
	[InlineData("GO_TO_SCENE_LEVEL_MANAGER", "credits")]
	[InlineData("ENABLE_RENDERER", "True")]
	[InlineData("DISABLE_RENDERER", "False")]
	[InlineData("CLICK_OBJECT", "door")]
	[InlineData("ASSIGN_MATERIAL", "gold")]
	public void ParameterCheckerTakesItsAction(string action, string expected)
	{
		Camera cam = MainCamera();
		bool goTo = action.StartsWith("GO_TO");
		// The scene's fader wakes before the checker, as at a scene's load.
		if (goTo) Fader();
		// GO_TO_SCENE_LEVEL_MANAGER is the only action given a LevelManager; every other action
		// finds a MenuLevelManager on the main camera.
		if (action == "GO_TO_SCENE_LEVEL_MANAGER") new GameObject("level").AddComponent<LevelManager>();
		else cam.gameObject.AddComponent<MenuLevelManager>();
		ParameterChecker pc = Checker("ON_PC", action);
		Renderer r = pc.GetComponent<Renderer>();
		// The renderer starts in the opposite state to the one ENABLE_RENDERER or DISABLE_RENDERER
		// sets, so the change can be seen.
		r.enabled = action == "DISABLE_RENDERER";
		Set(pc, "goToScene", "credits");
		Set(pc, "objToClick", new GameObject("door").AddComponent<ClickableObject>());
		Set(pc, "matToSet", new Material { name = "gold" });
		pc.gameObject.SetActive(true);
		// Scene actions may wait for the fader, so they get up to 100 frames; the other actions
		// act within one frame.
		if (goTo) Until(() => Loaded != "");
		else Frames(1);
		// Scene actions are read from the loaded name, CLICK_OBJECT from the stored clicked-object
		// name, ASSIGN_MATERIAL from the material's name, and renderer actions from enabled as
		// True or False.
		Assert.Equal(expected, goTo ? Loaded
			: action == "CLICK_OBJECT" ? PersistentData.GetString(PersistentData.CLICKED_OBJECT)
			: action == "ASSIGN_MATERIAL" ? r.material.name : r.enabled.ToString());
	}
}
