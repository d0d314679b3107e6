/*
 * Runs a boss as a state machine driven by the ball's position. Update reads the ball each frame.
 * In Idle it picks the next attack from attackStep, in Tracking it turns toward the ball until
 * Charge, in Charging it drives forward while two raycast sensors find floor ahead and no solid
 * obstacle, and in FloorAttack it keeps facing the ball. Jump and floor attacks continue through
 * JumpDone and FallDone, which are called from outside this class: they place the pyramid over the
 * ball or a random platform, play the fall, then return to Idle or start the floor attack. Die,
 * broadcast by a breaking floor, ends the fight and loads the end scene through two timed Invokes.
 */
using UnityEngine;

public class Pyramid : MonoBehaviour
{
	public float turnSpeed = 90;
	public float chargeSpeed = 6;
	private Transform ball;
	private Vector3 ballPosition;
	private Vector3 targetPos;
	private Transform thisTransform;
	/// <summary>
	/// Update ignores Waiting, so the boss does nothing until another state is set.
	/// </summary>
	private State currentState = State.Waiting;
	public GameObject noJumpObj;
	/// <summary>
	/// Start fills this from every collider under noJumpObj, itself included. A ball inside any of
	/// their world-space bounding boxes blocks the jump attack.
	/// </summary>
	private Collider[] noJumpZones;
	/// <summary>
	/// Jumps land from this height, and floor attacks from one unit above it.
	/// </summary>
	private float origY;
	public Transform[] platforms;
	public GameObject[] corners;
	public GameObject[] topDownSpikeMovers;
	public GameObject[] leftRightSpikeMovers;
	public GameObject topdownWall;
	public GameObject leftRightWall;
	public GameObject[] breakingFloorAreas;
	/// <summary>
	/// SetIdle steps this counter 0, 1, 2, 3 and back to 0. Update turns 0 and 1 into jumps, 2 into
	/// Waiting with the angry animation, and 3 into the floor attack.
	/// </summary>
	private int attackStep = 0;
	private GameObject black;
	public GameObject face;
	public Texture2D[] faces;
	public GameObject floorHitEffect;
	private bool floor;
	private bool obstacle;
	public float impactForce = 1000;
	public float impactRadius = 4;
	
	private enum State
	{
		JumpAttack, Falling, Tracking, Charging, Shooting, FloorAttack, Idle, Waiting
	}

	void Start()
	{
		ball = Game.Singleton.GetBall().transform;
		thisTransform = this.transform;
		noJumpZones = noJumpObj.GetComponentsInChildren<Collider>();
		origY = thisTransform.position.y;
		// This replaces any breaking floors assigned in the inspector with every object tagged
		// pyramidbreakingfloors.
		breakingFloorAreas = GameObject.FindGameObjectsWithTag("pyramidbreakingfloors");
		black = GameObject.Find("endblack");
	}

	void Update()
	{
		ballPosition = ball.position;
		if (currentState == State.Idle)
		{
			bool allowJump = true;
			switch (attackStep)
			{
				case 0:
					// The jump goes ahead only if the ball is outside every no-jump zone.
					// Otherwise attackStep becomes 3, and because the state stays Idle, the floor
					// attack starts on the next frame.
					foreach (Collider c in noJumpZones)
					{
						if (c.bounds.Contains(ballPosition))
						{
							allowJump = false;
							break;
						}
					}
					if (allowJump)
					{
						JumpAttack();
					}
					else
					{
						attackStep = 3;
						break;
					}
				break;
				case 1:
					foreach (Collider c in noJumpZones)
					{
						if (c.bounds.Contains(ballPosition))
						{
							allowJump = false;
							break;
						}
					}
					if (allowJump)
					{
						JumpAttack();
					}
					else
					{
						attackStep = 3;
						break;
					}
				break;
				case 2:
					currentState = State.Waiting;
					animation.Play("pyramid_angry");
				break;
				case 3:
					FloorAttack();
				break;
			}
		}
		else if (currentState == State.Tracking)
		{
			// Charge is tried only once the facing is within one degree of the ball. Charge
			// switches to Charging only within 7 units, so a distant ball keeps the boss tracking
			// and checking again each frame.
			if (TurnTowardsPlayer())
			{
				Charge();
			}
				
		}
		else if (currentState == State.Charging)
		{
			// Sensors for checking floor and wall
			floor = false;
			// Floor sensor: a ray from one unit ahead, pointing forward and 45 degrees down, with
			// length 2√2 ≈ 2.83 units. Any non-trigger hit counts as floor.
			Vector3 rayPosition = thisTransform.forward * 2f + thisTransform.up * -2f;
			Ray dropRay = new Ray(thisTransform.position+(thisTransform.forward*1f), rayPosition.normalized);
			RaycastHit[] hits = Physics.RaycastAll(dropRay, rayPosition.magnitude);
			foreach (RaycastHit hit in hits)
			{
				if (!hit.collider.isTrigger)
				{
					floor = true;
					break;
				}
			}
			
			obstacle = false;
			// Obstacle sensor: a straight 2-unit ray forward from the centre. The first
			// non-trigger hit in the array is kept as target, and RaycastAll does not sort its
			// hits by distance.
			rayPosition = thisTransform.forward * 2f;
			dropRay = new Ray(thisTransform.position, rayPosition.normalized);
			hits = Physics.RaycastAll(dropRay, rayPosition.magnitude);
			RaycastHit target = new RaycastHit();
			foreach (RaycastHit hit in hits)
			{
				if (!hit.collider.isTrigger)
				{
					obstacle = true;
					target = hit;
					break;
				}
			}
			
			// Moving
			if (floor && !obstacle)
			{
				// Translate defaults to local space, so this moves along the pyramid's own forward
				// axis at chargeSpeed units per second.
				thisTransform.Translate(Vector3.forward * chargeSpeed * Time.deltaTime);
			}
			else if (target.collider)
			{
				if (target.collider.tag == "Player")
				{
					thisTransform.Translate(Vector3.forward * chargeSpeed * Time.deltaTime);
				}
			}
		}
		else if (currentState == State.FloorAttack)
		{
			transform.LookAt(new Vector3(ballPosition.x, transform.position.y, ballPosition.z));
		}
	}
	
