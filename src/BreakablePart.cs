/*
 * A debris piece that plays its sound on hard hits and is destroyed with an effect when the player
 * hits it while unparented or a breaker hits it. It also removes itself once it falls below
 * lowLimit.
 */
using UnityEngine;

public class BreakablePart : MonoBehaviour {

	public GameObject destroyEffect;
	private Rigidbody myRigidbody;
	public float lowLimit = -20;
	
	public float soundSpeed = 1.5f;
	// Use this for initialization
	void Start () {
		myRigidbody = rigidbody;
	}
	
	
	void OnCollisionEnter(Collision collision)
	{
		if (audio && audio.enabled && !audio.isPlaying)
		{
			// Hits against other BreakablePart pieces stay silent.
			if (collision.relativeVelocity.magnitude >= soundSpeed && collision.collider.GetComponent<BreakablePart>() == null)
				audio.Play();
		}
		
		if ((collision.transform.tag == "Player" && !transform.parent) || collision.transform.tag == "breaker")
		{
			Instantiate(destroyEffect, transform.position, transform.rotation);
			Destroy(gameObject);
			if (collision.rigidbody && !collision.rigidbody.isKinematic)
			{
				// The hitting body keeps 80% of its velocity, so (5,0,-2) becomes (4,0,-1.6).
				collision.rigidbody.velocity = new Vector3(collision.rigidbody.velocity.x * 0.8f, collision.rigidbody.velocity.y*0.8f, collision.rigidbody.velocity.z*0.8f);
			}
		}
	}
	
	void Update()
	{
		if (myRigidbody.position.y < lowLimit)
		{
			Destroy(gameObject);
		}
	}
}
