/*
 * Drives the clickable scene scripts through Engine frames and checks what the player would see.
 * It covers spawn points that take their comment and action from a DialogCommentsParser file,
 * SparkEffects switching on and off on random timers, TextFields that follow a touch keyboard, and
 * a delayed one-shot sound. Each component is built on an inactive object and given its fields,
 * private ones through Set and reflection. It is then activated, so its waking code sees that
 * setup. Time moves only through Engine.Frame or Frames, so every timing is checked in steps of
 * the given frame length.
 */
using System;
using UnityEngine;
using Xunit;

public class ClickablesTests : Scene
{
	[Theory]
	[InlineData("click=other", "other")]
	[InlineData("none", "")]
	public void SpawnPointShowsItsCommentRunsItsActionAndTurnsTheHero(string action, string clicked)
	{
		// Made inactive so the comments file is in place before the parser wakes. Each line is
		// id|comment|action, and only the spawn line carries an action.
		DialogCommentsParser parser = Inactive<DialogCommentsParser>("comments");
		TextMesh text = parser.gameObject.AddComponent<TextMesh>();
		parser.commentsFile = new TextAsset("other|Other\nspawn|A door|" + action + "\n");
		parser.gameObject.SetActive(true);
		new GameObject("other").AddComponent<ClickableObject>();
		HeroController hero = new GameObject("hero").AddComponent<HeroController>();
		// Facing left is a negative x scale. Turning right must give +2, keeping the size and
		// flipping only the sign.
		hero.transform.localScale = new Vector3(-2, 2, 1);
		SpawnPoint spawn = new GameObject("spawn").AddComponent<SpawnPoint>();
		spawn.direction = HeroController.Direction.Right;
		Assert.False(spawn.Select());
		Assert.Equal("A door", text.text);
		text.text = "";
		// Once disabled, Select shows nothing, but DoAction still runs the action. click=other
		// stores other as the clicked object, and none stores nothing.
		spawn.enabled = false;
		spawn.Select();
		Assert.Equal("", text.text);
		spawn.DoAction();
		Assert.Equal(clicked, PersistentData.GetString(PersistentData.CLICKED_OBJECT));
		Assert.Equal(2, hero.transform.localScale.x);
	}

	private static readonly Color On = new Color(1, 0, 0), Off = new Color(0, 0, 1);
	private Renderer lamp, marker, hero;
	private ClickableObject lampClick;
	private ParticleSystem sparks;
	private AudioSource sound;
	private SparkEffects effects;

	/// <summary>
	/// Builds SparkEffects with one private MarkerChanges entry made by reflection. Marker m under
	/// the tinter, and the renderer named hero as well, must take On or Off, as AssertShown checks.
	/// On spells last 1 to 1.5 s and off spells 0.25 to 0.5 s.
	/// </summary>
	private void Sparks(bool disabled)
	{
		lamp = new GameObject("lamp").AddComponent<Renderer>();
		lampClick = lamp.gameObject.AddComponent<ClickableObject>();
		sparks = new GameObject("sparks").AddComponent<ParticleSystem>();
		HeroTinter tinter = new GameObject("tinter").AddComponent<HeroTinter>();
		marker = new GameObject("m").AddComponent<Renderer>();
		marker.transform.parent = tinter.transform;
		hero = new GameObject("hero").AddComponent<Renderer>();
		sound = new GameObject("loop").AddComponent<AudioSource>();
		Type type = typeof(SparkEffects).GetNestedType("MarkerChanges", System.Reflection.BindingFlags.NonPublic);
		object change = Activator.CreateInstance(type);
		Set(change, "tinter", tinter);
		Set(change, "markerName", "m");
		Set(change, "activeColor", On);
		Set(change, "inactiveColor", Off);
		Array markers = Array.CreateInstance(type, 1);
		markers.SetValue(change, 0);
		effects = Inactive<SparkEffects>("effects");
		Set(effects, "markers", markers);
		Set(effects, "objectsAffected", new[] { lamp });
		Set(effects, "particleSystems", new[] { sparks });
		Set(effects, "audioLoop", sound.gameObject.AddComponent<AudioLoop>());
		Set(effects, "playOnStart", true);
		Set(effects, "minSparksOnTime", 1f);
		Set(effects, "maxSparksOnTime", 1.5f);
		Set(effects, "minSparksOffTime", 0.25f);
		Set(effects, "maxSparksOffTime", 0.5f);
		effects.disabled = disabled;
		effects.gameObject.SetActive(true);
	}

	private void AssertShown(bool shown)
	{
		// All five flags move together: lamp visible, clickable, particles playing and emitting,
		// and the loop playing.
		Assert.Equal((shown, shown, shown, shown, shown), (lamp.enabled, !lampClick.disabled, sparks.isPlaying, sparks.emission.enabled, sound.isPlaying));
		Assert.Equal((shown ? On : Off, shown ? On : Off), (marker.material.color, hero.material.color));
	}

