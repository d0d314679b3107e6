/*
 * Applies inspector-set colors at start: the scene-wide ambient light and the Light component on
 * this object.
 */
using UnityEngine;

public class Lighting : MonoBehaviour {
	public Color ambientColor;

	private Light directionalLight;
	public Color directionalColor;

	// Use this for initialization
	void Start () {
		RenderSettings.ambientLight = ambientColor;

		directionalLight = GetComponent<Light>();
		directionalLight.color = directionalColor;
	}
}
