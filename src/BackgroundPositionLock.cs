/*
 * Snaps this object back to the world origin each frame, after any Update call has moved it.
 */
using UnityEngine;

public class BackgroundPositionLock : MonoBehaviour 
{
	private Transform myTransform;
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
	}
	
	// Called once per frame, after all Update calls
	void LateUpdate () 
	{
		myTransform.position = Vector3.zero;
	}
}
