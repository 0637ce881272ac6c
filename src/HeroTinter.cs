using UnityEngine;

/// <summary>
/// Tints the hero with the colour of the nearest of its markers (child objects with a renderer).
/// </summary>
public class HeroTinter : MonoBehaviour {

	#region Public Methods
	/// <summary>
	/// Gives the marker the colour, then tints the "hero" object with the colour of the marker
	/// nearest to it along x.
	/// </summary>
	public void SetMarkerColor(string markerName, Color color) {

		Renderer[] markers = GetComponentsInChildren<Renderer>();

		foreach (Renderer marker in markers) {

			if (marker.gameObject != gameObject && marker.name == markerName) {

				marker.material.color = color;

			}

		}

		GameObject hero = GameObject.Find("hero");

		if (hero == null) {

			return;

		}

		Renderer nearest = null;
		float heroX = hero.transform.position.x;

		foreach (Renderer marker in markers) {

			if (marker.gameObject != gameObject && (nearest == null || Mathf.Abs(marker.transform.position.x - heroX) < Mathf.Abs(nearest.transform.position.x - heroX))) {

				nearest = marker;

			}

		}

		if (nearest != null) {

			hero.GetComponent<Renderer>().material.color = nearest.material.color;

		}

	}
	#endregion // Public Methods

}
