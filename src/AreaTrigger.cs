/*
 * When an object tagged Player enters, broadcasts OnTriggerDown to each transform in targets, or
 * to target alone when that array is empty. With oneShot set, only the first entry fires.
 */
using UnityEngine;

public class AreaTrigger : MonoBehaviour {
	//------------------------------------------------
	//
	//	VARS
	//
	//------------------------------------------------
	public Transform target;
	public Transform[] targets;
	private bool triggered = false;
	public bool oneShot = true;
	
void OnTriggerEnter(Collider col)
{
	if (col.transform.tag == "Player")
	{
		// triggered is set on every firing, but it is only read when oneShot is true.
		if (!oneShot || (oneShot && !triggered))
		{
			if (targets.Length == 0)
			{
				target.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
				triggered = true;
			}
			else
			{
				foreach (Transform t in targets)
				{
					t.BroadcastMessage("OnTriggerDown", SendMessageOptions.DontRequireReceiver);
				}
				triggered = true;
			}
		}
	}
}

}
