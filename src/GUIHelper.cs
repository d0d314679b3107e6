/*
 * Shared immediate-mode GUI helpers, plus a Singleton that holds the styles and images for HUD
 * items. An outlined label is drawn as four offset copies in the outline colour, with the text
 * drawn on top. The button helpers wrap RepeatButton. BeginDialog and EndDialog must be called as
 * a pair around a dialog's contents. Together they nest an area and layout groups that centre the
 * dialog in Game's full-screen rect under Game's GUI matrix.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIHelper : MonoBehaviour
{
	public GUIStyle backButton;

	public Texture2D timeImage;
	public Vector2 timeImageSize = new Vector2(40, 40);
	public GUIStyle timeStyle;

	public Texture2D coinImage;
	public Vector2 coinImageSize = new Vector2(40, 40);
	public GUIStyle coinStyle;
	public float spaceBeforeCoinImage;

	public Texture2D rescuedImage;
	public Vector2 rescuedImageSize = new Vector2(40, 40);
	public GUIStyle rescuedStyle;
	public float spaceBeforeRescuedImage;

	public static GUIHelper Singleton { get; private set; }

	// Frame in which each style's button was last seen held, so a held button counts once.
	private static Dictionary<GUIStyle, int> heldFrames = new Dictionary<GUIStyle, int>();

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		Singleton = null;
	}

	public static void LayoutOutlinedLabel(string text, GUIStyle style)
	{
		LayoutOutlinedLabel(text, style, Color.black);
	}

	public static void LayoutOutlinedLabel(string text, GUIStyle style, Color outlineColor)
	{
		Rect rect = GUILayoutUtility.GetRect(new GUIContent(text), style);
		OutlinedLabel(rect, text, style, outlineColor);
	}

	public static void OutlinedLabel(Rect rect, string text, GUIStyle style)
	{
		OutlinedLabel(rect, text, style, Color.black);
	}

	private static void OutlinedLabel(Rect rect, string text, GUIStyle style, Color outlineColor)
	{
		// The style is changed in place and then restored, so the caller's style keeps its text
		// colour. The copies sit one pixel off diagonally, at (-1,-1), (-1,1), (1,-1) and (1,1).
		Color textColor = style.normal.textColor;
		style.normal.textColor = outlineColor;
		for (int x = -1; x <= 1; x += 2)
		{
			for (int y = -1; y <= 1; y += 2)
			{
				GUI.Label(new Rect(rect.x + x, rect.y + y, rect.width, rect.height), text, style);
			}
		}
		style.normal.textColor = textColor;
		GUI.Label(rect, text, style);
	}

	// True only in the frame the button goes down, not while it is held.
	public static bool LayoutMuToButton(GUIStyle style)
	{
		if (!GUILayout.RepeatButton(GUIContent.none, style))
		{
			return false;
		}
		int lastFrame;
		// Example: a button held in frames 100 and 101 gives true at 100 (no entry yet) and false
		// at 101, since 100 >= 100. Pressed again at 105, the check 101 >= 104 fails, so it gives
		// true. Later OnGUI events in the same frame see the current frame and give false. Buttons
		// that share a style share one entry.
		bool wasHeld = heldFrames.TryGetValue(style, out lastFrame) && lastFrame >= Time.frameCount - 1;
		heldFrames[style] = Time.frameCount;
		return !wasHeld;
	}

	public static bool LayoutMuToRepeatButton(GUIContent content, GUIStyle style, Vector2 size)
	{
		return GUILayout.RepeatButton(content, style, GUILayout.Width(size.x), GUILayout.Height(size.y));
	}

	// A box in the middle of the screen, drawn on top of the others (the dialogs); EndDialog closes it.
	public static void BeginDialog(GUIStyle background)
	{
		GUI.depth = 0;
		GUI.matrix = Game.Singleton.GUIMatrix;
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(background);
	}

	public static void EndDialog()
	{
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
