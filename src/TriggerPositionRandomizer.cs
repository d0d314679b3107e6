/*
 * Each time the player enters this trigger, it jumps to a randomly chosen entry in positions. The
 * same position can come up again.
 */
using UnityEngine;

public class TriggerPositionRandomizer : MonoBehaviour {
	public Transform[] positions;
	
	void OnTriggerEnter (Collider col)
	{
		if (col.tag == "Player")
		{
			transform.position = positions[Random.Range(0, positions.Length)].position;
		}
	}
}
