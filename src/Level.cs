using UnityEngine;
using System;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
	public enum State
	{
		LevelIntro,
		GameOn,
		LevelFinished
	}

	public State state = State.GameOn;
	public float[] starTimes = new float[2];
	
	private float timer = -startCountingSeconds;
	public const float startCountingSeconds = 3;

	public bool isLevelSelectionLevel;
	public bool isLevelFirstLevel;
	public bool isCalibrationLevel;
	
	public bool timerStopped = false;
	
	public bool showStats = true;
	
	public GravityController gravityController;
	
	Game game;
	Game.LevelStats currentStats;
	GUIHelper guiHelper;
	LevelEndScreen levelEndScreen;
	
	int startCounter;
	
	Boolean gravityControllerEnabled;
	
	
	static Level m_current = null;
	public static Level Current {
		get {
			return m_current;
		}
	}
	
	
	public bool ballIsReadyToReset;
	
	int totalToBeRescued;
	
	void Awake()
	{
		m_current = this;
		game = Game.Singleton;
		guiHelper = GameObject.Find("Main").GetComponent<GUIHelper>();
		levelEndScreen = GameObject.Find( "Main" ).GetComponent<LevelEndScreen>();
		gravityController = GetComponent<GravityController>();
		
		currentStats = new Game.LevelStats();

		// get ball from editor. either egg or normal ball
		GameObject ball = GameObject.Find("ball");
		Vector3 ballPos = ball.transform.position;
		Quaternion ballRot = ball.transform.rotation;
		DestroyImmediate(ball);
		if(game.BallIsEgg)
			game.CreateEgg(ballPos, ballRot);
		else
			game.CreateBall(ballPos, ballRot);
	}
	void Start()
	{
		if ( isLevelSelectionLevel || isCalibrationLevel )
			timer = 0;
		
		if ( isLevelSelectionLevel)
			game.LevelSelectionLevel = Application.loadedLevelName;
		
		if ( MainCamera.Singleton.ChildCamera.animation )
			state = State.LevelIntro;
		else
			state = State.GameOn;
		
		totalToBeRescued = GetComponentsInChildren<RescuableFriendly>(true).Length;

		if ( Game.Singleton.flurryEnabled && !isLevelSelectionLevel && !isCalibrationLevel ) {
			FlurryAnalyticHandler.Singleton.LogEvent( "Level time", new Dictionary<string, string> {
					{ "level", Application.loadedLevelName }
			}, true );
		}

		if (!isCalibrationLevel)
			Screen.lockCursor = true;
		
		AnalyticCounters.Singleton.framesAtLevelStart = Time.frameCount;
		AnalyticCounters.Singleton.timeAtLevelStart = Time.realtimeSinceStartup;
	} 
	
	void Update()
	{
		if ( state == State.GameOn ) {
			if ( timer < 1 && !isLevelSelectionLevel && !isCalibrationLevel && startCounter != Mathf.CeilToInt(timer) ) {
				if ( startCounter == -(int)startCountingSeconds && Game.Singleton.GetBall().resetEffect )
					Instantiate( Game.Singleton.GetBall().resetEffect, Game.Singleton.GetBall().transform.position+Game.Singleton.GetBall().collider.bounds.extents.y*Vector3.up, Quaternion.identity );
				startCounter = Mathf.CeilToInt(timer);
				if ( !isLevelSelectionLevel && !isCalibrationLevel && startCounter == 1 ) {
					Texts.ShowTextAt( "Go!", Game.Singleton.GetBall().transform.position, 0.8f );
					if ( game.goSound )
						game.audio.PlayOneShot( game.goSound, AudioListener.pause ? 0 : AudioListener.volume );
					if ( Game.Singleton.lite && !Game.Singleton.dontInvokeRateDialog && Application.loadedLevelName.Equals(
						RateThisAppDialog.Singleton.launchInLiteAtStartOfLevel ) )
						RateThisAppDialog.Singleton.Launch();
				} else if ( !timerStopped ) {
					Texts.ShowTextAt( string.Format( "{0:D1}", -startCounter + 1 ), Game.Singleton.GetBall().transform.position, startCounter - timer - .1f );
					if ( game.countdownSound )
						game.audio.PlayOneShot( game.countdownSound, AudioListener.pause ? 0 : AudioListener.volume );
				}
	
			}
			if ( !timerStopped)
				timer += Time.deltaTime;
			
			if ( game.invokeRateDialogAtTheNextHub && timer >= 0.5 && isLevelSelectionLevel) {
				RateThisAppDialog.Singleton.Launch();
				game.invokeRateDialogAtTheNextHub = false;
			}
				
			if ( Game.Singleton.GetBall().transform.position.y < Game.Singleton.GetBall().fallLimit && Game.Singleton.GetBall().alive ) {
				if ( !Game.Singleton.GetBall().fallingSoundPlayed ) {
					Game.Singleton.GetBall().audio.PlayOneShot( Game.Singleton.GetBall().fallingSound, AudioListener.pause ? 0 : AudioListener.volume);
					Game.Singleton.GetBall().fallingSoundPlayed = true;
				}
				
				Game.Singleton.GetBall().Die( Game.Singleton.GetBall().fallingTime, false );
				
			}

			if(timer >= 0 && !gravityControllerEnabled)
			{
				if(!witchLevelSelector || Game.Singleton.BallIsEgg || Game.Singleton.BallWasEgg)
				{
					EnableGravityController();
				}

			}
				
			currentStats.time = timer;
		}
	}
	
	public bool witchLevelSelector;
	
	public Transform exitGate;
	public Transform powerupShop;
	public Transform enterGate;
	
	public bool endLiteAfterThisLevel;
	public bool adEnded;
	
	void DrawTimeAndCoins() {
		if ( !showStats )
			return;
		
		TimeSpan timeSpan = TimeSpan.FromSeconds( timer );
		
		string timeString = string.Format("{0:D2}:{1:D2},{2:D2}", timeSpan.Minutes, timeSpan.Seconds, Mathf.RoundToInt(timeSpan.Milliseconds/10));
		
		if ( isLevelSelectionLevel || isCalibrationLevel )
			timeString = Loc.Str( "level_notvalidtime" );
		
		GUILayout.BeginVertical();
		
			GUILayout.BeginHorizontal();
				GUILayout.Label(guiHelper.timeImage, GUILayout.Width(guiHelper.timeImageSize.x), GUILayout.Height(guiHelper.timeImageSize.y));
				GUIHelper.LayoutOutlinedLabel(timeString, guiHelper.timeStyle, Color.black);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
				GUILayout.Space(guiHelper.spaceBeforeCoinImage);
				GUILayout.Label(guiHelper.coinImage, GUILayout.Width(guiHelper.coinImageSize.x), GUILayout.Height(guiHelper.coinImageSize.y));
				GUIHelper.LayoutOutlinedLabel( ( game.CurrentPlayerCoin + currentStats.coinsCollected.Count ).ToString(), guiHelper.coinStyle, Color.black);
				GUILayout.FlexibleSpace();
	
			GUILayout.EndHorizontal();
			
			if ( !isLevelSelectionLevel && !isCalibrationLevel ) {
				GUILayout.BeginHorizontal();
					GUILayout.Space(guiHelper.spaceBeforeRescuedImage);
					GUILayout.Label(guiHelper.rescuedImage, GUILayout.Width(guiHelper.rescuedImageSize.x), GUILayout.Height(guiHelper.rescuedImageSize.y));
					GUIHelper.LayoutOutlinedLabel( currentStats.rescuedFriendlies.Count.ToString() + "/" + totalToBeRescued, guiHelper.rescuedStyle, Color.black);
					GUILayout.FlexibleSpace();
		
				GUILayout.EndHorizontal();			
			}
		
		GUILayout.EndVertical();
	}
	
	void OnGUI() {
		GUI.matrix = Game.Singleton.GUIMatrix;
		
		GUI.depth = 5;
		if ( state == State.GameOn && Time.timeScale != Game.pauseTimeScale ) {
			DrawTimeAndCoins();			
		}
	}
	
	public void ExitReached()
	{
		if ( state == State.GameOn ) {
			if ( !isLevelSelectionLevel && !isCalibrationLevel && Game.Singleton.flurryEnabled ) {
				FlurryAnalyticHandler.Singleton.EndTimedEvent( "Level time", new Dictionary<string, string> {
						{ "first play", game.HasLevelBeenCompletedByCurrentPlayer(Application.loadedLevelName ).ToString() },
						{ "exit", "reached end" }
				} );
		    }
			
			Screen.lockCursor = false;
			state = State.LevelFinished;
			
			gravityController.enabled = false;
			
			currentStats.time = timer;
			
			Game.Singleton.CurrentPlayerCoin += currentStats.coinsCollected.Count;
			currentStats.coinsCollected.UnionWith( game.StatsByCurrentPlayer(Application.loadedLevelName).coinsCollected );
			currentStats.powerupsCollected.UnionWith( game.StatsByCurrentPlayer(Application.loadedLevelName).powerupsCollected );
			
			// determine how many stars should be given
			int newScore = 0;
			int starsThroughTime = 0;
			int starsThroughFriendlies = 0;
			LevelEndScreen.GoodOrExcellentTime goodOrExcellentTime = LevelEndScreen.GoodOrExcellentTime.Neither;
			while ( newScore < 2 ) {
				if ( newScore < starTimes.Length && timer < starTimes[newScore] ) {
					newScore++;
					starsThroughTime++;
					goodOrExcellentTime++;
				} else {
					break;
				}
			}
				
			if ( currentStats.rescuedFriendlies.Count > 0 ) { 
				newScore++;
				starsThroughFriendlies++;
			}
			
			if ( currentStats.rescuedFriendlies.Count >= totalToBeRescued/2 ) {
				newScore++;
				starsThroughFriendlies++;
			}
			
			if ( currentStats.rescuedFriendlies.Count == totalToBeRescued ) {
				newScore++;
				starsThroughFriendlies++;
			}
			currentStats.stars = newScore;
			Coin[] coinInstances = GetComponentsInChildren<Coin>();
			currentStats.totalCoinsInLevel = currentStats.coinsCollected.Count + coinInstances.Length;
			currentStats.otherStuffCollected.UnionWith( game.StatsByCurrentPlayer(Application.loadedLevelName).otherStuffCollected );
			game.LevelFinished( Application.loadedLevelName, currentStats );
			
			List<Game.HiScore> hiScores = game.GetHiScoresForLevel(Application.loadedLevelName);
			float bestTime = 0;
			if ( hiScores.Count > 0 )
				bestTime = hiScores[0].time;
			
			Time.timeScale = LevelEndScreen.EndScreenTimeScale;
			levelEndScreen.Show( timer, bestTime, starsThroughTime, starsThroughFriendlies, currentStats.coinsCollected.Count, 
				currentStats.coinsCollected.Count + coinInstances.Length, currentStats.rescuedFriendlies.Count,
				totalToBeRescued, goodOrExcellentTime );
		}
	}
	
	public void OnCoinCollected( string coin )
	{
		if ( !currentStats.coinsCollected.Contains( coin ) )
			currentStats.coinsCollected.Add( coin );
	}
	
	public void OnPowerupCollected( string powerup, PowerupSystem.PowerupType type )
	{
		if ( !currentStats.powerupsCollected.Contains( powerup ) )
			currentStats.powerupsCollected.Add( powerup );
	}
	
	public void OnFriendlyRescued( string friendly)
	{
		if ( !currentStats.rescuedFriendlies.Contains( friendly ) ) {
			currentStats.rescuedFriendlies.Add( friendly );
		}
	}
	
	public void OnOtherStuffCollected( OtherStuff stuff ) {
		if ( !currentStats.otherStuffCollected.Contains( stuff.transform.parent.name ) ) {
			currentStats.otherStuffCollected.Add( stuff.transform.parent.name );
			if ( currentStats.otherStuffCollectedAmounts.ContainsKey( stuff.stuffType ) )
				currentStats.otherStuffCollectedAmounts[stuff.stuffType]++;
			else
				currentStats.otherStuffCollectedAmounts.Add( stuff.stuffType, 1 );				
		}
	}
	
	public int GetCurrentOtherStuffAmount( OtherStuff.Type stuffType ) {
		int total = Game.Singleton.GetCurrentPlayerOtherStuffAmount( stuffType );
		int temp = 0;
		if ( currentStats.otherStuffCollectedAmounts.TryGetValue( stuffType, out temp ) )
			total += temp;
		return total;
	}
	
	public void SetCurrentOtherStuffAmount( OtherStuff.Type stuffType, int amount ) {
		int currentSaved = Game.Singleton.GetCurrentPlayerOtherStuffAmount( stuffType );
		int currentTemp = 0;
		if ( !currentStats.otherStuffCollectedAmounts.TryGetValue( stuffType, out currentTemp ) )
			currentTemp = 0;
		int total = currentSaved + currentTemp;
		if ( amount < total ) {
			int removed = total - amount;
			if ( currentTemp > 0 ) {
				currentTemp = Mathf.Max( 0, currentTemp - removed );
				currentStats.otherStuffCollectedAmounts[stuffType] = Mathf.Max( 0, currentTemp );
			}
			Game.Singleton.SetCurrentPlayerOtherStuffAmount( stuffType, total - removed - currentTemp );
		} else if ( amount > total ) {
			currentStats.otherStuffCollectedAmounts[stuffType] = amount - currentSaved;	
		}
	}
	
	public bool HasCoinBeenCollected( string coin )
	{
		return game.HasCoinBeenCollectedByCurrentPlayer( Application.loadedLevelName, coin );
	}
	
	public bool HasPowerupBeenCollected( string powerup )
	{
		return game.HasPowerupBeenCollectedByCurrentPlayer( Application.loadedLevelName, powerup );
	}
	
	public bool HasFriendlyBeenRescued( string friendly )
	{
		return Game.Singleton.HasFriendlyBeenRescuedByCurrentPlayer( Application.loadedLevelName, friendly );
	}
	
	public bool HasOtherStuffBeenCollected( string stuff ) {
		return Game.Singleton.HasOtherStuffBeenCollectedByCurrentPlayer(Application.loadedLevelName, stuff);
	}
	
	public void StopTimer()
	{
		timerStopped = true;
	}
	
	void OnDestroy()
	{
		if ( Game.Singleton.flurryEnabled && AnalyticCounters.Singleton ) {
			float fps = ( Time.frameCount - AnalyticCounters.Singleton.framesAtLevelStart )/
				( Time.realtimeSinceStartup - AnalyticCounters.Singleton.timeAtLevelStart );
			FlurryAnalyticHandler.Singleton.LogEvent( "Average fps during level", new Dictionary<string, string> {
					{ "level", Application.loadedLevelName },
					{ "fps", fps.ToString( "n0" ) }
			}, false );
		}
		
		if ( ( isLevelSelectionLevel || isCalibrationLevel ) && Game.Singleton )
			Game.Singleton.SaveState();
		m_current = null;
	}
	
	public void KillBall() {
		ballIsReadyToReset = true;
		timerStopped = true;
		Screen.lockCursor = false;
		Time.timeScale = Ball.DeadTimeScale;
	}

	public void EnableGravityController() {
		gravityController.enabled = true;
		gravityControllerEnabled = true;
	}
}
