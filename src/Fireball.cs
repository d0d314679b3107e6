/*
 * Dash powerup: Activate sends the ball along its horizontal velocity at speed, with heavy mass, a
 * raised velocity limit and the flame trail. While the timer runs, FixedUpdate replaces any Wall
 * in the path with its broken version and crush effect. Update ends the dash after duration
 * seconds by restoring the limit and a mass of 10, and OnDisable does the same.
 */
using UnityEngine;

public class Fireball : Powerup {

	public bool activated = false;

	private Ball ball;

	public ParticleSystem flameTrail;

	private float origVelocityLimit;
	/// <summary>
	/// -1 means idle; from 0 it counts the seconds into the current dash.
	/// </summary>
	private float timer = -1;
	public  float duration = 0.5f;
	public  float speed = 10f;

	private Vector3 dir;

	private Rigidbody myRigidbody;
	
	void Start () {
		
		myRigidbody = rigidbody;
		
		ball = gameObject.GetComponent<Ball> ();
		
		origVelocityLimit = ball.velocityLimit;
	}
	
	
	void Update () {
		
		if (timer < duration && timer >= 0) {

			timer += Time.deltaTime;
		
		} else if (timer >= duration) {

			ball.velocityLimit = origVelocityLimit;

			myRigidbody.mass = 10f;
			
			timer = -1;

			flameTrail.Stop();
			flameTrail.enableEmission = false;

			activated = false;
		
		}

	}

	public override bool Activate ()
	{
		// Refuses a second activation while a dash is running.
		if (timer < 0) {
			
			// With no horizontal velocity the direction is zero, so the ball stops instead of
			// dashing.
			dir = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).normalized;

			myRigidbody.mass = 1000f;

			myRigidbody.velocity = dir * speed;

			timer = 0;

			origVelocityLimit = ball.velocityLimit;

			// Leaves room just above the dash speed, e.g. 11 for the default speed of 10.
			ball.velocityLimit = speed + 1f;

			flameTrail.Play();
			flameTrail.enableEmission = true;

			activated = true;

			return true;
		
		} else {
			
			return false;

		}
	}

	void FixedUpdate () {
		
		if (timer >= 0) {

			//Shoots a ray to a suitable interval
			
			RaycastHit[] hits = Physics.SphereCastAll(transform.position,ball.collider.bounds.extents.x,myRigidbody.velocity.normalized,myRigidbody.velocity.magnitude * Time.fixedDeltaTime);

			// The cast uses the ball's x extent as radius and one physics step of travel as
			// length, e.g. speed 10 at a 0.02 s step scans 0.2 units ahead.
			foreach (RaycastHit hit in hits) {
				if (hit.transform) {
					Wall wall = null;

					// A hit on a WallCollider counts only when its parent is tagged Wall, and the
					// Wall component is read from that parent.
					if (hit.transform.tag == "WallCollider") {
						if (hit.transform.parent.tag == "Wall") {
							wall = hit.transform.parent.GetComponent<Wall>();
						}
					} else if (hit.transform.tag == "Wall") {
						wall = hit.transform.GetComponent<Wall>();
					}

					if (wall != null) {

						GameObject broken = Instantiate(wall.brokenVersion,wall.transform.position,wall.transform.rotation) as GameObject;
						// The broken copy takes the wall's parent, so it stays in the same place
						// in the hierarchy.
						broken.transform.parent = wall.transform.parent;
						
						if (wall.crushEffect) {
							Instantiate (wall.crushEffect,wall.transform.position,wall.transform.rotation);
						}
						
						Destroy(wall.transform.gameObject);

					}

				}
			}

		}
		
	}

	void OnDisable () {
		if (ball) {
			ball.velocityLimit = origVelocityLimit;
			
			myRigidbody.mass = 10f;
			
			timer = -1;
			
			if (flameTrail) {
				flameTrail.Stop();
				flameTrail.enableEmission = false;
			}
			
			activated = false;
		}
	}

	public override void Reset ()
	{
		
	}
	
}
