using UnityEngine;

/** Counters kept for the analytics events: deaths since the last report, and the frame and time a
	level started at. */
public class AnalyticCounters : MonoBehaviour
{
	public static AnalyticCounters Singleton { get; private set; }

	public int deathsBeforeQuit = 0;
	public int framesAtLevelStart = 0;
	public float timeAtLevelStart = 0f;

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}
}
