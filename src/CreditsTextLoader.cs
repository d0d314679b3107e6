using UnityEngine;

/** Controller for three animations we have at the end.
    In PingPong mode credits_text animation is played which
    sends events to this script to change the text mesh
    content.
    When the last event is sent, a credits_dj animation
    showing the DJ is played when all the string have
    been displayed. When that animation finishes, we
    continue on PingPong.*/
public class CreditsTextLoader : MonoBehaviour
{
    /// The text asset we're loading the credits from.
    public TextAsset creditsFile;
    /// Credits lines.
    private string[] lines;
    /// TextMesh component the lines are shown at.
    public TextMesh textMesh;
    /// Index of the current line being shown.
    private int lineIndex;
    /// Space for the back button from the right side.
    public float backButtonRightSpace = 10;
    /// Space for the back button from the bottom.
    public float backButtonBottomSpace = 10;
    
	/** On lite builds, delete the main menu ad. Load the credits. */
	private void Start()
	{
#if UNITY_ANDROID
        if(Game.Singleton.lite && Game.Singleton .flurryEnabled)
        {
            FlurryAdLauncher.Singleton.DeleteAd("mainmenuad");
        }
#endif
		lines = creditsFile.text.Split(';');
		textMesh.text = lines[lineIndex];
    }
	
    /// Back to the main menu if the user presses ESC on desktop builds.
	private void Update()
	{
        if(Input.GetKeyDown(KeyCode.Escape))
		{
            this.enabled = false;
            LoadingScreen.Singleton.enabled = true;
            LoadingScreen.LoadLevel(Game.Singleton.mainMenuLevel);
		}
		
		// Get GUI mouse coordinates by moving mouse pos to full-screen GUI coordinates
		Vector2 mousePos = Input.mousePosition;
		mousePos = Game.Singleton.GUIMatrix.inverse.MultiplyPoint(mousePos);
		mousePos.y = Game.Singleton.guiResolution.y - mousePos.y;
	}
	
    /** This is an animation event for moving to the next line. If we've looped
    once (textMesh showing the last line) we play the credits_dj animation to
    show the mascot again. */
    private void SetNextLine()
    {
        if(lineIndex < lines.Length-1)
        {
            lineIndex++;
        }
        else
        {
            lineIndex = 0;
			animation.Play("credits_dj");
        }
        textMesh.text = lines[lineIndex];
    }

    /** This is called at the end of the credits_dj animation. This resumes playing of
    the main credits animation, so it will go now towards the end of its lines, since
    its ping-pong */
    private void DjAnimDone()
    {
        animation.Play("credits_text");
    }

    /** Exit button is displayed on the OnGUI. We'll continue diaply our text
    on the back, so a transparent back button was needed. */
    private void OnGUI()
    {
        // Set full screen hi res GUI matrix
        GUI.matrix = Game.Singleton.GUIMatrix;
        GUI.depth = 3;

        GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();


        if(GUILayout.Button(string.Empty, GUIHelper.Singleton.backButton))
        {
            this.enabled = false;
            LoadingScreen.Singleton.enabled = true;
            LoadingScreen.LoadLevel(Game.Singleton.mainMenuLevel);
        }

        GUILayout.Space(backButtonRightSpace);

        GUILayout.EndHorizontal();

        GUILayout.Space(backButtonBottomSpace);

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
