/*
 * Near-weightless mode: Activate shrinks global gravity to 0.001 in its current direction and
 * zeroes the ball's drag, and FixedUpdate restores both after duration. Activating while running
 * cancels the effect and returns false, so no unit is spent. OnDisable also resets, so gravity is
 * not left reduced.
 */
using UnityEngine;

public class ZeroGravity : Powerup
{
    public ParticleSystem effect;
    public float duration = 3;

    float timer = -1;

    float savedGravityMagnitude;
    Ball ball;

    private float savedDrag;

    void Start()
    {
        ball = Game.Singleton.GetBall();
        // Drag is captured once here, and every restore writes this value back.
        savedDrag = ball.rigidbody.drag;
    }

    public override bool Activate()
    {
        // If unused, activate
        if (timer < 0)
        {
            // Only the magnitude is saved. The restore multiplies it onto whatever direction
            // gravity has by then, so a direction change during the effect is kept.
            savedGravityMagnitude = Physics.gravity.magnitude;
            Physics.gravity = Physics.gravity.normalized * 0.001f;

            ball.rigidbody.drag = 0.0f;

            timer = 0;
            if (effect)
            {
                effect.Play();
            }

            return true;
        }

        // If already activated, reset
        Reset();
        return false;
    }

    void FixedUpdate()
    {
        if (timer >= 0)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step.
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                Physics.gravity = savedGravityMagnitude * Physics.gravity.normalized;
                ball.rigidbody.drag = savedDrag;

                timer = -1;
                if (effect)
                {
                    effect.Stop();
                }
            }
        }
    }

    void OnDisable()
    {
        Reset();
    }

    public override void Reset()
    {
        if (effect)
        {
            effect.Stop();
        }
        if (timer >= 0)
        {
            timer = -1;
            Physics.gravity = savedGravityMagnitude * Physics.gravity.normalized;
            ball.rigidbody.drag = savedDrag;
        }
    }
}
