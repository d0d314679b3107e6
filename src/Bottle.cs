/*
 * Keeps its OtherStuff disabled until OnTriggerDown plays the liquid particles and sound. After
 * the particle duration it enables OtherStuff and shows the liquid object.
 */
using UnityEngine;

public class Bottle : MonoBehaviour {
	
	public ParticleSystem liquidEffect;
	public GameObject liquid;
	
	private OtherStuff otherStuff;
	
	void Start ()
	{
		otherStuff = GetComponent<OtherStuff>();
		otherStuff.enabled = false;
	}
	
	void OnTriggerDown () {
		liquidEffect.Clear();
		liquidEffect.Play();
		
		audio.Play();
		
		Invoke("EnableOtherStuff", liquidEffect.duration);
		
	}
	
	void EnableOtherStuff () {
		
		otherStuff.enabled = true;
		
		liquid.SetActive(true);
		
	}
	
	
}
