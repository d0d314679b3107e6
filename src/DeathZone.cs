/*
 * Kills the player as soon as a Player-tagged collider enters.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour {
	
	void OnTriggerEnter(Collider col) {
		if (col.tag == "Player")
			Game.Singleton.GetBall().Die(0f, false);
	}
}
