/*
 * Picks the ball's face texture every frame from its motion and recent collisions, on a private
 * copy of the renderer's material. BallHasCollided sets a flag that a delayed Invoke clears after
 * collisionFaceTime seconds. Update checks falling, then speed, then the collision flag, then
 * braking, so an earlier case always wins.
 */
using UnityEngine;

/** This texture changing was introduced as we wanted pixel accurante face that always fits the pixels in the background. Normal movements was OK with hand made face textures, but when adding collision, falling and moving too fast effects, the hand made ones didn't match the pixels of the render target. */
public class ChangingFace : MonoBehaviour
{
	Texture normalTexture;
	public Texture collisionTexture;
	public Texture fallTexture;
	public Texture speedTexture;
	public Texture brakeTexture;
	public float fallVelocity = 2.0f;
	public float speedVelocity = 3.0f;
	public float collisionFaceTime = 1.0f;

	bool showCollisionFace = false;
	Ball ball;

	public void BallHasCollided()
	{
		showCollisionFace = true;
		CancelInvoke();
		Invoke("StopShowingCollisionFace", collisionFaceTime);
	}

	void StopShowingCollisionFace()
	{
		showCollisionFace = false;
	}

	// Use this for initialization
	void Start ()
	{
		normalTexture = renderer.material.mainTexture;
		// The main texture is saved before the material is copied, so the normal face can be
		// restored and texture swaps change only this renderer.
		renderer.material = new Material(renderer.material);
	}
	
	// Update is called once per frame
	void Update ()
	{
		ball = Game.Singleton.GetBall();

		// With fallVelocity 2, a vertical speed of -2.5 shows fallTexture even during a collision
		// face.
		if(ball.rigidbody.velocity.y <= -fallVelocity)
		{
			renderer.material.mainTexture = fallTexture;
		}
		else if(ball.rigidbody.velocity.magnitude >= speedVelocity)
		{
			renderer.material.mainTexture = speedTexture;
		}
		else if(showCollisionFace)
		{
			renderer.material.mainTexture = collisionTexture;
		}
		else if(Game.Singleton.GetBall()._braking)
		{
			renderer.material.mainTexture = brakeTexture;
		}
		else
		{
			renderer.material.mainTexture = normalTexture;
		}

	}
}
