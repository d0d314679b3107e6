/*
 * When OnCollectedAnimationFinish is called, hides this object and spawns the optional effect at
 * coinObj's position and rotation.
 */
using UnityEngine;

public class CoinDestroyer : MonoBehaviour {

	public GameObject collectionEffect;
	public Transform coinObj;

	void OnCollectedAnimationFinish () {
		gameObject.SetActive(false);
		
		if (collectionEffect) {
			Instantiate(collectionEffect,coinObj.position, coinObj.rotation);
		}
		
	}

}
