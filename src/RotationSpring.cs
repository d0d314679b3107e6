/*
 * Pushes a rigidbody back toward its starting X rotation, with torque that grows with how far it
 * has tipped. Tilts of 5 degrees or less are ignored.
 */
using UnityEngine;

public class RotationSpring : MonoBehaviour {
	public float torque = 5;
	private float startAngle;
	private float angleDelta;
	private float torqueModifier;
	private Rigidbody myRigidbody;
	// Use this for initialization
	void Start () {
		startAngle = transform.eulerAngles.x;
		myRigidbody = rigidbody;
	}
	
	void FixedUpdate()
	{
		angleDelta = Mathf.DeltaAngle(startAngle, transform.eulerAngles.x);
		// A 45-degree tilt gives a modifier of 0.5, so half of torque is applied against the tilt.
		torqueModifier = Mathf.Abs(angleDelta)/90;
		if (Mathf.Abs (angleDelta) > 5) 
		{
			if (angleDelta < 0)
				myRigidbody.AddTorque(Vector3.right * torque * torqueModifier);
			else 
				myRigidbody.AddTorque(Vector3.right * -torque * torqueModifier);
		}
	}
}
