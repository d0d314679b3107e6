/*
 * Turns a witch cauldron into a comic trigger. On the first contact with an object tagged Player
 * it spawns effects, plays clips, freezes the ball, hides stats and the pause button, stops the
 * bat particles and may swap music. The comic ends through OnComicFinished, which WitchComicEvents
 * broadcasts from the animation, or through SkipComic on space or a tap. Both paths spawn the
 * fallen cauldron, set BallIsEgg, enable gravity control, restore the HUD and destroy this object.
 * Start skips all of this once the ball is already an egg.
 */
using UnityEngine;

/** The witch comic's animation controller. The witch comic is played
when the ball collides to the witch cauldron level object. When it
finishes, the ball is replaced with a fallen cauldron, and rolling
stops. */
public class WitchComic : MonoBehaviour
{
    // Game singleton
    private Game game;
    // Level singleton
    private Level level;

    // Used to store the ball position when the comic is played
    Vector3 ballPos;
    // Used to store the ball's rotation to be used with the witch comic
    Quaternion ballRot;

    /// This object is set active when the comic is played
    public GameObject comic;
    /// This is instantiated when the ball touches the cauldron
    public GameObject collisionEffect;
    /// This is instantiated with the collision effect at the same position
    public GameObject collisionSparks;

    // The ball object, used so we know if it has collided
    GameObject ball;
    // This is instantiated after the comic finishes, the same one as the level starts with
    public GameObject fallenCauldron;
    // Used to store the original position of the base.gameObject, for spawning the fallenCauldron
    Vector3 origPos;
    // Used to store the original rotation of the base.gameObject, for spawning the fallenCauldron
    Quaternion origRot;
    /// All the particle system objects of the bats attached to the boss
    public ParticleSystem[] bats;
    /// All the audio used in the comic to play at different times
    public AudioClip[] clips;
    // Used to store if the audio was playing previously so that we can resume it after some user catches the app
    bool audioWasPlaying = false;
    /// The music for this comic
    public AudioClip music;

    // Was comic already started
    private bool comicStarted = false;
    /// Temp rect for catching touch ups on the comic to skip it.
    private Rect tmpRect = new Rect();

    /// Start sets up all variables and if the ball is already an egg, it replaces this object with the fallen cauldron permanently
    void Start()
    {
        // First store the locations so that we can spawn the cauldron easily when they collide
        origPos = transform.position;
        // The pose is saved before anything moves, so the fallen cauldron spawns exactly where
        // this one stood.
        origRot = transform.rotation;

        // Setup other variables
	    ball = Game.Singleton.GetBall().gameObject;
	
        game = Game.Singleton;
        level = GameObject.Find("Level").GetComponent<Level>();

        // The gameobject disappears after the comic finishes so we don't have to worry about it
        if(game.BallWasEgg)
            gameObject.SetActive(false);

        // Once BallIsEgg is set, as OnComicFinished does, the cauldron is swapped for the fallen
        // one at once and no comic can start.
        if(game.BallIsEgg)
        {
            Instantiate(fallenCauldron, origPos, origRot);
            Destroy(gameObject);
        }
    }


    void OnCollisionEnter(Collision col)
    {
        // comicStarted keeps repeated contacts from restarting the comic.
        if(col.transform.tag == "Player" && !comicStarted)
        {
	        comicStarted = true;
            // Make the collision effect as the ball is coming to the comic
            if(collisionEffect)
            {
                // The sparks and clips 0 to 2 depend on collisionEffect being assigned; sparks
                // appear at the first contact point.
                Instantiate(collisionSparks, col.contacts[0].point, transform.rotation);
                Instantiate(collisionEffect, transform.position + Vector3.up * 0.5f, transform.rotation);
                PlayClip(0);
                PlayClip(1);
                PlayClip(2);
            }

            // Then start the Witch comic and make the ball stop rolling
            comic.SetActive(true);
            // The comic object is activated before Play so that its animation component runs.
            comic.animation.Play();

            // A kinematic ball no longer moves under physics while the comic plays.
            ball.rigidbody.isKinematic = true;

            Level.Current.showStats = false;
            Game.Singleton.GetComponent<PauseMenu>().showPauseButton = false;
            foreach(ParticleSystem ps in bats)
            {
                ps.Stop();
            }

            if(music)
            {
                MusicVolumeController.Current.PlayAnotherSong(music, 1);
            }
        }
    }

