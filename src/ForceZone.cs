/*
 * Pushes each non-kinematic rigidbody inside the trigger toward the zone's centre, or away from it
 * with repel, at a constant force every physics step. With drain on, bodies below the centre are
 * left alone.
 */
using UnityEngine;

public class ForceZone : MonoBehaviour {

	public bool repel = false;	
	public float force = 10;
	public bool drain = true;
	
    void OnTriggerStay(Collider col) {
		if (col.rigidbody && !col.rigidbody.isKinematic) {
			if (drain) {
				if (col.transform.position.y < transform.position.y)
					return;
			}
			if (repel) {
				col.rigidbody.AddForce(-(transform.position - col.transform.position).normalized * force);
			} else {
				col.rigidbody.AddForce((transform.position - col.transform.position).normalized * force);
			}
		}
	}
}
