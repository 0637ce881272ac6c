// Stand-in for the Unity engine (not Unity itself): touch input and the on-screen keyboard, both set
// by the host. See README.md.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		/// <summary>The touches of this frame, set by the host.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
	}

	public enum TouchScreenKeyboardType
	{
		Default
	}

	/// <summary>The on-screen keyboard: the host types its text and presses done.</summary>
	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;

		/// <summary>The keyboard opened last.</summary>
		public static TouchScreenKeyboard lastOpened { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return lastOpened = new TouchScreenKeyboard { text = text };
		}
	}
}
