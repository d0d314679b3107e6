/*
 * Draws a corner settings button that opens a stack of controls for camera mode and tilt, control
 * sensitivity, music volume and master sound volume. Each control writes straight into the Game
 * singleton or AudioListener, so changes take effect at once. Start picks the camera-mode,
 * joystick and sensitivity button styles from the current state, and OnGUI refreshes them after
 * each change. While game time runs below half speed, moving a volume slider plays music or this
 * object's sound as a preview. Update later pauses the music again after a countdown in real
 * seconds.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour {
	public int spaceBetweenSliders = 10;			
	public GUIStyle slider;
	public GUIStyle sliderThumb;
	public GUIStyle musicToggle;
	public GUIStyle soundToggle;
	public GUIStyle settingsButton;
	public bool settingsOpen;
	public GUIStyle phoneSensitivityButton;
	public GUIStyle tabletSensitivityButton;
	public GUIStyle otherSensitivityButton;
	public GUIStyle joystickSensitivityButton;
	public GUIStyle topdownCameraModeButton;
	public GUIStyle slantManualCameraModeButton;
	public GUIStyle slantAutoCameraModeButton;
	private GUIStyle joystickButton;
	public GUIStyle joystickButtonOn;
	public GUIStyle joystickButtonOff;
	public GUIStyle furtherMenuButton;
	private GUIStyle cameraModeButton;
	public float leftSpace = 10;
	public float bottomSpace = 10;
	private float savedMusicVolume;
	private float savedMasterVolume;
	private float analyticsSavedMusicVolume;
	private float analyticSavedMasterVolume;
	public bool showSettingsButton = true;
	/// <summary>
	/// Other code compares sensitivity with these defaults using ==, so only these exact values map
	/// to the phone and tablet button styles.
	/// </summary>
	public float defaultPhoneSensitivity = 1.5f;
	public float defaultTabletSensitivity = 3f;
	public float minSensitivityFactor = 0.5f;
	public float maxSensitivityFactor = 4f;
	public float devicesAreTabletsAfterInches = 6f;
	private GUIStyle sensitivityButton;
	public float minTiltOffset = 1f;
	public float maxTiltOffset = 89f;
	public float defaultTiltOffset = 19f;
	public float sliderAudioVolume = 0.5f;	// unfortunately if this is 1, music plays with extreme high volume
	
	public bool settingsButtonDisabled;

	private float joystickSensitivityHigh = 5f;
	private float joystickSensitivityLow = 0.5f;

	/// <summary>
	/// With afterwards false, this picks a starting sensitivity from the physical screen diagonal.
	/// With true, it only reselects the sensitivity button. Both paths reset the tilt offset to its
	/// default.
	/// </summary>
	public void DetectControllerSensitivity(bool afterwards=false) {
		if (!afterwards) {
			Game.Singleton.controllerSensitivity = defaultPhoneSensitivity;
			// Screen.dpi is 0 when unknown, which leaves the phone default. Example: 1920x1080 at
			// 320 dpi is 6 by 3.375 inches, a diagonal of about 6.88, which is above 6, so the
			// tablet sensitivity of 3 is used.
			if (Screen.dpi > 0f) {
				Vector2 screenSizeInInches = new Vector2((float)Screen.width / Screen.dpi, (float)Screen.height / Screen.dpi);
				float screenSizeDiagonalInInches = screenSizeInInches.magnitude;
				if (screenSizeDiagonalInInches > devicesAreTabletsAfterInches) {
					Game.Singleton.controllerSensitivity = defaultTabletSensitivity;
				}
			}
		}
		// Joystick mode always shows the joystick style. Otherwise an exact default value chooses
		// the phone or tablet style, and any other value chooses the other style.
		if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
			sensitivityButton = joystickSensitivityButton;
		} else if (Game.Singleton.controllerSensitivity == defaultPhoneSensitivity) {
			sensitivityButton = phoneSensitivityButton;
		} else if (Game.Singleton.controllerSensitivity == defaultTabletSensitivity) {
			sensitivityButton = tabletSensitivityButton;
		} else {
			sensitivityButton = otherSensitivityButton;
		}
		Game.Singleton.CurrentPlayerTiltOffset = defaultTiltOffset;
	}

	/// <summary>
	/// The panel starts closed each time the component is enabled.
	/// </summary>
	void OnEnable() {
		settingsOpen = false;
	}

	void Start() {
		if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
			sensitivityButton = joystickSensitivityButton;
		} else if (Game.Singleton.controllerSensitivity == defaultPhoneSensitivity) {
			sensitivityButton = phoneSensitivityButton;
		} else if (Game.Singleton.controllerSensitivity == defaultTabletSensitivity) {
			sensitivityButton = tabletSensitivityButton;
		} else {
			sensitivityButton = otherSensitivityButton;
		}
		// Joystick mode reuses the top-down image.
		switch (Game.Singleton.CurrentPlayer.cameraMode) {
		case MainCamera.Mode.TopDown:
			cameraModeButton = topdownCameraModeButton;
			break;
		case MainCamera.Mode.VirtualJoystickControl:
			cameraModeButton = topdownCameraModeButton;
			break;
		case MainCamera.Mode.SlantManualRotation:
			cameraModeButton = slantManualCameraModeButton;
			break;
		case MainCamera.Mode.SlantAutomaticRotation:
			cameraModeButton = slantAutoCameraModeButton;
			break;
		}
		if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
			joystickButton = joystickButtonOn;
		} else {
			joystickButton = joystickButtonOff;
		}
	}

	/// <summary>
	/// Countdown in real seconds, where a negative value means idle. OnGUI arms it and Update
	/// pauses the music when it runs out.
	/// </summary>
	float musicVolumeSampleTimer = -1f;

	void Update() {
		if (Time.timeScale < 0.5f && musicVolumeSampleTimer >= 0f) {
			// Time.deltaTime is scaled, so dividing by timeScale gives real elapsed time. At
			// timeScale 0.25, a 0.016 s frame reports 0.004, and 0.004 / 0.25 = 0.016.
			musicVolumeSampleTimer -= Time.deltaTime / Time.timeScale;
			if (musicVolumeSampleTimer < 0f) {
				// The music obeys listener pause again before it is paused.
				MusicVolumeController.Current.audio.ignoreListenerPause = false;
				MusicVolumeController.Current.Pause();
			}
		}
	}

	GUIContent emptyGC;

	/// <summary>
	/// Reserves a layout rect sized by the style for empty content, then draws either a plain
	/// button, which returns true on click, or a toggle, which returns its new state. The content
	/// is cached, so repeated OnGUI calls share one GUIContent.
	/// </summary>
	private bool GUILayoutButtonOrToggleWithMaybeShadow(GUIStyle style, bool toggle=false, bool toggleValue=true) {
		if (emptyGC == null) {
			emptyGC = new GUIContent(string.Empty);
		}
		Rect rect = GUILayoutUtility.GetRect(emptyGC, style);
		if (toggle) {
			return GUI.Toggle(rect, toggleValue, emptyGC, style);
		}
		return GUI.Button(rect, emptyGC, style);	
	}

	void OnGUI() {
		// Depth 1 keeps this menu below the rate dialog, which draws at depth 0.
		GUI.matrix = Game.Singleton.GUIMatrix;
		GUI.depth = 1;
		GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
		GUILayout.BeginHorizontal();
		GUILayout.Space(leftSpace);
		GUILayout.BeginVertical();

		// Pushes the whole stack down to the bottom-left corner.
		GUILayout.FlexibleSpace();

		if (settingsOpen) {
			GUILayout.BeginHorizontal();
			// Moves the camera mode to the next enum value, skipping VirtualJoystickControl. Once
			// SlantAutomaticRotation is reached or passed, it wraps to TopDown. Leaving joystick
			// mode this way turns fixed rotation back on.
			if (GUILayoutButtonOrToggleWithMaybeShadow(cameraModeButton, false, true)) {
				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					Game.Singleton.FixedCameraRotation = true;
				} 
				if ((int)Game.Singleton.CurrentPlayer.cameraMode < (int)MainCamera.Mode.SlantAutomaticRotation) {
					Game.Singleton.CurrentPlayer.cameraMode = (MainCamera.Mode)((int)Game.Singleton.CurrentPlayer.cameraMode + 1);
					if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
						Game.Singleton.CurrentPlayer.cameraMode = (MainCamera.Mode)((int)Game.Singleton.CurrentPlayer.cameraMode + 1);
					}
				} else {
					Game.Singleton.CurrentPlayer.cameraMode = MainCamera.Mode.TopDown;
				}
				// Any mode change resets the tilt and reselects the sensitivity style without
				// measuring the screen again.
				Game.Singleton.CurrentPlayerTiltOffset = defaultTiltOffset;
				DetectControllerSensitivity(true);
			}
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			// Pads above and below the slider by half the button height minus half the thumb
			// height, which centres the slider on the button. A 64-high button and a 24-high thumb
			// give 32 - 12 = 20.
			GUILayout.Space(cameraModeButton.fixedHeight/2 - sliderThumb.fixedHeight/2);
			bool saveGUIenabled = GUI.enabled;
			// Tilt applies only to the two slant modes and needs a GravityController. The saved
			// GUI.enabled is restored afterwards so the later controls stay active.
			GUI.enabled = Game.Singleton.CurrentPlayer.cameraMode != MainCamera.Mode.TopDown && Game.Singleton.CurrentPlayer.cameraMode != MainCamera.Mode.VirtualJoystickControl && GravityController.Current;
			Game.Singleton.CurrentPlayerTiltOffset = GUILayout.HorizontalSlider(Game.Singleton.CurrentPlayerTiltOffset, minTiltOffset, maxTiltOffset, slider, sliderThumb);
			GUI.enabled = saveGUIenabled;
			GUILayout.Space(cameraModeButton.fixedHeight/2 - sliderThumb.fixedHeight/2);
			GUILayout.EndVertical();
			if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
				joystickButton = joystickButtonOn;
			} else {
				joystickButton = joystickButtonOff;
			}
			// Entering joystick mode stores the current mode in previousCameraMode and turns off
			// fixed rotation. Leaving it restores that mode, turns fixed rotation on and reselects
			// the sensitivity style.
			if (GUILayoutButtonOrToggleWithMaybeShadow(joystickButton, false, true)) {
				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					Game.Singleton.CurrentPlayer.cameraMode = Game.Singleton.CurrentPlayer.previousCameraMode;
					Game.Singleton.FixedCameraRotation = true;
					DetectControllerSensitivity(true);
				} else {
					Game.Singleton.CurrentPlayer.previousCameraMode = Game.Singleton.CurrentPlayer.cameraMode;
					Game.Singleton.CurrentPlayer.cameraMode = MainCamera.Mode.VirtualJoystickControl;
					Game.Singleton.FixedCameraRotation = false;
					sensitivityButton = joystickSensitivityButton;
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndHorizontal();
			// Refreshes the camera image after this frame's changes, so the next frame draws the
			// new mode.
			switch (Game.Singleton.CurrentPlayer.cameraMode) {
			case MainCamera.Mode.TopDown:
				cameraModeButton = topdownCameraModeButton;
				break;
			case MainCamera.Mode.VirtualJoystickControl:
				cameraModeButton = topdownCameraModeButton;
				break;
			case MainCamera.Mode.SlantManualRotation:
				cameraModeButton = slantManualCameraModeButton;
				break;
			case MainCamera.Mode.SlantAutomaticRotation:
				cameraModeButton = slantAutoCameraModeButton;
				break;
			}
			GUILayout.Space(spaceBetweenSliders);

			// Snapshot taken so that a change made by the button or the slider this frame triggers
			// the style update below.
			float oldSensitivity = Game.Singleton.controllerSensitivity;
			GUILayout.BeginHorizontal();
			// In joystick mode the button resets joystick sensitivity to 2.75. Otherwise it flips
			// between the phone and tablet defaults, and a custom value goes to the phone default.
			if (GUILayoutButtonOrToggleWithMaybeShadow(sensitivityButton, false, true)) {
				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					Game.Singleton.CurrentPlayer.joystickSensitivity = 2.75f;
				} else if (Game.Singleton.controllerSensitivity == defaultPhoneSensitivity) {
					Game.Singleton.controllerSensitivity = defaultTabletSensitivity;
				} else if (Game.Singleton.controllerSensitivity == defaultTabletSensitivity) {
					Game.Singleton.controllerSensitivity = defaultPhoneSensitivity;
				} else {
					Game.Singleton.controllerSensitivity = defaultPhoneSensitivity;
				}
			}
			GUILayout.BeginVertical();
			GUILayout.Space(sensitivityButton.fixedHeight/2 - sliderThumb.fixedHeight/2);
			// In joystick mode this one slider edits joystick sensitivity; in other modes it edits
			// controller sensitivity. Each has its own range.
			if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
				Game.Singleton.CurrentPlayer.joystickSensitivity = GUILayout.HorizontalSlider(Game.Singleton.CurrentPlayer.joystickSensitivity, joystickSensitivityLow, joystickSensitivityHigh, slider, sliderThumb);
			} else {
				Game.Singleton.controllerSensitivity = GUILayout.HorizontalSlider(Game.Singleton.controllerSensitivity, minSensitivityFactor, maxSensitivityFactor, slider, sliderThumb);
			}
			GUILayout.Space(sensitivityButton.fixedHeight/2 - sliderThumb.fixedHeight/2);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			// Only controllerSensitivity is compared, so dragging the joystick slider never
			// changes the style here. Because the checks use exact equality, a dragged value
			// selects the other style unless it equals a default exactly.
			if (oldSensitivity != Game.Singleton.controllerSensitivity) {
				if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
					sensitivityButton = joystickSensitivityButton;
				} else if (Game.Singleton.controllerSensitivity == defaultPhoneSensitivity) {
					sensitivityButton = phoneSensitivityButton;
				} else if (Game.Singleton.controllerSensitivity == defaultTabletSensitivity) {
					sensitivityButton = tabletSensitivityButton;
				} else if (sensitivityButton != otherSensitivityButton) {
					sensitivityButton = otherSensitivityButton;
				}
			}
			GUILayout.Space(spaceBetweenSliders);

			GUILayout.BeginHorizontal();
			// The toggle shows on while music volume is nonzero. Switching it on from zero
			// restores the last saved volume, and the current volume is saved every frame while it
			// stays on. Switching it off sets the volume to zero.
			if (GUILayoutButtonOrToggleWithMaybeShadow(musicToggle, true, Game.Singleton.musicVolume != 0f)) {
				if (Game.Singleton.musicVolume == 0f) {
					Game.Singleton.musicVolume = savedMusicVolume;
				}
				savedMusicVolume = Game.Singleton.musicVolume;
			} else {
				Game.Singleton.musicVolume = 0;
			}
			GUILayout.BeginVertical();
			GUILayout.Space(soundToggle.fixedHeight/2 - sliderThumb.fixedHeight/2);
			float prevMusicVolume = Game.Singleton.musicVolume;
			Game.Singleton.musicVolume = GUILayout.HorizontalSlider(Game.Singleton.musicVolume, 0f, 1f, slider, sliderThumb);
			// Below half time speed, a slider change starts the music with ignoreListenerPause
			// set. On frames where the slider does not move and the music is not playing, the
			// countdown is rearmed to 10 real seconds.
			if (Time.timeScale < 0.5f && MusicVolumeController.Current && MusicVolumeController.Current.audio) {
				if (prevMusicVolume != Game.Singleton.musicVolume) {
					if (!MusicVolumeController.Current.audio.isPlaying) {
						MusicVolumeController.Current.audio.ignoreListenerPause = true;
						MusicVolumeController.Current.Play();
					}
				} else if (!MusicVolumeController.Current.audio.isPlaying) {
					musicVolumeSampleTimer = 10f;
				}
			}
			GUILayout.Space(soundToggle.fixedHeight/2 - sliderThumb.fixedHeight/2);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.Space(spaceBetweenSliders);

			GUILayout.BeginHorizontal();
			// Follows the same saved-volume toggle pattern as the music, but on the master
			// AudioListener volume. Turning it back on also plays this object's sample sound.
			if (GUILayoutButtonOrToggleWithMaybeShadow(soundToggle, true, AudioListener.volume != 0)) {
				if (AudioListener.volume == 0) {
					AudioListener.volume = savedMasterVolume;
					if (audio && !audio.isPlaying) {
						audio.ignoreListenerVolume = false;
						audio.ignoreListenerPause = true;
						audio.volume = sliderAudioVolume;
						audio.Play();
					}
				}
				savedMasterVolume = AudioListener.volume;
			} else {
				AudioListener.volume = 0;
			}
			GUILayout.BeginVertical();
			GUILayout.Space(soundToggle.fixedHeight/2 - sliderThumb.fixedHeight/2);
			float prevMasterVolume = AudioListener.volume;
			AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0f, 1f, slider, sliderThumb);
			// Any slider movement plays the sample at sliderAudioVolume, scaled by the new master
			// volume, unless the sample is already playing.
			if (prevMasterVolume != AudioListener.volume) {
				if (audio && !audio.isPlaying) {
					// The sample follows listener volume so the player hears the new level. It
					// ignores listener pause so it sounds even while paused.
					audio.ignoreListenerVolume = false;
					audio.ignoreListenerPause = true;
					audio.volume = sliderAudioVolume;
					audio.Play();
				}
			}
			GUILayout.Space(soundToggle.fixedHeight/2 - sliderThumb.fixedHeight/2);
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.Space(spaceBetweenSliders);
		}

		GUILayout.BeginHorizontal();
		if (showSettingsButton) {
			// When settingsButtonDisabled is set, the button is still drawn but greyed out.
			GUI.enabled = !settingsButtonDisabled;
			if (GUILayoutButtonOrToggleWithMaybeShadow(settingsButton, false, true)) {
				settingsOpen = !settingsOpen;
				if (settingsOpen) {
					if (Game.Singleton.flurryEnabled)
						FlurryAnalyticHandler.Singleton.LogEvent("Settings opened", null, false);
				} else {
					// On closing, the sample sound obeys listener pause again.
					audio.ignoreListenerPause = false;
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(bottomSpace);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
