using UnityEngine;

public class LevelStartComic : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
	
	}
}
