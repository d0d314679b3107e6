/*
 * Spawns the floating-text prefab at a position, sets its TextMesh text and returns its
 * FloatingText. It uses the singleton set in Start, so it can only be called after that.
 */
using UnityEngine;

public class Texts : MonoBehaviour {
	public Transform textObjectPrefab;
	static Texts singleton;
	
	void Start()
	{
		singleton = GetComponent<Texts>();
	}
	
	public static FloatingText ShowTextAt(string text, Vector3 position, float showingTime)
	{
		Transform newTextObject = (Transform) Instantiate(singleton.textObjectPrefab, position, singleton.textObjectPrefab.rotation);
		newTextObject.GetComponentInChildren<TextMesh>().text = text;
		Animation animation = newTextObject.GetComponent<Animation>();
		foreach (AnimationState animationState in animation)
		{
			// This speed makes every clip run its full length in showingTime: a 1-second clip
			// shown for 2 seconds gets speed 0.5.
			animationState.speed = animationState.length / showingTime;
		}
		return newTextObject.GetComponent<FloatingText>();
	}
}
