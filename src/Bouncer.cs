/*
 * Lets BounceAll make every enabled instance jump at once. OnEnable and OnDisable keep a shared
 * static list, and Bounce gives an upward velocity change only to a body that stands on something.
 */
using UnityEngine;
using System.Collections.Generic;

/** Makes its body jump when the jump is pressed, if it stands on something. */
public class Bouncer : MonoBehaviour
{
	public float bounceSpeed = 4f;
	public float groundDistance = 0.3f;
	public AudioClip bounceSound;

	static List<Bouncer> bouncers = new List<Bouncer>();

	public static void BounceAll()
	{
		// The loop walks a copy of the list, so a bouncer enabled or disabled during the loop does
		// not break the enumeration; destroyed ones are skipped.
		foreach (Bouncer bouncer in bouncers.ToArray())
		{
			if (bouncer)
			{
				bouncer.Bounce();
			}
		}
	}

	void OnEnable()
	{
		bouncers.Add(this);
	}

	void OnDisable()
	{
		bouncers.Remove(this);
	}

	void Bounce()
	{
		Ball ball = GetComponent<Ball>();
		if (rigidbody.isKinematic || (ball && !ball.alive))
		{
			return;
		}
		// The ray starts at the object's position and reaches half the collider's height plus
		// groundDistance, e.g. 0.5 + 0.3 = 0.8 below it.
		if (Physics.Raycast(transform.position, Vector3.down, collider.bounds.extents.y + groundDistance))
		{
			rigidbody.AddForce(Vector3.up * bounceSpeed, ForceMode.VelocityChange);
			if (bounceSound && audio)
			{
				audio.PlayOneShot(bounceSound, AudioListener.pause ? 0f : AudioListener.volume);
			}
		}
	}
}
