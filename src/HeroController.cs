using UnityEngine;

/// <summary>
/// The hero, on the "hero" object. It faces right while its localScale.x is positive and turns by
/// flipping that sign.
/// </summary>
public class HeroController : MonoBehaviour {

	public enum Direction {

		Left,
		Right

	}

	public bool FacingRight {

		get { return transform.localScale.x > 0; }

	}

	#region Public Methods
	/// <summary>
	/// Turns the hero to the direction; InteractionType.NONE asks for nothing more.
	/// </summary>
	public void Interact(ClickableWalkTo.InteractionType type, Direction direction, ClickableObject target) {

		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * ((direction == Direction.Right) ? 1 : -1);
		transform.localScale = scale;

	}

	public void Save() {

		PersistentData.SetState(PersistentData.PLAYER_IS_FACING_RIGHT, FacingRight ? PersistentData.State.ENABLED : PersistentData.State.DISABLED);

	}

	/// <summary>
	/// Stops the hero by disabling it.
	/// </summary>
	public void Quit() {

		enabled = false;

	}
	#endregion // Public Methods

}
