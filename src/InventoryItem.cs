using UnityEngine;

/// <summary>
/// A carried item: HelperFuncs.FindClickableObject returns it whatever the game time is.
/// </summary>
public class InventoryItem : ClickableObject {

}
