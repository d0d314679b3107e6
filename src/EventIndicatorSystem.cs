using UnityEngine;
using System.Collections.Generic;

/** Points out where something happened: the main camera looks there for a moment, and an arrow
	(with the seconds left when the event undoes itself) is drawn over the spot for the showing time. */
public class EventIndicatorSystem : MonoBehaviour
{
	public Texture arrowTexture;
	public Vector2 arrowSize = new Vector2(48, 48);
	public GUIStyle countdownStyle;
	public float defaultShowingTime = 4f;
	public float cameraLookTime = 2f;

	public static EventIndicatorSystem Singleton { get; private set; }

	class Indicator
	{
		public Transform target;
		public float timer;
		public float showingTime;
		public float resetTime;
		public bool showArrow;
	}

	List<Indicator> indicators = new List<Indicator>();

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	void OnLevelWasLoaded(int level)
	{
		indicators.Clear();
	}

	public void ShowIndicator(Vector3 position)
	{
		ShowIndicator(position, defaultShowingTime, 0f, false, true);
	}

	// resetTime: seconds until the event undoes itself (0: it stays); counted down only if allowReset.
	public void ShowIndicator(Vector3 position, float showingTime, float resetTime, bool allowReset, bool showArrow)
	{
		Indicator indicator = indicators.Find(i => i.target && i.target.position == position);
		if (indicator == null)
		{
			indicator = new Indicator();
			indicator.target = new GameObject("Event Indicator").transform;
			indicator.target.position = position;
			indicators.Add(indicator);
		}
		indicator.timer = 0f;
		indicator.showingTime = showingTime;
		indicator.resetTime = allowReset ? resetTime : 0f;
		indicator.showArrow = showArrow;
		if (MainCamera.Singleton)
		{
			MainCamera.Singleton.LookAtOtherFor(indicator.target, Mathf.Min(showingTime, cameraLookTime));
		}
	}

	void Update()
	{
		for (int i = indicators.Count - 1; i >= 0; i--)
		{
			Indicator indicator = indicators[i];
			indicator.timer += Time.deltaTime;
			if (!indicator.target || indicator.timer >= indicator.showingTime)
			{
				if (indicator.target)
				{
					Destroy(indicator.target.gameObject);
				}
				indicators.RemoveAt(i);
			}
		}
	}

	void OnGUI()
	{
		Camera view = Camera.main;
		if (!view || Time.timeScale < 0.5f)
		{
			return;
		}
		foreach (Indicator indicator in indicators)
		{
			if (!indicator.target)
			{
				continue;
			}
			// The arrow's tip is on the spot, kept on screen when the spot is not.
			Vector3 point = view.WorldToScreenPoint(indicator.target.position);
			float x = Mathf.Clamp(point.x, arrowSize.x / 2f, Screen.width - arrowSize.x / 2f);
			float y = Mathf.Clamp(Screen.height - point.y, arrowSize.y, Screen.height);
			Rect arrowRect = new Rect(x - arrowSize.x / 2f, y - arrowSize.y, arrowSize.x, arrowSize.y);
			if (indicator.showArrow && arrowTexture)
			{
				GUI.DrawTexture(arrowRect, arrowTexture);
			}
			if (indicator.resetTime > indicator.timer)
			{
				arrowRect.y -= arrowSize.y;
				GUI.Label(arrowRect, Mathf.CeilToInt(indicator.resetTime - indicator.timer).ToString(), countdownStyle);
			}
		}
	}
}
