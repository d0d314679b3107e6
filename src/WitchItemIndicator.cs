/*
 * Draws a row of six item icons at the bottom centre of the screen, but only while the ball is an
 * egg and a level is running, and not while an activated powerup shop exists. Each icon shows full
 * colour if the current level reports a positive amount of that item type, and the grey tint
 * otherwise.
 */
using UnityEngine;

public class WitchItemIndicator : MonoBehaviour {

    public Texture2D batWingsIcon;
    public Texture2D bonesIcon;
    public Texture2D bottleIcon;
    public Texture2D pumpkinIcon;
    public Texture2D diamondIcon;
    public Texture2D wormIcon;

    public Vector2 iconSize = 100 * Vector2.one;
    /// <summary>
    /// Tint for icons whose item amount is zero or less.
    /// </summary>
    public Color notCollectedItemColor = Color.gray;

    /// <summary>
    /// Reused every frame, so the full-screen area rectangle is not rebuilt each call.
    /// </summary>
    private Rect tmpRect;

	// Use this for initialization
	void Start () {
	
	}

    void OnGUI()
    {
        // Returning before any Begin call keeps the layout Begin and End calls balanced.
        if (!Game.Singleton.BallIsEgg || !Level.Current || (PowerupShop.Current && PowerupShop.Current.Activated)) return;
        GUI.matrix = Game.Singleton.GUIMatrix;
        GUI.depth = 4;
        tmpRect.Set(0f, 0f, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y);
        GUILayout.BeginArea(tmpRect);

        // Flexible space above the row with none below pushes it to the bottom, and the flexible
        // spaces on both sides centre it horizontally.
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // Cached so the tint can be restored afterwards; without this the grey would carry over
        // into later GUI drawing.
        Color colorCached = GUI.color;
        // With zero bat wings, the label is disabled and tinted grey.
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.BatWings) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(batWingsIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bones) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(bonesIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bottle) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(bottleIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(pumpkinIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Diamond) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(diamondIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        GUI.enabled = Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Worm) > 0;
        GUI.color = GUI.enabled ? colorCached : notCollectedItemColor;
        GUILayout.Label(wormIcon, GUILayout.Width(iconSize.x), GUILayout.Height(iconSize.y));
        // Restoring both stops later GUI code from drawing tinted or disabled.
        GUI.color = colorCached;
        GUI.enabled = true;

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        GUILayout.EndArea();

    }
}
