/*
 * Settles contacts with the guard. An Enemy-tagged collider outside this guard's hierarchy kills
 * the guard. A living player kills it when an activated Fireball or Spikeball is on the player's
 * root, and otherwise dies.
 */
using UnityEngine;

public class CubeguardHitDetector : MonoBehaviour {
	public Cubeguard rootObject;

	void OnTriggerEnter(Collider col) {
		if (col.transform.tag == "Enemy") {
			if (col.transform.IsChildOf(rootObject.transform) == false) {
				rootObject.Die ();
			}
		}
		
		if (col.transform.root.tag == "Player" && Game.Singleton.GetBall().alive) {
			Fireball fireBallScript = col.transform.root.GetComponent<Fireball>();
			Spikeball spikeBallScript = col.transform.root.GetComponent<Spikeball>();

			if (fireBallScript != null && fireBallScript.activated || spikeBallScript != null && spikeBallScript.Activated) {
				rootObject.Die ();	
			} else
				Game.Singleton.GetBall().Die(2f, true);
		}
	}
}
