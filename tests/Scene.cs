using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts on an empty engine, with no saved data and the default build
/// settings, and builds its own scene as the host would.
/// </summary>
public abstract class Scene : IDisposable
{
	protected Scene()
	{
		Application.Quit();
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Game.VERSION = VersionType.PC;
		Game.DISABLE_SAVING = false;
		Game.ENCRYPTION_MODE = EncryptionMode.AES;
		Game.DEBUG_BUILD = false;
		Game.GAME_TYPE = GameType.EPISODIC;
		Game.CHAPTER_SELECTION_TYPE = ChapterSelectionType.MOBILE;
		Game.SPLASH_TYPE = SplashScreens.RENRINEX;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	public void Dispose() { Application.Quit(); }

	private static FieldInfo Field(object target, string field)
	{
		for (Type t = target.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
	}

	/// <summary>Sets a serialized field, as the editor does.</summary>
	protected static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

	/// <summary>Reads a private field.</summary>
	protected static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

	/// <summary>An inactive object with the component, to set its fields before it wakes with Activate.</summary>
	protected static T Inactive<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	protected static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++) Engine.Frame(deltaTime);
	}
}
