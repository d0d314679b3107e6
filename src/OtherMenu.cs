/*
 * Shows the secondary menu of credits, progress reset, scores, guides, profiles, the EveryPlay
 * view and calibration, plus a back button that returns to MainMenu. Like the main menu, it
 * switches screens by enabling a sibling component and disabling itself. The confirmAsk and
 * parentalGating flags grey out the GUI while a confirm dialog or parental gate is showing, and
 * confirmAsk also blocks Escape. The callback names passed to ConfirmDialog and ParentalGate lead
 * to the methods that clear these flags.
 */
using UnityEngine;

public class OtherMenu : MonoBehaviour {
	public GUIStyle creditsButton;
	public GUIStyle guidesButton;
	public GUIStyle profilesButton;
	public GUIStyle resetButton;
	public GUIStyle achievementsAndHiscoreButton;
	public GUIStyle gameCenterButton;
	public GUIStyle storyButton;
	public GUIStyle everyplayButton;
	public GUIStyle calibrationButton;
	
	public float spaceBetweenButtons = 10;
	
	public float backButtonRightSpace = 10;
	public float backButtonBottomSpace = 10;
	
	public string calibrationLevel = "calibration";

	/// <summary>
	/// Stays true from the reset question until its follow-up message is acknowledged, so it covers
	/// both dialogs.
	/// </summary>
	private bool confirmAsk;
	
	private Rect tmpRect = new Rect();

	private GUIHelper guiHelper;
	private bool parentalGating;
	
	void Start() {
		guiHelper = Game.Singleton.GetComponent<GUIHelper>();
	}
	
	void OnGUI() {
		if (confirmAsk || parentalGating) {
			GUI.enabled = false;
		}
		
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		// Covers the whole GUI resolution, which GUI.matrix scales to the screen.
		tmpRect.Set(0.0f, 0.0f, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y);
		GUILayout.BeginArea(tmpRect);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(string.Empty, creditsButton)) {
			enabled = false;
			LoadingScreen.Singleton.enabled = true;
			LoadingScreen.LoadLevel(Game.Singleton.creditsLevel);
		}

		GUILayout.Space(spaceBetweenButtons);
		
		if (GUILayout.Button(string.Empty, resetButton)) {
			confirmAsk = true;
			// ResetConfirmed and ResetCancelled below are the callback names passed here.
			ConfirmDialog.Singleton.Show(gameObject, Loc.Str("other_reallyresetprogress"), "ResetConfirmed", "ResetCancelled");
		}
		
		GUILayout.Space(spaceBetweenButtons);
		if (GUILayout.Button(string.Empty, achievementsAndHiscoreButton)) {
			GetComponent<HiScoreList>().enabled = true;
			enabled = false;
		}
		
		GUILayout.Space(spaceBetweenButtons);
		if (GUILayout.Button(string.Empty, guidesButton)) {
			GetComponent<GuidesMenu>().enabled = true;
			enabled = false;
		}
		
		GUILayout.Space(spaceBetweenButtons);
		if (GUILayout.Button(string.Empty, profilesButton)) {
			GetComponent<Profiles>().enabled = true;
			enabled = false;
		}
		
		GUILayout.Space(spaceBetweenButtons);
		if (GUILayout.Button(string.Empty, everyplayButton)) {
			parentalGating = true;
			ParentalGate.ShowParentalGate(this, "EveryPlay");
		}
		
		GUILayout.Space(spaceBetweenButtons);
		
		// Calibration is unavailable in virtual joystick mode. The earlier state is combined and
		// then restored, so a disable caused by a dialog or gate still holds for this button and
		// for later ones.
		bool guiWasEnabled = GUI.enabled;
		GUI.enabled = GUI.enabled && Game.Singleton.CurrentPlayer.cameraMode != MainCamera.Mode.VirtualJoystickControl;
		if (GUILayout.Button(string.Empty, calibrationButton)) {
			if (Game.Singleton.flurryEnabled) {
				FlurryAnalyticHandler.Singleton.LogEvent("Calibration started", null, false);
			}
			// Loads the calibration scene without changing which menu component is enabled.
			LoadingScreen.LoadLevel(calibrationLevel);
		}
		GUI.enabled = guiWasEnabled;
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button(string.Empty, guiHelper.backButton)) {
			Close();
		}
		GUILayout.Space(backButtonRightSpace);
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(backButtonBottomSpace);
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	void ResetCancelled() {
		confirmAsk = false;
	}
	
	/// <summary>
	/// Resets the game state and shows a second message. confirmAsk stays set until
	/// ResetMessageConfirmed, so input remains blocked through both dialogs.
	/// </summary>
	void ResetConfirmed() {
		Game.Singleton.ResetState();
		
		ConfirmDialog.Singleton.Show(gameObject, Loc.Str("other_resetprogress_done"),
			"ResetMessageConfirmed", string.Empty);
	}
	
	void ResetMessageConfirmed() {
		confirmAsk = false;
	}
	
	void Update() {
		// Escape acts as back, except while a reset dialog is open.
		if (!confirmAsk && Input.GetKeyDown(KeyCode.Escape)) {
			Close();
		}
	}
	
	/// <summary>
	/// Re-enabling MainMenu also brings back the settings menu through MainMenu's OnEnable.
	/// </summary>
	void Close() {
		GetComponent<MainMenu>().enabled = true;
		enabled = false;
	}
	
	/// <summary>
	/// Only the "EveryPlay" id is handled here; the gate flag is cleared after that view is shown.
	/// </summary>
	private void ParentalLockSucceeded(string gateId) {
		if (gateId == "EveryPlay") {
			Everyplay.SharedInstance.Show();
			
			this.parentalGating = false;
		}
	}
	
	void ParentalLockCancelled(string gateId) {
		if (gateId == "EveryPlay") {
			this.parentalGating = false;
		}
	}
}
