/*
 * Makes this camera sort transparent objects along its view axis, not by distance.
 */
using UnityEngine;

public class SortModeFix : MonoBehaviour {
	void Start() {
		GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
	}
}
