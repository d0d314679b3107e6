/*
 * Plays the door animation forward to open and in reverse to close, toggling on the OnTriggerDown
 * and OnTriggerUp messages. Requests that arrive while the animation still plays are dropped,
 * stayOpen blocks closing, and QuickOpen jumps straight to the open end.
 */
using UnityEngine;

public class Door : MonoBehaviour {
	
	bool open = false;
	public bool stayOpen = false;
	public AudioClip openSound;
	public AudioClip closeSound;
	
	public bool openAtStart = false;
	
	void Start() {
		if (openAtStart)
			QuickOpen();
	}
	
	void OnTriggerDown() {
		if (!open)
			Open();
		else 
			Close();
	}
	
	void OnTriggerUp() {
		if (open)
			Close();
		else
			Open();
	}
	
	void Open() {
		if (!open)
			if (!animation.isPlaying)
			{
				foreach (AnimationState state in animation)
				{
					state.speed = Mathf.Abs(state.speed);
					if (!animation.isPlaying)
						state.time = 0;
				}
				
				if (!animation.isPlaying)
					animation.Play();
				// The sound is muted while the AudioListener is paused.
				audio.PlayOneShot(openSound, AudioListener.pause ? 0f: AudioListener.volume);	
				open = true;
			}
	}
		
	void Close() {
		if (open && !stayOpen)
			if (!animation.isPlaying) {
				foreach (AnimationState state in animation) {
					// Negative speed plays the clip backward, so a stopped clip is started from
					// its end.
					state.speed = -Mathf.Abs(state.speed);
					if (!animation.isPlaying)
						state.time = state.length;
				}
				
				if (!animation.isPlaying)
					animation.Play();
				audio.PlayOneShot(closeSound, AudioListener.pause ? 0f: AudioListener.volume);
				open = false;
			}
	}
	
	public void QuickOpen() {
		foreach (AnimationState state in animation) {
			state.time = state.length;
			animation.Play();
			open = true;
		}
	}
}
