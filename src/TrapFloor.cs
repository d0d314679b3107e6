using UnityEngine;

public class TrapFloor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col)
	{
		if (col.transform.tag == "Player" && !animation.isPlaying)
		{
			Handheld.Vibrate();
			animation.Play();
			ParticleSystem[] pss = transform.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in pss)
			{
				p.Play();
			}
			if (audio)
			{
				audio.Play();
			}
		}
	}
}
