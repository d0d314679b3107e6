/*
 * Pushes a rigidbody that hits it with addedForce every physics step for about forceTime seconds,
 * and ignores new hits while its animation plays.
 */
using UnityEngine;

public class BouncerTile : MonoBehaviour {
	
	private Rigidbody collidedRigidbody;
	
	public Vector3 addedForce = Vector3.up * 2000;
	public float forceTime = 0.1f;
	private float forceTimer = -1;
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.rigidbody && (!animation || !animation.isPlaying))
		{
			collidedRigidbody = collision.rigidbody;
			forceTimer = 0;
			if (animation)
			{
				animation.Play();
			}
			if (audio)
			{
				audio.Play();
			}
		}
	}
	
	void FixedUpdate()
	{
		// With forceTime 0.1 and a 0.02 s step, the force is applied roughly six times before the
		// timer passes the limit. A destroyed body also ends the push.
		if (forceTimer > forceTime || !collidedRigidbody)
			forceTimer = -1;
		if (forceTimer >= 0)
		{
			collidedRigidbody.AddForce(addedForce);
			forceTimer += Time.deltaTime;
		}
	}
}
