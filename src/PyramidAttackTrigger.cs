/*
 * Acts once: the first Player-tagged collider that enters this trigger makes the object named
 * Pyramid play its angry animation.
 */
using UnityEngine;

public class PyramidAttackTrigger : MonoBehaviour
{
	private Pyramid pyramid;
	private bool activated;

	void Start()
	{
		pyramid = GameObject.Find("Pyramid").GetComponent<Pyramid>();
	}
	
	void OnTriggerEnter (Collider col)
	{
		if (col.transform.tag == "Player" && !activated)
		{
			activated = true;
			pyramid.Attack();
		}
	}
}
