/*
 * Kills the player on touch while activated. Plain collisions always kill, and trigger contact is
 * survived only when survivableWithPowerup is set and the colliding object has an activated
 * Fireball or Spikeball.
 */
using UnityEngine;

public class DeadlyObject : MonoBehaviour {
	public bool survivableWithPowerup = false;
	public bool activated = true;
	
	void OnCollisionEnter(Collision col) {
		if (col.transform.tag == "Player" && activated)
			Game.Singleton.GetBall().Die(2f, true);
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.transform.tag == "Player" && activated) {
			Fireball fireBallScript = col.transform.GetComponent<Fireball>();
			Spikeball spikeBallScript = col.transform.GetComponent<Spikeball>();
			
			if (!survivableWithPowerup || (fireBallScript == null || !fireBallScript.activated) && (spikeBallScript == null || !spikeBallScript.Activated)) {
				Game.Singleton.GetBall().Die(2f, true);	
			}
		}
	}	
}
