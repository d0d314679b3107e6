/*
 * Renames the object to its base name plus '#' and a shared counter, e.g. "Coin#3" becomes
 * "Coin#7"; Reset restarts the count at 1.
 */
using UnityEngine;

public class Identifier : MonoBehaviour {

	protected static uint idCounter = 1;

	public void GenerateIdToName () {

		int hashInd = name.IndexOf("#");
		
		if (hashInd != -1) {
			name = name.Remove(hashInd);
		}

		name += "#" + idCounter++;
	}

	public static void Reset () {

		idCounter = 1;

	}
	
}
