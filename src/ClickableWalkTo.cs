using UnityEngine;

/// <summary>
/// A clickable the hero walks to; the interaction tells the hero what to do on arrival.
/// </summary>
public class ClickableWalkTo : ClickableObject {

	public enum InteractionType {

		NONE

	}

}
