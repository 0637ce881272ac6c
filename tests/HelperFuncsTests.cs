/*
 * Checks the helper extensions and statics: word wrapping of TextMesh text in English and Farsi,
 * text measurement, string cleaning, smoothstep, enum listing, finding clickable or tagged objects
 * under a screen point, the collider span test, and the two download coroutines. Each test builds
 * its own objects on the empty scene that the Scene base gives it. The download test serves a
 * single request from a local HttpListener and steps engine frames until the callback fires or
 * five seconds pass.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ArabicSupport;
using UnityEngine;
using Xunit;

public class HelperFuncsTests : Scene
{
	[Theory]
	[InlineData(false, "aaa bbb ccc dddd", "aaa bbb", "ccc dddd")]
	[InlineData(true, "سلام دنیا خوب", "سلام دنیا", "خوب")]
	public void LineSplitWrapsToTheWidthAndCountsTheLines(bool farsi, string text, string first, string second)
	{
		// Farsi text is compared after the same ArabicFixer shaping that LineSplit applies to each
		// line.
		if (farsi) Game.SetSelectedLanguage(GameLanguage.FARSI);
		TextMesh mesh = new GameObject("measure").AddComponent<TextMesh>();
		mesh.gameObject.AddComponent<Renderer>();
		int lines;
		string split = text.LineSplit(mesh, 10, out lines);
		Func<string, string> shape = s => farsi ? ArabicFixer.Fix(s, false, false) : s;
		// At width 10 the text breaks after the second word, the first line keeps its trailing
		// space before "\n", and two lines are counted; empty text gives "" and 0 lines.
		Assert.Equal((shape(first) + " \n" + shape(second), 2), (split, lines));
		Assert.Equal(("", 0), ("".LineSplit(mesh, 10, out lines), lines));
	}

	[Fact]
	public void AreaIsTheUnrotatedSizeOfTheText()
	{
		TextMesh mesh = new GameObject("text").AddComponent<TextMesh>();
		mesh.gameObject.AddComponent<Renderer>();
		mesh.text = "abcd\nef";
		mesh.characterSize = 0.5f;
		Quaternion turned = Quaternion.AngleAxis(30, Vector3.up);
		mesh.transform.rotation = turned;
		// Expects (2, 1): four characters wide and two lines tall at 0.5 each, measured as if
		// unrotated, with the rotation left as it was; a null mesh gives zero.
		Assert.Equal(new Vector2(2, 1), mesh.Area());
		Assert.Equal(turned, mesh.transform.rotation);
		Assert.Equal(Vector2.zero, ((TextMesh)null).Area());
	}

	[Fact]
	public void StringHelpers()
	{
		Assert.Equal("c b a", "a b c".ReverseEachWord());
		Assert.Equal("dc ba", "ab cd".ReverseEachCharacterAndWord());
		Assert.Equal(("Ab", ""), ("ab".UppercaseFirst(), ((string)null).UppercaseFirst()));
		// These remove a single leading or trailing occurrence, so "ababcd" keeps one "ab" and
		// "abcd" is unchanged because it doesn't start with "cd".
		Assert.Equal(("abcd", "abcd", "abcd"), ("ababcd".TrimStart("ab"), "abcd".TrimStart("cd"), "abcdcd".TrimEnd("cd")));
		Assert.Equal("ab cd", "a,b! c.d?".StripPunctuation());
		// Lower-cases the text, drops brackets and "!", turns the tab into a space (hence two
		// spaces) and keeps the full stop; longer input is cut to 50 characters.
		Assert.Equal("hi you  ok.", HelperFuncs.CleanAudioFilenameString("Hi (You)!\t OK."));
		Assert.Equal(new string('a', 50), HelperFuncs.CleanAudioFilenameString(new string('A', 60)));
		Assert.Equal("abc d", "a.b-c (d)".CleanString());
	}

	[Theory]
	[InlineData(0, 1, 0.25f, 0.15625f)]
	[InlineData(0, 1, 2, 1)]
	[InlineData(0.5f, 1, 0.75f, 0.5f)]
	public void SmoothstepClampsScalesAndEases(float min, float max, float input, float expected)
	{
		Assert.Equal(expected, HelperFuncs.smoothstep(min, max, input));
		Assert.Equal(expected, input.Smoothstep(min, max));
	}

	[Fact]
	public void EnumToListListsTheValuesOfEnumsOnly()
	{
		Assert.Equal(new[] { GameLanguage.ENGLISH, GameLanguage.FARSI }, HelperFuncs.EnumToList<GameLanguage>());
		Assert.Throws<ArgumentException>(() => HelperFuncs.EnumToList<int>());
	}

	private static T Box<T>(string name, float x, float z = 0) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Turns a world x into a screen point on the middle row: 0 gives the centre, 2 gives 0.7 of
	/// the width and −2 gives 0.3.
	/// </summary>
	private static Vector2 At(float x) { return new Vector2((x / 5 + 1) / 2 * Screen.width, Screen.height / 2f); }

	[Fact]
	public void FindClickableObjectSkipsWallsAndOtherGameTimes()
	{
		Camera camera = MainCamera();
		camera.aspect = 1;
		camera.transform.position = new Vector3(0, 0, -10);
		PersistentData.SetInt(PersistentData.GAME_TIME, 1);
		// The wall sits in front of the door along the camera's view, yet the door is still
		// expected to be found through it.
		Box<ClickableWall>("wall", 0);
		ClickableObject door = Box<ClickableObject>("door", 0, 1);
		door.gameTime = 1;
		InventoryItem key = Box<InventoryItem>("key", 2);
		key.gameTime = 2;
		ClickableObject later = Box<ClickableObject>("later", -2);
		later.gameTime = 2;
		later.tag = "Player";
		// While game time is 1, the door (time 1) and the key are found, but "later" (time 2) is
		// not, though the tag search still finds it.
		Assert.Equal(door, HelperFuncs.FindClickableObject(At(0)));
		Assert.Equal(key, HelperFuncs.FindClickableObject(At(2)));
		Assert.Null(HelperFuncs.FindClickableObject(At(-2)));
		Assert.Equal(later.gameObject, HelperFuncs.FindObjectWithTag(At(-2), "Player"));
		Assert.Null(HelperFuncs.FindObjectWithTag(At(0), "Player"));
		PersistentData.SetInt(PersistentData.GAME_TIME, 2);
		Assert.Equal(later, HelperFuncs.FindClickableObject(At(-2)));
		// With the main camera disabled, neither search finds anything.
		camera.enabled = false;
		Assert.Null(HelperFuncs.FindClickableObject(At(2)));
		Assert.Null(HelperFuncs.FindObjectWithTag(At(-2), "Player"));
	}

	[Fact]
	public void FindSkipButtonTakesTheFirstNameWithAClickable()
	{
		Assert.Null(HelperFuncs.FindSkipButton());
		// An epilog skip button with a ClickableObject and a named object without one are both
		// present, yet the one named skip_button is expected.
		new GameObject("epilog_skip_button").AddComponent<ClickableObject>();
		new GameObject("epilog_wall_click_next");
		ClickableObject skip = new GameObject("skip_button").AddComponent<ClickableObject>();
		Assert.Equal(skip, HelperFuncs.FindSkipButton());
	}

	[Fact]
	public void IsCollidingTestsTheScaledSpanAlongX()
	{
		BoxCollider box = new GameObject("box").AddComponent<BoxCollider>();
		box.transform.position = new Vector3(2, 0, 0);
		box.transform.localScale = new Vector3(0.5f, 1, 1);
		box.size = new Vector3(4, 1, 1);
		// The centre is 2 and the width is 4 × 0.5 = 2, giving the span 1 to 3 with both ends
		// excluded: 1 and 3 are outside, while 1.1 and 2.9 are inside.
		Assert.Equal((false, true, true, false), (box.IsColliding(1), box.IsColliding(1.1f), box.IsColliding(2.9f), box.IsColliding(3)));
	}

	private static int FreePort()
	{
		// Port 0 lets the system pick a free port, which is read back and released so the
		// HttpListener can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(true, true)]
	[InlineData(false, false)]
	[InlineData(false, true)]
	public void DownloadRoutinesGiveTheBodyOrFalseAndNull(bool serve, bool texture)
	{
		string url = "http://127.0.0.1:" + FreePort() + "/";
		HttpListener server = new HttpListener();
		// When nothing listens, the request fails and the callback is expected to report false
		// with a null result.
		if (serve)
		{
			server.Prefixes.Add(url);
			server.Start();
			server.BeginGetContext(r =>
			{
				HttpListenerResponse response = server.EndGetContext(r).Response;
				response.OutputStream.Write(Encoding.UTF8.GetBytes("hi"));
				response.Close();
			}, null);
		}
		bool? ok = null;
		object result = "none";
		MonoBehaviour host = new GameObject("host").AddComponent<MonoBehaviour>();
		host.StartCoroutine(texture ? HelperFuncs.DownloadTextureRoutine(url + "t", (s, t) => { ok = s; result = t; }) : HelperFuncs.DownloadStringRoutine(url + "t", (s, t) => { ok = s; result = t; }));
		DateTime deadline = DateTime.Now.AddSeconds(5);
		while (ok == null && DateTime.Now < deadline) Engine.Frame(0.1f);
		server.Close();
		Assert.Equal(serve, ok);
		// For a texture, its raw bytes are compared with the served body "hi".
		Assert.Equal(serve ? "hi" : null, texture && result != null ? Encoding.UTF8.GetString(((Texture2D)result).GetRawTextureData()) : result);
	}
}
