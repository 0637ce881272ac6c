using UnityEngine;

/// <summary>
/// A clickable that only blocks: HelperFuncs.FindClickableObject skips it by its exact type.
/// </summary>
public class ClickableWall : ClickableObject {

}
