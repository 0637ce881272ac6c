// The host's part, as the editor and the player would do it: builds the first scene in code, sets
// the serialized fields, runs its frames for 10 seconds of game time and prints what happens.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static void Main()
	{
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		GameObject fader = new GameObject("fader");
		fader.AddComponent<Renderer>();
		new GameObject("fader_collider").transform.parent = fader.transform;
		fader.AddComponent<FadeController>();

		// Serialized fields are set while the object is inactive, before its Awake.
		GameObject logo = new GameObject("logo");
		logo.SetActive(false);
		logo.AddComponent<Renderer>();
		ShowSplashImages splash = logo.AddComponent<ShowSplashImages>();
		Type imageType = typeof(ShowSplashImages).GetNestedType("SplashImages", BindingFlags.NonPublic);
		Array images = Array.CreateInstance(imageType, 2);
		for (int i = 0; i < images.Length; i++)
		{
			object image = Activator.CreateInstance(imageType, true);
			imageType.GetField("image").SetValue(image, new Material { name = "splash_" + (i + 1) + " (blank placeholder)" });
			images.SetValue(image, i);
		}
		typeof(ShowSplashImages).GetField("imagesToShow", FIELDS).SetValue(splash, images);
		typeof(ShowSplashImages).GetField("nextScene", FIELDS).SetValue(splash, "game_start");
		logo.SetActive(true);

		new GameObject("expire_beta").AddComponent<ExpireBeta>();

		for (int frame = 1; frame <= 200; frame++)
		{
			Engine.Frame(0.05f);
			if (frame % 20 == 0)
			{
				GameObject shown = GameObject.Find("logo");
				Console.WriteLine("t=" + Time.time.ToString("0.0") + "s  scene: \"" + SceneManager.GetActiveScene().name + "\"  logo's splash runs: " +
					(shown != null && shown.GetComponent<ShowSplashImages>() != null) + "  logo shows: " + (shown != null ? shown.GetComponent<Renderer>().material.name : "-"));
			}
		}
		Application.Quit();
	}
}
