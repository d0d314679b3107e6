/*
 * Breaks when a Player-tagged collider, or a collider whose parent is tagged Player, enters faster
 * than speedRequiredToBreak, or when a breaker-tagged collider enters at any speed. Breaking
 * spawns an effect, vibrates, plays a sound, frees child rigidbodies and rescues friendlies.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour {

	public GameObject breakEffect;

	// Use this for initialization
	void Start () {
	
	}
	
	public float speedRequiredToBreak = 0.8f;
	
	void OnTriggerEnter(Collider col)
	{
		Rigidbody rgb = null;
		if (col.transform.parent && col.transform.parent.tag == "Player")
		{
			rgb = col.transform.parent.rigidbody;
		} 
		// When the collider itself is tagged Player, its own rigidbody replaces the one taken from
		// its parent.
		if (col.tag == "Player")
		{
			rgb = col.rigidbody;
		}
		
		if ((rgb && rgb.velocity.magnitude > speedRequiredToBreak) || col.transform.tag == "breaker")
		{
			Break();
		}
	}
	
	public void Break()
	{
		if (breakEffect)
		{
			Instantiate(breakEffect, transform.position, transform.rotation);
		}
		
		Handheld.Vibrate();
		
		if (audio)
		{
			audio.Play();
		}
		
		Rigidbody[] rgbs = transform.GetComponentsInChildren<Rigidbody>();
		
		for (int i = 0; i < rgbs.Length; ++i)
		{
			if (rgbs[i])
			{
				RescuableFriendly f = rgbs[i].GetComponent<RescuableFriendly>();
				if (f)
				{
					f.OnRescued();
				}
				else
				{
					rgbs[i].isKinematic = false;
					rgbs[i].useGravity = true;
					rgbs[i].transform.parent = null;
				}
			}
		}
		
		// Disabling this trigger collider stops later entries from breaking the object again.
		collider.enabled = false;
	}
}
