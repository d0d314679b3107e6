/*
 * Starts the sound when the rigidbody spins faster than the threshold and the time scale is at
 * least 0.1. While playing, volume follows angular speed, and the sound stops once the spin falls
 * to the threshold or time nearly pauses.
 */
using UnityEngine;

public class TippingFloorSound : MonoBehaviour {

	private AudioSource myAudio;
	public float soundThresholdVelocity = 0.1f;
	private float angVelMag;
	// Use this for initialization
	void Start () {
		myAudio = audio;
	}
	
	// Update is called once per frame
	void Update () {
		angVelMag = rigidbody.angularVelocity.magnitude;
		if (myAudio.isPlaying == false)
		{
			if (angVelMag > soundThresholdVelocity && Time.timeScale >= 0.1f)
			{ 
				myAudio.Play();
			}
		}
		else if (myAudio.isPlaying)
		{
			// Below 0.3 the volume is held at 0.3, and from 0.3 to 1 it equals the angular speed.
			// Above 1 the volume keeps its last value.
			if (angVelMag < 0.3) {
				myAudio.volume = 0.3f;
			} else
			if (angVelMag >= 0.3f && angVelMag <= 1f) {
				myAudio.volume = angVelMag;
			}
				
			if (angVelMag <= soundThresholdVelocity || Time.timeScale < 0.1f)
			{ 
				myAudio.Stop();
			}
		}
	}
}
