/*
 * Gives a 3D TextMesh a drop shadow by cloning its own object as a child, offset right, down and
 * back, and tinted with shadowColor. Start builds the clone and gives the original a private
 * material with an above-shadow shader. Update keeps the clone's text, alpha and renderer
 * visibility in step with the original every frame. OnEnable and OnDisable mirror the original's
 * active state onto the shadow.
 */
using UnityEngine;

public class Shadow3DText : MonoBehaviour {
	public float shadowXYOffset = 0.2f;
	public float shadowZOffset = 0.1f;
	public Color shadowColor = Color.black;
	
	private GameObject shadow;
	private TextMesh shadowTextMesh;
	private TextMesh textMesh;
	private Renderer shadowRenderer;
	private Renderer myRenderer;
	private Material myRendererMaterial;
	private Material shadowRendererMaterial;
	
	void Start() {
		shadow = Instantiate(gameObject) as GameObject;
		// The clone carries this component too, and disabling it keeps the copy from cloning
		// itself again.
		shadow.GetComponent<Shadow3DText>().enabled = false;
		shadow.transform.parent = transform;
		Vector3 shadowLocalPos = Vector3.zero;
		shadowLocalPos.x += shadowXYOffset;
		shadowLocalPos.y -= shadowXYOffset;
		shadowLocalPos.z += shadowZOffset;
		shadow.transform.localPosition = shadowLocalPos;
		shadow.transform.localRotation = Quaternion.identity;
		shadow.transform.localScale = Vector3.one;
		shadowTextMesh = shadow.GetComponent<TextMesh>();

		// The material is copied first so the shader swap does not reach other texts that share
		// it.
		renderer.material = new Material(renderer.material);
		renderer.material.shader = Shader.Find("GUI/3DText above shadow");


		shadow.renderer.material.color = shadowColor;

		textMesh = GetComponent<TextMesh>();
		shadowRenderer = shadow.GetComponent<Renderer>();
		myRenderer = GetComponent<Renderer>();
		myRendererMaterial = myRenderer.material;
		shadowRendererMaterial = shadowRenderer.material;
	}
	void OnDisable() {
		// shadow stays null until Start runs, so both handlers check it first.
		if (shadow) {
			shadow.SetActive(false);
		}
	}
	void OnEnable() {
		if (shadow) {
			shadow.SetActive(true);
		}
	}
	void Update() {
		if (shadowTextMesh.text != textMesh.text) {
			shadowTextMesh.text = textMesh.text;
		}
		Color shadowMaterialColor = shadowRendererMaterial.color;
		shadowMaterialColor.a = myRendererMaterial.color.a;
		shadowRendererMaterial.color = shadowMaterialColor;
		shadowRenderer.enabled = myRenderer.enabled;
	}
}
