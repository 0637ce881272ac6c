/*
 * Toggles a clickable object's spark effects on and off at random intervals. StartSparkEffects
 * arms the cycle. Update then alternates ShowSparks and HideSparks whenever the current phase's
 * delay has passed. Each of those draws the next delay from the on or off range and resets
 * startTime. Showing enables renderers, particle emission, active marker colours and the audio
 * loop, and hiding reverses each. While the object is disabled or the cycle is stopped, Update
 * hides any visible sparks and does nothing else.
 */
using System;
using UnityEngine;

public class SparkEffects : ClickableObject
{
	[SerializeField] private float minSparksOnTime = 0.2f;
	[SerializeField] private float maxSparksOnTime = 1.99f;
	[SerializeField] private float minSparksOffTime = 0.2f;
	[SerializeField] private float maxSparksOffTime = 0.99f;
	
	private bool continueTogglingSparks = false;
	[SerializeField] private bool playOnStart;
	[SerializeField] private ParticleSystem[] particleSystems;
	[SerializeField] private Renderer[] objectsAffected;
	
	[SerializeField] private MarkerChanges[] markers;
	
	private bool sparksVisible = false;
	private float startTime;
	private float delay;

	[SerializeField] private AudioLoop audioLoop;

	[Serializable]
		private class MarkerChanges
	{
		public HeroTinter tinter;
		public string markerName;
		public Color activeColor;
		public Color inactiveColor;
			
	}
	
	protected override void Awake()
	{
		base.Awake();
		foreach(MarkerChanges markerChange  in markers)
		{
			if(markerChange.tinter == null)
			{
				Debug.LogError(GetType() + " - Have an assigned marker change but missing a Tinter reference in the \"" + name + "\" GameObject.");
			}
		}
		
		// Hiding here puts every renderer, particle system and marker in the off state before
		// Start can begin the cycle.
		StopSparkEffects();
	}
	
	protected override void Start()
	{
		base.Start();
		if(playOnStart && !disabled)
		{
			StartSparkEffects();
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Checked every frame, so if disabled becomes true mid-cycle, the sparks are hidden on the
		// next Update even without StopSparkEffects.
		if(disabled || !continueTogglingSparks)
		{
			if(sparksVisible)
			{
				HideSparks();
			}
			return;
		}
		
		if(Time.time - startTime > delay)
		{
			if(sparksVisible)
			{
				HideSparks();
			}
			else
			{
				ShowSparks();
			}
		}
	}
	
	public void StartSparkEffects()
	{
		if(disabled) { return; }
		startTime = Time.time;
		// The first delay comes from the on range but times the hidden state, so sparks first
		// appear after 0.2 to 1.99 seconds by default.
		delay = UnityEngine.Random.Range(minSparksOnTime, maxSparksOnTime);
		continueTogglingSparks = true;
	}
	
	public void StopSparkEffects()
	{
		continueTogglingSparks = false;
		HideSparks();
	}

	public bool IsEnabled ()
	{
		return continueTogglingSparks;
	}
	
	private void ShowSparks()
	{
		if(disabled) { return; }
		foreach (Renderer rend in objectsAffected)
		{
			// Each affected renderer's object must carry a ClickableObject, which is activated
			// along with the renderer.
			rend.gameObject.GetComponent<ClickableObject>().Activate();
			rend.enabled = true;
		}
		
		foreach (ParticleSystem ps  in particleSystems)
		{
			var emn = ps.emission;
			emn.enabled = true;
			ps.Play();
		}
		
		foreach (MarkerChanges changes in markers)
		{
			if(changes.tinter != null)
			{
				changes.tinter.SetMarkerColor(changes.markerName, changes.activeColor);
			}
		}

		if (audioLoop != null) {
			audioLoop.Play();
		}
		
		// With the defaults, sparks stay visible 0.2 to 1.99 seconds and hidden 0.2 to 0.99
		// seconds between toggles.
		delay = UnityEngine.Random.Range(minSparksOnTime, maxSparksOnTime);
		startTime = Time.time;
		sparksVisible = true;
	}
	
	private void HideSparks()
	{
		foreach (Renderer rend in objectsAffected)
		{
			rend.gameObject.GetComponent<ClickableObject>().Deactivate();
			rend.enabled = false;
		}
		
		foreach (ParticleSystem ps  in particleSystems)
		{
			var emn = ps.emission;
			emn.enabled = false;
			ps.Stop();
		}
		
		foreach (MarkerChanges changes in markers)
		{
			if(changes.tinter != null)
			{
				changes.tinter.SetMarkerColor(changes.markerName, changes.inactiveColor);
			}
		}

		if (audioLoop != null) {
			audioLoop.Stop();
		}
		
		startTime = Time.time;
		sparksVisible = false;
		delay = UnityEngine.Random.Range(minSparksOffTime, maxSparksOffTime);
	}
	
}
