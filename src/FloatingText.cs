/*
 * Raises or lowers a text by playing one clip forward or in reverse. floatState stops a repeated
 * call in the same direction from restarting it.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
	enum FloatState { FloatingUp, FloatingDown };
	FloatState floatState = FloatState.FloatingDown;
	
	public void FloatUp() {
		Debug.Log("FloatUp");
		if (floatState != FloatState.FloatingUp) {
			foreach(AnimationState state in animation)
			{
				state.speed = 1f;	
				// A stopped clip restarts from its start, while one still playing reverses from
				// its current time.
				if (!animation.isPlaying)
					state.time = 0;
			}
			
			if (!animation.IsPlaying("guidance_text_notvanish"))
				animation.Play("guidance_text_notvanish");
			
			floatState = FloatState.FloatingUp;
		}
	}
	
	public void FloatDown() {
		Debug.Log("FloatDown");
		if (floatState != FloatState.FloatingDown) {
			foreach(AnimationState state in animation)
			{
				state.speed = -1f;	
				if (!animation.isPlaying)
					state.time = state.length;
			}
			
			if (!animation.IsPlaying("guidance_text_notvanish"))
				animation.Play("guidance_text_notvanish");

			floatState = FloatState.FloatingDown;
		}
	}
}
