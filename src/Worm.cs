/*
 * Moves the worm to a random hole and gives it a random yaw. A hole is picked again while any
 * player-tagged collider lies within 0.8 units of it, up to twenty tries a hole.
 */
using UnityEngine;

public class Worm : MonoBehaviour {
	
	public Transform[] holes;
	public Vector3 offset = Vector3.zero;

	void NextHole () {
		
		bool playerNear = false;
		int r = 0;
		int tries = 0;
		
		do {
			
			playerNear = false;
			
			r = Random.Range(0,holes.Length);
			
			Collider[] cols = Physics.OverlapSphere(holes[r].position,0.8f);
			
			foreach (Collider col in cols) {
				if (col.transform.tag == "Player") {
					playerNear = true;
					break;
				}
			}
			
		} while (playerNear && ++tries < holes.Length * 20);
		
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0f,360f), transform.eulerAngles.z);
		
		transform.position = holes[r].position + offset;
		
	}
	
}