    private void Update()
    {
        // Space bar events can be catched any time this script is active
        // Needed for desktop versions, but won't have any effect on mobile
        if(comic.animation.isPlaying && Input.GetKeyDown(KeyCode.Space))
        {
            SkipComic();
        }

        // Catch situations when the app has been put to background, so we can handle audio resuming
        if(Time.timeScale == Game.pauseTimeScale)
        {
            if(audio && audio.isPlaying)
            {
                audioWasPlaying = true;
                audio.Pause();
            }
        }
        else if(audio && !audio.isPlaying && audioWasPlaying)
        {
            audioWasPlaying = false;
            audio.Play();
        }
    }

    /// Gets a tap event from screen while the comic is playing.
    private void OnGUI()
	{
        // Skip taps count only at a time scale of 0.5 or more while the comic animation plays.
        if(Time.timeScale >= 0.5f && comic.animation.isPlaying)
        {
            GUI.matrix = Game.Singleton.GUIMatrix;
	        GUI.depth = 5;
            tmpRect.Set(0, 0, Game.Singleton.guiResolution.x
                , Game.Singleton.guiResolution.y);
            if(GUI.Button(tmpRect, string.Empty, GUI.skin.label))
            {
                SkipComic();
            }
        }
    }
    
    /** Turns off the comic window and make the comic stop. Using
        all the events run like comic started playing. */
    private void SkipComic()
    {
        if(Game.Singleton.flurryEnabled)
            FlurryAnalyticHandler.Singleton.LogEvent("Witch comic skipped");
        comic.animation.Stop();
        // The animation is stopped here, so the black bars on the object named Main Camera are
        // turned off directly.
        GameObject.Find("Main Camera").GetComponent<ComicAspectRatioHandler>().enabled = false;
        comic.SetActive(false);
        // This runs the same finish path as the animation's own end event.
        OnComicFinished();
    }
    
    /// Sets BallIsEgg true and enables the gravity controller to let it roll away.
    public void OnComicFinished()
    {
        // Spawn the fallen cauldron
        Instantiate(fallenCauldron, origPos, origRot);

        // Yep, player is turned into boss after this
        game.BallIsEgg = true;
        Game.Singleton.GetBall().collided = true;

        level.EnableGravityController();

        // Destroy this cauldron object
        Destroy(gameObject);
	
        // These lines still run after the Destroy above, because Unity removes the object only
        // after the current frame's update.
        Level.Current.showStats = true;
        Game.Singleton.GetComponent<PauseMenu>().showPauseButton = true;
	    foreach(ParticleSystem ps in bats)
	    {
	        // The bats stopped at the comic's start emit again.
	        ps.Play();
	    }

        if(music)
        {
            MusicVolumeController.Current.ResumeDefaultSong();
        }
    }

    /// Called by events to play the commentary
    private void AudioPlay()
    {
        audio.Play();
    }

    /// Called by events to stop never ending clips and comic finish
    private void StopSound()
    {
        audio.Stop();
    }

    /// Helper function for the events to play individual clips
    private void PlayClip(int n)
    {
        // Out-of-range indexes are ignored. Volume is 0 while the listener is paused, otherwise it
        // is the listener's volume.
        if(n >= 0 && n < clips.Length)
            audio.PlayOneShot(clips[n], AudioListener.pause ? 0f : AudioListener.volume);
    }
}
