using UnityEngine;

/** Frames per second, counted over an interval of real time and shown while enabled. */
public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public Rect labelRect = new Rect(10, 10, 150, 30);
	public GUIStyle style;

	private float intervalStart;
	private int frames;
	private float fps;

	void OnEnable()
	{
		intervalStart = Time.realtimeSinceStartup;
		frames = 0;
	}

	void Update()
	{
		frames++;
		float elapsed = Time.realtimeSinceStartup - intervalStart;
		if (elapsed >= updateInterval)
		{
			fps = frames / elapsed;
			frames = 0;
			intervalStart = Time.realtimeSinceStartup;
		}
	}

	void OnGUI()
	{
		GUI.matrix = Game.Singleton.GUIMatrix;
		GUI.Label(labelRect, fps.ToString("F1") + " FPS", style);
	}
}
