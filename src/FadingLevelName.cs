/*
 * Writes the loaded scene's name into the child text mesh and plays the object's default
 * animation.
 */
using UnityEngine;

/// Helper component to fade level names on screen.

public class FadingLevelName : MonoBehaviour
{
    /// Plays the animation that fades the text.
	private void Start()
	{
        GetComponentInChildren<TextMesh>().text = Application.loadedLevelName;
		animation.Play();
	}
}
