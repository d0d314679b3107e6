/*
 * Switches a torch between two particle groups. SetGreen clears and plays every green system and
 * clears and stops every blue one. SetBlue does the reverse, and every torch starts blue.
 */
using UnityEngine;

public class Torch : MonoBehaviour {
	public GameObject green;
	public GameObject blue;
	// Use this for initialization
	void Start () {
		SetBlue();
	}
	
	public void SetGreen()
	{
		ParticleSystem[] allGreen = green.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem g in allGreen)
		{
			// Clear removes particles already emitted, so the colour change shows at once instead
			// of fading out.
			g.Clear();
			g.Play();
		}
		ParticleSystem[] allBlue = blue.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem b in allBlue)
		{
			b.Clear();
			b.Stop();
		}
	}
	
	public void SetBlue()
	{
		ParticleSystem[] allGreen = green.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem g in allGreen)
		{
			g.Clear();
			g.Stop();
		}
		ParticleSystem[] allBlue = blue.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem b in allBlue)
		{
			b.Clear();
			b.Play();
		}
	}
}
