/*
 * Keeps the object at its starting local rotation, applied as a world rotation, whatever its
 * parent does.
 */
using UnityEngine;

/** This script can be attached to a ShadowProjector to make it ignore
	rotations of its parent. This makes sure it stays pointing up at all
	times so the ball's shadow doesn't get messed up. */
public class ShadowProjectorRotationLock : MonoBehaviour
{
	Quaternion startRotation;
	Transform myTransform;
	
	// Use this for initialization
	void Start ()
    {
        myTransform = transform;
		startRotation = transform.localRotation;
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        // In LateUpdate this overrides parent rotations made earlier in the frame.
        myTransform.rotation = startRotation;
	}
}
