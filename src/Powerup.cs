/*
 * Base for powerups: Activate returns whether it took effect, and each subclass defines Reset.
 */
using UnityEngine;

public abstract class Powerup : MonoBehaviour {
	
	public AudioClip activationSound;
	
	public abstract bool Activate ();
	
	public abstract void Reset ();

}
