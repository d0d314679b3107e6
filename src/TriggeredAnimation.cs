/*
 * Plays animations in response to OnTriggerDown and OnTriggerUp messages. PingPong alternates the
 * play direction on each trigger and keeps one trigger waiting while a clip runs. Oneshot replays
 * the default clip. Cycle steps through animations and wraps back to the first.
 */
using UnityEngine;

public class TriggeredAnimation : MonoBehaviour
{
	public Mode mode;
	public AnimationClip[] animations;
	public int clipIndex;
	Animation myAnimation;
	
	bool queuedTrigger = false;
	float animationDirection = 1;
	
	public enum Mode
	{
		PingPong, Oneshot, Cycle
	}
	
	// Use this for initialization
	void Start ()
	{
		myAnimation = animation;
	}
	
	void DelayedTriggerDown(float delay)
	{
		// Invoke waits delay seconds before calling OnTriggerDown.
		Invoke("OnTriggerDown", delay);
	}
	
	void OnTriggerDown ()
	{
		switch (mode) {
		case Mode.PingPong:
			PlayPingPong();
			break;
		
		case Mode.Oneshot:
			animation.Play();
			break;
		
		case Mode.Cycle:
			// The index wraps before use, so with three clips the calls play 0, 1, 2, 0 and so on.
			if (clipIndex >= animations.Length)
			{
				clipIndex = 0;
			}
			animation.clip = animations[clipIndex];
			animation.Play();
			clipIndex++;
			break;
		
		default:
			break;
		}
	}
	
	void OnTriggerUp()
	{
		if (mode == Mode.PingPong)
		{
			PlayPingPong();
		}
	}
	
	void PlayPingPong()
	{
		if (!animation.isPlaying)
		{
			foreach (AnimationState state in animation)
			{
				state.speed = animationDirection;
				if (animationDirection < 0) {
					// A reverse play starts from the clip's end so it runs backward to the start.
					state.time = state.length;
				}
			}
			
			animation.Play();
			animationDirection *= -1;
		} else
		{
				// Any number of triggers during playback become one queued trigger, which Update
				// plays when the animation ends.
				queuedTrigger = true;
		}
	}
	
	void Update()
	{
		if (queuedTrigger && !myAnimation.isPlaying)
		{
			PlayPingPong();
			queuedTrigger = false;
		}
	}
}
