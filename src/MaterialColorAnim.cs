/*
 * Lets an animation drive the color field, which Update copies every frame onto this object's own
 * material copy.
 */
using UnityEngine;

/// Helper class to control material color animatie on TextMesh materials.
public class MaterialColorAnim : MonoBehaviour
{
    /// The color for this animation frame.
	public Color color;
	
    /// The material copy instance.
	private Material mat;
	
    /// Created a material copy for this script, since there are multiple instances on the scene.
	private void Start()
	{
		mat = new Material(renderer.material);
	}
	
    /// Change material color and make the material assignment once again.
	private void Update()
	{
		mat.color = color;
		// Reassigning each frame keeps the renderer on this copy.
		renderer.material = mat;
	}
}
