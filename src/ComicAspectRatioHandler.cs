/*
 * Shrinks the camera viewport each frame to the largest centered rect with the
 * desiredWidth:desiredHeight aspect, and paints black GUI bars over the rest of the screen.
 * Disabling it restores the full-screen viewport, so callers turn the bars on and off through
 * enabled.
 */
using UnityEngine;

/** Black bars controller for comics. This turns on pillar and letter boxing for
    comics, switching aspect to certain desiredWidth/desiredHeight if the device
    doesn't already have that aspect and doesn't have enough pixels for it
    already. */
public class ComicAspectRatioHandler : MonoBehaviour
{
    /// Desired width for this comic.
    public float desiredWidth = 800;
	/// Desired height for this comic.
    public float desiredHeight = 480;
	
    /// The texture used as black bars.
	private Texture2D black;
	
	/// This script needs to know the last pixel rect, so it can reset projection if it needs to change it.
	private Rect lastPixelRect;
	
	/// Current screen width.
	private float screenWidth;
	
	/// Current screen height.
	private float screenHeight;
	
	/// Desired resolution aspect ratio.
	private float desiredRatio;
	
	/// Temporary width for calculations.
	private float newWidth;
	
	/// Temporary height for calculations.
	private float newHeight;
	
	/// Width of pillarboxing black bars.
	private float blackWidth;
	
	/// Height of letterboxing black bars.
	private float blackHeight;
	
    /// Initialize black bar texture.
	private void Awake()
	{
		black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		black.SetPixel(0, 0, Color.black);
		black.Apply();
	}

    /// Checks if we're running on a device with pillarboxing or letterboxing needs, and sets our pixel rect based on that.
	private void Update ()
	{
		// The rect from before this frame's change is kept, so a projection reset happens only
		// when it actually moves.
		lastPixelRect = camera.pixelRect;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		desiredRatio = desiredWidth / desiredHeight;
        // A 1280x720 screen is 1.78 wide against 800/480 = 1.67, so newWidth = 720 * 1.667 = 1200
        // and the rect starts at x = 40.
        if (screenWidth / screenHeight > desiredRatio) // Screen or window is too wide
        {
            newWidth = screenHeight * desiredRatio;
			camera.pixelRect = new Rect(screenWidth/2 - newWidth/2, 0, newWidth, screenHeight);
        }
        else // Screen or window is too high
        {
            // A 1024x768 screen gives newHeight = 1024 / 1.667 = 614.4, centered at y = 76.8.
            newHeight = screenWidth / desiredRatio;
			camera.pixelRect = new Rect(0, screenHeight/2 - newHeight/2, screenWidth, newHeight);
        }
		
		// Reset projection only if pixel rect has changed
		if(lastPixelRect != camera.pixelRect)
		{
			camera.ResetProjectionMatrix();
		}
	}
	
    /// Draws letterbox and pillarbox black bars.
	private void OnGUI()
	{
		// 1 is main GUI depth
        GUI.depth = 6;
		// Draw vertical bars
		if(Screen.height > camera.pixelHeight)
		{
			// Each bar is half the uncovered height plus one pixel, so it reaches one pixel past
			// the gap.
			blackHeight = (Screen.height - camera.pixelHeight)/2 + 1;
			Rect topRect = new Rect(0, 0, Screen.width, blackHeight);
			GUI.DrawTexture(topRect, black, ScaleMode.StretchToFill);
	        Rect bottomRect = new Rect(0, Screen.height-blackHeight, Screen.width, blackHeight);
			GUI.DrawTexture(bottomRect, black, ScaleMode.StretchToFill);
	    }
		// Draw horizontal bars
		if(Screen.width > camera.pixelWidth)
		{
			blackWidth = (Screen.width - camera.pixelWidth)/2 + 1;
			Rect leftRect = new Rect(0, 0, blackWidth, Screen.height);
			GUI.DrawTexture(leftRect, black, ScaleMode.StretchToFill);
	        Rect rightRect = new Rect(Screen.width-blackWidth, 0, blackWidth, Screen.height);
			GUI.DrawTexture(rightRect, black, ScaleMode.StretchToFill);
		}
	}
	
    /// Restores pixel rect and resets projection matrix.
	void OnDisable()
	{
		// Gives back the whole screen and the default projection when the bars are switched off.
		camera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
		camera.ResetProjectionMatrix();
	}
}
