using UnityEngine;

/** Rolling sound of the ball, louder with speed while it touches something, and the sound of
	hard hits. */
public class BallSounder : MonoBehaviour
{
	public bool allowCollisionEffect = true;
	public float rollingVolume = 1f;
	public float fullVolumeSpeed = 5f;
	public AudioClip collisionSound;
	public float loudCollisionSpeed = 10f;

	private Ball ball;

	void Start()
	{
		ball = transform.root.GetComponent<Ball>();
		audio.loop = true;
	}

	void Update()
	{
		float volume = 0f;
		if (ball.alive && ball.collided && !ball.rigidbody.isKinematic)
		{
			volume = rollingVolume * Mathf.Clamp01(ball.rigidbody.velocity.magnitude / fullVolumeSpeed);
		}
		audio.volume = volume;
		// A new clip (e.g. the spikeball's) stops the source, so it is started again here.
		if (volume > 0f && audio.clip && !audio.isPlaying)
		{
			audio.Play();
		}
	}

	public void Collided(float speed)
	{
		if (!allowCollisionEffect)
		{
			return;
		}
		if (collisionSound)
		{
			audio.PlayOneShot(collisionSound, AudioListener.pause ? 0f : AudioListener.volume * Mathf.Clamp01(speed / loudCollisionSpeed));
		}
	}
}
