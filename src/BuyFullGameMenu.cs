/*
 * Shows a modal offer to buy the full game. Show saves the time scale and cursor lock, almost
 * stops time, frees the cursor and tells PauseMenu the buy menu is on. The buy button opens
 * fullGameUrl. The buy button, the close button and Escape all end in Close, which restores the
 * saved values and re-enables a MainMenu if the scene has one.
 */
using UnityEngine;

public class BuyFullGameMenu : MonoBehaviour
{
	public string fullGameUrl;
	public GUIStyle backgroundStyle;
	public GUIStyle offerTextStyle;
	public GUIStyle buyButton;
	public GUIStyle closeButton;
	public float spaceBetweenButtons = 20;

	private bool shown;
	private float oldTimeScale;
	private bool oldLockCursor;

	// Between PauseMenu's paused scale and PowerupInfoPopup's scale: time stands still and PauseMenu draws nothing.
	private float BuyFullGameMenuTimeScale
	{
		get { return 1.05e-6f; }
	}

	public void Show()
	{
		// A second Show is ignored, so the values saved the first time are not overwritten with
		// the menu's own time scale and unlocked cursor.
		if (shown)
		{
			return;
		}
		shown = true;
		oldTimeScale = Time.timeScale;
		oldLockCursor = Screen.lockCursor;
		Time.timeScale = BuyFullGameMenuTimeScale;
		Screen.lockCursor = false;
		Game.Singleton.GetComponent<PauseMenu>().buyMenuOn = true;
	}

	void Close()
	{
		shown = false;
		Time.timeScale = oldTimeScale;
		Screen.lockCursor = oldLockCursor;
		Game.Singleton.GetComponent<PauseMenu>().buyMenuOn = false;

		// Opened from the main menu, which hid itself meanwhile.
		MainMenu mainMenu = (MainMenu)FindObjectOfType(typeof(MainMenu));
		if (mainMenu)
		{
			mainMenu.enabled = true;
		}
	}

	void Update()
	{
		if (shown && Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
	}

	void OnGUI()
	{
		if (!shown)
		{
			return;
		}
		GUIHelper.BeginDialog(backgroundStyle);
		GUILayout.Label(Loc.Str("buyfullgame_offer"), offerTextStyle);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		bool buy = GUILayout.Button(Loc.Str("buyfullgame_buy"), buyButton);
		GUILayout.Space(spaceBetweenButtons);
		bool close = GUILayout.Button(Loc.Str("buyfullgame_close"), closeButton);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUIHelper.EndDialog();

		if (buy)
		{
			Application.OpenURL(fullGameUrl);
			Close();
		}
		else if (close)
		{
			Close();
		}
	}
}