	/// <summary>
	/// Called by PyramidAttackTrigger. It only plays the angry animation and leaves the state
	/// unchanged.
	/// </summary>
	public void Attack()
	{
		animation.Play("pyramid_angry");
	}
	
	void JumpAttack()
	{
		currentState = State.JumpAttack;
		animation.Play("pyramid_jump");
	}
	
	void Track()
	{
		currentState = State.Tracking;
	}
	
	void Charge()
	{
		if (Vector3.Distance(thisTransform.position, ballPosition) < 7f)
		{
			currentState = State.Charging;
		}
		// The charge animation plays even when the ball is over 7 units away and the state remains
		// Tracking.
		animation.Play("pyramid_charge");	
	}
	
	void FloorAttack()
	{
		currentState = State.FloorAttack;
		animation.Play("pyramid_jump");
	}
	
	void JumpDone()
	{
		// The no-jump zones are checked again because the ball may have entered one during the
		// jump. If so, the state becomes FloorAttack and the recursive call takes the platform
		// branch below.
		if (currentState == State.JumpAttack)
		{
			bool allowJump = true;
			foreach (Collider c in noJumpZones)
			{
				if (c.bounds.Contains(ballPosition))
				{
					allowJump = false;
					break;
				}
			}
			if (allowJump)
			{ 
				transform.LookAt(new Vector3(ballPosition.x, thisTransform.position.y, ballPosition.z));
				// After turning to face the ball horizontally, the pyramid teleports directly
				// above it at origY, so the fall lands on the ball's last position.
				thisTransform.position = new Vector3(ballPosition.x, origY, ballPosition.z);
				Fall();
			}
			else 
			{
				currentState = State.FloorAttack;
				JumpDone();
				return;
			}
		}
		else if (currentState == State.FloorAttack)
		{
			// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
			// be picked. platforms needs at least one entry.
			Transform platform = platforms[Random.Range(0, platforms.Length)];
			thisTransform.position = new Vector3(platform.position.x, origY+1f, platform.position.z);
			Fall();
		}
	}
	
	void Fall()
	{
		animation.Play("pyramid_fall");
	}
	
	void FallDone()
	{
		// A finished jump fall advances the attack cycle through SetIdle. A finished floor-attack
		// fall plays the floor attack and stays in FloorAttack.
		if (currentState == State.JumpAttack)
		{
			SetIdle();
		}
		else if (currentState == State.FloorAttack)
		{
			animation.Play("pyramid_floorattack");
		}
	}
	
