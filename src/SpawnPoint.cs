/*
 * A clickable spawn marker: selecting it shows its comment, and its action runs scripted commands,
 * then has the hero interact facing the set direction.
 */
using UnityEngine;

public class SpawnPoint : ClickableObject {

	public HeroController.Direction direction = HeroController.Direction.Left;

	#region 'ClickableObject' Overrides
	protected override void Awake() {
		
		base.Awake();
		// Assigned after base.Awake, so this value wins over anything the base sets.
		type = ClickableType.spawnPoint;

	}

	protected override void Start() {
	
		base.Start();

	}

	public override bool Select() {

		if (enabled) {
			
			DoComment();

		}

		// Always false, whether or not it commented.
		return false;
	
	}

	public override void DoAction() {
		
		// Falls back to none when no action is defined for this object's name.
		string action = comments.GetAction(name, "none");
		ExecuteCommands(action);
		
		GameObject hero = GameObject.Find("hero");
		if (hero != null) {
			
			HeroController heroController = hero.GetComponent<HeroController>();
			heroController.Interact(ClickableWalkTo.InteractionType.NONE, direction, null);

		}
	
	}
	#endregion 'ClickableObject' Overrides

	#region Unity Callbacks
	private void OnDrawGizmos() {

		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, 5), new Vector3(7.4f, 22.4f, 0.1f));

	}
	#endregion // Unity Callbacks

}
