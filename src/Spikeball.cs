/*
 * Spike mode for the ball: Activate shows the spikes, hides the face and swaps the ball's rolling
 * clip. Update advances a timer, blinks the spikes near the end and calls Reset after duration. A
 * timer of -1 marks the powerup as inactive.
 */
using UnityEngine;

public class Spikeball : Powerup
{
    public GameObject face;
    public GameObject spikes;

    public AudioClip rollingSound;
    AudioClip originalRollingSound;

    public float duration = 10;

    float timer = -1;
    float blink = 3;
    bool blinkActive = false;

    public bool Activated
    {
        get { return timer >= 0; }
    }

    void Start()
    {
        if (spikes)
        {
            spikes.SetActive(false);
        }
    }

    void Update()
    {
        if (timer >= 0)
        {
            timer = timer + Time.deltaTime;
            if (timer >= duration)
            {
                Reset();
            }

            // Each time the remaining time drops below blink, the spikes toggle and the threshold
            // falls by 0.2. Over the last 3 seconds they therefore flip roughly every 0.2 s, and
            // with duration 10 the first flip comes at 7 s.
            if (duration - timer < blink)
            {
                blink -= 0.2f;
                spikes.SetActive(blinkActive);
                blinkActive = !blinkActive;
            }
        }
    }

    public override bool Activate()
    {
        // Returns false while running, so PowerupSystem does not spend a unit.
        if (timer < 0)
        {
            timer = 0;
            spikes.SetActive(true);
            if (face)
            {
                face.SetActive(false);
            }

            // Saved so Reset can put the rolling clip back. Reset skips the restore until a clip
            // has been saved.
            originalRollingSound = GetComponent<Ball>().sounder.audio.clip;
            GetComponent<Ball>().sounder.audio.clip = rollingSound;
            return true;
        }
        return false;
    }

    public override void Reset()
    {
        timer = -1;
        blink = 3;
        blinkActive = false;
        spikes.SetActive(false);
        if (face)
        {
            face.SetActive(true);
        }

        if (originalRollingSound)
        {
            GetComponent<Ball>().sounder.audio.clip = originalRollingSound;
        }
    }
}
