using UnityEngine;

/// <summary>
/// Makes the attached object scroll across its texture
/// </summary>
public class ScrollTexture :	MonoBehaviour {
	//============================= Variables ============================//
	#region Editor Variables
	/// <summary>
	/// Speeds that texture is scrolling at
	/// </summary>
	public float uSpeed, vSpeed;
	#endregion Editor Variables

	#region Private Variables
	/// <summary>
	/// Material component
	/// </summary>
	private Material material;

	/// <summary>
	/// Offset of the texture
	/// </summary>
	private Vector2 offset;

	/// <summary>
	/// Offset speed
	/// </summary>
	private Vector2 speed;
	#endregion Private Variables

	/// <summary>
	/// Initialize variables
	/// </summary>
	private void Start() {
		//Save material component
		material	= GetComponent<Renderer>().material;

		//Default offset
		offset		= new Vector2();
	}

	/// <summary>
	/// Moves the texture
	/// </summary>
	private void FixedUpdate() {
		//Calculate new offset
		offset = new Vector2((offset.x + uSpeed * Time.deltaTime) % 1, (offset.y + vSpeed * Time.deltaTime) % 1);

		//Update texture offset
		material.SetTextureOffset("_MainTex", offset);
	}
}