	[Fact]
	public void SparkEffectsToggleWithinTheirLimitsUntilStopped()
	{
		Sparks(false);
		AssertShown(false);
		// last stays -1 until the first flip, whose delay from the start is not bounded. Each
		// later flip checks the time spent in the state just left.
		float last = -1;
		int flips = 0;
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame(0.05f);
			if (lamp.enabled != (flips % 2 == 1))
			{
				bool shown = lamp.enabled;
				// Turning on ends an off spell (0.25–0.5 s) and turning off ends an on spell
				// (1–1.5 s). The upper bounds allow 0.1 s more for the 0.05 s frame steps.
				if (last >= 0) Assert.InRange(Time.time - last, shown ? 0.25f : 1f, shown ? 0.6f : 1.6f);
				last = Time.time;
				flips++;
				AssertShown(shown);
			}
		}
		// 300 frames of 0.05 s make 15 s. At no more than about 2 s per on/off cycle, that gives
		// well over 8 flips.
		Assert.True(flips > 8 && effects.IsEnabled());
		while (!lamp.enabled) Engine.Frame(0.05f);
		// Stopping while lit hides everything at once. The 40 frames that follow (2 s, longer than
		// any off spell) show that it never lights again.
		effects.StopSparkEffects();
		AssertShown(false);
		Frames(40, 0.05f);
		Assert.False(lamp.enabled || effects.IsEnabled());
	}

	[Fact]
	public void DisabledSparkEffectsShowNothing()
	{
		// With disabled set before activation, neither playOnStart nor StartSparkEffects shows
		// anything until Activate is called.
		Sparks(true);
		Frames(40, 0.05f);
		effects.StartSparkEffects();
		Frames(40, 0.05f);
		Assert.False(effects.IsEnabled());
		AssertShown(false);
		effects.Activate();
		effects.StartSparkEffects();
		while (!lamp.enabled) Engine.Frame(0.05f);
		// Deactivate while lit hides everything within one frame and keeps it hidden.
		effects.Deactivate();
		Engine.Frame(0.05f);
		AssertShown(false);
		Frames(40, 0.05f);
		Assert.False(lamp.enabled);
	}

	/// <summary>
	/// Made inactive so secure is set, and the TextMesh holds the placeholder, before the field
	/// wakes. Shown reads that mesh.
	/// </summary>
	private static TextField Field(string placeholder, bool secure)
	{
		TextField field = Inactive<TextField>(placeholder);
		field.gameObject.AddComponent<TextMesh>().text = placeholder;
		Set(field, "secure", secure);
		field.gameObject.SetActive(true);
		return field;
	}

	private static string Shown(TextField field) { return field.GetComponent<TextMesh>().text; }

	[Fact]
	public void TextFieldsTypeOnTheTouchKeyboardAndCallBackOnceWhenDone()
	{
		// On iPhone, selecting a field opens a TouchScreenKeyboard, and the field copies that
		// keyboard's text on each frame.
		Application.platform = RuntimePlatform.IPhonePlayer;
		TextField name = Field("Name", false), pass = Field("Pass", true);
		int closed = 0;
		name.SelectWithCallback(() => closed++);
		TouchScreenKeyboard keys = TouchScreenKeyboard.lastOpened;
		keys.text = "bob";
		Frames(1);
		// Selecting another field closes the first keyboard and calls its callback once. The x
		// typed afterwards on the old keyboard is ignored.
		pass.Select();
		Assert.Equal(1, closed);
		keys.text = "x";
		TouchScreenKeyboard.lastOpened.text = "pw";
		Frames(1);
		// The secure field shows one * for each character of pw.
		Assert.Equal(("bob", "bob", "pw", "**"), (name.Text, Shown(name), pass.Text, Shown(pass)));
		name.SelectWithCallback(() => closed++);
		keys = TouchScreenKeyboard.lastOpened;
		// Reselecting a field opens a keyboard that already holds the field's text.
		Assert.Equal("bob", keys.text);
		keys.text = "";
		keys.done = true;
		Frames(2);
		// Emptied and marked done, the field's text is empty, its mesh shows the placeholder
		// again, and the callback has run a second time.
		Assert.Equal(("", "Name", 2), (name.Text, Shown(name), closed));
		// On Linux the zz typed on the keyboard does not reach the field, which keeps pw.
		Application.platform = RuntimePlatform.LinuxPlayer;
		pass.Select();
		TouchScreenKeyboard.lastOpened.text = "zz";
		Frames(1);
		Assert.Equal("pw", pass.Text);
	}

	[Fact]
	public void TextFieldWithoutTextMeshLogsTheError()
	{
		string log = "";
		Application.LogCallback onLog = (message, stack, type) => log += message;
		Application.logMessageReceived += onLog;
		try
		{
			// The object is active at once, so the field wakes inside AddComponent and logs there.
			// The handler is removed in finally so it never outlives this check.
			new GameObject("field").AddComponent<TextField>();
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.Contains("Unable to get the TextMesh", log);
	}

	[Fact]
	public void PlayDelayedAudioPlaysOnceAfterItsDelay()
	{
		// Inactive so loop and delay are set first. With 0.25 s frames, nothing plays after three
		// frames, and the fourth frame, at a full second, starts the sound.
		PlayDelayedAudio delayed = Inactive<PlayDelayedAudio>("voice");
		AudioSource source = delayed.gameObject.AddComponent<AudioSource>();
		delayed.gameObject.AddComponent<AudioController>();
		source.loop = true;
		delayed.delay = 1;
		delayed.gameObject.SetActive(true);
		Frames(3, 0.25f);
		Assert.False(source.isPlaying);
		Frames(1, 0.25f);
		// The sound starts with loop switched off, and after Stop nothing restarts over 2.5 s.
		Assert.True(source.isPlaying && !source.loop);
		source.Stop();
		Frames(10, 0.25f);
		Assert.False(source.isPlaying);
	}
}
