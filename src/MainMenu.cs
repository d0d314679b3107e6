/*
 * Draws the main menu with immediate-mode GUI and sends the player from it to play, the other
 * menu, the level picker, the purchase screen or the promo link. Menus switch by toggling the
 * enabled flags of sibling components, so disabling this one stops its OnGUI and Update. OnEnable
 * and OnDisable keep the settings menu enabled exactly while this menu is. The purchase button and
 * the promo block open a parental gate first, and the parentalGating flag greys out the GUI until
 * ParentalLockSucceeded or ParentalLockCancelled clears it. Update drives the purchase button
 * pulse, which OnGUI reads through buyMenuButtonScale.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public GUIStyle playButton;
	public GUIStyle otherButton;
	public GUIStyle slider;
	public GUIStyle sliderThumb;
	
	public int spaceBetweenSliders = 10;
	
	private SettingsMenu settingsMenu;
	private LevelSelectingMenu levelSelectingMenu;
    private AdjustmentUI debugUI;
	
	/// <summary>
	/// Set in Start from whether the current player has finished the game; only then does OnGUI
	/// apply the pulse scale to the purchase button.
	/// </summary>
	private bool flashBuyMenuButton;
	public GUIStyle buyMenuButton;
	
	// flurry measurement
	public float analyticEnterTime;

	public Texture2D djMazementAd;
	public GUIStyle djMazementUrlStyle;
    public GUIStyle djMazementWordstyle;
    public AnimationCurve djMazementAnimCurve;
    public string djMazementUrl = "http://www.music.example/promopage";
    public string djMazementUrlShow = "<b>www.music.example/promopage</b>";
	
	/// <summary>
	/// Current pulse scale, moving from minGrowScale to maxGrowScale and back, taking pulseTime
	/// seconds for each direction.
	/// </summary>
	private float buyMenuButtonScale;
	private float minGrowScale = 1.0f;
	private float maxGrowScale = 1.2f;
	private bool growing = true;
	private float buyButtonTimer;
	private float pulseTime = 0.9f;
	
	/// <summary>
	/// Set while a parental gate is open; OnGUI then draws every control disabled, and the settings
	/// button is disabled alongside.
	/// </summary>
	private bool parentalGating;
	
	void Start() {
		// flurry
		analyticEnterTime = Time.realtimeSinceStartup;
		// A timed analytics event opens here and is ended either on Escape or on the play button.
		if (Game.Singleton.flurryEnabled) {
			FlurryAnalyticHandler.Singleton.LogEvent("Time spent in Main menu", null, true);
		}
		
		levelSelectingMenu = GetComponent<LevelSelectingMenu>();
		this.settingsMenu = GameObject.Find("Main").GetComponent<SettingsMenu>();
        this.debugUI = GameObject.Find("Main").GetComponent<AdjustmentUI>();
		this.settingsMenu.enabled = true;
		
		// Turns the one-shot flag from the previous scene into a lasting player flag and clears
		// it, so the transfer happens only once.
		if (Game.Singleton.lastLevelWasGameEnd) {
			Game.Singleton.CurrentPlayer.hasFinishedGame = true;
			Game.Singleton.lastLevelWasGameEnd = false;
		}
		
		flashBuyMenuButton = Game.Singleton.CurrentPlayer.hasFinishedGame;
		Screen.lockCursor = false;
	}
	
	void Update() {
		
		// android return key should quit
		// iOS doesn't have a hardware return key
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// flurry
			if (Game.Singleton.flurryEnabled) {
				// Ends the timed menu event before quitting and, in virtual joystick mode, logs
				// joystick use, the same as the play button does.
				FlurryAnalyticHandler.Singleton.EndTimedEvent("Time spent in Main menu", null);

				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					FlurryAnalyticHandler.Singleton.LogEvent("Joystick use start", new System.Collections.Generic.Dictionary<string, string> {
						{ "start point", "at main menu" }
					}, false);
				}
			}
			Application.Quit();
		}
		
		// Mathf.Lerp clamps t to 0..1, so once the timer passes pulseTime the scale equals the end
		// value exactly and the equality check can flip direction. With pulseTime 0.9, at 0.45 s
		// into a grow phase the scale is 1.0 + 0.2 * 0.5 = 1.1.
		if (growing) {
			buyButtonTimer += Time.deltaTime;
			buyMenuButtonScale = Mathf.Lerp(minGrowScale, maxGrowScale, buyButtonTimer/pulseTime);
			if (buyMenuButtonScale == maxGrowScale) {
				buyButtonTimer = 0;
				growing = false;
			}
		} else {
			buyButtonTimer += Time.deltaTime;
			buyMenuButtonScale = Mathf.Lerp(maxGrowScale, minGrowScale, buyButtonTimer/pulseTime);
			if (buyMenuButtonScale == minGrowScale) {
				buyButtonTimer = 0;
				growing = true;
			}
		}
	}
	
	void OnGUI() {
		// While a gate is open every control below is drawn disabled, so no second gate or menu
		// change can begin.
		if (parentalGating) {
			GUI.enabled = false;
		}
		
		// All layout works in the fixed guiResolution space and is scaled to the screen by this
		// matrix.
		GUI.matrix = Game.Singleton.GUIMatrix;
		GUI.depth = 2;
		
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginHorizontal();
		if (Game.Singleton.CanExpire) {
			GUILayout.Label(string.Format("This testing/development copy of the game will expire on {0}.", Game.Singleton.ExpiryDate.ToShortDateString()));
		}
		GUILayout.FlexibleSpace();

		if (settingsMenu.settingsOpen) {
			GUILayout.Label("Mazement v" + Game.Singleton.version);
		}

		if (Game.Singleton.lite) {
			GUILayout.BeginVertical();
			// Pushes the purchase button down so its middle sits at half the GUI height.
			GUILayout.Space(Game.Singleton.guiResolution.y/2 - buyMenuButton.fixedHeight/2);
			// Scales around a point near the right edge at mid-height so the button grows in
			// place; the matrix is restored right after the button so later controls are not
			// scaled.
			if (flashBuyMenuButton)
				GUIUtility.ScaleAroundPivot(Vector2.one * buyMenuButtonScale,
					new Vector2(Game.Singleton.guiResolution.x - buyMenuButton.fixedHeight/2 - 25, Game.Singleton.guiResolution.y / 2));
			if (GUILayout.Button(string.Empty, buyMenuButton)) {
				// The purchase screen opens only once the gate passes; see ParentalLockSucceeded.
				this.parentalGating = true;
				this.settingsMenu.settingsButtonDisabled = true;
				ParentalGate.ShowParentalGate(this, "BuyFullGameMenu");
			}
			if (flashBuyMenuButton)
				GUI.matrix = Game.Singleton.GUIMatrix;
			GUILayout.EndVertical();
			GUILayout.Space(10);
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginVertical();
		GUILayout.Space(Game.Singleton.guiResolution.y * 0.05f);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Game.Singleton.logoImage);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(80);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		
		// These three spaces leave room on the left equal to the settings menu's settingsButton
		// width with its leftSpace on either side.
		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().leftSpace);

		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().settingsButton.fixedWidth);
		
		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().leftSpace);

        // When debugFeatures is on, a shortcut opens the level picker directly.
        if (Game.Singleton.debugFeatures) {
		    GUILayout.BeginVertical();
		        GUILayout.FlexibleSpace();
    		    if (GUILayout.Button("Jump to level", GUILayout.Height(50.0f))) {
    				enabled = false;
    				levelSelectingMenu.enabled = true;
    			}
    		GUILayout.EndVertical();
        }

		GUILayout.FlexibleSpace();
		
		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().leftSpace);
		
		// other menu button
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		// Hands control to OtherMenu, whose back button re-enables this menu.
		if (GUILayout.Button(string.Empty, otherButton)) {
			// flurry
			if (Game.Singleton.flurryEnabled) {
				FlurryAnalyticHandler.Singleton.LogEvent("... opened", null, false);
			}
			
			GetComponent<OtherMenu>().enabled = true;
			enabled = false;
		}
		GUILayout.EndVertical();
		
		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().leftSpace);
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(Game.Singleton.GetComponent<SettingsMenu>().bottomSpace);
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(string.Empty, playButton)) {
			// flurry
			if (Game.Singleton.flurryEnabled) {
				FlurryAnalyticHandler.Singleton.EndTimedEvent("Time spent in Main menu", null);

				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					FlurryAnalyticHandler.Singleton.LogEvent("Joystick use start", new System.Collections.Generic.Dictionary<string, string> {
						{ "start point", "at main menu" }
					}, false);
				}
			}
			
			
			// Disabling this component first also disables the settings menu through OnDisable.
			enabled = false;
			LoadingScreen.Singleton.enabled = true;
			// A player who has completed the starting level goes to the level selection scene.
			// Otherwise the start comic loads when a starting level is set and the debug UI is
			// hidden. In the remaining case the debug UI is hidden and the in-scene level picker
			// is enabled.
			if (Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(Game.Singleton.startingLevel)) {
				LoadingScreen.LoadLevel(Game.Singleton.LevelSelectionLevel);
				
				if (Game.Singleton.lite && Game.Singleton.flurryEnabled) {
					FlurryAdLauncher.Singleton.AddAd("mainmenuad", 1, true, 1000L);
				}
			} else if (Game.Singleton.startingLevel != string.Empty && !debugUI.shown) {
				LoadingScreen.LoadLevel(Game.Singleton.startComicLevel);
			} else {
                if(debugUI.shown) {
                    debugUI.shown = false;
                }
				levelSelectingMenu.enabled = true;
			}
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		Rect adRect = Game.Singleton.GetFullscreenGUIRect();
		// Moves the promo block sideways by the curve sampled at the current time, which animates
		// it horizontally.
		adRect.x -= djMazementAnimCurve.Evaluate(Time.time);
		
		GUILayout.BeginArea(adRect);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		
			GUILayout.Label(Loc.Str("djmazement_mainmenuad"), djMazementWordstyle);
		
			// Keeps the texture's width-to-height ratio; a 512x256 texture gets a rect twice as
			// wide as it is tall.
			Rect adImageRect = GUILayoutUtility.GetAspectRect((float)djMazementAd.width / djMazementAd.height);
			GUI.DrawTexture(adImageRect, djMazementAd);
			
			GUILayout.Label(djMazementUrlShow, djMazementUrlStyle);
		
		GUILayout.EndVertical();
		
		// After EndVertical, GetLastRect returns the whole group's rect, so this label-styled
		// button makes the text, image and link one tap target.
		if (GUI.Button(GUILayoutUtility.GetLastRect(), string.Empty, GUI.skin.label)) {
			parentalGating = true;
			settingsMenu.settingsButtonDisabled = true;
			ParentalGate.ShowParentalGate(this, "DjMazementAd");
		}
		GUILayout.FlexibleSpace();
		// Lifts the promo block above the bottom row by the other button's height plus 10.
		GUILayout.Space(otherButton.fixedHeight + 10);
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	void OnEnable() {
		// OnEnable runs before Start on the first enable, while settingsMenu is still unset, so
		// the check is needed.
		if (settingsMenu) {
			settingsMenu.enabled = true;
		}
	}
	
	void OnDisable() {
		if (settingsMenu) {
			settingsMenu.enabled = false;
		}
	}
	
	/// <summary>
	/// Matches the gate ids this class passes to ShowParentalGate; both branches release the GUI
	/// and the settings button.
	/// </summary>
	private void ParentalLockSucceeded(string gateId) {
		if (gateId == "BuyFullGameMenu") {
			Game.Singleton.GetComponent<BuyFullGameMenu>().Show();
			enabled = false;
			this.parentalGating = false;
			this.settingsMenu.settingsButtonDisabled = false;
		} else if (gateId == "DjMazementAd") {
			this.parentalGating = false;
			this.settingsMenu.settingsButtonDisabled = false;
			// The URL opens only after the gate passes.
			Application.OpenURL(djMazementUrl);
		}
	}
	
	/// <summary>
	/// Cancelling either gate only releases the GUI and the settings button.
	/// </summary>
	void ParentalLockCancelled(string gateId) {
		if (gateId == "BuyFullGameMenu" || gateId == "DjMazementAd") {
			this.parentalGating = false;
			this.settingsMenu.settingsButtonDisabled = false;
		}
	}
}
