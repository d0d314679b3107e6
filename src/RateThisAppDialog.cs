/*
 * Shows a modal rate-the-app prompt over the game with three image buttons: rate now, later and
 * never. Launch nearly freezes game time, frees the cursor and hides the on-screen joystick, and
 * every exit goes through Dismiss, which restores time, cursor and joystick. Rate now and never
 * set the game's dontInvokeRateDialog flag and log the choice to Flurry when it is enabled. Rate
 * now also opens a store URL. OnGUI draws only while isOn is set.
 */
using UnityEngine;

public class RateThisAppDialog : MonoBehaviour {
	public string iosLiteUrl;
	public string iosFullUrl;
	public string andLiteUrl;
	public string andFullUrl;
	public GUIStyle BackgroundStyle;
	public GUIStyle RatenowButtonStyle;
	public GUIStyle LaterButtonStyle;
	public GUIStyle NoneverButtonStyle;
	public GUIStyle QuestionTextStyle;
	public int dialogPropability;
	public bool isOn;
	public System.Collections.Generic.List<string> doNotLaunchInFullAfterLevels;
	/// <summary>
	/// Set by Awake and cleared by OnDestroy, so it is null before this object wakes and after it
	/// is destroyed.
	/// </summary>
	public static RateThisAppDialog Singleton { get; set; }
	
	private int sideSpace = 50;			
	public int spaceBetweenButtons = 15;

	public string launchInLiteAtStartOfLevel = "Jumping is Fun";
	public string launchInFullAlwaysAtEndOfLevel = "Dungeons";

	void Awake() {
		Singleton = this;
	}
	
	void OnDestroy() {
		Singleton = null;
	}

	void Update() {
		// Unity reports the Android back key as Escape, so back closes the dialog the same way the
		// later button does.
		if (Input.GetKeyDown(KeyCode.Escape) && isOn) {
			Dismiss();
		}
	}

	/// <summary>
	/// A tiny positive scale stops gameplay in practice but keeps Time.timeScale above zero, which
	/// SettingsMenu.Update divides by.
	/// </summary>
	private float RateThisAppDialogTimeScale {
	    get { return 1.11112e-06f; }
	}

	public void Launch() {
		Time.timeScale = RateThisAppDialogTimeScale;
		Screen.lockCursor = false;
		if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
			GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = false;
		}
		isOn = true;
	}

	void RateNow() {
		Game.Singleton.dontInvokeRateDialog = true;
		if (Game.Singleton.flurryEnabled) {
			FlurryAnalyticHandler.Singleton.LogEvent("Rate this app dialog terminated", new System.Collections.Generic.Dictionary<string, string>() { { "method", "store opened" } }, false);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL(Game.Singleton.lite ? iosLiteUrl : iosFullUrl);
		} else if (Game.Singleton.lite) {
			Application.OpenURL(andLiteUrl);
		} else {
			Application.OpenURL(andFullUrl);
		}
		// Passing true keeps the joystick hidden, since the player is leaving for the store.
		Dismiss(true);
	}

	void Dismiss(bool store = false) {
		Time.timeScale = 1;
		Screen.lockCursor = true;
		if ((Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) && (!store)) {
			GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = true;
		}
		isOn = false;
	}

	void Never() {
		if (Game.Singleton.flurryEnabled) {
			FlurryAnalyticHandler.Singleton.LogEvent("Rate this app dialog terminated", new System.Collections.Generic.Dictionary<string, string>() { { "method", "never clicked" } }, false);
		}
		Game.Singleton.dontInvokeRateDialog = true;
		Dismiss();
	}

	void OnGUI() {
		if (isOn) {
			// Lower depth draws on top, so this prompt covers the settings menu, which draws at
			// depth 1.
			GUI.depth = 0;
			GUI.matrix = Game.Singleton.GUIMatrix;
			GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(BackgroundStyle);
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(sideSpace);
			GUILayout.Label(Loc.Str("ratethisappdialog_question"), QuestionTextStyle);
			GUILayout.Space(sideSpace);
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			// The leading space centres the later button in the background: W/2 - R - s - L/2.
			// With a 600-wide background, 150-wide buttons and a spacing of 15, that is 300 - 150
			// - 15 - 75 = 60, so the later button spans 225 to 375.
			GUILayout.Space(BackgroundStyle.fixedWidth/2f - RatenowButtonStyle.fixedWidth - spaceBetweenButtons - LaterButtonStyle.fixedWidth/2f);
			if (GUILayout.Button(string.Empty, RatenowButtonStyle)) {
				RateNow();
			}
			GUILayout.Space(spaceBetweenButtons);
			if (GUILayout.Button(string.Empty, LaterButtonStyle)) {
				if (Game.Singleton.flurryEnabled)
					FlurryAnalyticHandler.Singleton.LogEvent("Rate this app dialog terminated", new System.Collections.Generic.Dictionary<string, string>() { { "method", "not now clicked" } }, false);
				Dismiss();
			}
			GUILayout.Space(spaceBetweenButtons);
			if (GUILayout.Button(string.Empty, NoneverButtonStyle)) {
				Never();
			}
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();			
			GUILayout.EndArea();
		}
	}
}
