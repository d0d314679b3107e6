/*
 * Shows the end-of-level results panel and animates it with immediate-mode GUI. Show stores the
 * results, resets the animation and audio timers and plays a fanfare. Update advances those timers
 * in real seconds while fading the listener volume, and a click jumps the animation to its end.
 * OnGUI draws each item between a BeginTimedScaled or BeginTimedScaledFaded call and
 * EndTimedScaled, and counts numbers up with TimedValue, so each item pops in at its own delay.
 * Retry, continue and the ad-close callback restore Time.timeScale, hand the pre-fade volume to
 * LoadingScreen and load a level; sharing waits for a parental gate and then plays the last
 * recording.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelEndScreen : MonoBehaviour {
	
	#region Static
	/// <summary>
	/// Number of empty star slots; the slot row is centred for this count, and the earned stars
	/// (rescuestars, then timestars) are drawn over the slots from the left.
	/// </summary>
	public const int maxStars = 5;
	
	public enum GoodOrExcellentTime {
		Neither,
		Good,
		Excellent
	}
	
	public static float EndScreenTimeScale {
		// Don't use 0 because then we could not freeze time.
		// So use the smallest possible value that leads to 0 time.
		get { return 1.1000001e-6f; }
	}
	
	/// <summary>
	/// Real seconds that Update waits after a passed parental gate before it calls
	/// EveryplayPlayLastRecording.
	/// </summary>
	private const float everyplayAfterPgDelay = 0.35f;
	#endregion
	
	#region Serialized
	public Texture background;
	public Texture starEmpty;
	public Texture star;
	public Texture timeIcon;
	public Rect timeIconRect;
	public GUIStyle timeTextStyle;
	public Rect timeTextRect;
	public Texture bestTimeIcon;
	public Rect bestTimeIconRect;
	public GUIStyle bestTimeTextStyle;
	public Rect bestTimeTextRect;
	public Texture coinIcon;
	public Rect coinIconRect;
	public GUIStyle coinTextStyle;
	public Rect coinTextRect;
	public GUIStyle retryButtonStyle;
	public GUIStyle continueButtonStyle;
	public Rect retryButtonRect;
	public Rect continueButtonRect;
	public int starsTop;
	public int starGap;
	public Rect newRecordRect;
	public Texture2D newRecordImage;
	public Rect goodOrExcellentTimeRect;
	public Texture2D goodTimeImage;
	public Texture2D excellentTimeImage;
	public float timeImageRotation;
	/// <summary>
	/// Scale at which each animated item appears before it shrinks to 1.
	/// </summary>
	public float animationStartScale = 10;
	public Texture resquedIcon;
	public Rect resquedIconRect;
	public Rect rescuedTextRect;
	public GUIStyle rescuedTextStyle;
	public AudioClip genericLandSound;
	public AudioClip rescuedTickSound;
	public AudioClip coinTickSound;
	public AudioClip timeTickSound;
	public AudioClip starLandSound;
	public AudioClip newRecordLandSound;
	public AudioClip goodOrExcellentTimeLandSound;
	/// <summary>
	/// Factor applied to real elapsed time for both animationTimer and audioTimer; 0 would stop
	/// both.
	/// </summary>
	public float timeMultiplier;
	public AudioClip fanfare;
	public Rect shareButtonRect;
	public GUIStyle shareButtonStyle;
	
	public Vector2 backgroundSize;
	public GUIStyle levelNameStyle;
	public Rect levelNameRect;
	
	public Texture2D backGroundImage;
	public float audioFadeoutTime = 1;
	
	#endregion
	
	#region Variables
	private AudioClip landSound = null;
	/// <summary>
	/// Delays whose landing sound has already played, so each item lands audibly once; items that
	/// share a delay share one entry. Show clears it.
	/// </summary>
	private HashSet<float> soundPlayedForDelay = new HashSet<float>();
	private AudioClip tickSound;
	/// <summary>
	/// Per delay, the highest whole number TimedValue has reached, so a tick sounds once per step.
	/// Show clears it.
	/// </summary>
	private Dictionary<float, int> lastTimedInt = new Dictionary<float, int>();
	
	/// <summary>
	/// True draws the results panel; false draws the black backdrop and backGroundImage instead.
	/// </summary>
	private bool isGuiOn = true;
	
	private float time = 0;
	private float bestTime = 0;
	private int coins = 0;
	private int levelCoins = 0;
	private Game game;
	private bool isNewRecord;
	private int rescued;
	private int levelResquable;
	private int timestars;
	private int rescuestars;
	private GoodOrExcellentTime goodOrExcellentTime;
	private float originalSoundVolume;
	private float originalOwnAudioVolume;
	private bool confirmAsk = false;
	
	private Color savedGuiColor;
	private Color alphaGuiColor;
	private Matrix4x4 savedGUIMatrix;
	
	/// <summary>
	/// -1 means stopped; Show sets it to 0 and Update only advances it while it is not negative.
	/// </summary>
	private float audioTimer = -1;
	
	private float animationTimer = -1;
	
	private bool parentalGating = false;
	
	private float everyplayAfterPgTimer = 0;
	
	private Color transparentColor = new Color(0,0,0,0);
	
	private Rect tmpRect = new Rect();
	
	private Texture2D black;
	#endregion
	
	private void OnEnable () {
		isGuiOn = true;
	}
	
	#region GUI stuff
	/// <summary>
	/// Saves GUI.color and GUI.matrix into shared fields and changes them, so each call must be
	/// closed by EndTimedScaled before the next Begin call. Before delay the item is transparent;
	/// during the window it scales from animationStartScale to 1; afterwards it is drawn normally
	/// and landSound plays once. Example: delay 0.5, time 0.4, animationTimer 0.7 gives t = 0.5 and
	/// scale lerp(10, 1, 0.5) = 5.5.
	/// </summary>
	private void BeginTimedScaled(Vector2 center, float delay, float time, float rotation = 0) {
		savedGuiColor = GUI.color;
		savedGUIMatrix = GUI.matrix;
		
		// MultiplyVector applies the matrix's scale and rotation but not its translation to the
		// pivot.
		center = savedGUIMatrix.MultiplyVector(center);
		GUIUtility.RotateAroundPivot(rotation, center);
		
		float scale = animationStartScale;
		if(animationTimer >= time + delay) {
			scale = 1;
			
			if(!soundPlayedForDelay.Contains(delay)) {
				if(landSound) {
					audio.PlayOneShot(landSound);
				}
				soundPlayedForDelay.Add(delay);
			}
		}
		else if(animationTimer >= delay) {
			scale = Mathf.Lerp(animationStartScale, 1, (animationTimer - delay) / time);
			GUIUtility.ScaleAroundPivot(Vector2.one * scale, center);
		}
		else {
			GUI.color = transparentColor;
		}
	}
	
	/// <summary>
	/// Works like BeginTimedScaled and also lerps alpha from fadeStart to fadeEnd during the
	/// window. After the window it leaves GUI.color unchanged.
	/// </summary>
	private void BeginTimedScaledFaded(Vector2 center, float delay, float time, float rotation = 0, float fadeStart = 0, float fadeEnd = 1) {
		alphaGuiColor = GUI.color;
		savedGuiColor = GUI.color;
		savedGUIMatrix = GUI.matrix;
		
		center = savedGUIMatrix.MultiplyVector(center);
		GUIUtility.RotateAroundPivot(rotation, center);
		
		float scale = animationStartScale;
		alphaGuiColor.a = fadeStart;
		
		if(animationTimer >= time + delay) {
			scale = 1;
			alphaGuiColor.a = fadeEnd;
			
			if(!soundPlayedForDelay.Contains(delay)) {
				if(landSound) {
					audio.PlayOneShot(landSound);
				}
				soundPlayedForDelay.Add(delay);
			}
		}
		else if(animationTimer >= delay) {
			alphaGuiColor.a = Mathf.Lerp(fadeStart, fadeEnd, (animationTimer - delay) / time);
			GUI.color = alphaGuiColor;
			scale = Mathf.Lerp(animationStartScale, 1, (animationTimer - delay) / time);
			GUIUtility.ScaleAroundPivot(Vector2.one * scale, center);
		}
		else {
			GUI.color = transparentColor;
		}
	}
	
	private void EndTimedScaled() {
		GUI.color = savedGuiColor;
		GUI.matrix = savedGUIMatrix;
	}
	
	/// <summary>
	/// Returns 0 before delay, a linear ramp from 0 to targetValue during the window, and
	/// targetValue afterwards. Example: target 5, delay 1, time 1.5, timer 1.6 gives 2. With a zero
	/// time the first branch is taken, so there is no division by zero. The tick counter is keyed
	/// by delay, and it is updated even when sound is false.
	/// </summary>
	private float TimedValue(float targetValue, float delay, float time, bool sound = true) {
		if(!lastTimedInt.ContainsKey(delay)) {
			lastTimedInt.Add(delay, 0);
		}
		
		float value = 0;
		
		if(animationTimer >= time + delay) {
			value = targetValue;
		}
		else if(animationTimer >= delay) {		
			value = Mathf.Lerp(0, targetValue, (animationTimer - delay) / time);
		}
		
		// If the value jumps several whole numbers in one frame, for example after a click, only
		// one tick plays.
		if(Mathf.CeilToInt(value) > lastTimedInt[delay]) {
			if(sound)
				audio.PlayOneShot(tickSound);
			lastTimedInt[delay] = Mathf.CeilToInt(value);
		}
		
		return value;
	}
	#endregion
	private void Awake() {
		// Base volume of this AudioSource, captured before Show scales it.
		originalOwnAudioVolume = audio.volume;
	}
	
	private void Start() {
		// A 1x1 black texture that is stretched over the screen when isGuiOn is false.
		black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		black.SetPixel(0, 0, Color.black);
		black.Apply();
		
		game = Game.Singleton;
	}
	
	/// <summary>
	/// isNewRecord needs exact float equality, so the caller must pass the same value as time and
	/// bestTime when a record is set. Setting enabled starts Update and OnGUI.
	/// </summary>
	public void Show(float time, float bestTime, int timestars, int rescuestars, int coins, int levelCoins, int rescued, int levelResquable, GoodOrExcellentTime goodOrExcellentTime) {
		this.time = time;
		this.bestTime = bestTime;
		this.coins = coins;
		this.levelCoins = levelCoins;
		this.rescued = rescued;
		this.levelResquable = levelResquable;
		this.timestars = timestars;
		this.rescuestars = rescuestars;
		this.goodOrExcellentTime = goodOrExcellentTime;
		isNewRecord = time == bestTime;
		enabled = true;
		
		// Saved so it can be handed to LoadingScreen, which restores it when it hides.
		originalSoundVolume = AudioListener.volume;
		
		audioTimer = 0;
		animationTimer = 0;
		soundPlayedForDelay.Clear();

		
		Debug.Log(originalOwnAudioVolume);
		Debug.Log(AudioListener.volume);
		
		// The source is scaled by the listener volume and then made to ignore it, so the fanfare
		// and ticks stay at the user's level while Update fades AudioListener.volume toward zero.
		audio.volume = originalOwnAudioVolume * AudioListener.volume;
		
		audio.ignoreListenerVolume = true;
		
		lastTimedInt.Clear();
		
		if(fanfare) {
			audio.PlayOneShot(fanfare);
		}
	}
	private void Update() {
		
		if(animationTimer >= 0) {
			// Dividing by timeScale turns scaled deltaTime back into real seconds, so the
			// animation runs while the game sits at EndScreenTimeScale. Example: timeScale 0.5 and
			// deltaTime 0.01 give 0.02 s, times timeMultiplier.
			animationTimer += Time.deltaTime / Time.timeScale * timeMultiplier;
		}
		
		if(audioTimer >= 0 && audioTimer < audioFadeoutTime) {
			audioTimer += Time.deltaTime / Time.timeScale * timeMultiplier;
			// Linear fade: with audioFadeoutTime 1 and audioTimer 0.25 the listener is at 75% of
			// the saved volume.
			AudioListener.volume = originalSoundVolume * (1f - (audioTimer / audioFadeoutTime));
		}
		else if(audioTimer >= 0) {
			audioTimer = -1;
		}
		
		if(Input.GetMouseButtonDown(0)) {
			// Infinity sends every Begin call and TimedValue to its final branch on the next draw,
			// and any landing sounds not yet played all sound in that frame.
			animationTimer = float.PositiveInfinity;
		}
		
		// Set by ParentalLockSucceeded; the delay is counted in real seconds.
		if(everyplayInvoking) {
			everyplayAfterPgTimer += Time.deltaTime / Time.timeScale;
			if(everyplayAfterPgTimer >= everyplayAfterPgDelay) {
				EveryplayPlayLastRecording();
				everyplayAfterPgTimer = 0;
			}
		}
		
		// Opens the same confirmation as the retry button. confirmAsk prevents a second dialog and
		// disables the panel until RetryConfirmed or RetryCancelled clears it; the two strings
		// match those method names.
		if(!confirmAsk && Input.GetKeyDown(KeyCode.Escape)) {
			confirmAsk = true;
			ConfirmDialog.Singleton.Show(gameObject, "Restart level\nfrom beginning?", "RetryConfirmed", "RetryCancelled");
		}
	}
	#region Private stuff
	private void OnGUI () {
		if (isGuiOn) {
			// Buttons stay inactive while the retry dialog or the parental gate is open.
			GUI.enabled = !confirmAsk && !parentalGating;
			
			// The Begin helpers and TimedValue read landSound and tickSound from fields, so these
			// are reassigned before each group of items.
			landSound = genericLandSound;
			GUI.matrix = Game.Singleton.GUIMatrix;
			
			// Start the central area for sure
			GUILayout.BeginArea(Game.Singleton.GetFullscreenGUIRect());
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			
			Rect rect = GUILayoutUtility.GetRect(backgroundSize.x, backgroundSize.y);
			
			GUI.DrawTexture(rect, background, ScaleMode.ScaleToFit);
			
			GUI.BeginGroup(rect);
			
			GUI.Label(levelNameRect, Application.loadedLevelName, levelNameStyle);
			
			// Seconds the rescued count-up takes, at 0.3 s per ten and per unit; for example, 23
			// rescued gives (2+3)*0.3 = 1.5. Later delays add this so the later items follow it.
			float bonusDelay = ((rescued / 10)+(rescued % 10))*0.3f;
			
			tickSound = rescuedTickSound;
			
			BeginTimedScaled(rescuedTextRect.center, 0.5f, 0.4f, 0f);
			GUI.DrawTexture(resquedIconRect, resquedIcon);
			// Tens and units count up separately and are combined as 10*tens + units. Both use
			// delay 2.2, so they share one tick counter. Example: 23 counts tens 0 to 2 over 0.6 s
			// and units 0 to 3 over 0.9 s.
			GUI.Label(rescuedTextRect, Mathf.Ceil(10f * TimedValue(rescued / 10, 2.2f, (rescued / 10)*0.3f)
				+ TimedValue((rescued%10), 2.2f, (rescued%10)*0.3f)) +"/"+ levelResquable, rescuedTextStyle);
			EndTimedScaled();
			
			tickSound = coinTickSound;
			
			BeginTimedScaled(coinTextRect.center, 1f, 0.4f, 0f);
			GUI.DrawTexture(coinIconRect, coinIcon);
			// Coins count at 0.3 s each and start after the rescued count-up and the rescue stars,
			// which take 0.2 s each.
			GUI.Label(coinTextRect, Mathf.Ceil(TimedValue(coins, 2.3f + bonusDelay + (rescuestars * 0.2f), coins * 0.3f)) + "/" + levelCoins, coinTextStyle);
			EndTimedScaled();
			
			tickSound = timeTickSound;
			
			BeginTimedScaled(timeTextRect.center, 1.5f, 0.4f, 0f);
			GUI.DrawTexture(timeIconRect, timeIcon);
			// The time counts up over 2 s after the coins; the best time in the same block is
			// drawn as a fixed value.
			GUI.Label(timeTextRect, TimeToString(TimedValue(time, 2.1f + bonusDelay + coins*0.3f + (rescuestars * 0.2f), 2f)), timeTextStyle);
			
			GUI.DrawTexture(bestTimeIconRect, bestTimeIcon);
			GUI.Label(bestTimeTextRect, TimeToString(bestTime), bestTimeTextStyle);
			EndTimedScaled();
			
			landSound = starLandSound;
			
			// Centres the slot row: (panel width - 5 star widths - 4 gaps) / 2. Example: width
			// 600, star 80, gap 10 gives (600-400-40)/2 = 80.
			int xStart = (int)((rect.width - (starEmpty.width * maxStars) - ((maxStars - 1) * starGap)) / 2);
			for (int i = 0; i < maxStars; i++) {
				tmpRect.Set(xStart, starsTop, starEmpty.width, starEmpty.height);
				GUI.Label(tmpRect, starEmpty);
				xStart += starEmpty.width + starGap;
			}
			
			// Earned stars restart at the first slot and use starEmpty.width for spacing, so they
			// line up with the slots. The time stars continue from where the rescue stars ended,
			// because xStart is not reset between the loops.
			xStart = (int)((rect.width - (starEmpty.width * maxStars) - ((maxStars - 1) * starGap)) / 2);
			for (int i = 0; i < rescuestars; i++) {
				tmpRect.Set(xStart, starsTop, star.width, star.height);
				
				BeginTimedScaledFaded(tmpRect.center, 2 + bonusDelay + i*0.2f, 0.2f, 0f, 0, 1);
				GUI.Label(tmpRect, star);
				EndTimedScaled();
				
				xStart += starEmpty.width + starGap;
			}
			for (int i = 0; i < timestars; i++) {
				tmpRect.Set(xStart, starsTop, star.width, star.height);
				
				// Time stars start at 5 s plus the earlier count-ups, after the time value has
				// finished counting.
				BeginTimedScaledFaded(tmpRect.center, 5 + bonusDelay + coins*0.3f + (rescuestars * 0.2f) + i*0.2f, 0.2f, 0f, 0, 1);
				GUI.Label(tmpRect, star);
				EndTimedScaled();
				
				xStart += starEmpty.width + starGap;
			}
			
			landSound = genericLandSound;

			if(GUI.Button(retryButtonRect, String.Empty, retryButtonStyle)) {
				confirmAsk = true;
				ConfirmDialog.Singleton.Show(gameObject, "Restart level\nfrom beginning?", "RetryConfirmed", "RetryCancelled");
			}
			
			if (GUI.Button(continueButtonRect, String.Empty, continueButtonStyle)) {
				ContinueButton();
			}
			
			// The gate's result arrives in ParentalLockSucceeded or ParentalLockCancelled; until
			// then parentalGating keeps the panel inactive.
			if (GUI.Button(shareButtonRect, String.Empty, shareButtonStyle)) {
				parentalGating = true;
				ParentalGate.ShowParentalGate(this, "EveryPlay");
			}
			
			GUI.EndGroup();
			
			
			// Close the inner area
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			
			
			// Drawn after the layout area is closed, so the panel-relative rect is moved by the
			// panel's position rect.x and rect.y.
			if(goodOrExcellentTime != GoodOrExcellentTime.Neither) {
				landSound = goodOrExcellentTimeLandSound;
				tmpRect = goodOrExcellentTimeRect;
				
				tmpRect.x += rect.x;
				tmpRect.y += rect.y;
				
				BeginTimedScaled(tmpRect.center, 4 + bonusDelay + coins*0.3f + rescuestars * 0.2f, 0.5f, timeImageRotation);
				if(goodOrExcellentTime == GoodOrExcellentTime.Good) {
					GUI.DrawTexture(tmpRect, goodTimeImage);
				}
				else if(goodOrExcellentTime == GoodOrExcellentTime.Excellent) {
					GUI.DrawTexture(tmpRect, excellentTimeImage);
				}
				EndTimedScaled();
			}
			if(isNewRecord) {
				landSound = newRecordLandSound;
				tmpRect = newRecordRect;
				
				// The image slides right by up to 755 over 0.3 s without ticks, using the same
				// delay as the scale-in below.
				tmpRect.x += TimedValue(755f, 4.1f + bonusDelay + coins*0.3f + rescuestars * 0.2f + timestars*0.2f, 0.3f, false);
				
				tmpRect.y += rect.y;
				
				BeginTimedScaled(tmpRect.center, 4.1f + bonusDelay + coins*0.3f + rescuestars * 0.2f + timestars*0.2f, 0.5f, timeImageRotation);
				GUI.DrawTexture(tmpRect, newRecordImage);
				EndTimedScaled();
			}
		}
		else {
			// The backdrop: a full-screen black texture is drawn before the GUI matrix is set, so
			// it covers the real screen pixels; the picture is then fitted to the GUI resolution.
			GUI.depth = 2;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black, ScaleMode.StretchToFill);
			GUI.matrix = Game.Singleton.GUIMatrix;
			GUI.DrawTexture(new Rect(0, 0, Game.Singleton.guiResolution.x, Game.Singleton.guiResolution.y), backGroundImage, ScaleMode.ScaleToFit);
		}
		
	}

		
	/// <summary>
	/// Reacts only to "afterLevelAd". It unsubscribes from both the close and the failure events so
	/// it runs once, deletes the ad, then goes to level selection like ContinueButton but without
	/// the rate-dialog and lite checks.
	/// </summary>
	public void LevelEndAdExitEvent(string adSpace) {
		if (adSpace.Equals("afterLevelAd")) {
			FlurryAndroidManager.onAdClosedEvent -= LevelEndAdExitEvent;
			FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= LevelEndAdExitEvent;
			FlurryAdLauncher.Singleton.DeleteAd(adSpace);
			
			enabled = false;
			
			LoadingScreen.Singleton.originalAudioVolume = originalSoundVolume;
			LoadingScreen.Singleton.enabled = true;
			
			Game.Singleton.PreviousLevelName = Application.loadedLevelName;
			
			Time.timeScale = 1f;
			audioTimer = -1;
			LoadingScreen.LoadLevel(game.LevelSelectionLevel);
		}
	}
		
	private void ContinueButton() {
		if (!Game.Singleton.dontInvokeRateDialog 
			&& !Game.Singleton.lite
			&& !RateThisAppDialog.Singleton.doNotLaunchInFullAfterLevels.Contains(Application.loadedLevelName)) 
		{
			
			// Random.Range with int bounds gives 0 to 10, so a dialogPropability of 3 flags the
			// dialog for 4 of 11 values, about 36%.
			if (UnityEngine.Random.Range(0, 11) <= RateThisAppDialog.Singleton.dialogPropability 
				|| Application.loadedLevelName.Contains(RateThisAppDialog.Singleton.launchInFullAlwaysAtEndOfLevel)) 
			{
				Game.Singleton.invokeRateDialogAtTheNextHub = true;
			}
		}
		
		// originalAudioVolume must be set before LoadingScreen is enabled: its OnEnable only
		// captures the listener volume when that field is negative, so this order makes it restore
		// the pre-fade volume instead of the faded one.
		enabled = false;
		
		LoadingScreen.Singleton.originalAudioVolume = originalSoundVolume;
		LoadingScreen.Singleton.enabled = true;
		
		Game.Singleton.PreviousLevelName = Application.loadedLevelName;
		
		// Leaves the frozen end-screen time scale, and stops the volume fade from running on.
		Time.timeScale = 1f;
		audioTimer = -1;
		
		// When lite play ends at this level, an analytics event is logged if enabled, the game-end
		// flag is set and the credits load instead of level selection.
		if(Game.Singleton.lite && Level.Current.endLiteAfterThisLevel) {
			if(Game.Singleton.flurryEnabled)
				FlurryAnalyticHandler.Singleton.LogEvent("Lite finished", null, false);
			Game.Singleton.lastLevelWasGameEnd = true;
			LoadingScreen.LoadLevel(Game.Singleton.creditsLevel);
		}
		else {
			LoadingScreen.LoadLevel(game.LevelSelectionLevel);
		}
	}
		#endregion
	/// <summary>
	/// Formats as mm:ss,cc. Example: 83.456 s gives 01:23,45, with the hundredths truncated by
	/// integer division. Hours are dropped, so 3725 s gives 02:05,00.
	/// </summary>
	public static string TimeToString(float time) {
		TimeSpan t = TimeSpan.FromSeconds(time);
		
		return string.Format("{0:D2}:{1:D2},{2:D2}", 
	                t.Minutes, 
	                t.Seconds, 
	                Mathf.RoundToInt(t.Milliseconds/10));
	}
	
	#region Retry confirm dialog
	/// <summary>
	/// Reloads the current level with the same volume handoff and time reset as ContinueButton.
	/// </summary>
	private void RetryConfirmed() {
		confirmAsk = false;
		
		enabled = false;
		
		LoadingScreen.Singleton.originalAudioVolume = originalSoundVolume;
		LoadingScreen.Singleton.enabled = true;
		
		Game.Singleton.PreviousLevelName = Application.loadedLevelName;
		
		Time.timeScale = 1f;
		audioTimer = -1;
		LoadingScreen.LoadLevel(Application.loadedLevelName);
	}
	
	private void RetryCancelled() {
		confirmAsk = false;
	}
	#endregion
	#region Parental gate dialog for shares
	/// <summary>
	/// parentalGating stays true until EveryplayPlayLastRecording clears it, so the panel remains
	/// inactive during the wait.
	/// </summary>
	private void ParentalLockSucceeded(string gateId) {
		if(!everyplayInvoking) {
			
			everyplayInvoking = true;
		}
	}
	
	private void ParentalLockCancelled(string gateId) {
		parentalGating = false;
	}
	#endregion
	#region Everyplay
	/// <summary>
	/// Mutes this AudioSource and pauses the music. It then stores the level name, rescued, coin
	/// and time results and the total stars for sharing, and starts playback. Show restores the
	/// source volume the next time the panel opens.
	/// </summary>
	private void EveryplayPlayLastRecording() {
		Debug.Log("EveryplayPlayLastRecording");
		// Stop all the sounds
		if(audio) {
			audio.volume = 0;
		}
		if(MusicVolumeController.Current) {
			MusicVolumeController.Current.Pause();
		}
		
		VideoShareSettings.Set(Application.loadedLevelName,
			rescued, levelResquable,
			coins, levelCoins,
			time,
			rescuestars + timestars);
		
		// Play the latest recording
		Everyplay.SharedInstance.PlayLastRecording();
		
		everyplayInvoking = false;
		parentalGating = false;
	}
	private bool everyplayInvoking = false;
	#endregion
}
