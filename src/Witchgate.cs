/*
 * Each frame holds the gate at its start position while the ball is an egg, and two units lower
 * otherwise.
 */
using UnityEngine;

public class Witchgate : MonoBehaviour {
	
	private Game game;
	
	private Vector3 startPos;
	
	private Transform myTransform;
	
	void Start () {
		
		myTransform = transform;
		game = Game.Singleton;
		
		startPos = transform.position;
	
	}
	
	void Update () {
		
		if (game.BallIsEgg) {
			
			myTransform.position = startPos;
			
		} else {
			
			myTransform.position = startPos + new Vector3(0,-2,0);
			
		}
	
	}
	
}
