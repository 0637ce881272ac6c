/*
 * Makes the object's material flicker by setting a random alpha between minAlphaValue and
 * maxAlphaValue, then waiting a random 0.05 to 0.15 seconds by default, in an endless loop. Awake
 * checks the renderer and material and records the starting colour. Start then launches the
 * coroutine. It keeps the starting RGB and changes only alpha, or writes an _Opacity float when
 * the shader has no _Color.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class AlphaChanger : MonoBehaviour
{
	//============================= Variables ============================//
	//============== Variables : Editor ==============//
	#region Editor
	[SerializeField] private float minWaitTime = 0.05f; // Seconds
	[SerializeField] private float maxWaitTime = 0.15f; // Seconds
	[SerializeField] private float minAlphaValue = 0.8f;
	[SerializeField] private float maxAlphaValue = 1f;
	#endregion

	//============== Variables : Private ==============//
	#region Private
	//============== Variables : Private : Component ==============//

	private Material mat;
	private bool hasColor = false;
	//============== Variables : Private : Value ==============//
	private Color startColor = Color.white;
	private float randAlphaValue;
	#endregion

	//============================ Awake/Start ===========================//
	#region - Awake/Start -
	void Awake()
	{
		if(!GetComponent<Renderer>())
		{
			Debug.LogError(GetType() + " - Error: Missing a renderer on \"" + name + "\"!");
			// Deactivating here means Start and the coroutine never run without a material.
			this.gameObject.SetActive(false);
			return;
		}
		
		if(!GetComponent<Renderer>().material)
		{
			Debug.LogError(GetType() + " - Error: Missing a material on \"" + name + "\"!");
			this.gameObject.SetActive(false);
			return;
		}
		
		// Renderer.material gives this renderer its own material instance, so the flicker does not
		// change other objects that share the material.
		mat = GetComponent<Renderer>().material;
		
		hasColor = mat.HasProperty("_Color");
		if(hasColor)
		{
			startColor = mat.color;
		}
	}

	void Start ()
	{
		StartCoroutine(ChangeAlpha());
	}

	#endregion

	//============================= Method : Private =========================//
	#region     #### - Method : Private - #### 
	private IEnumerator  ChangeAlpha ()
	{
		while (true)
		{
			randAlphaValue = UnityEngine.Random.Range(minAlphaValue, maxAlphaValue);
			if(hasColor)
			{
				mat.color = new Color(startColor.r, startColor.g, startColor.b, randAlphaValue);
			}
			else
			{
				mat.SetFloat("_Opacity", randAlphaValue);
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(minWaitTime, maxWaitTime));
		}
	}
	#endregion
}
