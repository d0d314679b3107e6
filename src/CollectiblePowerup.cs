/*
 * On player contact, adds one powerup of its type to PowerupSystem, spawns an effect and shows a
 * localized message. A non-respawning pickup is recorded in Level by object name and stays
 * deactivated on later loads. A respawning one only hides its renderers and collider, and a check
 * every second shows it again once the player holds none of that type.
 */
using UnityEngine;

public class CollectiblePowerup : MonoBehaviour {
	
	private const float respawnCheckInterval = 1f;
	
	public PowerupSystem.PowerupType type;
	
	public PowerupGhost ghostPrefab;
	
	Level level;
	
	public GameObject collectionEffect;
	
	public bool respawns;
	
	PowerupSystem powerupSystem;
	
	void Start () {
		
		level = GameObject.Find ("Level").GetComponent<Level> ();
		
		powerupSystem = Game.Singleton.GetComponent<PowerupSystem>();
		
		if (!respawns && level.HasPowerupBeenCollected(name)) {
			gameObject.SetActive(false);
		}
	
		if (respawns) {
			InvokeRepeating("Respawn",respawnCheckInterval,respawnCheckInterval);
		}
		
	}
	
	void OnTriggerEnter (Collider otherCollider) {
		if (otherCollider.tag == "Player") {
			GameObject effect = Instantiate(collectionEffect,transform.position, collectionEffect.transform.rotation) as GameObject;
			
			if (!Game.Singleton.HasPowerupTypeBeenCollectedEverByCurrentPlayer(type)) {
				// The current player's first pickup of a type opens the info popup, and panLevel 0
				// makes the effect's sound non-positional.
				effect.audio.panLevel = 0;
				Game.Singleton.GetComponent<PowerupInfoPopup>().Show(type,ghostPrefab, transform.position);
			}
			
			Game.Singleton.GetComponent<PowerupSystem>().AddPowerup(type);
			
			Texts.ShowTextAt(string.Format(Loc.Str("powerupcollected"),Loc.Str(PowerupSystem.Singleton.powerups[(int)type].name)),transform.position,2);
			
			if (respawns) {
				
				Renderer[] rends = GetComponentsInChildren<Renderer>();
				foreach (Renderer rend in rends) {
					rend.enabled = false;
				}
				collider.enabled = false;
				
			} else {
				level.OnPowerupCollected(name,type);
				
				gameObject.SetActive(false);
			}
			
		}
	}
	
	void Respawn () {
		
		// For example, once the player spends the only copy, the amount is 0 and the pickup
		// reappears at the next check.
		if (powerupSystem.GetPowerupAmount(type) < 1) {
			
			Renderer[] rends = GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in rends) {
				rend.enabled = true;
			}
			collider.enabled = true;
			
		}
		
	}
	
}
