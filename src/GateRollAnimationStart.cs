/*
 * StartRoll plays the "gateroll" clip on this object's Animation.
 */
using UnityEngine;

public class GateRollAnimationStart : MonoBehaviour {

	private void StartRoll () {
		animation.Play("gateroll");
	}
}
