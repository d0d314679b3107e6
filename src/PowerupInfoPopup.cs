/*
 * Shows a full-screen info card for a powerup and nearly freezes the game while it is up. Show
 * picks the localized header, description and texture for the powerup type and drops
 * Time.timeScale to PowerupInfoPopupTimeScale. OnGUI draws the card while it is shown. A click on
 * the card or Escape calls Hide, which restores normal speed, relocks the cursor and spawns the
 * optional ghost prefab where the powerup was collected.
 */
using UnityEngine;

/**
* 
* This class is responsible for showing the powerup
* info popup.
*/
public class PowerupInfoPopup : MonoBehaviour
{
    public Texture2D fireballTexture;
    public Texture2D spikeballTexture;
    public Texture2D bigJumpTexture;
    public Texture2D zeroGravityTexture;
    /// <summary>
    /// The header and description fields hold localization keys, which Show passes through Loc.Str.
    /// </summary>
    public string fireballHeader = "powerupinfo_fireballheader";
    public string spikeballHeader = "powerupinfo_spikeballheader";
    public string bigJumpHeader = "powerupinfo_bigjumpheader";
    public string zeroGravityHeader = "powerupinfo_zerogravityheader";
    public string fireballDesctiption = "powerupinfo_fireballdescription";
    public string spikeballDescription = "powerupinfo_spikeballdescription";
    public string bigJumpDescription = "powerupinfo_bigjumpdescription";
    public string zeroGravityDescription = "powerupinfo_zerogravitydescription";
    public Vector2 popupSize = new Vector2(800, 480);
    public GUIStyle headerTextStyle;
    /// <summary>
    /// headerRect and descriptionRect are relative to the card, because OnGUI draws them inside a
    /// group at the card's rectangle. With the default 800 by 480 card, the header starts 420 units
    /// in and 150 down.
    /// </summary>
    public Rect headerRect = new Rect(420, 150, 500, 30);
    public GUIStyle descriptionTextStyle;
    public Rect descriptionRect = new Rect(420, 180, 500, 450);
    private string currentHeader;
    private string currentDescription;
    private Texture2D currentTexture;
    private bool shown;
    private PowerupGhost ghostPrefab;
    private Vector3 collectPosition;

    public static float PowerupInfoPopupTimeScale
    {
        get
        {
            // A tiny positive scale rather than zero. As long as it exceeds Game.pauseTimeScale,
            // PauseMenu treats any scale at or above this value as the level running, so its pause
            // button and death screen still draw while the card is up.
            return 1.111e-6f;
        }
    }


    public void Show(
        PowerupSystem.PowerupType type, PowerupGhost ghostPrefab = null,
        Vector3 collectPosition = default(Vector3))
    {
        this.ghostPrefab = ghostPrefab;
        this.collectPosition = collectPosition;

        // A type not handled here keeps the text and texture from the previous call.
        switch (type)
        {
            case PowerupSystem.PowerupType.PUT_Fireball:

                this.currentHeader = Loc.Str(fireballHeader);
                this.currentDescription = Loc.Str(fireballDesctiption);
                this.currentTexture = this.fireballTexture;

                break;

            case PowerupSystem.PowerupType.PUT_Spikeball:

                this.currentHeader = Loc.Str(spikeballHeader);
                this.currentDescription = Loc.Str(spikeballDescription);
                this.currentTexture = this.spikeballTexture;

                break;

            case PowerupSystem.PowerupType.PUT_BigJump:

                this.currentHeader = Loc.Str(bigJumpHeader);
                this.currentDescription = Loc.Str(bigJumpDescription);
                this.currentTexture = this.bigJumpTexture;

                break;

            case PowerupSystem.PowerupType.PUT_ZeroGravity:

                this.currentHeader = Loc.Str(zeroGravityHeader);
                this.currentDescription = Loc.Str(zeroGravityDescription);
                this.currentTexture = this.zeroGravityTexture;

                break;
        }

        this.shown = true;

        Time.timeScale = PowerupInfoPopupTimeScale;
    }




    private void OnGUI()
    {
        GUI.matrix = Game.Singleton.GUIMatrix;

        if (this.shown)
        {
            GUI.depth = 4;

            // While the game is paused, the card's controls are disabled, so it cannot be
            // dismissed behind the pause menu. Otherwise the cursor is unlocked every frame so the
            // card can be clicked.
            if (Time.timeScale == Game.pauseTimeScale)
            {
                GUI.enabled = false;
            }
            else
            {
                Screen.lockCursor = false;
            }
            
            GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();

            // The layout only reserves a popupSize rectangle, centered by the flexible spaces; the
            // drawing after EndArea uses that rectangle.
            Rect imageRect = GUILayoutUtility.GetRect(this.popupSize.x, this.popupSize.y);

            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.EndArea();

            GUI.DrawTexture(imageRect, this.currentTexture, ScaleMode.ScaleAndCrop);

            // A label-styled button with no text over the card makes any click on it call Hide.
            if (GUI.Button(imageRect, string.Empty, GUI.skin.label))
            {
                this.Hide();
            }

            GUI.BeginGroup(imageRect);
            GUI.Label(this.headerRect, this.currentHeader, this.headerTextStyle);
            GUI.Label(this.descriptionRect, this.currentDescription, this.descriptionTextStyle);
            GUI.EndGroup();
        }
    }

    private void Update()
    {
        if (this.shown && Input.GetKeyDown(KeyCode.Escape))
        {
            this.Hide();
        }
    }

    private void Hide()
    {
        this.shown = false;
        // Hide sets the scale to 1 rather than to the value it had before Show.
        Time.timeScale = 1f;
        Screen.lockCursor = true;
        // The ghost is spawned only when Show received a prefab, at the position given then, which
        // defaults to the zero vector.
        if (this.ghostPrefab)
        {
            Instantiate(this.ghostPrefab, this.collectPosition, Quaternion.identity);
        }
    }
}
