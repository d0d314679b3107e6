/*
 * Sets this object's world rotation to the main camera's every frame, using transforms cached in
 * Start, so it always faces the way the view does.
 */
using UnityEngine;

/// Rotation copy script. This copies the main camera's rotation to this object.

public class CopyCameraRotation : MonoBehaviour
{
	
    /// Make sure transform component is cached for speed.
	private Transform myTransform;
	
    /// Camera transform reference.
	private Transform cameraTransform;
	
    /// Component caching.
	private void Start()
	{
		myTransform = transform;
		cameraTransform = Camera.main.transform;
	}
	
    /// Copy camera rotation.
	private void Update()
	{
		myTransform.rotation = cameraTransform.rotation;
	}
	
}
