/*
 * Moves this object each physics step to the ball, or to the main camera when there is no ball or
 * the level intro is playing, and keeps it across scene loads.
 */
using UnityEngine;

public class AudioListenerPositionHandler : MonoBehaviour {

	private Transform myTransform;
	private Ball ball = null;
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
		myTransform = transform;
	}
	
	void FixedUpdate () {
		ball = Game.Singleton.GetBall();
		if ((ball == null) || (Level.Current && Level.Current.state == Level.State.LevelIntro))
		{
			myTransform.position = Camera.main.transform.position;
		}
		else
		{
			myTransform.position = ball.transform.position;
		}
	}
}
