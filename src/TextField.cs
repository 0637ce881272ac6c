using UnityEngine;

public class TextField : ClickableObject {
	[SerializeField] private bool secure;
	[SerializeField] private bool enabledOnStart;
	[SerializeField] private TouchScreenKeyboardType keyboardType;
	public string Text { get { return inputString; } }

	private string inputString = string.Empty;
	private TextMesh textMesh;
	private string defaultText = string.Empty;
	private KeyboardClosed OnKeyboardClosedCallback;
	private TouchScreenKeyboard touchScreenKeyboard;

	protected override void Awake () {
		base.Awake();
		textMesh = GetComponent<TextMesh>();
		if (textMesh == null) {
			Debug.LogError("Error: Unable to get the TextMesh Component. (" + GetType() + ")");
		}
		defaultText = textMesh.text;
	}

	void OnDisable () {
		OnKeyboardClosedCallback = null;
	}

	public override void Scroll (Vector2 fingerPos) {}
	public bool SelectWithCallback (KeyboardClosed callback) {
		OnKeyboardClosedCallback += callback;
		return Select();
	}

	public override bool Select () {
		base.Select();
		var textFields = FindObjectsOfType<TextField>();
		foreach (var textField in textFields)
		{
			if (textField != this)
				textField.CloseKeyboard(); 
		}
		touchScreenKeyboard = TouchScreenKeyboard.Open(inputString, keyboardType, autocorrection: false, multiline: false, secure: secure, alert: false, textPlaceholder: defaultText);
		return true;
	}

	public void CloseKeyboard () {
		touchScreenKeyboard = null;
		if (OnKeyboardClosedCallback != null) {
			OnKeyboardClosedCallback();
			OnKeyboardClosedCallback = null;
		}
	}

	protected override void Update () {
		base.Update();
		
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			#if UNITY_ANDROID || UNITY_WP8
		    	Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.WP8Player
			#else
		    	Application.platform == RuntimePlatform.OSXWebPlayer ||
			    Application.platform == RuntimePlatform.OSXPlayer
			#endif
			)
		{
			if (touchScreenKeyboard != null && textMesh != null)
			{
				inputString = touchScreenKeyboard.text;
				if (secure) {
					textMesh.text = new string('*', inputString.Length);
				} else {
					textMesh.text = inputString;
				}
				if (touchScreenKeyboard.done)
				{
					CloseKeyboard();
				}
			}
		}
		
		if (textMesh.text == string.Empty) {
			textMesh.text = defaultText;
			inputString = string.Empty;
		}
	}

	public delegate void KeyboardClosed();
}
