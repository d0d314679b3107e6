/*
 * Handles a hidden area. On the player's first-ever entry, by collision or trigger, it records the
 * area's name in the player's found list, counts an achievement, shows a text and plays the
 * optional sound. Every entry opens the optional exit and fades the roof to transparent over
 * fadeTime. Leaving closes the exit and fades the roof back, then puts back copies of the
 * materials saved in Start. The entered flag stops repeated contacts from running Entered or
 * Exited again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretArea : MonoBehaviour {
	public GameObject[] roof;
	public float roofAlpha = 0.5f;
	public SecretAreaExit exit;
	public AudioClip discoverySound;
	public float discoverySoundVolume = 0.9f;
	
	bool entered = false;
	
	// Materials for fadein/out
	List<Renderer> roofRenderers = new List<Renderer>();
	List<Material> savedRoofMaterials = new List<Material>();
	Shader transparentShader;
	
	// Flags
	bool found = false;
	bool fadeOut = false;
	bool fadeIn = false;
	
	// States
	float t = 0;
	float fadeTime = 1;
	
	// Use this for initialization
	void Start () {
		// Found status is keyed by GameObject name, so areas with the same name share it.
		if (Game.Singleton.CurrentPlayer.SecretAreaFoundList.Contains(this.gameObject.name))
		{
			found = true;
		}

		foreach (GameObject currentRoof in roof) {
			roofRenderers.AddRange(currentRoof.GetComponentsInChildren<Renderer>());
		}
		
		// Save original materials to roofs
		foreach (Renderer r in roofRenderers)
		{
			Material[] mats = r.materials;
			foreach (Material m in mats)
			{
				// Copies are saved in renderer order, then material order. The restore step
				// depends on that same order and count.
				savedRoofMaterials.Add(new Material(m));
			}
		}
		
		transparentShader = Shader.Find("Transparent/Diffuse");
	}
	
	void Entered()
	{
		fadeOut = true;
		// t is not reset here, so a fade-out that interrupts a fade-in carries on from the time
		// already elapsed.
		fadeIn = false;
		if (exit) {
			exit.Open();
		}
		
		entered = true;
		if (!found)
		{
			Game.Singleton.CurrentPlayer.SecretAreaFoundList.Add(this.gameObject.name);
			AchievementCounter.Singleton.SecretFound();
			found = true;
			Texts.ShowTextAt(Loc.Str("secretfound"), Game.Singleton.GetBall().transform.position, 2f);
			// Play the special music
			if (discoverySound)
			{
				AudioSource.PlayClipAtPoint(discoverySound, Game.Singleton.GetBall().transform.position, discoverySoundVolume);
			}
		}
	}
	
	void Exited()
	{
		// fadeOut is left as it is, and Update checks it first. A fade-in requested mid fade-out
		// waits until the fade-out ends.
		fadeIn = true;
		if (exit) {
			exit.Close();
		}
		
		entered = false;
	}
	
	void Update()
	{
		if (fadeOut)
		{
			t += Time.deltaTime;
			
			// fade roof, lok at the "roof"'s Start()
			for (int i = 0; i < roofRenderers.Count; i++) {
				Material[] roofMaterials = roofRenderers[i].materials;
				for (int j = 0; j < roofMaterials.Length; j++) {
					Material m = roofMaterials[j];
					// Materials are switched to Transparent/Diffuse so the alpha change shows. The
					// colour is forced to white until the saved materials are restored.
					m.shader = transparentShader;
					// Color.Lerp clamps t/fadeTime: 0.5 seconds into a 1-second fade gives alpha
					// 0.5, and later frames stay at 0.
					m.color = Color.Lerp(new Color(1,1,1,1), new Color(1,1,1,0), t/fadeTime);
					roofMaterials[j] = m;
				}
				roofRenderers[i].materials = roofMaterials;
			}
			
			// Set foor done
			if (t >= fadeTime) {
				fadeOut = false;
				t = 0;
			}
		}
		else if (fadeIn)
		{
			t += Time.deltaTime;
			
			// fade roofs
			for (int i = 0; i < roofRenderers.Count; i++) {
				Material[] roofMaterials = roofRenderers[i].materials;
				for (int j = 0; j < roofMaterials.Length; j++) {
					Material m = roofMaterials[j];
					m.shader = transparentShader;
					m.color = Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), t/fadeTime);
					roofMaterials[j] = m;				
				}
				roofRenderers[i].materials = roofMaterials;
			}
			
			// Set foor done
			if (t >= fadeTime) {
			
				// Restore materials
				int j = 0;
				for (int i = 0; i < roofRenderers.Count; i++) {
					Material[] roofMaterials = roofRenderers[i].materials;
					for (int k = 0; k < roofRenderers[i].materials.Length; k++) {
						// Fresh copies of the saved materials replace the faded ones, so the
						// originals in the list are never changed.
						roofMaterials[k] = new Material(savedRoofMaterials[j]);
						j++;
					}
					roofRenderers[i].materials = roofMaterials;
				}
				t = 0;
				fadeIn = false;
			}
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		CollisionOrTriggerEntered(collision.collider);
	}
	void OnTriggerEnter(Collider otherCollider)
	{
		CollisionOrTriggerEntered(otherCollider);
	}
	void CollisionOrTriggerEntered(Collider otherCollider)
	{
		if (otherCollider.tag == "Player")
		{
			if (!entered)
			{
				Entered();
			}
		}		
	}
	void OnCollisionExit(Collision collision)
	{
		CollisionOrTriggerExited(collision.collider);
	}
	void OnTriggerExit (Collider collider)
	{
		CollisionOrTriggerExited(collider);
	}
	void CollisionOrTriggerExited(Collider otherCollider)
	{
		if (otherCollider.tag == "Player")
		{
			if (entered)
			{
				Exited();
			}
		}
	}
}
