/*
 * Shows the buy-full-game menu when the player enters this trigger, but only with the lite flag
 * set and the named level completed.
 */
using UnityEngine;

public class LiteEndingAd : MonoBehaviour {
	public string showWhenLevelComplete;

	void OnTriggerEnter(Collider col) {
		if(Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(showWhenLevelComplete)) {
		if(Game.Singleton.lite)
		if(col.tag=="Player")
		{
			GetComponent<BuyFullGameMenu>().Show();
		}
		}
	}
}
