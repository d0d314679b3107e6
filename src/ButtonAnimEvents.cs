/*
 * Rebroadcasts ButtonDown and ButtonUp as the bottom-reached and top-reached messages, and Unity
 * reports an error if nothing receives them.
 */
using UnityEngine;

public class ButtonAnimEvents : MonoBehaviour {

	void ButtonDown()
	{
		BroadcastMessage("OnAnimationReachedBottom", SendMessageOptions.RequireReceiver);
	}
	
	void ButtonUp()
	{
		BroadcastMessage("OnAnimationReachedTop", SendMessageOptions.RequireReceiver);
	}
	
}
