/*
 * Draws a scrollable, centred board listing each level from Game.Singleton.GetHiscores() with its
 * best time; tapping a level toggles a dropdown of its remaining times. Apart from scrollPosition,
 * openedLevel is the only state carried between frames, so at most one level is expanded at once.
 * Update adds Escape and single-finger touch scrolling. Both exits disable this component and
 * re-enable OtherMenu on the same object.
 */
using UnityEngine;

public class HiScoreList : MonoBehaviour {
    public GUIStyle listTextStyle;
    public GUIStyle listLabelTextStyle;
    public GUIStyle scoreButtonStyle;
    public GUIStyle backgroundStyle;

    public Texture2D listBorder;
    public int borderSideSpace;
    public int spaceBetweenLabelAndList = 10;
    public int spaceBetweenItems = 5;
    public int spaceAfterList;
    public Texture2D listItemBorder;

    public GUIStyle noTimesTextStyle;

    public GUISkin noScrollbarsGuiskin;

    private GUIHelper guiHelper;
    private Vector2 scrollPosition;
    private string openedLevel;

    void Start()
    {
        guiHelper = Game.Singleton.GetComponent<GUIHelper>();
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseHiscores();

        if(Input.touchCount > 0) {
            Touch t = Input.GetTouch (0);
            // Unity touch y grows upward, so dragging a finger up raises scrollPosition.y and the
            // list content follows the finger.
            if(t.phase == TouchPhase.Moved)
                scrollPosition.y += t.deltaPosition.y;
        }
    }

    void OnGUI()
    {
        GUI.matrix = Game.Singleton.GUIMatrix;
        // Assigned every frame so the scroll view below draws with this skin's scrollbar styles.
        GUI.skin = noScrollbarsGuiskin;

        GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());

        GUILayout.BeginHorizontal();
        // Mirrors the width of the back-button column on the right, so the flexible spaces on both
        // sides centre the board.
        GUILayout.Space(guiHelper.backButton.fixedWidth + 10);      //Put this in to put the level stats board center when the sidebar exists
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical(backgroundStyle);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Loc.Str("hiscore_heading"), listLabelTextStyle);        //Header
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(spaceBetweenLabelAndList);
        GUILayout.BeginHorizontal();
        GUILayout.Space(borderSideSpace);
        GUILayout.Label(listBorder, GUILayout.MinWidth(0), GUILayout.ExpandWidth(true));        //Border at the top
        GUILayout.Space(borderSideSpace);
        GUILayout.EndHorizontal();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginVertical();

        var highscores = Game.Singleton.GetHiscores();
        if (highscores.Count == 0)          //If your hiscore list is empty
        {
            GUILayout.Label(Loc.Str("hiscore_nobesttimes"), noTimesTextStyle);
        }

        int i = 0;
        foreach (var level in highscores.Keys)
        {
            GUILayout.BeginVertical();
            // The prefix shows '-' for the expanded level and '+' for every other one; openedLevel
            // starts null, so all begin collapsed.
            GUILayout.Label((openedLevel == level ? "- " : "+ ") + level,
                listTextStyle);
            GUILayout.BeginHorizontal();
            GUILayout.Space(5);
            // Index 0 is read unconditionally, so every level's list must hold at least one time;
            // that entry is shown as rank 1.
            GUILayout.Label(1 + ". " + LevelEndScreen.TimeToString(highscores[level][0].time),
                listTextStyle);     //Print out the first time
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            // GetLastRect is the vertical group just closed, so an invisible button covers both
            // the level name and its first time. Clicking the open level collapses it to
            // string.Empty, and clicking another level replaces it.
            if (GUI.Button(GUILayoutUtility.GetLastRect(), string.Empty, scoreButtonStyle)) //Make a button on the first text. Clicking on it
            {                                                                               //toggles the dropdown.
                if (openedLevel == level)
                    openedLevel = string.Empty;
                else
                    openedLevel = level;
            }
            if (openedLevel == level)       //If "+" is clicked on.
            {
                GUILayout.BeginHorizontal();
                GUILayout.Space(5);

                GUILayout.BeginVertical();
                // Starts at 1 because the best time is already shown; a level with four times
                // lists ranks 2 to 4 here.
                for (int j = 1; j < highscores[level].Count; j++)
                {
                    GUILayout.BeginHorizontal();
                    // j + 1 is added as integers before string concatenation, so j = 1 prints '2.
                    // '.
                    GUILayout.Label(j + 1 + ". " + LevelEndScreen.TimeToString(highscores[level][j].time),
                        listTextStyle);     //Print out all other times
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
            }

            GUILayout.Space(spaceBetweenItems);
            // Separators go between levels only, so three levels get two borders.
            if (i < highscores.Keys.Count - 1)
                GUILayout.Label(listItemBorder, GUILayout.MinWidth(0),
                GUILayout.ExpandWidth(true));       //Border between the levels
            i++;
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        GUILayout.Space(borderSideSpace);
        GUILayout.Label(listBorder, GUILayout.MinWidth(0),
            GUILayout.ExpandWidth(true));       //Put the border down at the bottom of the list
        GUILayout.Space(borderSideSpace);
        GUILayout.EndHorizontal();

        GUILayout.Space(spaceAfterList);
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();
        // Pushes the back button to the bottom of the right-hand column.
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(string.Empty, guiHelper.backButton))
            CloseHiscores();

        GUILayout.Space(10);
        GUILayout.EndVertical();      //Put the sidebar back

        GUILayout.Space(10);
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    void CloseHiscores()
    {
        // Returns to OtherMenu, which must be attached to the same GameObject.
        GetComponent<OtherMenu>().enabled = true;
        enabled = false;
    }
}
