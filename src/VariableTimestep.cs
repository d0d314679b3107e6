/*
 * Each LateUpdate sets the physics step to the last frame's duration, at least minimumTimeStep,
 * and caps maximumDeltaTime at twice that. The first frame is skipped.
 */
using UnityEngine;

public class VariableTimestep : MonoBehaviour
{
    public float minimumTimeStep = 0.01f;

    float lastTime = -1;

    void LateUpdate()
    {
        if (lastTime > 0)
        {
            float diff = Time.time - lastTime;

            Time.fixedDeltaTime = Mathf.Max(diff, minimumTimeStep);
            Time.maximumDeltaTime = Time.fixedDeltaTime * 2.0f;
        }

        lastTime = Time.time;
    }
}
