using UnityEngine;

public class Jailer : MonoBehaviour {
	enum State {
		Tracking, Jumping, Spinning, Stunned, Waiting
	}

	public GameObject hitEffect;
	public GameObject deathEffect;
	public GameObject[] triggeredObjects;
	
	public GameObject jumpColliderContainer;
	private Collider[] noJumpAreas;
	
	private Transform player;
	private Vector2 playerPos;
	private float jumpDistance;
	
	State currentState;
	
	private Vector2 targetPos;
	private Vector2 playerVel;
	private Vector2 playerDirVector;
	private Vector2 transform2dPos;
	private float spinFollowTimer;
	
	public float turnSpeed = 1;
	public float health = 3;
	public float spinFollowSpeed = 1;
	
	private GameObject black;
	
	public GameObject[] disabledObjects;
	
	public DeadlyObject mace;
	
	public Renderer body;
	public Texture2D[] bodyTex;
	private int texIndex = 0;
	
	private Transform myTransform;
	private Vector3 translationVector = new Vector3();
	
	void Start () {
		myTransform = transform;
		noJumpAreas = jumpColliderContainer.GetComponentsInChildren<Collider>();
		
		player = Game.Singleton.GetBall().transform;
		
		black = GameObject.Find( "black" );
	}
	
	void Update () {
		playerPos = new Vector2( player.position.x, player.position.z );
		playerVel = new Vector2( player.rigidbody.velocity.x, player.rigidbody.velocity.z );
		transform2dPos = new Vector2( myTransform.position.x, myTransform.position.z );
		playerDirVector = playerPos - transform2dPos;
				
		if ( currentState == State.Tracking ) {
			targetPos = playerPos + playerVel*1.233333f;
			if ( Vector2.Distance( new Vector2(myTransform.position.x, myTransform.position.z), targetPos ) < 3 ) {
				Spin();
			} else if ( TurnTowardsPlayer() ) {
				if ( CheckPosition( new Vector3( targetPos.x, player.position.y, targetPos.y ) ) ) {
					currentState = State.Waiting;
					jumpDistance = Mathf.Min( Vector2.Distance( new Vector2(myTransform.position.x, myTransform.position.z), targetPos ), 8 );
					if ( jumpDistance > 3 )
						animation.Play( "jailer_jump" );
					else
						Spin();
				}
			}
		} else if ( currentState == State.Jumping ) {
			myTransform.Translate( Time.deltaTime*Vector3.forward*( jumpDistance / 1.233333f) );
		} else if ( currentState == State.Spinning ) {
			spinFollowTimer += Time.deltaTime;
			
			translationVector = new Vector3(playerDirVector.x, 0, playerDirVector.y).normalized*Time.deltaTime;
			Debug.DrawRay(myTransform.position, translationVector*10);
			if ( CheckPosition( myTransform.position + translationVector.normalized*1f ) && spinFollowTimer > .5f && spinFollowTimer < 4.7f )
				myTransform.Translate( translationVector*spinFollowSpeed, Space.World );
		}
	}
	
	bool CheckPosition( Vector3 vector ) {
		foreach ( Collider collider in noJumpAreas ) {
			if ( collider.bounds.Contains( vector ) )
				return false;
		}
		
		RaycastHit hit;
		if ( currentState == State.Tracking && Linecast( transform.position, vector, out hit ) ) {
			if ( hit.transform && hit.transform.tag != "Player" )
				return false;
		} else if ( !Linecast( vector, vector - Vector3.up * 2.0f ) ) {
			return false;
		}
		
		return true;
	}
	
	bool Linecast( Vector3 start, Vector3 end ) {
		RaycastHit hit;
		return Linecast( start, end, out hit );
	}
	
	bool Linecast( Vector3 start, Vector3 end, out RaycastHit hit ) {
		Vector3 delta = end - start;
		RaycastHit[] hits = Physics.RaycastAll( start, delta.normalized, delta.magnitude );
		foreach ( RaycastHit _hit in hits ) {
			if ( !_hit.collider.isTrigger ) {
				hit = _hit;
				return true;
			}
		}
		
		hit = new RaycastHit();
		return false;
	}
	
	bool TurnTowardsPlayer() {
		Vector2 directionToPlayer = targetPos - new Vector2( transform.position.x, transform.position.z );
		
		float targetRotation = Vector2.Angle( Vector2.up, directionToPlayer);
		if ( directionToPlayer.x < 0 )
			targetRotation = -targetRotation;
		
		float dyr = Mathf.DeltaAngle(transform.eulerAngles.y, targetRotation);
		if ( dyr > 1 || dyr < -1 ) {
			transform.Rotate( Vector3.up, Mathf.Sign(dyr)*turnSpeed*Time.deltaTime );
			return false;
		} else {
			transform.LookAt( new Vector3( targetPos.x, transform.position.y, targetPos.y ) );
		}
		return true;
	}
	
	void Jump() {
		currentState = State.Jumping;
	}
	
	void StopJump() {
		currentState = State.Waiting;
	}
	
	void Spin() {
		currentState = State.Spinning;
		animation.Play( "jailer" );
	}
	
	void Stun() {
		spinFollowTimer = 0;
		currentState = State.Stunned;
		animation.Play( "jailer_stunned" );
	}
	
	void ReturnToNormal() {
		currentState = State.Tracking;
	}
	
	void SetMaceDeadly( int i ) {
		if ( i == 0 )
			mace.activated = false;
		else
			mace.activated = true;
	}
	
	void Die() {
		currentState = State.Waiting;
		RescuableFriendly[] friendlies = Level.Current.GetComponentsInChildren<RescuableFriendly>();
		foreach ( RescuableFriendly friendly in friendlies ) {
			Level.Current.OnFriendlyRescued( friendly.name );
		}
		
		if ( triggeredObjects.Length > 0 ) {
			foreach ( GameObject triggeredObject in triggeredObjects ) {
				triggeredObject.BroadcastMessage( "OnTriggerDown" );
			}
		}
		
		if ( disabledObjects.Length > 0 ) {
			foreach ( GameObject disabledObject in disabledObjects ) {
				disabledObject.SetActive( false );
			}			
		}
		
		black.animation.Play();
	}
	
	void FreezeBall() {
		Game.Singleton.GetBall().rigidbody.isKinematic = true;
	}
	
	void OnCollisionEnter( Collision col ) {
		if ( col.transform.tag == "Player" && Game.Singleton.GetBall().alive && currentState != State.Waiting ) {
			Fireball fireball = col.transform.GetComponent<Fireball>();
			Spikeball spikeball = col.transform.GetComponent<Spikeball>();
			if ( fireball && fireball.activated ) {
				body.material.mainTexture = bodyTex[texIndex];
				texIndex++;
				if ( health > 1 ) {
					health--;
					currentState = State.Waiting;
					animation.Stop();
					if ( audio.isPlaying )
						audio.Stop();
					animation.Play( "jailer_hit" );
					Instantiate( hitEffect, col.contacts[0].point, transform.rotation);
				} else {
					currentState = State.Waiting;
					if ( audio.isPlaying )
						audio.Stop();
					animation.Play( "jailer_death" );
				}
			}  else if ( spikeball && !spikeball.Activated ) {
				Game.Singleton.GetBall().Die(2, true);
			}
		}
	}
}
