/*
 * Draws a debug panel at the bottom left of the full-screen GUI area while shown is true. It holds
 * an FPS toggle and, when the loaded level has a gravity controller, a camera mode button and a
 * tilt offset slider, plus the device model. Loading a level looks up the controller again and
 * hides the panel.
 */
using UnityEngine;

/** Adjustment menu has some basic things that are sometimes
    handy to change for testing purposes.

    These are
    - Toggle for FPS display
    - Camera mode selection
    - Camera tilt offset
    - Device model display
*/
public class AdjustmentUI : MonoBehaviour
{
    public GUIStyle slider;
    public GUIStyle sliderThumb;
	
    private GravityController gravityController;

    public bool shown = false;

    private HUDFPS hudFps;
    
    /// Cache HUDFPS.
    private void Start()
    {
        hudFps = GetComponent<HUDFPS>();
    }

    /// Try to get gravity controller.
    private void OnLevelWasLoaded (int level)
    {
        GameObject levelGO = GameObject.Find("Level");
        if(levelGO)
        {
            gravityController = levelGO.GetComponent<GravityController>();
        }

        // The panel starts hidden in each newly loaded level.
        shown = false;
    }
	
    /// Draw all the UI components.
    private void OnGUI ()
    {
        GUI.matrix = Game.Singleton.GUIMatrix;
        GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
        GUILayout.BeginVertical();
        // The flexible space above pushes the panel to the bottom of the area.
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.Space(10);

        if(shown)
        {
            GUILayout.BeginVertical();

            hudFps.enabled = GUILayout.Toggle(hudFps.enabled, "Show FPS", GUILayout.Width(100), GUILayout.Height(35));

            if(gravityController)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Camera mode", GUILayout.Width(100));
                // Each press steps cameraMode to the next enum value; at SlantAutomaticRotation or above it
                // wraps back to TopDown.
                if(GUILayout.Button(Game.Singleton.CurrentPlayer.cameraMode.ToString(), GUILayout.Width(100), GUILayout.Height(35)))
                {
                    if(Game.Singleton.CurrentPlayer.cameraMode < MainCamera.Mode.SlantAutomaticRotation)
                    {
                        Game.Singleton.CurrentPlayer.cameraMode++;
                    }
                    else
                    {
                        Game.Singleton.CurrentPlayer.cameraMode = MainCamera.Mode.TopDown;
                    }
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Tilt offset", GUILayout.Width(100));
                // The slider keeps the tilt offset between 0 and 90 and writes it back on every
                // GUI pass.
                Game.Singleton.CurrentPlayerTiltOffset = GUILayout.HorizontalSlider(Game.Singleton.CurrentPlayerTiltOffset, 0f, 90f, slider, sliderThumb);
                GUILayout.Label(Game.Singleton.CurrentPlayerTiltOffset.ToString());
                GUILayout.EndHorizontal();
            }

            GUILayout.Label(SystemInfo.deviceModel);
            // A fixed 120 of space below the panel lifts it off the bottom edge.
            GUILayout.Space(120);
            
            GUILayout.EndVertical();
        }

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
