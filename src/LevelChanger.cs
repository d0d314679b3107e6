using UnityEngine;

public class LevelChanger : MonoBehaviour {
	public string changesToLevel;

	void OnTriggerEnter() {
		Screen.lockCursor = false;
		GameObject.Find("Level").GetComponent<Level>().enabled = false;
		LoadingScreen.Singleton.enabled = true;
		Game.Singleton.PreviousLevelName = Application.loadedLevelName;
		LoadingScreen.LoadLevel( changesToLevel );
	}
}
