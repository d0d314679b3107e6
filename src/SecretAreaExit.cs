/*
 * Animates an optional door. Open queues an "open" clip, or plays "beopen" directly when there is
 * none. Close queues a "close" clip, or sets the wrap mode to Once when there is none.
 */
using UnityEngine;

public class SecretAreaExit : MonoBehaviour {
	public void Open() {
		if (animation && animation.GetClip("open")) {
			animation.PlayQueued("open");
			animation.wrapMode = animation.clip.wrapMode;
		} else {
			Opened();
		}
	}
	
	void Opened() {
		// Skips restarting "beopen" while it is already playing.
		if (animation && animation.GetClip("beopen") && !animation.IsPlaying("beopen")) {
			animation.Play("beopen");
			animation.wrapMode = animation.clip.wrapMode;
		}
	}
	
	public void Close() {
		if (animation) {
			if (animation.GetClip("close")) {
				animation.PlayQueued("close");
			} else {
				animation.wrapMode = WrapMode.Once;
			}
		}
	}
}
