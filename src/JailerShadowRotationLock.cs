/*
 * Copies the body's yaw onto this object every frame, while this object keeps its own pitch and
 * roll.
 */
using UnityEngine;

/// <summary>
/// A script to allow the Shadow under the Jailer to remain accurate regardless of wherever the player's camera is.
/// </summary>

public class JailerShadowRotationLock : MonoBehaviour {

	/// <summary>
	/// Must be assigned, because LateUpdate reads its yaw every frame.
	/// </summary>
	public Transform body;
	private Transform myTransform;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// LateUpdate is called once per frame, after Update
	void LateUpdate () {
		myTransform.eulerAngles = new Vector3 (myTransform.eulerAngles.x,body.eulerAngles.y,myTransform.eulerAngles.z);
	}
}
