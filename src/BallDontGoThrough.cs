using UnityEngine;

/** Stops the ball from passing through solid colliders between physics steps, and hands a ball that
	crossed a portal within one step to that portal. */
public class BallDontGoThrough : MonoBehaviour
{
	private Vector3 lastPosition;

	void Start()
	{
		Reset();
	}

	public void Reset()
	{
		lastPosition = transform.position;
	}

	void FixedUpdate()
	{
		Vector3 position = transform.position;
		Vector3 move = position - lastPosition;
		float distance = move.magnitude;
		if (!rigidbody.isKinematic && distance > 0.0001f)
		{
			Vector3 direction = move / distance;
			RaycastHit wall = new RaycastHit();
			float wallDistance = float.MaxValue;
			Portal portal = null;
			float portalDistance = float.MaxValue;
			foreach (RaycastHit hit in Physics.RaycastAll(lastPosition, direction, distance))
			{
				if (hit.transform.root == transform.root)
				{
					continue;
				}
				if (!hit.collider.isTrigger)
				{
					if (hit.distance < wallDistance)
					{
						wall = hit;
						wallDistance = hit.distance;
					}
				}
				else if (hit.distance < portalDistance)
				{
					Portal gate = hit.collider.GetComponent<Portal>();
					// Only a crossing from the back to the front of the portal counts as passing it.
					if (gate && Vector3.Dot(lastPosition - gate.transform.position, gate.transform.forward) < 0f
						&& Vector3.Dot(position - gate.transform.position, gate.transform.forward) > 0f)
					{
						portal = gate;
						portalDistance = hit.distance;
					}
				}
			}
			if (wallDistance < portalDistance)
			{
				transform.position = lastPosition + direction * Mathf.Max(0f, wallDistance - collider.bounds.extents.x);
				float into = Vector3.Dot(rigidbody.velocity, wall.normal);
				if (into < 0f)
				{
					rigidbody.velocity -= wall.normal * into;
				}
			}
			else if (portal)
			{
				portal.BallTriedToSlipThrough(lastPosition);
			}
		}
		lastPosition = transform.position;
	}
}
