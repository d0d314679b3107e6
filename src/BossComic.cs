/*
 * Plays a comic animation over a paused level. On Start it freezes the ball, hides stats and the
 * pause button, stops the timer and gravity control, turns on black bars and may switch music.
 * Space or a full-screen tap ends it, which undoes these steps and deactivates the object.
 */
using UnityEngine;

/** One of our boss comics in animation form.
 */
public class BossComic : MonoBehaviour
{
    /// Aspect ratio handler for our black bars.
    public ComicAspectRatioHandler carh;
    /// Background music for this comic.
    public AudioClip music;
    /// A temp rect used to catch tap events to skip this comic.
    private Rect tmpRect = new Rect();
    /// Whether gravity control was on when this comic turned it off.
    private bool gravityWasEnabled;
	
    /** Cache stuff that we'll need during this comic, switch aspect used for it. */
    private void Start()
    {
        Game.Singleton.GetBall().rigidbody.isKinematic = true;
        Level.Current.showStats = false;
        Level.Current.timerStopped = true;
        gravityWasEnabled = Level.Current.gravityController.enabled;
        Level.Current.gravityController.enabled = false;
        carh.enabled = true;
        Game.Singleton.GetComponent<PauseMenu>().showPauseButton = false;
        if(music)
        {
            MusicVolumeController.Current.PlayAnotherSong(music, 1);
        }
    }
	
    /** Skip the comic if you hit space. */
    private void Update()
	{
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            ComicEnded();
        }
    }
	
    /// Skip the comic if you tap the screen.
    private void OnGUI()
	{
        // Taps count only while the animation plays and the time scale is at least 0.5, so a
        // near-zero time scale blocks skipping.
        if(animation.isPlaying && Time.timeScale >= 0.5f)
        {
            GUI.matrix = Game.Singleton.GUIMatrix;
	        GUI.depth = 5;
            tmpRect.Set(0, 0, Game.Singleton.guiResolution.x
                , Game.Singleton.guiResolution.y);
            // An empty, label-styled button spanning the whole GUI resolution turns any tap into a
            // skip.
            if(GUI.Button(tmpRect, string.Empty, GUI.skin.label))
            {
                ComicEnded();
            }
        }
    }
	
    /// Clean up things used during this comic.
    private void ComicEnded()
    {
        Game.Singleton.GetBall().rigidbody.isKinematic = false;
        Level.Current.showStats = true;
        Level.Current.timerStopped = false;
        Level.Current.gravityController.enabled = gravityWasEnabled;
        carh.enabled = false;
        // Deactivating the object stops its Update and OnGUI, so later taps do nothing.
        gameObject.SetActive(false);
        Game.Singleton.GetComponent<PauseMenu>().showPauseButton = true;
        if(music)
        {
            MusicVolumeController.Current.ResumeDefaultSong();
        }
    }
}
