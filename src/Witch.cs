/*
 * Keeps the witch turned horizontally toward the ball. While the ball is an egg, the player
 * touching her starts the change back to a ball. This needs at least one of each of six collected
 * item types, unless disregardCollectedItems is set, and it uses up those items. FixedUpdate then
 * pulls the ball toward magicPoint each physics step until transformTimer reaches transformTime.
 * At that point it clears the egg state, sets BallWasEgg, spawns the optional egg-open effect and
 * resumes the default song.
 */
using System;
using UnityEngine;

public class Witch : MonoBehaviour {
	public Transform magicPoint;
	public float magicStartDistance = 0.1f;
	public float magicForceFactor = 1000f;
	public bool transformingBallBack;
	public float transformTime = 10f;
	/// <summary>
	/// The timer starts at -1 and is reset to it, so a change with transformTime 10 lasts 11
	/// seconds.
	/// </summary>
	float transformTimer = -1f;
	public GameObject transformEffect;
	public bool disregardCollectedItems;
	public AudioClip backToBallMusic;
	public GameObject eggOpenEffect;
	
	// Update is called once per frame
	void Update () {
		
		Vector3 followBall = Game.Singleton.GetBall().transform.position;
		followBall.y = transform.position.y;
		transform.LookAt(followBall, Vector3.up);
	}
	
	void FixedUpdate () {
		if (transformingBallBack)
		{
			// The pull grows with distance like a spring: at 0.5 units with factor 1000, the force
			// is 500.
			Game.Singleton.GetBall().rigidbody.AddForce((magicPoint.position - Game.Singleton.GetBall().transform.position) * magicForceFactor);
			
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts real
			// physics time.
			transformTimer += Time.deltaTime;
			if (transformTimer >= transformTime)
			{
				transformEffect.SetActive(false);
				if (animation)
				{
					animation.Stop();
				}
				Game.Singleton.BallIsEgg = false;
				Game.Singleton.GetBall().collided = true;
				Game.Singleton.BallWasEgg = true;
				transformingBallBack = false;
				transformTimer = -1f;
				if (eggOpenEffect)
				{
					Instantiate(eggOpenEffect, Game.Singleton.GetBall().transform.position, Quaternion.identity);
				}
				if (backToBallMusic)
				{
					// The default song resumes only when backToBallMusic was set, which matches
					// the condition used when the other song started.
					MusicVolumeController.Current.ResumeDefaultSong();
				}
			}
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		if (Game.Singleton.BallIsEgg)
		{
			if (transformingBallBack == false)
			{
				// Colliders whose parent is tagged Player also count, as well as the player's own
				// collider.
				if (col.collider.transform.tag == "Player" || (col.collider.transform.parent && col.collider.transform.parent.tag == "Player"))
				{
					if (disregardCollectedItems || 
						(Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.BatWings) > 0
						&& Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bones) > 0
						&& Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bottle) > 0
						&& Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Diamond) > 0
						&& Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin) > 0
						&& Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Worm) > 0))
					{
						if (Game.Singleton.flurryEnabled)
						{
							FlurryAnalyticHandler.Singleton.LogEvent("Egg turned into a ball", null, false);
						}
						
						// The six item counts are set to zero, using up the items that paid for
						// the change.
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.BatWings, 0);
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Bones, 0);
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Bottle, 0);
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Diamond, 0);
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin, 0);
						Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Worm, 0);
						
						transformingBallBack = true;
						transformEffect.SetActive(true);
						if (animation)
						{
							animation.Play ();
						}
						audio.Play ();
						if (backToBallMusic)
						{
							MusicVolumeController.Current.PlayAnotherSong(backToBallMusic, 1);
						}
					}
				}
			}
		}
	}
}
