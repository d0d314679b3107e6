/*
 * Fades the bubble's material in when the player enters while the ball is an egg, also playing
 * this object's audio if it is not already playing, and fades it out on exit. Start records the
 * opaque color and a zero-alpha copy, and both fades lerp between them.
 */
using UnityEngine;

public class WitchSpeechBubble : MonoBehaviour {
	
	public GameObject bubble;
	public float t;
	
	Color fadedColor;
	Color unfadedColor;
	
	bool fadeIn;
	bool fadeOut;
	
	float fadeTime = 1.5f;
	
	void Start () {
		unfadedColor = bubble.renderer.material.color;
		fadedColor = new Color(unfadedColor.r,unfadedColor.g,unfadedColor.b,0);
		bubble.renderer.material.color = fadedColor;
	}

	void OnTriggerEnter (Collider col) {
		if (col.tag == "Player") {
			if (Game.Singleton.BallIsEgg) {
				fadeIn = true;
				// A fade-out under way turns back from the alpha it has reached.
				if (fadeOut) {
					fadeOut = false;
					t = fadeTime - t;
				}
				
				if( null != audio )
				{
					if (!audio.isPlaying) {
						audio.Play();
					}
				}
			}
			
		}
	}
	
	void OnTriggerExit (Collider col) {
		if (col.tag == "Player") {
			// Skips fading out a bubble that is already fully transparent, for example after a
			// non-egg ball passes through.
			if (!bubble.renderer.material.color.Equals(fadedColor)) {
				fadeOut = true;
			}
		}
	}
	
	void Update () {
	
		if (fadeIn) {
			t += Time.deltaTime;
			// Lerp clamps its fraction, so with fadeTime 1.5 the alpha is half after 0.75 s and
			// exactly the target after 1.5 s, which ends the fade.
			bubble.renderer.material.color = Color.Lerp(fadedColor, unfadedColor, t / fadeTime);
			if (bubble.renderer.material.color.Equals(unfadedColor)) {
				t = 0;
				fadeIn = false;
			}
		} else if (fadeOut) {
			t += Time.deltaTime;
			bubble.renderer.material.color = Color.Lerp(unfadedColor, fadedColor, t / fadeTime);
			if (bubble.renderer.material.color.Equals(fadedColor)) {
				t = 0;
				fadeOut = false;
			}
		}
		
	}

}
