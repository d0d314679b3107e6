/*
 * When OnCollectedAnimationFinish is called, hides this object and spawns the optional effect at
 * the position and rotation of the child OtherStuff found in Start.
 */
using UnityEngine;

public class OtherStuffDestroyer : MonoBehaviour {

	public GameObject collectionEffect;
	
	private OtherStuff stuff;
	
	void Start () {
		stuff = GetComponentInChildren<OtherStuff>();
	}

	void OnCollectedAnimationFinish () {
		gameObject.SetActive(false);
		
		if (collectionEffect) {
			Instantiate(collectionEffect,stuff.transform.position, stuff.transform.rotation);
		}
	}
	
}
