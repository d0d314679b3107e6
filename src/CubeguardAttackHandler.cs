/*
 * Asks this object and its ancestors to Attack while a Player-tagged collider stays inside the
 * trigger.
 */
using UnityEngine;

public class CubeguardAttackHandler : MonoBehaviour {
	
	
	void OnTriggerStay(Collider col) {
		if (col.tag == "Player") {
			Debug.Log ("OnTriggerStay player");
			gameObject.SendMessageUpwards ("Attack", SendMessageOptions.DontRequireReceiver);
		}
	}
}
