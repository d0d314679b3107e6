/*
 * Each ChangeMaterial message swaps the floor's current visual for the next prefab in objs and
 * spawns dust. The call after the last prefab replaces the floor with broken parts, disables it
 * and sends Die to the Pyramid.
 */
using UnityEngine;

public class PyramidBreakingFloor : MonoBehaviour
{
	public GameObject[] objs;
	public GameObject floorParts;
	private int n;
	private GameObject pyramid;
	public GameObject dustEffect;
	public GameObject current;
	
	void Start()
	{
		pyramid = GameObject.Find("Pyramid");
	}
	
	void ChangeMaterial()
	{
		// n counts calls. With three prefabs, calls one to three show objs[0] to objs[2], and the
		// fourth breaks the floor.
		if (n == objs.Length)
		{
			Instantiate(floorParts, transform.position, transform.rotation);
			gameObject.SetActive(false);
			pyramid.BroadcastMessage("Die", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Destroy(current);
			current = Instantiate(objs[n], current.transform.position, current.transform.rotation) as GameObject;
			current.transform.parent = transform;
			Quaternion q = transform.rotation;
			// The dust is spawned tilted 90 degrees back on x relative to the floor.
			q.eulerAngles = new Vector3(transform.eulerAngles.x - 90f, transform.eulerAngles.y, transform.eulerAngles.z);
			Instantiate(dustEffect, transform.position, q);
		}
		Handheld.Vibrate();
		n++;
	}
}
