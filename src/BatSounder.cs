/*
 * Plays its audio source whenever the particle count has grown since the last frame, so each new
 * burst of bats is heard.
 */
using UnityEngine;

/// A simple script to play sound on moving bat particle systems.
public class BatSounder : MonoBehaviour
{
    /// We need this for AudioSource.Play.
	private AudioSource myAudio;
    /// Particle count might only increase, only play when this happens.
	private int lastParticleCount;
	
    /// Caches stuff.
	void Start()
	{
		myAudio = audio;
	}
	
    /// After particle movements, check if we should play sound.
	private void LateUpdate()
	{
		if (particleSystem.particleCount > lastParticleCount)
		{
			myAudio.Play();
		}
		// The count is stored after the check, so a steady or falling count stays silent.
		lastParticleCount = particleSystem.particleCount;
	}
}
