/*
 * Starts normal view on the parent's MainCamera when AnimationStopped is invoked.
 */
using UnityEngine;

public class MaincameraAnimationEventHandler : MonoBehaviour {
	private void AnimationStopped()
	{
		transform.parent.GetComponent<MainCamera>().StartNormalView();
	}
}
