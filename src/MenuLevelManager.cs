using UnityEngine;

/// <summary>
/// The level manager of the menu scenes, on their main camera.
/// </summary>
public class MenuLevelManager : LevelManager {

}
