// Stand-in for the outside Android immersive-mode plug-in (not the real thing), written from its
// caller (ParameterChecker): the Android side is there only when the engine stand-in says the
// platform is Android.
using UnityEngine;

/// <summary>The Android activity's immersive-mode check.</summary>
public static class ImmersiveMode
{
	/// <summary>True when Application.platform is Android, else false.</summary>
	public static bool ContainsCurrentActivity()
	{
		return Application.platform == RuntimePlatform.Android;
	}
}
