/*
 * Receives events from the comic's animation. ComicFinished broadcasts OnComicFinished down the
 * cauldron's hierarchy, and ChangeAspect and ResetAspect turn the black-bar handler on and off.
 */
using UnityEngine;

/** This handles the messages the animation sends to us.
	Child classes can add more specific functionality.
*/
public class WitchComicEvents : MonoBehaviour
{
    /// The witch comic object to notify that the comic has finished
	public GameObject cauldron;
    /// An aspect controller to enable and disable via animation events
    public ComicAspectRatioHandler carh;

    /// ComicFinished is called when the animation ends
	private void ComicFinished()
	{
		// BroadcastMessage reaches every component on the cauldron and its children, so
		// WitchComic.OnComicFinished runs without a direct reference.
		cauldron.BroadcastMessage("OnComicFinished");
	}

    /// This is for comic animations to enable an aspect corrector
    private void ChangeAspect()
    {
        carh.enabled = true;
    }

    /// A magic string to reset aspect, as you can't access the script with animation
    private void ResetAspect()
    {
        carh.enabled = false;
    }
}
