/*
 * Sets an object's transparency from a 0-1 amount and, while fading, lowers that amount each
 * physics step until the object destroys itself. Awake picks how alpha is applied and then shows
 * the object at full progress; SetFade starts or stops the fade.
 */
using UnityEngine;

public class Pointer : MonoBehaviour {

	/* FADE: */  
	enum State {
		FADING,
		IDLE
	}

	State state;
	
	bool useOpacity = true;
	private float alpha = 1;
	float fadeProgress = 1;

	//-----------------------------------------------------
	void Awake () {
		// Must run before SetOpacity, which relies on useOpacity to pick the material property.
		UpdateAlphaSettings();
		SetOpacity(fadeProgress);
	}
	
	//-----------------------------------------------------
	private float SmoothStep (float min, float max, float input) {
		float x = (input - min) / (max - min);
		return x * x * (3 - 2 * x);
	}

	//-----------------------------------------------------
	private void FixedUpdate()
	{
		if (state == State.FADING)
		{
			fadeProgress -= .02f;
			// The check reads alpha left by the previous step's SetOpacity, so destruction lags
			// the threshold by one step.
			if (alpha <= .05f)
			{
				alpha = 0;
				Destroy(gameObject);
				
				state = State.IDLE;
			}
			SetOpacity(fadeProgress);
		}
	}

	//-----------------------------------------------------
	public void SetTargetOpacity(float amount) {
		SetOpacity(amount);
	}

	//-----------------------------------------------------
	public void SetOpacity(float amount) 
	{
		alpha = HelperFuncs.Smoothstep(amount, 0,1);
		if (useOpacity)
		{
			GetComponent<Renderer>().material.SetFloat("_Opacity", alpha);
		}
		else
		{
			Color c = GetComponent<Renderer>().material.GetColor("_Color");
			c.a = alpha;
			GetComponent<Renderer>().material.SetColor("_Color", c);
		}
	}

	//-----------------------------------------------------
	protected void UpdateAlphaSettings()
	{
		// Materials exposing _Color get alpha written into that color's alpha channel; others
		// receive it through an _Opacity float.
		if(GetComponent<Renderer>().material.HasProperty("_Color"))
		{
			useOpacity = false;
		}
		else
		{
			useOpacity = true;
		}
	}

	//-----------------------------------------------------
	public void SetFade(bool yes) 
	{
		if(yes)
		{
			state = State.FADING;
		}
		else
		{
			state = State.IDLE;
		}
	}
}
