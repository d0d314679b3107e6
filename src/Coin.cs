/*
 * Hides the parent of a coin that Level already lists as collected under the parent's name, and
 * otherwise plays its idle animation. Player contact plays the sound and the collected animation
 * and reports the coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	Level level;
	
	void Start () {
		level = GameObject.Find ("Level").GetComponent<Level> ();
		if (level.HasCoinBeenCollected(transform.parent.name)) {
			transform.parent.gameObject.SetActive(false);
		} else {
			transform.parent.animation.Play();
		}
	}

    void OnTriggerEnter(Collider collider)
    {
    	if (collider.tag == "Player") {
    		// This check stops repeated triggers during the collected animation from reporting the
    		// coin twice.
    		if (!transform.parent.animation.IsPlaying("coin_collected")) {
    			audio.Play ();
    			transform.parent.animation.Play ("coin_collected");
    			level.OnCoinCollected(transform.parent.name);
    		}
    	}
    }

}
