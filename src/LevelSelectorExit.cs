/*
 * Opens the exit only if every listed level is blank or completed. An empty list leaves it closed,
 * because open starts false.
 */
using UnityEngine;

public class LevelSelectorExit : MonoBehaviour {

	public string[] levelsNeededCompleteToOpen;
	public GameObject twirl;
	public Collider passTrigger;
	
	private bool open = false;
	
	// Use this for initialization
	void Start () 
	{
		foreach (string levelName in levelsNeededCompleteToOpen)
		{
			if (levelName == string.Empty || Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(levelName))
			{
				open = true;
			}
			else
			{
				open = false;
				break;
			}
		}
		passTrigger.enabled = open;
		twirl.SetActive(open);
	}
}
