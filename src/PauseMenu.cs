/*
 * Runs the in-level pause menu with Unity's immediate-mode GUI. Pause slows time to
 * Game.pauseTimeScale, unlocks the cursor, pauses audio and shows the settings and powerup
 * selection menus, and Continue undoes those steps. OnGUI decides what to draw from Time.timeScale
 * alone: the pause button while the level runs, a death image with a click-anywhere reset when the
 * level flags the ball as ready to reset, and the back, play and restart column while paused. Back
 * and restart go through ConfirmDialog, which is given this object and callback method names, and
 * both end in ReturnToLevel. Update maps the Escape key onto the same actions.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 
 * This script is responsible for managing the game's 
 * pause menu. 
 **/
public class PauseMenu : MonoBehaviour
{
    public GUIStyle playButton;
    public GUIStyle pauseButton;
    public GUIStyle restartButton;
    public GUIStyle backButton;
    public Texture2D deathImage;
    public Texture2D eggDeathImage;
    public float deathImageWidth;
    public GUIStyle levelNameTextStyle;
    /// <summary>
    /// Camera mode captured at Start and at each Pause; Continue compares it with the current mode
    /// to log when virtual joystick use begins or ends during a pause.
    /// </summary>
    private MainCamera.Mode previousCameraMode;
    /// <summary>
    /// Set only when a loaded scene contains an object named Level; OnGUI draws nothing while it is
    /// null.
    /// </summary>
    private Level _currentLevel;
    public Level CurrentLevel
    {
        set;
        get;
    }

    public float rightSpace = 10f;
    public bool showPauseButton = true;
    public bool showPauseMenuButtons = true;
    /// <summary>
    /// Time scale saved by Pause and restored by Continue, so Continue relies on a Pause having run
    /// first.
    /// </summary>
    private float oldTimeScale;
    private Game game;
    /// <summary>
    /// True while the back confirmation is open. It blocks a second dialog, disables the menu
    /// buttons in OnGUI and stops Escape from reopening it. Both back callbacks clear it.
    /// </summary>
    private bool backConfirmAsk;
    /// <summary>
    /// Same role as backConfirmAsk, for the restart dialog.
    /// </summary>
    private bool restartConfirmAsk;
    public GameObject joystick;

    /// <summary>
    /// When true, Update ignores Escape.
    /// </summary>
    public bool buyMenuOn;


    void Start()
    {
        this.game = Game.Singleton;
        this.previousCameraMode = Game.Singleton.CurrentPlayer.cameraMode;
    }


    void OnLevelWasLoaded(int level)
    {
        // Find runs twice: once to test that the object exists and once to fetch its Level
        // component.
        if(GameObject.Find("Level"))
            this._currentLevel = GameObject.Find("Level").GetComponent<Level>();
    }


    public void Pause()
    {
        this.previousCameraMode = Game.Singleton.CurrentPlayer.cameraMode;
        
        if (Game.Singleton.flurryEnabled)
        {
            FlurryAnalyticHandler.Singleton.LogEvent("Pauses",new Dictionary<string,string>{{"level",Application.loadedLevelName}});
        }
        // Saving the scale before overwriting it lets Continue return to whatever speed was
        // active, which need not be 1.
        this.oldTimeScale = Time.timeScale;
        Time.timeScale = Game.pauseTimeScale;
        // The cursor is unlocked so the menu buttons can be clicked.
        Screen.lockCursor = false;

        // Show settings
        this.game.GetComponent<SettingsMenu>().enabled = true;
        
        // Show selection menu
        this.game.GetComponent<PowerupSystem>().ShowSelectionMenu(new Rect(200,0,Game.Singleton.guiResolution.x - 400, Game.Singleton.guiResolution.y));

        AudioListener.pause = true;

        // Joystick control is switched off and its texture hidden while paused; Continue turns
        // both back on only in virtual joystick mode.
        this.joystick.GetComponent<Joystick>().SetJoystickControl(false);
        this.joystick.GetComponent<GUITexture>().enabled = false;

        
    }


