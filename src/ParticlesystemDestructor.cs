/*
 * Destroys its game object in the first frame its particle system has no live particles and will
 * emit no more.
 */
using UnityEngine;

/// Destroyes the particle system when it's not alive anymore.
public class ParticlesystemDestructor : MonoBehaviour
{
	
    /// Cache the particle system for speed.
	ParticleSystem myParticleSystem;
	
    /// Cache.
	void Start()
	{
		myParticleSystem = particleSystem;
	}
	
    /// Check if the system is alive.
	void Update()
	{
		if (!myParticleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
