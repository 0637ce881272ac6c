using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the comments and actions of the level's clickables, one parser in the level. The file
/// has one line per object: "objectName|comment|action"; the action may be left out, and empty
/// lines are skipped. A comment is shown in the TextMesh on the parser's own object.
/// </summary>
public class DialogCommentsParser : MonoBehaviour {

	#region Vars
	public TextAsset commentsFile = null;

	private TextMesh textMesh = null;
	private Dictionary<string, string> commentsByName = new Dictionary<string, string>();
	private Dictionary<string, string> actionsByName = new Dictionary<string, string>();
	#endregion // Vars

	#region Unity Callbacks
	private void Awake() {

		textMesh = GetComponent<TextMesh>();

		if (commentsFile == null) {

			Debug.LogError(GetType() + " - Error: Missing the comments file on \"" + name + "\"!");

			return;

		}

		foreach (string line in commentsFile.text.Split('\n')) {

			string[] parts = line.TrimEnd('\r').Split('|');

			if (parts[0] == string.Empty) {

				continue;

			}

			commentsByName[parts[0]] = (parts.Length > 1) ? parts[1] : string.Empty;
			actionsByName[parts[0]] = (parts.Length > 2) ? parts[2] : string.Empty;

		}

	}
	#endregion // Unity Callbacks

	#region Public Methods
	/// <summary>
	/// The object's action, or defaultAction when its line has none.
	/// </summary>
	public string GetAction(string objectName, string defaultAction) {

		string action;

		if (actionsByName.TryGetValue(objectName, out action) && action != string.Empty) {

			return action;

		}

		return defaultAction;

	}

	/// <summary>
	/// Writes the object's comment into the TextMesh (empty when it has none).
	/// </summary>
	public void ShowComment(string objectName) {

		string comment;

		commentsByName.TryGetValue(objectName, out comment);

		if (Game.DEBUG_BUILD) {

			Debug.Log(GetType() + " - ShowComment(" + objectName + "): " + comment);

		}

		textMesh.text = comment ?? string.Empty;

	}
	#endregion // Public Methods

}
