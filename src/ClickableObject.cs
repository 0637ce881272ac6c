using UnityEngine;

/// <summary>
/// Base of everything the player can click. Its comment and action come from the level's
/// DialogCommentsParser, looked up by the object's name.
/// </summary>
public class ClickableObject : MonoBehaviour {

	public enum ClickableType {

		normal,
		spawnPoint

	}

	#region Vars
	public ClickableType type = ClickableType.normal;
	/// <summary>
	/// A disabled object still records a click but does not take it.
	/// </summary>
	public bool disabled = false;
	/// <summary>
	/// The PersistentData GAME_TIME value this object belongs to; -1 is any time.
	/// </summary>
	public int gameTime = -1;

	protected DialogCommentsParser comments = null;
	#endregion // Vars

	public bool IsInCurrentGameTime {

		get { return gameTime == -1 || gameTime == PersistentData.GetInt(PersistentData.GAME_TIME); }

	}

	#region Unity Callbacks
	protected virtual void Awake() {

		// One parser holds the comments of the whole level.
		comments = FindObjectOfType<DialogCommentsParser>();

	}

	protected virtual void Start() {}

	protected virtual void Update() {}
	#endregion // Unity Callbacks

	#region Public Methods
	/// <summary>
	/// Records the object as the last one clicked; returns false while it is disabled.
	/// </summary>
	public virtual bool Select() {

		PersistentData.SetString(PersistentData.CLICKED_OBJECT, name);

		return !disabled;

	}

	public virtual void Scroll(Vector2 fingerPos) {}

	/// <summary>
	/// Runs the action that the comments give this object ("none" when they give none).
	/// </summary>
	public virtual void DoAction() {

		ExecuteCommands(comments.GetAction(name, "none"));

	}

	public void DoComment() {

		comments.ShowComment(name);

	}

	public void Activate() {

		disabled = false;

	}

	public void Deactivate() {

		disabled = true;

	}

	/// <summary>
	/// Runs commands separated by ';'. "click=name" selects the active clickable of that name; a
	/// word it does not know, such as "none", does nothing.
	/// </summary>
	public static void ExecuteCommands(string commands) {

		foreach (string command in commands.Split(';')) {

			string[] parts = command.Trim().Split(new char[] { '=' }, 2);

			if (parts[0] == "click" && parts.Length == 2) {

				foreach (ClickableObject clickable in FindObjectsOfType<ClickableObject>()) {

					if (clickable.name == parts[1]) {

						clickable.Select();

						break;

					}

				}

			}

		}

	}
	#endregion // Public Methods

}
