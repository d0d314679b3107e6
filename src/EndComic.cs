/*
 * Lets the player skip the end comic with space or a full-screen tap. Skipping stops the
 * animation, records that the game end was reached and loads the credits level.
 */
using UnityEngine;

/** These comics play at the end. They just loop (ping pong), with the main menu in the
    end of them. Each one will also load the next level, so these are never visited
    in level selection. */
public class EndComic : MonoBehaviour
{
    private Rect tmpRect = new Rect();
    
    /** Tap to skip. Checks if space was pressed to skip too on desktop versions.*/
    private void Update()
	{
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            SkipAnimation();
        }
    }

    /// Call SkipAnimation if the user taps somewhere on the screen.
    private void OnGUI()
	{
        // Taps count only while the animation plays and the time scale is at least 0.5.
        if(animation.isPlaying && Time.timeScale >= 0.5f)
        {
            GUI.matrix = Game.Singleton.GUIMatrix;
	        GUI.depth = 5;
            tmpRect.Set(0, 0, Game.Singleton.guiResolution.x
                , Game.Singleton.guiResolution.y);
            if(GUI.Button(tmpRect, string.Empty, GUI.skin.label))
            {
                SkipAnimation();
            }
        }
    }

    /// Take this comic as skipped.
    private void SkipAnimation()
    {
        animation.Stop();
        ChangeLevel();
    }

    /// Start loading the next level.
    private void ChangeLevel()
    {
        // The flag is set before loading starts, so it is already true when the credits level
        // begins.
        Game.Singleton.lastLevelWasGameEnd = true;
        LoadingScreen.LoadLevel(Game.Singleton.creditsLevel);
    }
}
