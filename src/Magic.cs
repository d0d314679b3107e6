/*
 * Each frame, aims this object at the ball, sets the second point of its line renderer to the
 * distance to the ball, and moves the child particle effect onto the ball.
 */
using UnityEngine;

public class Magic : MonoBehaviour {
	private ParticleSystem effectOnBall;
	private LineRenderer lineRenderer;
	private Vector3 ballPosition;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		effectOnBall = GetComponentInChildren<ParticleSystem>();
		lineRenderer = GetComponent<LineRenderer>();
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		ballPosition = Game.Singleton.GetBall().transform.position;
		lineRenderer.SetPosition(1,Vector3.forward*(transform.position-ballPosition).magnitude);
		myTransform.LookAt(ballPosition);
		effectOnBall.transform.position = Game.Singleton.GetBall().transform.position;
	}
}
