/*
 * Covers the screen while levels load. Enabling it mutes the listener, unless a caller already
 * supplied the volume to restore, and stops the music. LoadLevel requests an intermediate empty
 * level and then the target. OnLevelWasLoaded flags only the non-empty level, and the next Update
 * restores the time scale, volume, music and camera, then disables the component.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	public static float LoadingScreenTimeScale {
		// Don't use 0 because then we could not freeze time.
		// So use the smallest possible value that leads to 0 time.
		get { return 1.11e-6f; }
	}
	
	private Texture2D black;
	public Texture2D nonGuidancePictureLoadingImage;
	
	public int loadingTextOffset;
	public GUIStyle loadingTextStyle;
	public GUIStyle tapToContinueTextStyle;

    public string emptyLoadingLevel = "empty";
	
	
	
	
	private static LoadingScreen singleton;
	
	/// <summary>
	/// -1 means no volume is captured. A caller can set this before enabling the component to
	/// choose the volume that Hide restores.
	/// </summary>
	public float originalAudioVolume = -1;
	
	private bool levelHasBeenLoaded = false;
	
	/// <summary>
	/// Logs an error but still returns null if used before Awake has run.
	/// </summary>
	public static LoadingScreen Singleton {
		get {
			if(!singleton) {
				Debug.LogError("LoadingScreen.Singleton called too early");
			}
			return singleton;
		}
	}
	
	public bool ReturningToOtherMenu { get; set; }
	
	
	private void Awake () {
		singleton = this;
		
		black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		black.SetPixel(0, 0, Color.black);
		black.Apply();
	}
	
	private void OnEnable() {
		// Mutes only when it captured the volume itself; a handed-over volume leaves the listener
		// as the caller left it.
		if(originalAudioVolume < 0) {
			originalAudioVolume = AudioListener.volume;
			AudioListener.volume = 0;
		}
		
		if(MusicVolumeController.Current) {
			MusicVolumeController.Current.Stop();
		}
		
		levelHasBeenLoaded = false;
		ReturningToOtherMenu = false;
	}

	private void OnGUI () {
		GUI.depth = 2;
		// Drawn before the GUI matrix is set, so it fills the real screen pixels.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black, ScaleMode.StretchToFill);
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		Texture2D pictureToDraw = nonGuidancePictureLoadingImage;
		
		GUI.DrawTexture(new Rect(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y), pictureToDraw, ScaleMode.ScaleToFit);
		
		GUILayout.BeginArea(new Rect(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(loadingTextOffset);
		if(!levelHasBeenLoaded) {
			GUIHelper.LayoutOutlinedLabel(Loc.Str("loadingscreen_loading"), loadingTextStyle);
		}
		else {
			GUIHelper.LayoutOutlinedLabel(Loc.Str("loadingscreen_ready"), loadingTextStyle);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		if(levelHasBeenLoaded) {
			GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUIHelper.LayoutOutlinedLabel(Loc.Str("loadingscreen_continue"), tapToContinueTextStyle);
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Resets originalAudioVolume to -1 after restoring it, so the next OnEnable captures afresh.
	/// </summary>
	private void Hide() {
		Debug.Log("Loadingscreen Hide");
		if(originalAudioVolume >= 0) {
			AudioListener.volume = originalAudioVolume;
			originalAudioVolume = -1;
		}
		
		if(MusicVolumeController.Current) {
			MusicVolumeController.Current.Play();
		}
		
		if(MainCamera.Singleton) {
			MainCamera.Singleton.StartViewing();
		}
		
		enabled = false;
	}
	
	private void OnLevelWasLoaded(int level) {
        Debug.Log(Application.loadedLevelName);
        // The intermediate empty level is ignored, so only the target level ends the loading
        // screen.
        if (Singleton.emptyLoadingLevel != Application.loadedLevelName)
            levelHasBeenLoaded = true;
	}
	
	private void Update() {
		if(levelHasBeenLoaded) {
			// Resets the time scale, which menus such as the end screen leave near zero.
			Time.timeScale = 1f;
			
			Hide();
			
			levelHasBeenLoaded = false;
		}
	}
	
	public static void LoadLevel(string levelName) {
		Debug.Log("LoadingScreen::LoadLevel");
		// The empty level is requested first; OnLevelWasLoaded skips it and waits for levelName.
		Application.LoadLevel(Singleton.emptyLoadingLevel);
		Application.LoadLevel(levelName);
	}
}
