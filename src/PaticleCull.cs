/*
 * Collects the child particle systems at start, plays them when this renderer becomes visible, and
 * stops and clears them when it becomes invisible.
 */
using UnityEngine;

public class PaticleCull : MonoBehaviour
{
	private ParticleSystem[] particleSystems;

	// Use this for initialization
	void Start () {
		particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
	}
	
	void OnBecameVisible()
	{
		foreach (ParticleSystem ps in particleSystems)
		{
			if (ps && !ps.isPlaying)
				ps.Play ();
		}
	}

	void OnBecameInvisible()
	{
		foreach (ParticleSystem ps in particleSystems)
		{
			if (ps)
			{
				ps.Stop ();
				ps.Clear ();
			}
		}
	}
}
