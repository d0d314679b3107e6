/*
 * Shows a horizontal strip of full-height guide images that the player drags sideways. OnGUI lays
 * the strip out and records each image's snap offset in guideXPositions. Update turns mouse drags
 * into scroll speed, lets the strip coast to a stop, then eases it onto the nearest recorded
 * offset. Because of this, snapping only begins after OnGUI has run at least once. Escape or the
 * back button disables this component and re-enables OtherMenu on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidesMenu : MonoBehaviour
{
    public Texture2D[] guides;
    public float spaceBetweenImages;
    public float stickSpeed = 15;
    public float overScroll = 100;
    public float scrollSpeedDrag = 0.9f;

    private GUIHelper guiHelper;
    private GUIStyle horizScrollbarStyle;
    private GUIStyle vertScrollbarStyle;
    private Vector2 scrollPosition = Vector2.zero;
    private Vector2 lastMousePosition;
    private float scrollSpeed;
    private Rect tmpRect = new Rect();
    private List<float> guideXPositions = new List<float>();

    // Use this for initialization
    void Awake()
    {
        guiHelper = Game.Singleton.GetComponent<GUIHelper>();
    }

    void OnGUI()
    {
        // Every image is sized from the first texture's aspect ratio, so nothing is drawn without
        // one.
        if (guides.Length == 0 || guides[0] == null)
            return;

        //calculations for displaying each image on the center of the screen
        //as well as making sure that it has no gaps next to them
        tmpRect.Set(0, 0, Screen.width, Screen.height);      //set up the area for the framed images
        GUILayout.BeginArea(tmpRect);
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();

        // Styles are built lazily here because GUI.skin can only be read during OnGUI.
        if (horizScrollbarStyle == null)
            horizScrollbarStyle = new GUIStyle(GUI.skin.horizontalScrollbar) { fixedHeight = 0, fixedWidth = 0 };       //Nuke the horizontal scrollbar
        if (vertScrollbarStyle == null)
            vertScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar) { fixedHeight = 0, fixedWidth = 0 };       //Nuke the vertical scrollbar

        GUILayout.BeginScrollView(scrollPosition, horizScrollbarStyle, vertScrollbarStyle);
        GUILayout.BeginHorizontal();

        // Worked example: a 1024x768 guide on a 1000x600 screen gives ratio 1.333, imageWidth 800
        // and canvasTopLeftX 100, so the leading space is 100 plus overScroll.
        float imageRatio = (float)guides[0].width / (float)guides[0].height;  //Find the image's ratio
        float imageWidth = imageRatio * Screen.height;
        float canvasTopLeftX = Screen.width / 2.0f - imageWidth / 2.0f;
        GUILayout.Space(canvasTopLeftX + overScroll);  //Put in a space to center images properly.

        guideXPositions.Clear();
        foreach (Texture2D texture in guides)
        {
            tmpRect = GUILayoutUtility.GetRect(imageWidth, Screen.height);      //Set up the area for each image
            GUI.DrawTexture(tmpRect, texture);                  //Draw the image on the rectangle area
            // The stored offset is the scroll x at which this image starts at canvasTopLeftX, i.e.
            // sits centred; in the example above, ignoring style margins, the first image starts
            // at 200 and records 100, which equals overScroll.
            guideXPositions.Add(tmpRect.x - canvasTopLeftX);
            GUILayout.Space(spaceBetweenImages);
        }
        GUILayout.Space(canvasTopLeftX + overScroll);

        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();


        //The Back button and other buttons for the scroller
        GUI.matrix = Game.Singleton.GUIMatrix;
        // The image strip above uses raw Screen pixels, while the back button from here on is laid
        // out in guiResolution units under Game.Singleton.GUIMatrix.
        tmpRect.Set(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y);
        GUILayout.BeginArea(tmpRect);
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(string.Empty, guiHelper.backButton))
            Close();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.EndArea();

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0)) // if the left mouse button is (being) pressed down
        {
            // Speed is the per-frame pixel delta, positive when dragging left, which raises
            // scrollPosition.x so the strip follows the pointer.
            scrollSpeed = lastMousePosition.x - Input.mousePosition.x;
            lastMousePosition = Input.mousePosition;
        }
        else if (Mathf.Abs(scrollSpeed) > 1) // if the mouse is not pressed down and the scrollspeed is not near zero
        {
            // Coasting decays geometrically: a release at 20 px per frame drops below 1 after 29
            // frames and is then zeroed.
            scrollSpeed *= scrollSpeedDrag;
        }
        else
        {
            scrollSpeed = 0;
        }

        scrollPosition.x += scrollSpeed;

        // Snapping waits until coasting has fully stopped, so it never fights a drag or fling;
        // each frame then covers stickSpeed*deltaTime of the remaining distance, about a quarter
        // at 15 and 60 fps.
        if (guideXPositions.Count > 0 && !Input.GetMouseButton(0) && scrollSpeed == 0) // if the mouse is not being pressed and if the image is not being dragged
        {
            //finds the closest guide to the center
            int chosenPosition = 0;
            for (int i = 0; i < guideXPositions.Count; i++) //loops through the list
            {
                // The strict comparison means a tie keeps the earlier guide.
                if (Mathf.Abs(guideXPositions[i] - scrollPosition.x) < Mathf.Abs(guideXPositions[chosenPosition] - scrollPosition.x))
                    chosenPosition = i;
            }

            //sticks the scrolling guides to the chosenPosition
            scrollPosition.x = Mathf.Lerp(scrollPosition.x, guideXPositions[chosenPosition], stickSpeed * Time.deltaTime);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            Close();

    }

    void Close()
    {
        // Hands control back to OtherMenu, which must be on the same GameObject.
        GetComponent<OtherMenu>().enabled = true;
        enabled = false;
    }
}
