/*
 * Caps the ball's speed each physics step and works out whether the tilt is braking it. It counts
 * collision contacts to know whether it is touching anything. Die marks the ball dead once and
 * calls ShowDeathScreen, which hands over to Level.Current.KillBall. Reset undoes death and puts
 * the ball at its checkpoint, held kinematic until Release gives it the checkpoint's velocity.
 */
using UnityEngine;

/** The player's ball: speed limit, braking state, checkpoints, death and respawn. */
public class Ball : MonoBehaviour
{
	public static float DeadTimeScale
	{
		// Above the pause scale, so the death screen is drawn while time stands still.
		get { return 1.2e-6f; }
	}

	public bool alive = true;
	public bool collided = false;
	public bool _braking = false;
	public float velocityLimit = 8f;
	public float brakeMinSpeed = 0.5f;
	public float hardHitSpeed = 4f;
	public float fallLimit = -10f;
	public float fallingTime = 1.5f;
	public AudioClip fallingSound;
	public bool fallingSoundPlayed = false;
	public GameObject resetEffect;
	public float resetDisabledTime = 1f;
	public GameObject meshObject;
	public BallSounder sounder;

	private Transform checkpoint;
	private Vector3 checkpointOffset;
	private Vector3 checkpointVelocity;
	private Vector3 startPosition;
	private int contacts;

	void Awake()
	{
		startPosition = transform.position;
		if (!sounder)
		{
			sounder = GetComponentInChildren<BallSounder>();
		}
	}

	void FixedUpdate()
	{
		if (rigidbody.isKinematic)
		{
			_braking = false;
			return;
		}
		Vector3 velocity = rigidbody.velocity;
		if (velocity.magnitude > velocityLimit)
		{
			// For a velocity of (6,0,8), the magnitude is 10, which is over the limit of 8, so the
			// velocity becomes (4.8,0,6.4).
			rigidbody.velocity = velocity.normalized * velocityLimit;
		}
		// Braking: the tilt pulls against the way the ball rolls.
		Vector3 pull = new Vector3(Physics.gravity.x, 0f, Physics.gravity.z);
		Vector3 roll = new Vector3(velocity.x, 0f, velocity.z);
		// The test uses the velocity from before the cap. With gravity tilted to (-1,-9.8,0) and a
		// roll of (2,0,0), the dot product is -2 and the speed is 2, above 0.5, so the ball is
		// braking.
		_braking = alive && roll.magnitude > brakeMinSpeed && Vector3.Dot(pull, roll) < 0f;
	}

	void OnCollisionEnter(Collision collision)
	{
		contacts++;
		collided = true;
		float impact = collision.relativeVelocity.magnitude;
		if (impact >= hardHitSpeed)
		{
			BroadcastMessage("BallHasCollided", SendMessageOptions.DontRequireReceiver);
			if (sounder)
			{
				sounder.Collided(impact);
			}
		}
	}

	void OnCollisionExit(Collision collision)
	{
		// The Max keeps the count from going below 0 when an exit arrives with no matching enter,
		// for example after Reset sets the count to 0.
		contacts = Mathf.Max(0, contacts - 1);
		collided = contacts > 0;
	}

	public void Die(float delay, bool explode)
	{
		// Only the first call takes effect, so the death count and the death screen are not
		// repeated.
		if (!alive)
		{
			return;
		}
		alive = false;
		_braking = false;
		if (AnalyticCounters.Singleton)
		{
			AnalyticCounters.Singleton.deathsBeforeQuit++;
		}
		if (explode)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.isKinematic = true;
			Hide();
		}
		if (delay > 0f)
		{
			Invoke("ShowDeathScreen", delay);
		}
		else
		{
			ShowDeathScreen();
		}
	}

	void ShowDeathScreen()
	{
		if (Level.Current)
		{
			Level.Current.KillBall();
		}
	}

	public void Reset()
	{
		// This cancels any pending ShowDeathScreen or Release from an earlier death or reset.
		CancelInvoke();
		Time.timeScale = 1f;
		alive = true;
		collided = false;
		contacts = 0;
		fallingSoundPlayed = false;
		foreach (Powerup powerup in GetComponents<Powerup>())
		{
			powerup.Reset();
		}
		if (GravityController.Current)
		{
			GravityController.Current.Reset();
		}
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// The ball is held kinematic while it moves to the checkpoint. FixedUpdate skips the speed
		// cap and braking test until Release.
		rigidbody.isKinematic = true;
		transform.position = GetCheckpointPosition();
		BallDontGoThrough dontGoThrough = GetComponent<BallDontGoThrough>();
		if (dontGoThrough)
		{
			// This makes the next crossing check start from the checkpoint instead of from where
			// the ball died.
			dontGoThrough.Reset();
		}
		Show();
		if (resetEffect)
		{
			// The effect appears at the top of the ball, half its collider height above the
			// centre.
			Instantiate(resetEffect, transform.position + collider.bounds.extents.y * Vector3.up, Quaternion.identity);
		}
		if (Level.Current)
		{
			Level.Current.timerStopped = false;
		}
		if (MainCamera.Singleton)
		{
			MainCamera.Singleton.BallReset();
		}
		// Held still at the checkpoint for a moment, then sent off with the checkpoint's velocity.
		Invoke("Release", resetDisabledTime);
	}

	void Release()
	{
		rigidbody.isKinematic = false;
		rigidbody.velocity = checkpointVelocity;
	}

	public void Hide()
	{
		SetVisible(false);
	}

	public void Show()
	{
		SetVisible(true);
	}

	void SetVisible(bool visible)
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.enabled = visible;
		}
		foreach (Projector projector in GetComponentsInChildren<Projector>())
		{
			projector.enabled = visible;
		}
	}

	public void SetCheckpoint(Transform point, Vector3 offset)
	{
		checkpoint = point;
		checkpointOffset = offset;
		// The velocity is cleared here, so SetCheckpointVelocity must be called after
		// SetCheckpoint for the velocity to take effect.
		checkpointVelocity = Vector3.zero;
	}

	public void SetCheckpointVelocity(Vector3 velocity)
	{
		checkpointVelocity = velocity;
	}

	public Vector3 GetCheckpointPosition()
	{
		// With no checkpoint set, the ball goes back to the position recorded in Awake.
		return checkpoint ? checkpoint.position + checkpointOffset : startPosition;
	}
}
