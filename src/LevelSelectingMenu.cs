/*
 * Lists loadableLevels as buttons in a scrolling grid and loads the chosen level through
 * LoadingScreen. It also offers a back button that returns to MainMenu and a toggle for the ball's
 * egg form.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectingMenu : MonoBehaviour {
	
	public string[] loadableLevels;
	public int buttonHeight = 50;
	public int columns = 5;

	private Vector2 scrollPosition;

	void OnGUI () {	
		GUI.depth = 1;
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		GUILayout.Label("Choose level to launch");
		
		GUILayout.BeginHorizontal();
		// Column-major fill: column c shows entries rows*c up to rows*(c+1)-1. Example: 12 levels
		// in 5 columns gives 3 rows, so four columns hold 0-2, 3-5, 6-8 and 9-11 and the fifth
		// stays empty.
		int rows = Mathf.CeilToInt(loadableLevels.Length / ((float) columns));
		for(int c = 0; c < columns; c++) {
			GUILayout.BeginVertical();
			for(int r = rows * c; r < loadableLevels.Length && r < rows * (c + 1); r++) {
				if(GUILayout.Button(loadableLevels[r], GUILayout.Height(buttonHeight))) {
					if(Game.Singleton.flurryEnabled) {
						FlurryAnalyticHandler.Singleton.EndTimedEvent("Time spent in Main menu", null);
						if(Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
							FlurryAnalyticHandler.Singleton.LogEvent("Joystick use start", new Dictionary<string, string> { { "start point", "at main menu" } }, false);
						}
					}
					
					// Stops this menu drawing and lets LoadingScreen cover the screen before the
					// load starts.
					enabled = false;
					LoadingScreen.Singleton.enabled = true;
					LoadingScreen.LoadLevel(loadableLevels[r]);
				}
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndScrollView();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		// Turns off both this menu and the loading screen and re-enables the MainMenu component on
		// the same GameObject.
		if(GUILayout.Button(string.Empty, Game.Singleton.GetComponent<GUIHelper>().backButton)) {
			enabled = false;
			LoadingScreen.Singleton.enabled = false;
			GetComponent<MainMenu>().enabled = true;
		}
		GUILayout.FlexibleSpace();
		// Writes the toggle's state back to Game.Singleton.BallIsEgg on every GUI pass.
		Game.Singleton.BallIsEgg = GUILayout.Toggle(Game.Singleton.BallIsEgg, "Egg form", GUILayout.Width(100f), GUILayout.Height(100f));
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}
}
