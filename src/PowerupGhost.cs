/*
 * Ghost that survives scene loads and flies from its spawn point, raised by startHeight, to the
 * current level's exit gate. After any load other than the empty loading level, it reappears at
 * the enter gate and heads for the powerup shop if the new level is a level-selection level with a
 * shop; otherwise it destroys itself. On arrival it spawns the vanish effect and hides, and at the
 * shop it lets the trail finish and is destroyed five seconds later.
 */
using UnityEngine;

public class PowerupGhost : MonoBehaviour {

	public ParticleSystem vanishEffect;
	
	public ParticleSystem trail;
	
	Transform moveTarget;

	public float speed = 7f;
	public float vanishDistance = 0.1f;
	public float startHeight = 1f;

	public float speedDistanceFactor = 1f;
	
	private bool afterLevelLoad;
	
	void Start () {

		DontDestroyOnLoad(gameObject);

		transform.position += startHeight * Vector3.up;

		moveTarget = Level.Current.exitGate;
	}
	
	void OnLevelWasLoaded () {
		if (Application.loadedLevelName != LoadingScreen.Singleton.emptyLoadingLevel) {
			// The flag defers setup to the next Update, where the new level is checked.
			afterLevelLoad = true;
		}
	}
	
	void Die () {
		
		Destroy (gameObject);
		
	}
	
	void Update () {
		
		if (afterLevelLoad) {
			
			afterLevelLoad = false;

			if (Level.Current && Level.Current.isLevelSelectionLevel && Level.Current.powerupShop) {

				Renderer[] rends = GetComponentsInChildren<Renderer>();
				foreach (Renderer rend in rends) {
					rend.enabled = true;
				}
				
				moveTarget = Level.Current.powerupShop;
				
				transform.position = Level.Current.enterGate.position;
				
				audio.Play();
			
			} else {
			
				Destroy(gameObject);
				
			}
			
		}
		
		if (moveTarget) {
			
			float distance = Vector3.Distance(transform.position, moveTarget.position);
			
			// Speed eases near the target: with factor 1 it moves at half speed at 0.5 units away
			// and at full speed beyond 1 unit.
			transform.position = Vector3.MoveTowards(transform.position, moveTarget.position, Mathf.Min(speedDistanceFactor * distance, 1) * speed * Time.deltaTime);
			
			transform.forward = (moveTarget.position - transform.position).normalized;
			
			if (distance <= vanishDistance) {
				
				Instantiate(vanishEffect,transform.position, transform.rotation);
				
				if (Level.Current.isLevelSelectionLevel) {
					
					moveTarget = null;
					
					trail.loop = false;
					
					trail.transform.parent = transform;
					
					Renderer[] rends = GetComponentsInChildren<Renderer>();
					foreach (Renderer rend in rends) {
						// Renderers named "Particle System" stay visible so the trail can finish
						// fading out.
						if (rend.name != "Particle System") {
							rend.enabled = false;
						}
					}
					
					Invoke("Die",5f);
					
				} else {
					
					Renderer[] rends = GetComponentsInChildren<Renderer>();
					foreach (Renderer rend in rends) {
						rend.enabled = false;
					}
					
					moveTarget = null;
					
				}
				
			}
			
		}
		
	}

}