	void CheckFloors()
	{
		// Only jump landings crack floors. For each breaking area whose collider bounds contain
		// the pyramid's position, and only while the ball is alive, ChangeMaterial is broadcast
		// from the area's parent down.
		if (currentState == State.JumpAttack)
		{
			foreach (GameObject floorArea in breakingFloorAreas)
			{
				if (floorArea.collider.bounds.Contains(thisTransform.position) && Game.Singleton.GetBall().alive)
				{
					floorArea.transform.parent.BroadcastMessage("ChangeMaterial", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	void SetIdle()
	{
		currentState = State.Idle;
		if (attackStep == 3)
		{
			attackStep = 0;
		} 
		else
		{
			attackStep++;
		}
	}
	
	void TriggerCorners()
	{
		foreach (GameObject corner in corners)
		{
			corner.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// n picks the pattern. 1 drops the top-down wall and fires the left-right movers in shuffled
	/// order. 2 drops both walls, sends the left-right wall a delayed trigger with 10, and fires
	/// the top-down movers shuffled. Any other n does nothing.
	/// </summary>
	void TriggerSpikewall(int n)
	{
		if (n == 1)
		{
			Handheld.Vibrate();
			topdownWall.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);		
			
			leftRightSpikeMovers = Reshuffle(leftRightSpikeMovers);
			for (int j = 0; j < leftRightSpikeMovers.Length; j++)
			{
				// Each mover gets its shuffled index j as the delay argument. With three movers,
				// they receive 0, 1 and 2.
				leftRightSpikeMovers[j].BroadcastMessage("DelayedTriggerDown", j, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (n == 2)
		{
			Handheld.Vibrate();
			topdownWall.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
			leftRightWall.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
			leftRightWall.BroadcastMessage("DelayedTriggerDown", 10, SendMessageOptions.DontRequireReceiver);
			
			topDownSpikeMovers = Reshuffle(topDownSpikeMovers);
			for (int j = 0; j < topDownSpikeMovers.Length; j++)
			{
				topDownSpikeMovers[j].BroadcastMessage("DelayedTriggerDown", j, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// This is an in-place Fisher–Yates shuffle: position i swaps with a random index from i to
	/// Length-1, and the same array is returned. For three items, i = 0 picks from 0..2 and i = 1
	/// from 1..2.
	/// </summary>
	private GameObject[] Reshuffle(GameObject[] objs)
	{
		for (int i = 0; i < objs.Length; i++)
		{
			GameObject t = objs[i];
			int r = Random.Range(i, objs.Length);
			objs[i] = objs[r];
			objs[r] = t;
		}
		return objs;
	}
	
	private bool TurnTowardsPlayer()
	{
		Vector2 A = new Vector2(thisTransform.position.x, thisTransform.position.z);
		Vector2 B = new Vector2(ball.position.x, ball.position.z);
		Vector2 targetDelta = B-A;
		
		// Calculate angle
		float angle = Vector2.Angle(Vector2.up, targetDelta);
		if (targetDelta.x < 0)
			angle = -angle;
		
		// Delta
		float delta = Mathf.DeltaAngle(this.transform.eulerAngles.y, angle);
		if(delta > 1 || delta < -1)
		{
			this.transform.Rotate(Vector3.up, Mathf.Sign(delta) * turnSpeed * Time.deltaTime);
			return false;
		}
		return true;
	}
	
	void Die()
	{
		// Waiting stops all Update behaviour, and a non-kinematic rigidbody with gravity lets the
		// body drop. End follows after 3 seconds, and the level change 1.5 seconds after that.
		currentState = State.Waiting;
		animation.Stop();
		Invoke("End", 3);
		audio.Play();
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
	}
	
	
	void End()
	{
		GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = false;
		black.SetActive(true);
		black.animation.Play();
		Invoke("ChangeLevel", 1.5f);
	}
	
	void ChangeLevel()
	{
		LoadingScreen.LoadLevel("End Comic");
	}
	
	void SwitchFace(int i)
	{
		// i must be a valid index into faces.
		face.renderer.material.mainTexture = faces[i];
	}
	
	void SpawnFloorHitEffect()
	{
		// The effect and the push both start 0.74 units below the pyramid's centre.
		Vector3 effectPos = new Vector3(transform.position.x, transform.position.y-0.74f, transform.position.z);
		Instantiate(floorHitEffect, effectPos, transform.rotation);
		Collider[] colliders = Physics.OverlapSphere(effectPos, impactRadius);
		foreach(Collider nearbyObject in colliders)
		{
			// Only Player-tagged colliders that have a rigidbody are pushed. AddExplosionForce
			// weakens with distance and gives nothing beyond impactRadius.
			if (nearbyObject.tag == "Player")
			if (nearbyObject.rigidbody)
			{
				nearbyObject.rigidbody.AddExplosionForce (impactForce, effectPos, impactRadius);
			}
		}		
		
	}
}
