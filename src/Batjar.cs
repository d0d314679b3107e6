/*
 * Moves an enemy through one shared waypoint list in stretches, where steps holds each path's
 * waypoint count and currentWaypoint keeps climbing across paths. OnTriggerDown starts flying, and
 * reaching a stretch's last waypoint calls Hover, which halts movement until the next trigger.
 */
using UnityEngine;

public class Batjar : MonoBehaviour {

	public int currentPath;
	public int currentWaypoint;
	/// <summary>
	/// Indexed by currentPath; with steps {3,2}, the enemy reaches waypoints 0, 1 and 2, hovers,
	/// then later reaches 3 and 4.
	/// </summary>
	public int[] steps;
	private int currentStep;
	public float speed=0.5f;
	private enum State{Flying,Hovering};
	private State currentState=State.Hovering;
	public Transform[] waypoints;
	private Transform myTransform;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	
	}
	
	// Update is called once per frame
	void Update () {
		switch(currentState)
		{
		case State.Hovering:
			break;
		default:
			// Arrival means being within 0.2 units of the target.
			if(Vector3.Distance(myTransform.position,waypoints[currentWaypoint].transform.position)<0.2f)
			{
				if (currentStep< steps[currentPath]-1)
				{
                    currentWaypoint++;
                    currentStep++;
				}
                else
                {
                    currentStep = 0;
                    currentWaypoint++;
                    currentPath++;
                    Hover();
                }
			}
			else
			{
				// Uses its own height so it turns only around the vertical axis.
				myTransform.LookAt(new Vector3(waypoints[currentWaypoint].position.x, myTransform.position.y, waypoints[currentWaypoint].position.z));
				Vector3 moveDirection=(waypoints[currentWaypoint].transform.position-myTransform.position).normalized;
				myTransform.Translate(moveDirection * speed * Time.deltaTime,Space.World);
			}
			break;
		}
	
	}
	private void Hover()
	{
		animation.Play("batjar_hover");
		currentState=State.Hovering;
	}
	public void OnTriggerDown()
	{
		animation.Play("batjar_fly");
		currentState=State.Flying;
	}
}