    public void Continue()
    {
        if (Game.Singleton.flurryEnabled)
        {
            // The mode may have been changed while paused. Comparing it with the mode saved in
            // Pause logs a start event when the joystick was switched on and an end event when it
            // was switched off.
            if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl
                && this.previousCameraMode != MainCamera.Mode.VirtualJoystickControl)
            {
                FlurryAnalyticHandler.Singleton.LogEvent("Joystick use start",new Dictionary<string,string>{{"start point","during game"}});
            }
            else if (Game.Singleton.CurrentPlayer.cameraMode != MainCamera.Mode.VirtualJoystickControl
                && this.previousCameraMode == MainCamera.Mode.VirtualJoystickControl)
            {
                FlurryAnalyticHandler.Singleton.LogEvent("Joystick use end");
            }
        }

        Time.timeScale = oldTimeScale;
        // While the ball is waiting to be reset, the cursor stays unlocked, because the death
        // screen is dismissed by a click.
        if (!this._currentLevel.ballIsReadyToReset)
        {
            Screen.lockCursor = true;
        }

        // Hide settings
        this.game.gameObject.GetComponent<SettingsMenu>().enabled = false;

        // Hide selection menu
        this.game.gameObject.GetComponent<PowerupSystem>().HideSelectionMenu();

        AudioListener.pause = false;
        // Music playback resumes only if a MusicVolumeController is current.
        if (MusicVolumeController.Current)
        {
            MusicVolumeController.Current.Play();
        }


