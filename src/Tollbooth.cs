/*
 * When the scene starts, if the current player has completed the named level, this changes the
 * guidance text and plays the tollbooth animation.
 */
using UnityEngine;

public class Tollbooth : MonoBehaviour {

	public GameObject tollbooth;
	public GuidanceText guidanceText;
	
	public string levelNeededToFinish;
	
	bool triggered;
	// Use this for initialization
	void Start () {
		if (Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(levelNeededToFinish) && !triggered)
		{
			guidanceText.text = "You may pass now.";
			tollbooth.animation.Play();
			triggered = true;
		} 
	}
}
