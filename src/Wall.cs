/*
 * Holds only a broken-version object and a crush effect, with no behaviour of its own.
 */
using UnityEngine;

public class Wall : MonoBehaviour {
	public GameObject brokenVersion;
	public GameObject crushEffect;
}
