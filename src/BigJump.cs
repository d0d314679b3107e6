/*
 * Jump powerup: Activate fails on a kinematic body, or unless a downward ray hits something within
 * half the collider height plus 0.3. On success it calls Bouncer.BounceAll, and FixedUpdate then
 * pushes up by bounceForce each step for bounceForceTime seconds.
 */
using UnityEngine;

public class BigJump : Powerup {
	
	public float bounceForce = 3000f;
	public float bounceForceTime = 0.1f;
	
	/// <summary>
	/// -1 means no push is running; otherwise it holds the seconds since activation.
	/// </summary>
	private float bounceForceTimer = -1;
	
	private Rigidbody myRigidbody;
	
	void Awake () {
		
		myRigidbody = GetComponent<Rigidbody>();
		
	}
	
	public override bool Activate () {
		
		if (myRigidbody.isKinematic) {
		
			return false;
		
		} else {
			
			if (Physics.Raycast(transform.position,Vector3.down,collider.bounds.size.y / 2f + 0.3f)) {
				bounceForceTimer = 0;
				Bouncer.BounceAll();
				return true;
			} else {
				return false;
			}
			
			
		}
	}
	
	void FixedUpdate () {
		
		if (bounceForceTimer > bounceForceTime) {
			bounceForceTimer = -1;
		}
		
		if (bounceForceTimer >= 0) {
			
			myRigidbody.AddForce(bounceForce * Vector3.up);
			
			bounceForceTimer += Time.deltaTime;
			
		}
		
	}
	
	public override void Reset () {
		
	}
	
}
