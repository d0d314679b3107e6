/*
 * Keeps the player's count of each powerup, lets the player pick one, fires it on the ball, and
 * drives the on-screen jump button. The powerups array is indexed by PowerupType and pairs each
 * type's component class with its count, 3D graphic and icon. Awake fills the graphics and icons,
 * and OnLevelWasLoaded reloads the counts from Game. OnGUI draws the buttons but only raises
 * flags, which the next Update consumes with edge detection. ShowSelectionMenu builds a wheel of
 * graphics under guiCamera that Update rolls and snaps, and HideSelectionMenu destroys it. The
 * selected index lives in Game.Singleton, where -1 means nothing is selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerupSystem : MonoBehaviour
{
    /// <summary>
    /// Values index the powerups array directly, and OnLevelWasLoaded casts loop counters back to
    /// this type, so the entry order here and in powerups must match. END sits after the last real
    /// type, so its value equals their count.
    /// </summary>
    public enum PowerupType
    {
        PUT_Fireball,
        PUT_Spikeball,
        PUT_BigJump,
        PUT_ZeroGravity,

        END,
    }

    /// <summary>
    /// These prefabs are copied into the matching powerups entry by Awake. They are instantiated
    /// both for the HUD indicator and for each wheel slot.
    /// </summary>
    public Transform fireballGraphic;
    public Transform spikeballGraphic;
    public Transform bigJumpGraphic;
    public Transform zeroGravityGraphic;

    public Texture2D fireballIcon;
    public Texture2D spikeballIcon;
    public Texture2D bigJumpIcon;
    public Texture2D zeroGravityIcon;

    /// <summary>
    /// Prefab with a TextMesh, cloned onto each wheel slot to show that powerup's count.
    /// </summary>
    public Transform amountTextGraphic;
    public Camera guiCamera;
    /// <summary>
    /// Distance of each wheel slot from the wheel centre. ShowSelectionMenu also uses it for the
    /// wheel's depth and for the slot spacing.
    /// </summary>
    public float selectionWheelRadius = 2.0f;
    public float wheelSnapSpeed = 10.0f;
    public float wheelRollSpeed = 3.0f;
    public Vector2 useButtonSize = new Vector2(100, 100);
    public float selectionButtonHeight = 45;
    public GUIStyle powerupAmountStyle;
    public Texture disabledUseButtonOverlay;
    public GUIStyle jumpButtonStyle;
    public GUIStyle powerupButtonStyle;
    public GUIStyle leftArrowStyle;
    public GUIStyle rightArrowStyle;
    public Texture2D jumpButtonHilight;
    /// <summary>
    /// Flashes per second of the jump button highlight. The timer in Update cycles over
    /// 2/hilightFlashFreq seconds, and the highlight shows during the second half of each cycle.
    /// </summary>
    public float hilightFlashFreq = 2.0f;

    /// <summary>
    /// componentClass is looked up on the ball in ActivateCurrentPowerup and must derive from
    /// Powerup. name is only sent with the analytics event.
    /// </summary>
    public struct PowerupData
    {
        public PowerupData(Type componentClass, string name, int amount)
        {
            this.componentClass = componentClass;
            this.name = name;
            this.amount = amount;
            this.graphic = null;
            this.icon = null;
        }

        public Type componentClass;
        public string name;
        public int amount;
        public Transform graphic;
        public Texture2D icon;
    };
    /// <summary>
    /// Counts start at zero and are loaded in OnLevelWasLoaded. graphic and icon are left null here
    /// and filled in by Awake.
    /// </summary>
    public PowerupData[] powerups = new PowerupData[]
    {
        new PowerupData(typeof(Fireball), "powerup_fireball", 0),
        new PowerupData(typeof(Spikeball), "powerup_spikeball", 0),
        new PowerupData(typeof(BigJump), "powerup_bigjump", 0),
        new PowerupData(typeof(ZeroGravity), "powerup_zerogravity", 0),
    };

    private  bool m_hilightJumpButton;
    public bool HilightJumpButton
    {
        get { return m_hilightJumpButton; }
        set { m_hilightJumpButton = value; }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the first instance wakes and
    /// after that instance is destroyed.
    /// </summary>
    static  public PowerupSystem    Singleton { get; private set; }
    /// <summary>
    /// The selection is stored on Game.Singleton rather than here. NextPowerup and PrevPowerup can
    /// leave it at -1.
    /// </summary>
    int     CurrentPowerupIndex
    {
        get { return Game.Singleton.CurrentPlayerSelectedPowerup; }
        set { Game.Singleton.CurrentPlayerSelectedPowerup = value; }
    }
    /// <summary>
    /// Clone of the selected graphic floating in front of guiCamera. Update rebuilds it whenever
    /// the selection or its count changes.
    /// </summary>
    private Transform currentPowerupIndicator = null;
    private bool selectionMenu = false;
    /// <summary>
    /// Counts LateUpdate calls since ShowSelectionMenu reset it. OnGUI only renders the wheel
    /// camera once it reaches 3.
    /// </summary>
    private int updatesAfterSelectionMenu = 0;
    /// <summary>
    /// Menu rect in GUI coordinates. It is kept for mouse hit-testing and for the camera viewport
    /// that OnGUI computes.
    /// </summary>
    private Rect selectionMenuRect;

    private Transform selectionWheel;
    private List<Transform> selectionWheelPUs = new List<Transform>();
    /// <summary>
    /// Angular spacing in radians between wheel slots. ShowSelectionMenu sets it from the first
    /// slot's collider, and the snapping code in Update shares it.
    /// </summary>
    private float angleAdd = 0;
    private int prevPowerupIndex = 0;

    /// <summary>
    /// Value of the use input on the previous unpaused frame, so a held button or key activates
    /// only once.
    /// </summary>
    private bool powerupWasDown = false;

    /// <summary>
    /// Public flag. While it is set, the use button is greyed out, powerup input is ignored and the
    /// indicator animation stops.
    /// </summary>
    public bool inShop = false;

    void Awake()
    {
        Singleton = this;

        // Graphics and icons are written by index into the array elements. Because PowerupData is
        // a struct, each assignment changes the stored element itself.
        powerups[(int)PowerupType.PUT_Fireball].graphic = fireballGraphic;
        powerups[(int)PowerupType.PUT_Spikeball].graphic = spikeballGraphic;
        powerups[(int)PowerupType.PUT_BigJump].graphic = bigJumpGraphic;
        powerups[(int)PowerupType.PUT_ZeroGravity].graphic = zeroGravityGraphic;

        powerups[(int)PowerupType.PUT_Fireball].icon = fireballIcon;
        powerups[(int)PowerupType.PUT_Spikeball].icon = spikeballIcon;
        powerups[(int)PowerupType.PUT_BigJump].icon = bigJumpIcon;
        powerups[(int)PowerupType.PUT_ZeroGravity].icon = zeroGravityIcon;

        HilightJumpButton = false;
    }

    void    OnDestroy()
    {
        Singleton = null;
    }

    /// <summary>
    /// These fields bridge OnGUI and Update. OnGUI sets jumpDown and powerupDown while a button is
    /// held, and Update reads and clears them each frame.
    /// </summary>
    float hilightFlashTimer = 0.0f;
    bool wasJumpDown = false;
    bool jumpDown = false;
    bool powerupDown = false;

    void    Update()
    {
        // Example with hilightFlashFreq 2: the timer wraps after 1 s, and OnGUI draws the
        // highlight while it is at 0.5 s or more. The button therefore lights for half of every
        // second.
        if (HilightJumpButton)
        {
            hilightFlashTimer = hilightFlashTimer + Time.deltaTime;
            if (hilightFlashTimer > (2.0f * (1.0f / hilightFlashFreq)))
            {
                hilightFlashTimer = 0.0f;
            }
        }

        // Bounce all
        bool jump = ((jumpDown && !wasJumpDown) || (!Game.IsOnMobilePlatform() && ( Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Space) )));
        // A jump counts on the first frame the on-screen button is held (jumpDown set, wasJumpDown
        // not), or off mobile on a right click or Space press. jumpDown is cleared here, so the
        // repeat button must keep setting it every frame while held.
        wasJumpDown = jumpDown;
        jumpDown = false;
        // Bouncing needs an existing, enabled gravity controller, so a jump does nothing where
        // there is none.
        if (jump && GravityController.Current && GravityController.Current.enabled)
        {
            Bouncer.BounceAll();
        }

        // Powerup use is frozen in the shop, on level selection and calibration levels, while time
        // is slowed, and while the ball is dead. In this branch the indicator's animation is
        // stopped and the use input is not read at all.
        if (inShop ||
            (Level.Current && (Level.Current.isLevelSelectionLevel || Level.Current.isCalibrationLevel)) ||
            Time.timeScale < 1.0f ||
            (Game.Singleton.GetBall() && !Game.Singleton.GetBall().alive))
        {
            // Show the spinning PU in the standby pose; but only if it's not moving anyway
            if (currentPowerupIndicator && currentPowerupIndicator.animation && currentPowerupIndicator.animation.isPlaying)
            {
                currentPowerupIndicator.animation.Stop();
            }
        }
        else
        {
            if (currentPowerupIndicator && currentPowerupIndicator.animation && !currentPowerupIndicator.animation.isPlaying)
            {
                currentPowerupIndicator.animation.Play();
            }

            // Rising-edge detection: activation happens only on the frame the key or button goes
            // down. powerupDown is cleared so the GUI button has to set it again on later events.
            if (Input.GetButton("Use Powerup") || powerupDown)
            {
                if (!powerupWasDown)
                {
                    ActivateCurrentPowerup();
                }
                powerupWasDown = true;
                powerupDown = false;
            }
            else
            {
                powerupWasDown = false;
            }
        }

        // Wheel handling runs only while the menu is open and the wheel object still exists.
        if (selectionMenu && selectionWheel)
        {
            Vector2 mousePos = Input.mousePosition;
            // Input.mousePosition is in screen pixels with a bottom-left origin. Undoing the GUI
            // matrix and flipping y against guiResolution puts it in the same space as
            // selectionMenuRect.
            mousePos = Game.Singleton.GUIMatrix.inverse.MultiplyPoint(mousePos);
            mousePos.y = Game.Singleton.guiResolution.y - mousePos.y;

            bool inWheelArea = selectionMenuRect.Contains(mousePos);

            if (Input.GetMouseButtonDown(0))
            {
                oldRotation = selectionWheel.rotation;
            }

            // A scroll step turns the wheel by 0.51 of the slot spacing, just past halfway, so the
            // snap below carries it on to the neighbouring slot. With angleAdd at 0.5 rad, the
            // step is about 14.6 degrees against a midpoint of 14.3.
            if (Input.GetAxis("Mouse ScrollWheel") > 0.0f) // forward
            {
                selectionWheel.Rotate(angleAdd * Mathf.Rad2Deg * 0.51f, 0, 0);
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0.0f) // back
            {
                selectionWheel.Rotate(-angleAdd * Mathf.Rad2Deg * 0.51f, 0, 0);
            }

            // Dragging requires the left button held past its first frame, no IMGUI control
            // holding the mouse, and the pointer inside the menu rect. Vertical mouse motion is
            // scaled by screen height and wheelRollSpeed.
            if (Input.GetMouseButton(0) && 
                   !Input.GetMouseButtonDown(0) &&
                    GUIUtility.hotControl == 0 &&
                    inWheelArea)
            {
                selectionWheel.Rotate(Input.GetAxis("Mouse Y") / Screen.height * wheelRollSpeed, 0, 0);
            }
            else
            {
                // When not dragging, the held powerups are walked in the same order and spacing
                // ShowSelectionMenu used. toDestination is where the wheel's forward points after
                // Quaternion.Euler(angle) about x. The nearest slot becomes the selection at once,
                // and the wheel then eases toward it.
                float bestAngle = float.PositiveInfinity;

                float angle = 0;
                float targetAngle = 0;
                for (int i = 0; i < powerups.Length; ++i)
                {
                    if (powerups[i].amount > 0)
                    {
                        Vector3 toDestination = new Vector3(0, -Mathf.Sin(angle), Mathf.Cos(angle));

                        if (Vector3.Angle(toDestination, selectionWheel.forward) < bestAngle)
                        {
                            bestAngle = Vector3.Angle(toDestination, selectionWheel.forward);
                            CurrentPowerupIndex = i;
                            targetAngle = angle * Mathf.Rad2Deg;
                        }
                        angle += angleAdd;
                    }
                }

                // Dividing by timeScale turns deltaTime back into real frame time, so the snap
                // keeps its speed when the game is slowed. With wheelSnapSpeed 10 at 60 fps, each
                // frame closes about a sixth of the remaining gap.
                selectionWheel.rotation = Quaternion.Lerp(
                    selectionWheel.rotation,
                    Quaternion.Euler(targetAngle, 0, 0),
                    Time.deltaTime / Time.timeScale * wheelSnapSpeed);
            }

            // Wheel children are reset to world identity each frame, so the graphics stay upright
            // however far the wheel rolls.
            for (int i = 0; i < selectionWheel.childCount; ++i)
            {
                Transform child = selectionWheel.GetChild(i);
                child.rotation = Quaternion.identity;
            }
        }

        // Destroy PU marker if PU changed
        if (prevPowerupIndex != CurrentPowerupIndex || powerups[CurrentPowerupIndex].amount == 0)
        {
            // The indicator is dropped on a selection change or when the count runs out. The next
            // block then spawns a fresh clone of the new selection.
            if (currentPowerupIndicator)
            {
                Destroy(currentPowerupIndicator.gameObject);
                currentPowerupIndicator = null;
            }
        }

        // Show current PU if it's not selected
        if (powerups[CurrentPowerupIndex].amount > 0 && currentPowerupIndicator == null)
        {
            // The clone is placed 1.5 times its collider's extent length in front of guiCamera, so
            // the distance scales with the model's size. It is parented to the camera so it
            // follows it.
            currentPowerupIndicator = Instantiate(powerups[CurrentPowerupIndex].graphic) as Transform;
            currentPowerupIndicator.position = guiCamera.transform.position + guiCamera.transform.forward * currentPowerupIndicator.collider.bounds.extents.magnitude * 1.5f;
            currentPowerupIndicator.parent = guiCamera.transform;
        }

        // Disable the current PU indicator during selection, in order for the HUD not to be obstructed
        if (selectionMenu)
        {
            if (currentPowerupIndicator && currentPowerupIndicator.gameObject.activeSelf)
            {
                currentPowerupIndicator.gameObject.SetActive(false);
            }
        }
        else
        {
            if (currentPowerupIndicator && !currentPowerupIndicator.gameObject.activeSelf)
            {
                currentPowerupIndicator.gameObject.SetActive(true);
            }
        }

        // Recorded after all uses, so the next frame can detect a change made by the wheel, the
        // arrows, AddPowerup or the code below.
        prevPowerupIndex = CurrentPowerupIndex;

        // We need to advance the current selection if the current selection is empty
        // This happens when we gain a PU while we don't have any
        bool atLeastTwoPUs = false;
        // Counts held types up to two, stopping as soon as a second one is found.
        bool atLeastOnePU = false;
        for (int i = 0; i < powerups.Length; ++i)
        {
            if (powerups[i].amount > 0)
            {
                if (atLeastOnePU)
                {
                    atLeastTwoPUs = true;
                    break;
                }
                atLeastOnePU = true;
            }
        }
        if (atLeastTwoPUs || (atLeastOnePU && powerups[CurrentPowerupIndex].amount == 0))
        {
            // An empty selection with something held calls PrevPowerup every frame until a held
            // type is selected. The arrow keys only act here, and NextPowerup is reached only when
            // at least two types are held.
            if ((Input.GetKeyDown(KeyCode.LeftArrow) || (atLeastOnePU && powerups[CurrentPowerupIndex].amount == 0)))
            {
                PrevPowerup();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                NextPowerup();
            }
        } 
    }

    /// <summary>
    /// Last laid-out rect of the button column in GUI coordinates, updated on repaint events only.
    /// It stays an empty rect until the HUD has been painted once.
    /// </summary>
    public Rect ButtonsArea
    {
        get { return buttonsArea; }
    }

    private Rect buttonsArea;
    GUIContent puButtonGuiContent;
    GUIContent puCountGuiContent;
    /// <summary>
    /// OnGUI runs once per IMGUI event, so the layout calls below must stay the same between the
    /// layout and repaint passes of a frame. Button input is only stored in flags for Update.
    /// </summary>
    void OnGUI()
    {
        // Applied before anything else, so all layout and drawing in this pass go through Game's
        // GUI matrix.
        GUI.matrix = Game.Singleton.GUIMatrix;

        // Low ass optimization for non-play levels
        if (Level.Current == null || Level.Current.gravityController.enabled == false || Level.Current.isCalibrationLevel)
        {
            return;
        }

        // The HUD appears only when guiCamera is active, the menu is closed, no loading screen
        // shows and timeScale is at least 0.5. That is a looser limit than the timeScale of 1 that
        // greys the use button.
        if (guiCamera.gameObject.activeInHierarchy && !selectionMenu && !LoadingScreen.Singleton.enabled && Time.timeScale >= 0.5f)
        {
            bool atLeastOnePU = false;
            bool atLeastTwoPUs = false;
            for (int i = 0; i < powerups.Length; ++i)
            {
                if (powerups[i].amount > 0)
                {
                    if (atLeastOnePU)
                    {
                        atLeastTwoPUs = true;
                        break;
                    }
                    atLeastOnePU = true;
                }
            }

            GUI.depth = 6;
            GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical(GUILayout.Width(useButtonSize.x));

            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical();
            {
                if (atLeastOnePU)
                {
                    // disablePUButton mirrors the freeze conditions Update uses for powerup input,
                    // so the greyed button matches the ignored input.
                    bool disablePUButton = (Level.Current && (Level.Current.isLevelSelectionLevel || Level.Current.isCalibrationLevel)) || 
                        inShop || 
                        Time.timeScale < 1.0f ||
                        !Game.Singleton.GetBall().alive;

                    // Standard behavior:
                    // If we don't have enough PUs, to cycle the list, or if no PU is selected in a list with PUs, disable the PU button
                    if (!atLeastTwoPUs && (!atLeastOnePU || powerups[CurrentPowerupIndex].amount > 0) || disablePUButton)
                    {
                        GUI.enabled = false;
                    }

                    if (atLeastTwoPUs)
                    {
                        GUILayout.BeginVertical(GUILayout.Height(selectionButtonHeight));
                        GUILayout.FlexibleSpace();
                        GUILayout.BeginHorizontal();

                        bool prevPUPressed = GUIHelper.LayoutMuToButton(leftArrowStyle);
                        if (prevPUPressed)
                        {
                            // We want PU to be cycled when it's pressed, not when it was released, so we do everything here
                            PrevPowerup();
                        }
                        bool nextPUPressed = GUIHelper.LayoutMuToButton(rightArrowStyle);
                        // If both arrows report a press in one event, only the previous arrow
                        // acts.
                        if (!prevPUPressed && nextPUPressed)
                        {
                            NextPowerup();
                        }
                        GUILayout.EndHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.EndVertical();
                    }
                    else
                    {
                        // Reserving the arrow row's height keeps the use and jump buttons in the
                        // same spot whether or not arrows are shown.
                        GUILayout.Space(selectionButtonHeight);
                    }

                    {
                        // The use button's enabled state is set from disablePUButton alone,
                        // overriding whatever the arrow row left in GUI.enabled.
                        if (disablePUButton)
                        {
                            GUI.enabled = false;
                        }
                        else
                        {
                            GUI.enabled = true;
                        }

                        // The GUIContent is kept between calls and only its image or text is
                        // changed. A negative index falls through to empty content.
                        if (CurrentPowerupIndex >= 0 && powerups[CurrentPowerupIndex].icon)
                        {
                            if (puButtonGuiContent == null)
                            {
                                puButtonGuiContent = new GUIContent(powerups[CurrentPowerupIndex].icon);
                            }
                            else
                            {
                                puButtonGuiContent.image = powerups[CurrentPowerupIndex].icon;
                            }
                        }
                        else
                        {
                            if (puButtonGuiContent == null)
                            {
                                puButtonGuiContent = new GUIContent(string.Empty);
                            }
                            else
                            {
                                puButtonGuiContent.image = null;
                                puButtonGuiContent.text = string.Empty;
                            }
                        }

                        bool guiWasEnabled = GUI.enabled;
                        // An empty selection greys the use button on top of disablePUButton. The
                        // saved state is restored afterwards, so the count label follows the row's
                        // state.
                        if (powerups[CurrentPowerupIndex].amount <= 0)
                        {
                            GUI.enabled = false;
                        }
                        // The repeat button reports true on every event while held. powerupDown is
                        // consumed by Update's rising-edge check, so a long press fires only once.
                        bool pressed = GUIHelper.LayoutMuToRepeatButton(puButtonGuiContent, powerupButtonStyle, useButtonSize);
                        if (pressed)
                        {
                            powerupDown = true;
                        }

                        GUI.enabled = guiWasEnabled;

                        // Amount
                        Rect layoutRect = GUILayoutUtility.GetLastRect();

                        if (puCountGuiContent == null)
                        {
                            puCountGuiContent = new GUIContent(powerups[CurrentPowerupIndex].amount.ToString());
                        }
                        else
                        {
                            puCountGuiContent.text = powerups[CurrentPowerupIndex].amount.ToString();
                        }
                        Vector2 size = powerupAmountStyle.CalcSize(puCountGuiContent);

                        layoutRect.y = layoutRect.y - GUI.skin.box.border.top;
                        layoutRect.width = size.x;
                        layoutRect.height = size.y;

                        GUIHelper.OutlinedLabel(layoutRect, powerups[CurrentPowerupIndex].amount.ToString(), powerupAmountStyle);
                    }
                }
                else
                {
                    // Keeps the same total height as the arrows plus the use button, so the jump
                    // button does not move when nothing is held.
                    GUILayout.Space(useButtonSize.y + selectionButtonHeight);
                }
            }

            // The jump button is always enabled, but it only reports a jump while the ball is
            // alive.
            GUI.enabled = true;
            bool jumpPressed = GUIHelper.LayoutMuToRepeatButton(GUIContent.none, jumpButtonStyle, useButtonSize);
            if (jumpPressed && Game.Singleton.GetBall().alive)
            {
                jumpDown = true;
            }
            // Hilight
            if (HilightJumpButton && hilightFlashTimer >= (1.0f / hilightFlashFreq))
            {
                GUI.DrawTexture(GUILayoutUtility.GetLastRect(), jumpButtonHilight);
            }

            GUILayout.EndVertical();

            // Only repaint events give final layout rects, so ButtonsArea is captured then.
            if (Event.current.type == EventType.repaint)
            {
                buttonsArea = GUILayoutUtility.GetLastRect();
            }

            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();

            GUILayout.EndArea();
        }

        if (selectionMenu)
        {
            // While the menu is open, guiCamera's viewport is refitted to the menu rect on every
            // event. The camera is rendered by hand on repaint, once three LateUpdates have passed
            // since ShowSelectionMenu.
            GUI.depth = 3;

            guiCamera.pixelRect = PixelRectFromGUI(selectionMenuRect);

            if (Event.current.type == EventType.repaint && updatesAfterSelectionMenu >= 3)
            {
                guiCamera.Render();
            }


            // The level name from Application.loadedLevelName is centred at the top of the full
            // GUI area, using the PauseMenu's text style.
            GUILayout.BeginArea(new Rect(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y));

            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            GUIHelper.LayoutOutlinedLabel(Application.loadedLevelName, Game.Singleton.GetComponent<PauseMenu>().levelNameTextStyle);

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();

            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Counter read by OnGUI. It keeps counting whether or not the menu is open.
    /// </summary>
    void LateUpdate()
    {
        ++updatesAfterSelectionMenu;
    }

    /// <summary>
    /// Steps forward to the next held type: each step adds one, and stepping past the end sets -1
    /// so the following step lands on 0. Example with counts [1,0,0,1] and current 3: step one
    /// gives -1, and step two gives 0, which is held. powerups.Length steps always reach another
    /// held type when one exists besides the current.
    /// </summary>
    void NextPowerup()
    {
        Debug.Log("next powerup");
        for (int i = 0; i < powerups.Length; ++i)
        {
            CurrentPowerupIndex = CurrentPowerupIndex + 1;
            if (CurrentPowerupIndex < powerups.Length)
            {
                if (powerups[CurrentPowerupIndex].amount > 0)
                {
                    break;
                }
            }
            else
            {
                CurrentPowerupIndex = -1;
            }
        }
    }

    /// <summary>
    /// Steps backward to the previous held type: going below 0 sets powerups.Length, so the next
    /// step lands on the last index. Example with counts [1,0,0,1] and current 0: step one gives
    /// -1, which is reset to 4, and step two gives 3, which is held. If the loop ends on that
    /// sentinel or below zero, the index becomes -1.
    /// </summary>
    void PrevPowerup()
    {
        Debug.Log("previous powerup");
        for (int i = 0; i < powerups.Length; ++i)
        {
            CurrentPowerupIndex = CurrentPowerupIndex - 1;
            if (CurrentPowerupIndex >= 0)
            {
                if (powerups[CurrentPowerupIndex].amount > 0)
                {
                    break;
                }
            }
            else
            {
                CurrentPowerupIndex = powerups.Length;
            }
        }

        if (CurrentPowerupIndex == powerups.Length || CurrentPowerupIndex < 0)
        {
            CurrentPowerupIndex = -1;
        }
    }

    /// <summary>
    /// Spends one unit only when the count is positive, the gravity controller is enabled and the
    /// ball's matching Powerup component accepts Activate, so a refusal costs nothing. The sound
    /// plays at zero volume while AudioListener is paused. When Game enables analytics, an event
    /// records the type name and the level.
    /// </summary>
    void    ActivateCurrentPowerup()
    {
        if (powerups[CurrentPowerupIndex].amount > 0 && GravityController.Current.enabled)
        {
            Ball ball = Game.Singleton.GetBall();

            Powerup puComponent = ball.GetComponent(powerups[CurrentPowerupIndex].componentClass) as Powerup;
            if (puComponent && puComponent.Activate())
            {
                --powerups[CurrentPowerupIndex].amount;

                if (puComponent.activationSound && puComponent.audio)
                {
                    puComponent.audio.PlayOneShot(puComponent.activationSound, AudioListener.pause ? 0 : AudioListener.volume);
                }

                if (Game.Singleton.flurryEnabled)
                {
                    FlurryAnalyticHandler.Singleton.LogEvent("Powerup activated",
                        new Dictionary<string, string> { { "powerup", powerups[CurrentPowerupIndex].name }, { "level", Application.loadedLevelName } }, false);
                }
            }
        }
    }

    /// <summary>
    /// Each scene load clears the menu flag and shows guiCamera only when an object named Level
    /// carries a Level component. It then reloads every count from Game by casting the array index
    /// to PowerupType.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        selectionMenu = false;

        GameObject levelGO = GameObject.Find("Level");
        if (levelGO && levelGO.GetComponent<Level>())
        {
            guiCamera.gameObject.SetActive(true);
        }
        else
        {
            guiCamera.gameObject.SetActive(false);
        }

        for (int i = 0; i < powerups.Length; ++i)
        {
            powerups[i].amount = Game.Singleton.CurrentPlayerPowerupAmount((PowerupType)i);
        }
    }

    /// <summary>
    /// guiRect is in GUI coordinates and is kept for hit-testing. The viewport set here is replaced
    /// by PixelRectFromGUI on every OnGUI event while the menu is open.
    /// </summary>
    public void ShowSelectionMenu(Rect guiRect)
    {
        selectionMenu = true;
        updatesAfterSelectionMenu = 0;

        // GUI rect is bottom-up, so we need to transform it in order to set up the camera rect
        selectionMenuRect = guiRect;
        Rect screenRect = guiRect;

        tmpTopLeft.Set(screenRect.xMin, screenRect.yMin);
        tmpBottomRight.Set(screenRect.xMax, screenRect.yMax);
        tmpTopLeft = GUIUtility.GUIToScreenPoint(tmpTopLeft);
        tmpBottomRight = GUIUtility.GUIToScreenPoint(tmpBottomRight);
        screenRect.Set(tmpTopLeft.x, tmpTopLeft.y, tmpBottomRight.x - tmpTopLeft.x, tmpBottomRight.y - tmpTopLeft.y);
        // Camera rects have a bottom-left origin, so y becomes the distance of the rect's bottom
        // edge from the bottom. For guiResolution.y 768, y 100 and height 200, that is 468.
        screenRect.y = Game.Singleton.guiResolution.y - guiRect.y - guiRect.height;
        guiCamera.pixelRect = screenRect;

        selectionWheelPUs.Clear();

        // Creating the PUs to be displayed
        GameObject selectionWheelParent = new GameObject("PowerupSelectionWheel");
        selectionWheel = selectionWheelParent.transform;
        selectionWheel.parent = guiCamera.transform;
        selectionWheel.localPosition = new Vector3(0, 0, selectionWheelRadius * 2.5f);
        float angle = Mathf.PI;
        foreach (PowerupData powerup in powerups)
        {
            if (powerup.amount > 0)
            {
                Transform pu = Instantiate(powerup.graphic) as Transform;
                pu.parent = selectionWheel;
                pu.localPosition = new Vector3(0, selectionWheelRadius * Mathf.Sin(angle), selectionWheelRadius * Mathf.Cos(angle));

                Animation[] anims = pu.GetComponentsInChildren<Animation>();
                foreach (Animation anim in anims)
                {
                    foreach (AnimationState state in anim)
                    {
                        state.speed *= 1000000.0f; // move to the last frame as fast as it can (for example, level counter reaches 10 moments after one is selected
                    }
                }

                Transform powerupAmount = Instantiate(amountTextGraphic) as Transform;
                powerupAmount.parent = pu;
                // The count text goes beside the clone's left edge, offset by half its collider's
                // bounds size.
                powerupAmount.localPosition = new Vector3(-pu.collider.bounds.size.x / 2.0f - 0.3f, // numerical offset so it won't overlap
                    pu.collider.bounds.size.y / 2.0f,
                    -pu.collider.bounds.size.z / 2.0f);

                // Set velocity amount
                powerupAmount.GetComponent<TextMesh>().text = powerup.amount.ToString();
                // angleAdd is taken from the first slot's collider and, once non-zero, is kept for
                // later menus. For an extent length of 0.5 and a radius of 2, it is 1 radian,
                // about 57 degrees.
                if (angleAdd == 0)
                {
                    angleAdd = pu.collider.bounds.extents.magnitude * 4 / selectionWheelRadius;
                }
                selectionWheelPUs.Add(pu);
                angle += angleAdd;
            }
        }

        // Set wheel rotation to point to the selected PU
        angle = 0;
        float rotation = 0;
        for (int i = 0; i < powerups.Length; ++i)
        {
            if (powerups[i].amount > 0)
            {
                if (i == CurrentPowerupIndex)
                {
                    rotation = angle * Mathf.Rad2Deg;
                    break;
                }
                angle += angleAdd;
            }
        }
        selectionWheel.rotation = Quaternion.Euler(rotation, 0, 0);
    }

    /// <summary>
    /// Clearing selectionMenu stops Update's wheel handling and OnGUI's manual camera render.
    /// </summary>
    public void HideSelectionMenu()
    {
        selectionMenu = false;

        if (selectionWheel)
        {
            Destroy(selectionWheel.gameObject);
        }
    }

    /// <summary>
    /// A gain also makes that type the selection and reports it to Game.
    /// </summary>
    public void AddPowerup(PowerupType type)
    {
        ++powerups[(int)type].amount;
        CurrentPowerupIndex = (int)type;

        Game.Singleton.PowerupTypeGainedByCurrentPlayer(type);
    }

    /// <summary>
    /// There is no range check: the enum value indexes the array directly, so END is out of range.
    /// </summary>
    public int GetPowerupAmount(PowerupType type)
    {
        return powerups[(int)type].amount;
    }


    /// <summary>
    /// Converts a GUI rect into a camera pixel rect. GUI.matrix is set to identity so
    /// GUIToScreenPoint does not scale the points. Game's GUI matrix is then applied by hand,
    /// exactly once, and restored for the rest of OnGUI.
    /// </summary>
    private Rect PixelRectFromGUI(Rect guiRect)
    {
        Rect screenRect = guiRect;
        tmpTopLeft.Set(screenRect.xMin, screenRect.yMin);
        tmpBottomRight.Set(screenRect.xMax, screenRect.yMax);
        GUI.matrix = Matrix4x4.identity;

        tmpTopLeft = GUIUtility.GUIToScreenPoint(tmpTopLeft);
        tmpTopLeft = Game.Singleton.GUIMatrix.MultiplyPoint(tmpTopLeft);
        tmpBottomRight = GUIUtility.GUIToScreenPoint(tmpBottomRight);
        tmpBottomRight = Game.Singleton.GUIMatrix.MultiplyPoint(tmpBottomRight);

        GUI.matrix = Game.Singleton.GUIMatrix;

        screenRect.Set(tmpTopLeft.x, tmpTopLeft.y,
            tmpBottomRight.x - tmpTopLeft.x, tmpBottomRight.y - tmpTopLeft.y);
        // The centre's y is mirrored against Screen.height because camera pixel rects start at the
        // bottom. On a 1080-pixel screen, a centre at y 300 moves to 780.
        Vector2 center = screenRect.center;
        center.y = Screen.height - center.y;
        screenRect.center = center;

        return screenRect;
    }
    /// <summary>
    /// Scratch vectors shared by ShowSelectionMenu and PixelRectFromGUI.
    /// </summary>
    private Vector2 tmpTopLeft = new Vector2(), tmpBottomRight = new Vector2();

    private Quaternion oldRotation = Quaternion.identity;
}