        if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl)
        {
            this.joystick.GetComponent<Joystick>().SetJoystickControl(true);
            this.joystick.GetComponent<GUITexture>().enabled = true;
        }
    }



    public void ReturnToLevel(string level)
    {
        if (Game.Singleton.flurryEnabled)
        {
            // Ends the timed level event with the current level's completion status and an exit
            // value of menu. It then logs a separate event when the target is the level selection
            // level or the main menu.
            FlurryAnalyticHandler.Singleton.EndTimedEvent("Level time",new Dictionary<string,string>{{"first play",this.game.HasLevelBeenCompletedByCurrentPlayer(Application.loadedLevelName).ToString()},{"exit","menu"}});
            
            if (level == this.game.LevelSelectionLevel)
            {
                FlurryAnalyticHandler.Singleton.LogEvent("Returns to level selection",new Dictionary<string,string>{{"level",Application.loadedLevelName}});
            }
            else if (level == this.game.mainMenuLevel)
            {
                FlurryAnalyticHandler.Singleton.LogEvent("Returns to main menu",new Dictionary<string,string>{{"level",Application.loadedLevelName}});

                if (Game.Singleton.lite)
                {
                    // When Game.Singleton.lite is set, the main menu ad is deleted before going
                    // back to the main menu.
                    FlurryAdLauncher.Singleton.DeleteAd("mainmenuad");
                }
            }
        }
        // Hide settings
        this.game.gameObject.GetComponent<SettingsMenu>().enabled = false;

        // Hide selection menu
        this.game.gameObject.GetComponent<PowerupSystem>().HideSelectionMenu();

        // Time.timeScale is global and survives scene loads, so it is reset to normal speed before
        // loading.
        Time.timeScale = 1f;

        Screen.lockCursor = false;
        // Disabling the Level component stops its Unity update callbacks while the loading screen
        // runs.
        _currentLevel.enabled = false;
        LoadingScreen.Singleton.enabled = true;
        AudioListener.pause = false;
        LoadingScreen.LoadLevel(level);
    }


    private void BackButtonPressed()
    {
        // The flag makes repeated presses do nothing until the dialog answers.
        if (!this.backConfirmAsk)
        {
            this.backConfirmAsk = true;

            // Hide settings
            this.game.gameObject.GetComponent<SettingsMenu>().enabled = false;

            // Hide selection menu
            this.game.gameObject.GetComponent<PowerupSystem>().HideSelectionMenu();

            // Calibration levels skip the confirmation and go straight to the main menu. The flag
            // is cleared here because no dialog callback will clear it.
            if (Level.Current.isCalibrationLevel)
            {
                // Show settings
                if (!this._currentLevel.ballIsReadyToReset)
                {
                    this.game.gameObject.GetComponent<SettingsMenu>().enabled = true;
                }

                this.backConfirmAsk = false;
                this.ReturnToLevel(this.game.mainMenuLevel);
            }
            else
            {
                // The message says back to main menu on the level selection or first level, and
                // back to the level hub otherwise. The two callback names are passed as strings
                // that match the private methods below, so renaming a method means changing its
                // string too.
                ConfirmDialog.Singleton.Show(this.gameObject,
                    ((Level.Current.isLevelSelectionLevel || Level.Current.isLevelFirstLevel)
                        ? Loc.Str("pausemenu_backtomainconfirmation")
                        : Loc.Str("pausemenu_backtolevelhubconfirmation")),
                    "BackConfirmed",
                    "BackCancelled");
            }
        }
    }

    private void BackCancelled()
    {
        // Restores what BackButtonPressed hid, unless the ball is waiting to reset; in that case
        // the death screen stays up without the menus.
        if (!this._currentLevel.ballIsReadyToReset)
        {
            // Show settings
            this.game.gameObject.GetComponent<SettingsMenu>().enabled = true;
   
            // Show selection menu
            this.game.gameObject.GetComponent<PowerupSystem>().ShowSelectionMenu(new Rect(200,0,Game.Singleton.guiResolution.x - 400, Game.Singleton.guiResolution.y));
        }
        this.backConfirmAsk = false;
    }

    private void BackConfirmed()
    {
        // Show settings
        if(!this._currentLevel.ballIsReadyToReset)
        {
            this.game.gameObject.GetComponent<SettingsMenu>().enabled = true;
        }
 
        
        this.backConfirmAsk = false;

        // Example: leaving the starting level before ever completing it, or leaving the level
        // selection level, goes to the main menu. Leaving any other level goes to level selection
        // and records that level as PreviousLevelName.
        if ((Application.loadedLevelName == Game.Singleton.startingLevel && !Game.Singleton.HasLevelBeenCompletedByCurrentPlayer(Application.loadedLevelName)) || this._currentLevel.isLevelSelectionLevel)
        {
            this.ReturnToLevel(this.game.mainMenuLevel);
        }
        else
        {
            this.game.PreviousLevelName = Application.loadedLevelName;
            this.ReturnToLevel(this.game.LevelSelectionLevel);
        }
    }

    private void RestartPressed()
    {
        if (!this.restartConfirmAsk)
        {
            // The settings and selection menus are hidden while the restart dialog is open;
            // RestartCancelled shows them again if the ball is not waiting to reset.
            this.restartConfirmAsk = true;

            // Hide settings
            this.game.GetComponent<SettingsMenu>().enabled = false;

            // Hide selection menu
            this.game.gameObject.GetComponent<PowerupSystem>().HideSelectionMenu();

            // Show confirm dialog: Wait for response
            ConfirmDialog.Singleton.Show(this.gameObject,
                Loc.Str("pausemenu_restartconfirmation"),
                "RestartConfirmed",
                "RestartCancelled");
        }
    }

    private void RestartCancelled()
    {
        if (!this._currentLevel.ballIsReadyToReset)
        {
            // Show settings
            this.game.gameObject.GetComponent<SettingsMenu>().enabled = true;

            // Show selection menu
            this.game.gameObject.GetComponent<PowerupSystem>().ShowSelectionMenu(new Rect(200,0,Game.Singleton.guiResolution.x - 400,Game.Singleton.guiResolution.y));
        }

        this.restartConfirmAsk = false;
    }

    private void RestartConfirmed()
    {
        // Show settings
        if(!this._currentLevel.ballIsReadyToReset)
        {
            this.game.gameObject.GetComponent<SettingsMenu>().enabled = true;
        }

        this.restartConfirmAsk = false;
        // A restart is a full reload of the current scene through ReturnToLevel, with the level
        // also stored as PreviousLevelName.
        this.game.PreviousLevelName = Application.loadedLevelName;
        this.ReturnToLevel(Application.loadedLevelName);
    }

    void OnGUI()
    {
        // Everything is drawn in the game's virtual GUI resolution, scaled to the screen by this
        // matrix.
        GUI.matrix = this.game.GUIMatrix;

        if (this._currentLevel != null)
        {
            if (this.backConfirmAsk || this.restartConfirmAsk)
            {
                // GUI.enabled stays false for the rest of this pass, so every control drawn below,
                // including the pause menu buttons, is inert while a dialog is open.
                GUI.enabled = false;
            }

            // Time.timeScale is the only state read to tell running from paused. Above
            // Game.pauseTimeScale the level counts as running; at or below it the pause menu is
            // drawn. A scale above pauseTimeScale but below PowerupInfoPopupTimeScale draws
            // nothing here.
            if (Time.timeScale > Game.pauseTimeScale)
            {
                if (Time.timeScale >= PowerupInfoPopup.PowerupInfoPopupTimeScale)
                {
                    // Level running

                    // Draw black background if ball is ready to reset
                    if (this._currentLevel.ballIsReadyToReset)
                    {
                        // Resetting the matrix lets the box cover the real screen in pixels
                        // whatever the scaling; the game matrix is restored right after for the
                        // layout below.
                        GUI.matrix = Matrix4x4.identity;
                        GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
                        GUI.matrix = this.game.GUIMatrix;

                        GUILayout.BeginArea(this.game.GetFullscreenGUIRect());
                    }
                    else
                    {
                        GUILayout.BeginArea(this.game.GetFullscreenGUIRect());
                    }

                    GUILayout.BeginVertical();

                    // Pause button
                    if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl)
                    {
                        // In joystick mode the pause button sits in a top row, pushed right with a
                        // 10 unit margin, and the flexible space after the row pushes the rest
                        // down. Otherwise the flexible space comes first and the button ends up at
                        // the bottom.
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        if (!this._currentLevel.ballIsReadyToReset)
                        {
                            GUI.depth = 3;
                            // The button is skipped on calibration levels, while the rate dialog
                            // is open, or when showPauseButton is false; short-circuiting means
                            // GUILayout.Button is not called at all then.
                            if (showPauseButton && !Level.Current.isCalibrationLevel && !RateThisAppDialog.Singleton.isOn
                                && GUILayout.Button(string.Empty, this.pauseButton))
                            {
                                this.Pause();
                            }
                        }
                        GUILayout.Space(10.0f);
                        GUILayout.EndHorizontal();

                        GUILayout.FlexibleSpace();
                    }
                    else
                    {
                        GUILayout.FlexibleSpace();

                        if (!this._currentLevel.ballIsReadyToReset)
                        {
                            GUI.depth = 3;
                            if (showPauseButton && !Level.Current.isCalibrationLevel && !RateThisAppDialog.Singleton.isOn
                                && GUILayout.Button(string.Empty, this.pauseButton))
                            {
                                this.Pause();
                            }
                        }
                    }


                    if (this._currentLevel.ballIsReadyToReset)
                    {
                        // Hide joystick
                        this.joystick.GetComponent<GUITexture>().enabled = false;

                        GUI.depth = 4;

                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();

                        GUILayout.BeginVertical();
                        GUILayout.FlexibleSpace();

                        Texture2D image = this.game.BallIsEgg ? this.eggDeathImage : this.deathImage;
                        // The height keeps the texture's aspect ratio at deathImageWidth. For
                        // example, a width of 400 with a 512 by 256 texture reserves 400 by 200.
                        Rect imageRect = GUILayoutUtility.GetRect(this.deathImageWidth, this.deathImageWidth * ((float)image.height / (float)image.width), GUILayout.MinWidth(0), GUILayout.MinHeight(0));
                        GUI.DrawTexture(imageRect, image, ScaleMode.ScaleToFit);
                        GUILayout.FlexibleSpace();

                        GUILayout.EndVertical();

                        // A label-styled button with no text covers the whole GUI rect, so a click
                        // anywhere resets the ball. It also relocks the cursor, shows the joystick
                        // again in joystick mode and clears the level's reset flag.
                        if (GUI.Button(this.game.GetFullscreenGUIRect(), string.Empty, GUI.skin.label))
                        {
                            if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl)
                            {
                                this.joystick.GetComponent<GUITexture>().enabled = true;
                            }
                            this.game.GetBall().Reset();

                            Screen.lockCursor = true;
                            this._currentLevel.ballIsReadyToReset = false;
                        }

                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                        GUILayout.FlexibleSpace();
                    }

                    GUILayout.EndVertical();

                    GUILayout.EndArea();
                }
            }
            else
            {
                // Level paused
                GUI.depth = 3;

                // The same full-screen box as the death screen, here drawn behind the pause menu.
                GUI.matrix = Matrix4x4.identity;
                GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
                GUI.matrix = this.game.GUIMatrix;

                // Pause menu

                GUILayout.BeginArea(new Rect(0, 0, this.game.guiResolution.x, this.game.guiResolution.y));

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();

                if (GUILayout.Button(string.Empty, this.backButton))
                {
                    this.BackButtonPressed();
                }

                GUILayout.FlexibleSpace();


                if (GUILayout.Button(string.Empty, this.playButton))
                {
                    this.Continue();
                }

                // Restart button for normal levels
                if(!this._currentLevel.isLevelSelectionLevel && !this._currentLevel.isCalibrationLevel)
                {
                    // Restart is offered only on ordinary levels, not on the level selection or
                    // calibration levels.
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button(string.Empty, this.restartButton))
                    {
                        this.RestartPressed();
                    }
                }


                GUILayout.FlexibleSpace();

                GUILayout.EndVertical();

                // rightSpace keeps the button column this far from the right edge after the
                // flexible space pushes it right.
                GUILayout.Space(this.rightSpace);

                GUILayout.EndHorizontal();


                GUILayout.EndArea();
            }


            // Show yes and no buttons
            if (this.backConfirmAsk || this.restartConfirmAsk)
            {
                // While a dialog is open and the ball is not waiting to reset, the settings button
                // image is redrawn at the bottom left using that menu's margins. Its click result
                // is ignored, and GUI.enabled is already false here.
                if (!this._currentLevel.ballIsReadyToReset)
                {
                    // Reads the SettingsMenu on this GameObject, not the one on the game object
                    // that Pause enables, to borrow its style and margins.
                    SettingsMenu settings = this.GetComponent<SettingsMenu>();

                    GUILayout.BeginArea(this.game.GetFullscreenGUIRect());

                    GUILayout.BeginVertical();
                    GUILayout.FlexibleSpace();

                    GUILayout.BeginHorizontal();

                    // Left space
                    GUILayout.Space(settings.leftSpace);

                    // Settings image
                    GUILayout.Button(string.Empty, settings.settingsButton);

                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.Space(settings.bottomSpace);
                    GUILayout.EndVertical();

                    GUILayout.EndArea();
                }
            }
        }
    }


    void Update()
    {
        if (Level.Current != null)
        {
            // Escape is handled only while the level is in GameOn or LevelIntro.
            if (Level.Current.state == Level.State.GameOn || Level.Current.state == Level.State.LevelIntro)
            {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Level.Current.isCalibrationLevel)
                {
                    this.BackButtonPressed();
                }
                else
                {
                    // Escape does nothing while the buy menu or the rate dialog is open.
                    if (this.buyMenuOn || RateThisAppDialog.Singleton.isOn)
                    {
                        
                    }
                    else if (Time.timeScale > Game.pauseTimeScale)
                    {
                        // Above 0.1 the level runs at normal speed and Escape pauses. At a slower
                        // scale that is still above pauseTimeScale, such as the one
                        // PowerupInfoPopup sets, Escape only dismisses a shown death screen,
                        // repeating the OnGUI reset steps.
                        if (Time.timeScale > 0.1f)
                        {
                            this.Pause();
                        }
                        else if (this._currentLevel.ballIsReadyToReset)
                        {
                            if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl)
                            {
                                this.joystick.GetComponent<GUITexture>().enabled = true;
                            }
                            this.game.GetBall().Reset();

                            Screen.lockCursor = true;
                            this._currentLevel.ballIsReadyToReset = false;
                        }
                    }
                    else 
                    {
                        // While paused, Escape acts like the back button unless a confirmation is
                        // already open.
                        if (!this.backConfirmAsk && !this.restartConfirmAsk)
                        {
                            this.BackButtonPressed();
                        }
                    }
                }
            }
            
            }
        }
    }
}
