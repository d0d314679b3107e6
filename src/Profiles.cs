/*
 * Profile selection screen with select, rename, delete, new and back. OnGUI builds a scroll list
 * of every player and records the top of each row; Update scrolls the list by mouse drag and, once
 * the button is released, eases it to the nearest row. Renames and deletes are only recorded in
 * OnGUI and applied in Update, outside the loop over the player dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Profiles : MonoBehaviour {
	
	public GUIStyle newButton;
	public GUIStyle deleteButton;
	public GUIStyle textStyle;
	GUIStyle renameButtonStyle;
	
	public GUIStyle selectToggle;

	GUIStyle horizScrollbarStyle;
	
	Rect tmpRect = new Rect();

	void Start ()
	{
		guiHelper = Game.Singleton.GetComponent<GUIHelper>();
	}
	
	Vector2 scrollPosition = Vector2.zero;
	
	Vector2 lastMousePosition;
	
	float scrollSpeed;
	
	public float stickSpeed = 15.0f;
	
	GUIHelper guiHelper;
	
	List<float> profileYPositions = new List<float>();

	Rect wholeScrollArea;
	Rect scrollScreenArea;
	
	bool mouseButtonIsDown = false;
	
	void OnGUI ()
	{
		
		// Styles built from GUI.skin are created lazily, because the skin can only be read inside
		// OnGUI.
		if(renameButtonStyle == null)
		{
			renameButtonStyle = new GUIStyle(GUI.skin.button);
			renameButtonStyle.font = textStyle.font;
		}
		

		if(horizScrollbarStyle == null)
		{
			horizScrollbarStyle = new GUIStyle(GUI.skin.horizontalScrollbar);
			// A zero-size horizontal scrollbar style hides the horizontal bar.
			horizScrollbarStyle.fixedHeight = horizScrollbarStyle.fixedWidth = 0f;
		}
		
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		tmpRect.Set(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y);
		GUILayout.BeginArea(tmpRect);
		
		GUILayout.BeginVertical();
		
		// The returned position is discarded; the scroll position is driven only by Update.
		GUILayout.BeginScrollView(scrollPosition, horizScrollbarStyle, GUI.skin.verticalScrollbar);
		GUILayout.BeginVertical();
		profileYPositions.Clear();
		foreach(Game.Player player in Game.Singleton.AllPlayers().Values){

			
			GUILayout.BeginHorizontal(GUI.skin.box);
			
			// The toggle shows on for the current player, and clicking any row makes that player
			// current.
			if(GUILayout.Toggle(Game.Singleton.CurrentPlayer == player, "", selectToggle)){
				Game.Singleton.CurrentPlayer = player;
			}
			
			GUILayout.BeginVertical(GUILayout.Height(deleteButton.fixedHeight));
			GUILayout.FlexibleSpace();
			if(playerBeingRenamed == player.Name)
			{
				newName = GUILayout.TextField(newName, 20, textStyle);
			}
			else
			{
				GUILayout.Label(player.Name, textStyle);
			}
			GUILayout.FlexibleSpace();
			GUILayout.Label("Latest level", textStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginVertical(GUILayout.Height(deleteButton.fixedHeight));
			GUILayout.FlexibleSpace();
			// The first click puts the row in edit mode with its name prefilled; a second click on
			// the same row schedules the rename for Update.
			if(GUILayout.Button("Rename", renameButtonStyle))
			{
				if(playerBeingRenamed == player.Name)
				{
					playerScheduledForRename = player.Name;
				}
				else
				{
					playerBeingRenamed = player.Name;
					newName = player.Name;
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.Label(player.previousLevelName, textStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("", deleteButton)){
				
				// The current player cannot be deleted.
				if(Game.Singleton.CurrentPlayer != player){
					DeletePlayer(player.Name);
				}
			}
			
			GUILayout.EndHorizontal();
			
			Rect rowRect = GUILayoutUtility.GetLastRect();
			// Each row's top, less the box padding, becomes a target the list snaps to.
			profileYPositions.Add(rowRect.y - GUI.skin.box.padding.top);
		}
		GUILayout.EndVertical();
		
		wholeScrollArea = GUILayoutUtility.GetLastRect();
		
		GUILayout.EndScrollView();
		
		scrollScreenArea = GUILayoutUtility.GetLastRect();
		
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Space(10.0f);
		
		if(GUILayout.Button("", newButton)){
			CreateNewPlayer();
		}
		
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("", guiHelper.backButton)){
			Close();
		}
		
		
		GUILayout.Space(10.0f);
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10.0f);

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	string playerScheduledForDelete = string.Empty;
	string playerBeingRenamed = string.Empty;
	string playerScheduledForRename = string.Empty;
	string newName = string.Empty;
	
	void Update ()
	{
		
		if(Input.GetMouseButtonDown(0)){
			lastMousePosition = Input.mousePosition;
			mouseButtonIsDown = true;
		}
		
		if(mouseButtonIsDown){
			// While the button is held, the scroll speed is the mouse's vertical move since the
			// last frame.
			scrollSpeed = Input.mousePosition.y - lastMousePosition.y;
			lastMousePosition = Input.mousePosition;			
		}
		
		if(Input.GetMouseButtonUp(0)){
			scrollSpeed = 0.0f;
			mouseButtonIsDown = false;
		}
		
		
		// Applies the speed only while the result stays below the content height minus the
		// viewport height.
		if(scrollPosition.y + scrollSpeed < wholeScrollArea.height - scrollScreenArea.height)
		{
			scrollPosition.y += scrollSpeed;
		}
		
		if(profileYPositions.Count > 0 && !Input.GetMouseButton (0))
		{
			
			int scrollResult = 0;
			
			for(int i = 0; i < profileYPositions.Count; i++){
				// Finds the row top closest to the current scroll position.
				if(Mathf.Abs(profileYPositions[i] - scrollPosition.y) < Mathf.Abs(profileYPositions[scrollResult] - scrollPosition.y)){
					scrollResult = i;
				}
			}
			
			// Eases toward that row by a fixed fraction per frame. Example: with stickSpeed 15 at
			// 0.02 s per frame, each frame covers 30% of the remaining distance.
			scrollPosition.y = Mathf.Lerp(scrollPosition.y, profileYPositions[scrollResult], this.stickSpeed * Time.deltaTime);
		}
		
		//if done iterating items must delete them
		if(playerScheduledForDelete.Length > 0)
		{
			Game.Singleton.AllPlayers().Remove(playerScheduledForDelete);
			playerScheduledForDelete = string.Empty;
		}
		
		//Name re-keys the dictionary: a taken name would throw after removing the renamed player, and an
		//empty one would keep the player under an empty key, listed without a name
		if(playerScheduledForRename.Length > 0)
		{
			if(newName.Length > 0 && !Game.Singleton.AllPlayers().ContainsKey(newName))
			{
				Game.Singleton.AllPlayers()[playerScheduledForRename].Name = newName;
			}
			playerScheduledForRename = playerBeingRenamed = string.Empty;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			Close();
		}
	}
	
	void CreateNewPlayer()
	{
		// Picks the lowest free number. Example: with Player 1 and Player 2 taken, the loop stops
		// at 3.
		string namePrefix = "Player ";
		int i = 1;
		for(;Game.Singleton.AllPlayers().ContainsKey(namePrefix + i);)		
		{
			i++;
		}
		
		Game.Singleton.CreateNewPlayer(namePrefix + i);
		
		if(profileYPositions.Count > 1){
			// Uses the row positions and scroll sizes measured in the last OnGUI, before the new
			// player was drawn.
			scrollPosition.y = (wholeScrollArea.height - scrollScreenArea.height) + profileYPositions[1];
		}
	}
	
	void DeletePlayer(string name)
	{
		playerScheduledForDelete = name;
	}
	
	void Close()
	{
		// Saves the profile state, then hands control back to the other menu and disables this
		// one.
		Game.Singleton.SaveState();
		GetComponent<OtherMenu>().enabled = true;
		this.enabled = false;
	}
}
