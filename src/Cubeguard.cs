/*
 * A guard that patrols waypoints in hops. Update switches from Idle to Patrol once there are
 * waypoints and the hop timer has passed. It then loops the hop animation, sliding and turning by
 * the amounts MoveMe sets and StopMe clears. MoveMe aims at the current waypoint, and StopMe picks
 * the next waypoint and hop length. CheckFloor hands the guard to physics when nothing solid lies
 * below it, and it is destroyed once it falls below destroyDepth.
 */
using UnityEngine;

public class Cubeguard : MonoBehaviour {
	public float destroyDepth = -100;
	public enum State { Patrol, Guard, Attacking, Idle };
	float baseHopLength = 2;
	float nextHopLength = 2;
	float hopInterval = 2;
	public Transform[] waypoints;
	public Transform body;
	public int currentWaypoint = 0;
	public GameObject deathEffect;
	Vector3 baseTurn = new Vector3(0,90,0);
	Vector3 nextTurn = new Vector3 (0, 90f, 0);
	float nextHop = 0;
	public State currentState = State.Idle;
	bool moving = false;
	bool turning = false;
	Vector3 lastPos;
	Vector3 velocity;
	Transform myTransform;
	int timesTriedToMove;
	
	void Start(){
		lastPos = body.TransformPoint(body.position);
		myTransform = transform;
	}
	
	void Update () {
		if (currentState == State.Idle) {
			if (waypoints.Length > 0) {
				if (Time.time > nextHop) {
					nextHop = Time.time + hopInterval;
					currentState = State.Patrol;
				}
			}
		}
		if (currentState == State.Patrol) {
			if (!animation.isPlaying) {
				animation.Play ("cubeguard_hop");
			}
			// Speed is nextHopLength divided by the constant, so a 2-unit hop moves at about 2.73
			// units per second.
			if (moving)
				myTransform.Translate (Time.deltaTime * Vector3.forward * (nextHopLength / 0.73333335f));
			if (turning)
				myTransform.Rotate (nextTurn / 0.73333335f * Time.deltaTime);
			
		}
			
		lastPos = body.TransformPoint(body.position);

		if (myTransform.position.y < destroyDepth) {
			Destroy (gameObject);
		}
	}

	public void MoveMe() {
		moving = true;
		turning = true;
		Vector2 wp = new Vector2 (waypoints [currentWaypoint].position.x, waypoints [currentWaypoint].position.z);
		Vector2 guard = new Vector2 (myTransform.position.x, myTransform.position.z);
		Vector2 finalPos = wp - guard;
		// Vector2.Angle gives 0 to 180 degrees from +z. Negating it when the target lies toward -x
		// gives a signed yaw that matches eulerAngles.y, and DeltaAngle then gives the shortest
		// turn.
		float baseAngle = Vector2.Angle (Vector2.up, finalPos);
		if (finalPos.x < 0)
			baseAngle = -baseAngle;
		float angle = Mathf.DeltaAngle (myTransform.eulerAngles.y, baseAngle);
		
		// The guard steps forward only when it already faces within 5 degrees of the waypoint and
		// nothing solid lies within one hop ahead.
		if (!(angle < 5 && angle > -5))
			moving = false;
		if (CheckForward (nextHopLength)) {
			moving = false;
			timesTriedToMove++;
		} else 
			timesTriedToMove = 0;
		// Turns are capped at baseTurn.y per hop: an angle of 130 becomes 90, while -30 stays -30.
		if (Mathf.Abs (angle) > baseTurn.y) {
			if (angle > 0)
				nextTurn = baseTurn;
			else
				nextTurn = -baseTurn;
		} else
			nextTurn = new Vector3 (0, angle, 0);
	}
	
	public void StopMe() {
		print (timesTriedToMove);
		// After four blocked hops in a row the guard gives up on this waypoint and takes the next
		// one, wrapping to 0.
		if (timesTriedToMove > 3) {
			if (currentWaypoint < waypoints.Length - 1) {
				currentWaypoint++;
			} else {
				currentWaypoint = 0;
			}
			timesTriedToMove = 0;	
		}
		Vector3 wp = new Vector3(waypoints [currentWaypoint].position.x, myTransform.position.y, waypoints [currentWaypoint].position.z);
		float distance = Vector3.Distance(myTransform.position, wp);
		// Distance is measured flat at the guard's own height. A waypoint 1.5 away gives a 1.5
		// hop, one 5 away gives a full hop, and otherwise, including 0.3 or closer, it counts as
		// reached.
		if (distance < baseHopLength && distance > 0.3f) {
			nextHopLength = distance;
		} else if (distance > baseHopLength) {
			nextHopLength = baseHopLength;
		} else if (currentWaypoint < waypoints.Length - 1) {
			currentWaypoint++;
		} else {
			currentWaypoint = 0;
		}
		turning = false;
		moving = false;
	}

	public void CheckFloor() {
		RaycastHit[] hits = Physics.RaycastAll (myTransform.position, -Vector3.up, 5f);
		
		bool noFloor = true;
		foreach (RaycastHit hit in hits) {
			if (hit.transform && hit.transform.root.tag != "background" && !hit.collider.isTrigger) {
				noFloor = false;
				break;
			}
		}
		if (noFloor) {
			rigidbody.isKinematic = false;
			// Velocity is estimated from how far the body moved since Update last stored lastPos,
			// so the fall keeps the hop's motion. Setting nextHop to infinity stops Idle from
			// starting patrol again.
			velocity = (body.TransformPoint(body.position) - lastPos)/Time.deltaTime;
			rigidbody.velocity = velocity;
			animation.Stop ();
			moving = false;
			turning = false;
			nextHop = Mathf.Infinity;
		}
	}
	
	public void Attack() {
		Debug.Log (currentState);
		if (currentState == State.Guard || currentState == State.Idle)
			if (!CheckForward (2)) {
				currentState = State.Attacking;
				animation.Play ("cubeguard_attack");
			}
	}
	
	/// <summary>
	/// Returns true when a non-trigger collider not tagged Player lies within dist ahead.
	/// </summary>
	bool CheckForward(float dist) {
		Debug.DrawLine (myTransform.position, myTransform.position + myTransform.forward * dist);
		RaycastHit[] hits = Physics.RaycastAll (myTransform.position, myTransform.forward, dist);

		if (hits.Length > 0) {
			foreach (RaycastHit hit in hits) {
				if (hit.transform && hit.transform.tag != "Player" && !hit.collider.isTrigger) {
					return true;
				}
			}	
		}
		return false;
	}
	
	void SetIdle() {
		currentState = State.Idle;
	}
	
	public void Die() {
		Instantiate (deathEffect, body.transform.position, myTransform.rotation);
		Destroy (gameObject);
	}
}
