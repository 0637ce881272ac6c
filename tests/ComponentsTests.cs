using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The plain components, each in a scene of its own.</summary>
public class ComponentsTests : Scene
{
	/// <summary>An inactive object with the component and the others it needs.</summary>
	private static T With<T>(params Type[] others) where T : Component
	{
		// The object is named after the type. Companions are added while it is inactive, so they
		// already exist when T wakes.
		T c = Inactive<T>(typeof(T).Name);
		foreach (Type t in others) c.gameObject.AddComponent(t);
		return c;
	}

	/// <summary>
	/// Scripts set alpha on the colour when the material has one, and otherwise on the _Opacity
	/// float.
	/// </summary>
	private static float Alpha(Material m, bool withColor) { return withColor ? m.color.a : m.GetFloat("_Opacity"); }

	[Theory]
	// Left is the +x edge: the game's camera looks along -z (see ScrollingSprite's comment).
	[InlineData(AlignToEdge.Edge.Left, 1)]
	[InlineData(AlignToEdge.Edge.Right, -1)]
	public void AlignToEdgeKeepsItsDistanceFromTheEdgeAndAnimatesIt(AlignToEdge.Edge edge, int side)
	{
		Camera cam = MainCamera();
		cam.aspect = 2;
		AlignToEdge a = With<AlignToEdge>();
		a.edge = edge;
		a.distFromEdge = 1;
		a.gameObject.SetActive(true);
		Frames(1);
		// The edge at 10, less the distance of 1, gives 9 on the chosen side.
		Assert.Equal(side * 9, a.transform.position.x, 3);
		cam.transform.position = new Vector3(3, 0, 0);
		// With the camera at x 3, a reading of 8.2 after one frame is a distance of 1.8, a fifth
		// of the way from 1 to 5; four more frames reach 5. Passing true puts the new distance of
		// 2 in place within one frame (3 + 8).
		a.AnimateDistance(5, false);
		Frames(1);
		Assert.Equal(3 + side * 8.2f, a.transform.position.x, 3);
		Frames(4);
		Assert.Equal(3 + side * 5, a.transform.position.x, 3);
		a.AnimateDistance(2, true);
		Frames(1);
		Assert.Equal(3 + side * 8, a.transform.position.x, 3);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AlphaChangerChangesTheAlphaAtRandomIntervals(bool withColor)
	{
		AlphaChanger c = With<AlphaChanger>(typeof(Renderer));
		Material m = c.GetComponent<Renderer>().material;
		if (withColor) m.color = new Color(0.2f, 0.4f, 0.6f);
		Set(c, "minAlphaValue", 0.3f);
		Set(c, "maxAlphaValue", 0.5f);
		Set(c, "minWaitTime", 0.2f);
		Set(c, "maxWaitTime", 0.3f);
		c.gameObject.SetActive(true);
		Frames(1);
		float first = Alpha(m, withColor);
		Assert.InRange(first, 0.3f, 0.5f);
		// Only the material without a colour gains an _Opacity property.
		Assert.NotEqual(withColor, m.HasProperty("_Opacity"));
		// Alpha holds for one frame and has changed three frames later, still between 0.3 and 0.5.
		// With a colour only a changes, so g stays 0.4.
		Frames(1);
		Assert.Equal(first, Alpha(m, withColor));
		Frames(3);
		Assert.NotEqual(first, Alpha(m, withColor));
		Assert.InRange(Alpha(m, withColor), 0.3f, 0.5f);
		if (withColor) Assert.Equal(0.4f, m.color.g);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AlphaChangerWithoutRendererOrMaterialLogsAndDeactivates(bool withRenderer)
	{
		AlphaChanger c = withRenderer ? With<AlphaChanger>(typeof(Renderer)) : With<AlphaChanger>();
		// A renderer with no material is the second failing case. Either case must log an error
		// naming what is absent and AlignChanger's script, then leave the object inactive.
		if (withRenderer) c.GetComponent<Renderer>().material = null;
		List<string> errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Application.logMessageReceived += log;
		c.gameObject.SetActive(true);
		// Removed right after activation, so only errors logged while the object wakes are
		// counted.
		Application.logMessageReceived -= log;
		Assert.Contains(errors, e => e.Contains(withRenderer ? "material" : "renderer") && e.Contains("AlphaChanger"));
		Assert.False(c.gameObject.activeSelf);
	}

	[Fact]
	public void FlashShowsAWhiteFlashThatFadesPlaysItsSoundAndHides()
	{
		FlashController f = With<FlashController>(typeof(Renderer), typeof(AudioSource));
		Renderer r = f.GetComponent<Renderer>();
		f.gameObject.SetActive(true);
		Frames(1);
		// The renderer stays hidden until Flash arrives by SendMessage. Flash turns the renderer
		// and sound on at once and is white at alpha 0.95 a frame later. It is still shown after
		// 101 frames and gone, faded to near zero, by 151.
		Assert.False(r.enabled);
		f.gameObject.SendMessage("Flash");
		Assert.True(r.enabled);
		Assert.True(f.GetComponent<AudioSource>().isPlaying);
		Frames(1);
		Assert.Equal(new Color(1, 1, 1, 0.95f), r.material.color);
		Frames(100);
		Assert.True(r.enabled);
		Frames(50);
		Assert.False(r.enabled);
		Assert.True(r.material.color.a <= 0.001f);
	}

	[Fact]
	public void FollowHeroFollowsTheXOfAHeroThatAppearsLater()
	{
		FollowHero f = With<FollowHero>();
		f.transform.position = new Vector3(1, 2, 3);
		f.gameObject.SetActive(true);
		Frames(1);
		// The hero is created after FollowHero has started, so the script must find the hero later
		// on. Only x follows; y and z stay 2 and 3.
		GameObject hero = new GameObject("hero");
		hero.transform.position = new Vector3(7, 8, 9);
		Frames(2);
		hero.transform.position = new Vector3(-4, 0, 0);
		Frames(1);
		Assert.Equal(new Vector3(-4, 2, 3), f.transform.position);
	}

	[Fact]
	public void HotelSoundPlaysItsClip()
	{
		HotelSoundController h = With<HotelSoundController>(typeof(AudioSource));
		h.GetComponent<AudioSource>().clip = new AudioClip();
		h.gameObject.SetActive(true);
		h.PlaySound();
		Assert.True(h.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void KeepFixedKeepsItsStartXAsAnOffsetFromTheCamera()
	{
		Camera cam = MainCamera();
		KeepFixed k = With<KeepFixed>();
		k.transform.position = new Vector3(2, 3, 4);
		k.gameObject.SetActive(true);
		Frames(1);
		// The offset of 2 from the camera's starting x of 0 is kept: camera x 5 gives 7, and the
		// camera's y of 1 does not carry over.
		cam.transform.position = new Vector3(5, 1, 0);
		Frames(1);
		Assert.Equal(new Vector3(7, 3, 4), k.transform.position);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PointerTakesItsOpacityAndFadesOutToItsEnd(bool withColor)
	{
		Pointer p = With<Pointer>(typeof(Renderer));
		Material m = p.GetComponent<Renderer>().material;
		if (withColor) m.color = new Color(1, 0, 0);
		p.gameObject.SetActive(true);
		// The opacity is applied within the call, before any frame has run. 0.15625 is what a
		// target of 0.25 yields.
		p.SetTargetOpacity(0.25f);
		Assert.Equal(0.15625f, Alpha(m, withColor), 4);
		p.SetFade(true);
		// After SetFade(true) the pointer still exists at 40 frames with alpha down to 0.104, and
		// it is destroyed by 50. The bool conversion tests whether it still exists.
		Frames(40);
		Assert.True(p);
		Assert.Equal(0.104f, Alpha(m, withColor), 3);
		Frames(10);
		Assert.False(p);
		if (withColor) Assert.Equal(1, m.color.r);
	}

	[Fact]
	public void ScrollTextureMovesItsOffsetWrappingAtOne()
	{
		ScrollTexture s = With<ScrollTexture>(typeof(Renderer));
		s.uSpeed = 4;
		s.vSpeed = 2;
		s.gameObject.SetActive(true);
		Frames(3);
		Vector2 offset = s.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		// u runs at twice v's speed, so it reads 0.2 where v reads 0.6: the 1.2 it covered has
		// wrapped past one.
		Assert.Equal(0.2f, offset.x, 4);
		Assert.Equal(0.6f, offset.y, 4);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void ScrollingSpriteJumpsBackOncePastTheScreenEdge(int side)
	{
		MainCamera().aspect = 2;
		ScrollingSprite s = With<ScrollingSprite>(typeof(Renderer));
		s.scrollingSpeed = 5 * side;
		s.transform.position = new Vector3(9 * side, 0, 0);
		s.gameObject.SetActive(true);
		Frames(3);
		// 10.5 is 1.5 along from 9 over three frames, so each frame moves 0.5. The fourth frame's
		// 11 then shows a single jump back of 4 × 51.1.
		Assert.Equal(10.5f * side, s.transform.position.x, 3);
		Frames(1);
		Assert.Equal((11 - 4 * 51.1f) * side, s.transform.position.x, 3);
	}

	[Fact]
	public void SpinnerTurnsInSteps()
	{
		Spinner s = With<Spinner>();
		Set(s, "steps", 4);
		Set(s, "secondsPerStep", 0.25f);
		s.gameObject.SetActive(true);
		// flat tips the spinner 90° about x, and each step adds a turn about y. With 4 steps, each
		// step is 90°. Quaternions are compared exactly, field by field, so the spinner must build
		// the same product in the same order.
		Quaternion flat = Quaternion.AngleAxis(90, Vector3.right);
		// Two frames still show step 0, and the third frame shows step 1.
		Frames(2);
		Assert.Equal(flat * Quaternion.AngleAxis(0, Vector3.up), s.transform.rotation);
		Frames(1);
		Assert.Equal(flat * Quaternion.AngleAxis(90, Vector3.up), s.transform.rotation);
	}

	[Fact]
	public void TapeWheelsSpinAndPauseInTurn()
	{
		TapeWheels w = With<TapeWheels>(typeof(Renderer), typeof(Animation));
		Material m = w.GetComponent<Renderer>().material;
		Animation anim = w.GetComponent<Animation>();
		Texture wheels = m.mainTexture = new Texture();
		w.tape = new Texture();
		w.spinTime = 0.25f;
		w.pauseTime = 0.15f;
		w.gameObject.SetActive(true);
		anim.Play();
		// The wheels texture shows for three frames while spinning. On the fourth frame the tape
		// replaces it, the animation stops and the wheels stay turned. Two frames later the wheels
		// and the animation return.
		Frames(3);
		Assert.Same(wheels, m.mainTexture);
		Frames(1);
		Assert.Same(w.tape, m.mainTexture);
		Assert.False(anim.isPlaying);
		Assert.NotEqual(Quaternion.identity, w.transform.rotation);
		Frames(1);
		Assert.Same(w.tape, m.mainTexture);
		Frames(1);
		Assert.Same(wheels, m.mainTexture);
		Assert.True(anim.isPlaying);
	}

	[Fact]
	public void DontDestroyOnLoadKeepsItsObjectThroughASceneLoad()
	{
		GameObject kept = new GameObject("kept");
		kept.AddComponent<DontDestroyOnLoad>();
		GameObject other = new GameObject("other");
		// LoadScene acts at the end of the frame, so one frame removes other and keeps kept. The
		// bool conversion is false for a destroyed object.
		SceneManager.LoadScene("next", LoadSceneMode.Single);
		Frames(1);
		Assert.True(kept);
		Assert.False(other);
		Assert.Equal("next", SceneManager.GetActiveScene().name);
	}
}
