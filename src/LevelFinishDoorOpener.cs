using UnityEngine;

public class LevelFinishDoorOpener : MonoBehaviour {
	
	public string openedWhenCompletedLevel = string.Empty;
	
	void Start () {
		if ( !Game.Singleton.lite && Game.Singleton.HasLevelBeenCompletedByCurrentPlayer( openedWhenCompletedLevel ) )
			GetComponent<Door>().QuickOpen();
	}
}
