// Stand-in for the Unity engine (not Unity itself): the application, time, the log and PlayerPrefs
// (in memory: they stay from run to run, as on a device). See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		OSXPlayer,
		OSXWebPlayer,
		IPhonePlayer,
		Android,
		WP8Player
	}

	public enum LogType
	{
		Error,
		Log,
		Exception
	}

	public static class Application
	{
		/// <summary>The platform the game runs on; the host may set it.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void Log(string message, LogType type)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			if (logMessageReceived != null) logMessageReceived(message, string.Empty, type);
		}

		/// <summary>Sends OnApplicationQuit to every script, then every object goes and time starts again at 0.</summary>
		public static void Quit() { Engine.Reset(); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message + "", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Application.Log(message + "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Application.Log(exception.ToString(), LogType.Exception); }
	}

	/// <summary>Saved settings, kept in memory.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, string.Empty); }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static void Save() { }

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}
}
