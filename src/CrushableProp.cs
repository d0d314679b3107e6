/*
 * Replaces itself with crushEffect when the player, or a child of a Player-tagged object, enters
 * its trigger.
 */
using UnityEngine;

public class CrushableProp : MonoBehaviour {
	public GameObject crushEffect;
	
	void OnTriggerEnter(Collider col)
	{
		if (col.transform.tag == "Player" || (col.transform.parent && col.transform.parent.tag == "Player"))
		{
			Instantiate(crushEffect, transform.position, transform.rotation);
			Destroy(gameObject);
		}
	}
}
