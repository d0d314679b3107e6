using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Linq;

public class Game : MonoBehaviour
{
    //it is called pauseTimescale because timescale is set to pauseTimescale when the game is paused (so it's not really zero)
    public const float pauseTimeScale = 0.000001f;

    public bool lite = false;

    public string version = string.Empty; //assign this to the Productname of the packager build settings (the "Version" textfield of the PlayerSettings)
    public Texture2D logoImage;
    public bool notFirstTime = false;
    public bool dontInvokeRateDialog = false;
    public bool invokeRateDialogAtTheNextHub = false;
    public AudioClip goSound;
    public float controllerSensitivity = 0f;
    public AudioClip countdownSound;
    public GameObject[] ballPrefabs;
    private Player currentPlayer;
    public string startingLevelSelectionLevel;
    public string mainMenuLevel;
    public string startingLevel;
    public string startComicLevel;
    public string creditsLevel = "Credits";
    public bool lastLevelWasGameEnd = false;
    private static Game singleton;
    private string m_previousLevelName;
    private Dictionary<string, GameObject> ballPrefabDictionary = new Dictionary<string, GameObject>();

    public float musicVolume = 0.5f;

    public bool flurryEnabled = false;
    public bool flurryAnalyticsToDev = false;

    //---ads
    public bool liteInitializeAds = false;
    public bool liteEnableTestAds = false;
    public bool premiumInitializeAds = false;
    public bool premiumEnableTestAds = false;

    //Flurry api keys (we have 3 for the different flavours of the game: lite, premium, and premium on dev iphone (one for android and one for iphone))
    public string flurryMazementiOSPaidApiKey = "YOUR_FLURRY_IOS_PAID_API_KEY";
    public string flurryMazementiOSLiteApiKey = "YOUR_FLURRY_IOS_LITE_API_KEY";
    public string flurryMazementAndroidLiteApiKey = "YOUR_FLURRY_ANDROID_LITE_API_KEY";
    public string flurryMazementAndroidPremiumApiKey = "YOUR_FLURRY_ANDROID_PREMIUM_API_KEY";

    public string flurryMazementAndroidDevApiKey = "YOUR_FLURRY_ANDROID_DEV_API_KEY";
    public string flurryMazementiOSDevApiKEy = "YOUR_FLURRY_IOS_DEV_API_KEY";

    public bool canExpire = false;
    public string expiryDate = new DateTime(9001, 1, 1).ToBinary().ToString();
    private bool applicationHasExpired = false;
    private float expirationExitTime = 3f;

    //prefab of the Easter egg ball
    public GameObject eggPrefab;

    //to not forget: whenever you change the resolution you should update the resolution in the prefab of the arrow indicator and the goraoder
    private Matrix4x4 guiMatrix = new Matrix4x4();
    public float desiredWidth = 800.0f;
    public float desiredHeight = 480.0f;
    public Vector2 guiResolution = new Vector2(800.0f, 480.0f);

    public AudioListenerPositionHandler alph = null;
    public bool debugFeatures = false;

    private float androidScreenLogicalDpi;

    public int redmineVersionId = 1;

    public Game()
    {
    }

    public string LevelSelectionLevel
    {
        get
        {
            if ((currentPlayer.levelSelectionLevel.Length) > 0)
            {
                return currentPlayer.levelSelectionLevel;
            }
            else
            {
                return startingLevelSelectionLevel;
            }
        }
        set
        {
            currentPlayer.levelSelectionLevel = value;
        }
    }

    public static Game Singleton
    {
        get
        {
            if (!singleton)
            {
                Debug.LogError("Game.Singleton called too early");
            }
            return singleton;
        }
    }

    public string PreviousLevelName
    {
        get
        {
            return currentPlayer.previousLevelName;
        }
        set
        {
            currentPlayer.previousLevelName = value;
        }
    }

    public bool CanExpire
    {
        get
        {
            return canExpire;
        }
    }

    public DateTime ExpiryDate
    {
        get
        {
            return DateTime.FromBinary(long.Parse(expiryDate));
        }
    }



    public Matrix4x4 GUIMatrix
    {
        get
        {
            return guiMatrix;
        }
    }

    public bool BallIsEgg
    {
        get
        {
            return currentPlayer.isEgg;
        }
        set
        {
            if (currentPlayer.isEgg != value)
            {
                if (GetBall())
                {
                    Vector3 position = GetBall().transform.position;
                    Quaternion rotation = GetBall().transform.rotation;
                    Destroy(GetBall().gameObject);
                    if (value)
                    {
                        CreateEgg(position, rotation);
                    }
                    else
                    {
                        CreateBall(position, rotation);
                    }
                }
                currentPlayer.isEgg = value;
            }
        }
    }

    public bool BallWasEgg
    {
        get
        {
            return currentPlayer.wasEgg;
        }
        set
        {
            currentPlayer.wasEgg = value;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (singleton)
        {
            Debug.LogError("There is supposed to be only 1 Game object (singleton)");
        }
        singleton = this;
        #if UNITY_ANDROID
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaClass DisplayMetricsClass = new AndroidJavaClass("android.util.DisplayMetrics"))
            {
                using (AndroidJavaObject displayMetricsObject = new AndroidJavaObject("android.util.DisplayMetrics"))
                {
                    using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager"))
                        {
                            using (AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
                            {
                                defaultDisplay.Call("getMetrics", displayMetricsObject);
                                androidScreenLogicalDpi = displayMetricsObject.Get<float>("density");
                            }
                        }
                    }
                }
            }
        }
        #endif

        if (CanExpire && (DateTime.UtcNow > ExpiryDate))
        {
            applicationHasExpired = true;
            ConfirmDialog.Singleton.Show(this.gameObject, "This development copy of the game has expired.", "ExpirationQuit", string.Empty);
            Invoke("ExpirationQuit", expirationExitTime);
        }

        foreach (GameObject balPrefab in ballPrefabs)
        {
            ballPrefabDictionary[balPrefab.name] = balPrefab;
        }

        LoadState();
        if (players.Count == 0)
        {
            ResetState(); //this also sets the currentPlayer field for us
        }
        else
        {
            Dictionary<string, Player>.ValueCollection.Enumerator e = players.Values.GetEnumerator();
            e.MoveNext();
            currentPlayer = e.Current;
        }

        //if the iphone lets the device go to sleep, it goes to sleep even when there's an Audio Source playing a clip!!
        //so you have to turn of this feature (since in some levels there are clips that last longer than 1 minute)
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        if (flurryEnabled)
        {
            FlurryAnalyticHandler.Singleton.StartSession();
        }
    }

    void OnGUI()
    {
        if (applicationHasExpired)
        {
            GUI.matrix = Singleton.GUIMatrix;
            GUI.Box(new Rect(0, 0,Singleton.guiResolution.x,Singleton.guiResolution.y),"This development copy of the game has expired.");
        }
    }

    void ExpirationQuit()
    {
        Application.Quit();
    }

    public int LevelFinished(string level, LevelStats stats)
    {
        int positionInHiscoreList = -1;

        List<HiScore> bestTimeList = null;
        if (!hiScores.ContainsKey(level))
        {
            bestTimeList = new List<HiScore>();
            hiScores.Add(level, bestTimeList);
        }
        bestTimeList = hiScores[level];
        bool hiscoreWasBeaten = false;
        for (int i = 0; i < bestTimeList.Count; i++)
        {
            if (bestTimeList[i].time >= stats.time)
            {
                bestTimeList.Insert(i, new HiScore(stats.time, currentPlayer));
                hiscoreWasBeaten = true;
                positionInHiscoreList = i;
                break;
            }
        }
        if ((!hiscoreWasBeaten) && (bestTimeList.Count < 10))
        {
            bestTimeList.Add(new Game.HiScore(stats.time, currentPlayer));
            positionInHiscoreList = bestTimeList.Count - 1;
        }
        if (bestTimeList.Count > 10)
        {
            bestTimeList.RemoveRange(10, bestTimeList.Count - 10);
        }

        if (currentPlayer.progress.ContainsKey(level))
        {
            if (currentPlayer.progress[level].time < stats.time)
            {
                stats.time = currentPlayer.progress[level].time;
            }
            if (currentPlayer.progress[level].stars > stats.stars)
            {
                stats.stars = currentPlayer.progress[level].stars;
            }
        }

        //increase "other stuff" counts
        foreach (OtherStuff.Type type in stats.otherStuffCollectedAmounts.Keys)
        {
            if (currentPlayer.otherStuff.ContainsKey(type))
            {
                currentPlayer.otherStuff[type] += stats.otherStuffCollectedAmounts[type];
            }
            else
            {
                currentPlayer.otherStuff.Add(type, stats.otherStuffCollectedAmounts[type]);
            }
        }

        LevelStats tempStats = StatsByCurrentPlayer(Application.loadedLevelName);
        foreach (OtherStuff.Type type in tempStats.otherStuffCollectedAmounts.Keys)
        {
            if (stats.otherStuffCollectedAmounts.ContainsKey(type))
            {
                stats.otherStuffCollectedAmounts[type] += tempStats.otherStuffCollectedAmounts[type];
            }
            else
            {
                stats.otherStuffCollectedAmounts.Add(type, tempStats.otherStuffCollectedAmounts[type]);
            }
        }

        currentPlayer.progress[level] = stats;
        for (int i = 0; i < (int)(PowerupSystem.PowerupType.END); ++i)
        {
            currentPlayer.powerups[i] = GetComponent<PowerupSystem>().GetPowerupAmount((PowerupSystem.PowerupType)i);
        }
        SaveState();

        //for counting total number of stars
        int totalStarAmountCollected = 0;
        foreach (LevelStats levelStats in CurrentPlayer.progress.Values)
        {
            totalStarAmountCollected += levelStats.stars;
        }
        Debug.Log(totalStarAmountCollected);

        return positionInHiscoreList;
    }

    public class LevelStats
    {
        public int totalCoinsInLevel = 0;
        public float time = -1.0f;
        public HashSet<string> coinsCollected = new HashSet<string>();
        public int stars = 1;
        public HashSet<string> powerupsCollected = new HashSet<string>();
        public HashSet<string> rescuedFriendlies = new HashSet<string>();
        //other stuffs are special coins ("other power")
        public HashSet<string> otherStuffCollected = new HashSet<string>();
        //we also need to store the types of the "other stuffs" collected
        public Dictionary<OtherStuff.Type, int> otherStuffCollectedAmounts = new Dictionary<OtherStuff.Type, int>();
        
        public LevelStats()
        {
        }

        public LevelStats(LevelStats other)
        {
            this.time = other.time;
            coinsCollected.UnionWith(other.coinsCollected);
            stars = other.stars;
            totalCoinsInLevel = other.totalCoinsInLevel;
            powerupsCollected.UnionWith(other.powerupsCollected);
            rescuedFriendlies.UnionWith(other.rescuedFriendlies);
            otherStuffCollected.UnionWith(other.otherStuffCollected);
            otherStuffCollectedAmounts = new Dictionary<OtherStuff.Type, int>(other.otherStuffCollectedAmounts);
        }
    }

    public bool HasLevelBeenCompletedByCurrentPlayer(string level)
    {
        return currentPlayer.progress.ContainsKey(level);
    }

    public bool HasCoinBeenCollectedByCurrentPlayer(string level, string coin)
    {
        if (currentPlayer.progress.ContainsKey(level))
        {
            return currentPlayer.progress[level].coinsCollected.Contains(coin);
        }
        return false;
    }

    public bool HasFriendlyBeenRescuedByCurrentPlayer(string level, string friendly)
    {
        if (currentPlayer.progress.ContainsKey(level))
        {
            return currentPlayer.progress[level].rescuedFriendlies.Contains(friendly);
        }
        return false;
    }

    public LevelStats StatsByCurrentPlayer(string level)
    {
        if (currentPlayer.progress.ContainsKey(level))
        {
            return new LevelStats(currentPlayer.progress[level]);
        }
        return new LevelStats();
    }

    public class Player
    {
        private string _name;
        public int secretsFound = 0;
        /// <summary>
        /// List of strings of the levels in which the secret area has been found by the player.
        /// </summary>
        public List<string> SecretAreaFoundList = new List<string>();

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (containingDictionary != null)
                {
                    containingDictionary.Remove(_name);
                    containingDictionary.Add(value, this);
                }
                _name = value;
            }
        }

        public string ballSkin;
        public Ball currentBall;
        public Dictionary<string, LevelStats> progress = new Dictionary<string, LevelStats>();
        public int coins = 0;
        public int[] powerups = new int[(int)PowerupSystem.PowerupType.END];
        public Dictionary<OtherStuff.Type, int> otherStuff = new Dictionary<OtherStuff.Type, int>();
        public bool isEgg = false;
        public bool wasEgg = false;
        public string levelSelectionLevel = string.Empty;
        public int selectedPowerup = 0;
        public Dictionary<string, Player> containingDictionary = null;
        public string previousLevelName;
        
        public BitArray powerupTypesCollectedEver = new BitArray((int)PowerupSystem.PowerupType.END);
        public float tiltOffset = 19f;
        public float joystickSensitivity = 2.75f;
        public MainCamera.Mode previousCameraMode = MainCamera.Mode.SlantManualRotation;

        public float calibrationAngle = 0f;
        public MainCamera.Mode cameraMode = MainCamera.Mode.SlantManualRotation;
        public bool hasFinishedGame = false;

        public Player(string name)
        {
            Name = name;
        }
    }

    public int CurrentPlayerCoin
    {
        get
        {
            return currentPlayer.coins;
        }
        set
        {
            currentPlayer.coins = value;
        }
    }

    public void AddPowerupForCurrentPlayer(PowerupSystem.PowerupType type)
    {
        ++currentPlayer.powerups[(int)type];
    }

    float screenWidth;
    float screenHeight;
    float desiredRatio;
    float realRatio;

    float roundedDpi = 0f;
    float realDpi;

    float TopAdHeight()
    {
        if (FlurryAdLauncher.Singleton.TopAdVisible)
        {
            return 50f * androidScreenLogicalDpi;
        }
        return 0;
    }


    void FixedUpdate()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height - TopAdHeight();

        desiredRatio = desiredWidth / desiredHeight;
        realRatio = screenWidth / screenHeight;

        if (screenWidth / screenHeight > desiredRatio)
        {
            guiResolution.y = desiredHeight;
            guiResolution.x =  desiredHeight * realRatio;
        }
        else
        {
            guiResolution.x = desiredWidth;
            guiResolution.y = desiredWidth / realRatio;
        }

        tmpVec.Set(screenWidth / guiResolution.x, screenHeight / guiResolution.y, 1);
        guiMatrix.SetTRS(Vector3.up * TopAdHeight(), Quaternion.identity, tmpVec);
    }

    Vector3 tmpVec = new Vector3();

    //usage: call this first and then do GUI.Box(Game.Singleton.GetFullscreenGUIRect(), myText);
    public Rect GetFullscreenGUIRect()
    {
        return new Rect(0,0,Singleton.guiResolution.x, Singleton.guiResolution.y);
    }

    public bool HasOtherStuffBeenCollectedByCurrentPlayer(string level, string stuff)
    {
        if (currentPlayer.progress.ContainsKey(level))
        {
            return currentPlayer.progress[level].otherStuffCollected.Contains(stuff);
        }
        return false;
    }

    public int GetCurrentPlayerOtherStuffAmount(OtherStuff.Type stuffType)
    {
        int result = 0;
        if (currentPlayer.otherStuff.TryGetValue(stuffType, out result))
        {
            return result;
        }
        return 0;
    }

    public void SetCurrentPlayerOtherStuffAmount(OtherStuff.Type stuffType, int amount)
    {
        currentPlayer.otherStuff[stuffType] = amount;
    }

    public bool fixedCameraRotation = true;

    public bool FixedCameraRotation
    {
        get
        {
            return fixedCameraRotation;
        }
        set
        {
            if (fixedCameraRotation != value)
            {
                Debug.Log("FixedCameraRotation changed to: " + value);
                fixedCameraRotation = value;
                if (MainCamera.Singleton)
                {
                    MainCamera.Singleton.NormalizeCamera();
                }
            }
        }
    }

    public float CurrentPlayerTiltOffset
    {
        get
        {
            return currentPlayer.tiltOffset;
        }
        set
        {
            currentPlayer.tiltOffset = value;
        }
    }

    public int CurrentPlayerSelectedPowerup
    {
        get
        {
            return currentPlayer.selectedPowerup;
        }
        set
        {
            currentPlayer.selectedPowerup = value;
        }
    }

    public bool HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType type)
    {
        return currentPlayer.powerupTypesCollectedEver.Get((int)type);
    }

    public void PowerupTypeGainedByCurrentPlayer(PowerupSystem.PowerupType type)
    {
        currentPlayer.powerupTypesCollectedEver.Set((int)type,true);
    }

    private Dictionary<string, Player> players = new Dictionary<string, Player>();

    public Dictionary<string, Player> AllPlayers()
    {
        return players;
    }

    public void CreateNewPlayer(string name)
    {
        Player newPlayer = new Player(name);
        newPlayer.ballSkin = "ball";
        players.Add(newPlayer.Name, newPlayer);
        newPlayer.containingDictionary = players;
    }

    public Player CurrentPlayer
    {
        get
        {
            return currentPlayer;
        }
        set
        {
            currentPlayer = value;
        }
    }

    //leaderboard stuff
    private Dictionary<string, List<HiScore>> hiScores = new Dictionary<string, List<HiScore>>();

    public class HiScore
    {
        public float time;
        public Player player;

        public HiScore(float time, Player player)
        {
            this.time = time;
            this.player = player;
        }
    }

    public List<HiScore> GetHiScoresForLevel(string level)
    {
        return hiScores[level];
    }

    public Dictionary<string, List<HiScore>> GetHiscores()
    {
        return hiScores;
    }

    private int CoinsCollectedTotalByCurrentPlayer()
    {
        int result = 0;
        foreach (LevelStats stats in currentPlayer.progress.Values)
        {
            result += stats.coinsCollected.Count;
        }
        return result;
    }

    public static byte[] BitArrayToByteArray(BitArray bits)
    {
        int numBytes = bits.Length / 8;
        if (bits.Length % 8 != 0) numBytes++;

        byte[] bytes = new byte[numBytes];
        bits.CopyTo(bytes, 0);
        return bytes;
    }

    public void SaveState()
    {
        PlayerPrefs.SetString("version", version);
        PlayerPrefs.SetInt("notFirstTime", notFirstTime ? 1 : 0);
        PlayerPrefs.SetInt("dontInvokeRateDialog", dontInvokeRateDialog ? 1 : 0);
        PlayerPrefs.SetInt("playercount", players.Count);

        int playerNumber = 0;
        foreach (string name in players.Keys)
        {
            PlayerPrefs.SetString("player" + playerNumber, name);
            Player player = players[name];
            PlayerPrefs.SetString("player" + playerNumber + ".ball", player.ballSkin);
            PlayerPrefs.SetInt("player" + playerNumber + ".levelstatcount", player.progress.Count);
            int levelStatNumber = 0;
            foreach (string levelName in player.progress.Keys)
            {
                PlayerPrefs.SetString("player" + playerNumber + ".levelstats" + levelStatNumber + ".levelname", levelName);
                LevelStats stats = player.progress[levelName];
                PlayerPrefs.SetFloat("player" + playerNumber + ".levelstats" + levelStatNumber + ".time", stats.time);
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".collectedcoincount", stats.coinsCollected.Count);
                int coinNumber = 0;
                foreach (string coin in stats.coinsCollected)
                {
                    PlayerPrefs.SetString("player" + playerNumber + ".levelstats" + levelStatNumber + ".collectedcoin" + coinNumber, coin);
                    ++coinNumber;
                }
                coinNumber = 0;
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".powerupcount", stats.powerupsCollected.Count);
                foreach (string powerup in stats.powerupsCollected)
                {
                    PlayerPrefs.SetString("player" + playerNumber + ".levelstats" + levelStatNumber + ".powerup" + coinNumber, powerup);
                    ++coinNumber;
                }
                coinNumber = 0;
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".rescuedfriendlycount", stats.rescuedFriendlies.Count);
                foreach (string friendly in stats.rescuedFriendlies)
                {
                    PlayerPrefs.SetString("player" + playerNumber + ".levelstats" + levelStatNumber + ".rescuedfriendly" + coinNumber, friendly);
                    ++coinNumber;
                }
                coinNumber = 0;
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".collectedotherstuffcount", stats.otherStuffCollected.Count);
                foreach (string stuff in stats.otherStuffCollected)
                {
                    PlayerPrefs.SetString("player" + playerNumber + ".levelstats" + levelStatNumber + ".otherstuffcollected" + coinNumber, stuff);
                    ++coinNumber;
                }
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".stars", stats.stars);
                PlayerPrefs.SetInt("player" + playerNumber + ".levelstats" + levelStatNumber + ".totalCoinsInLevel", stats.totalCoinsInLevel);
                ++levelStatNumber;
            }
            for (int i = 0; i < (int)(PowerupSystem.PowerupType.END); ++i)
            {
                PlayerPrefs.SetInt("player" + playerNumber + ".powerups" + i, player.powerups[i]);
            }
            PlayerPrefs.SetInt("player" + playerNumber + ".coins", player.coins);
            PlayerPrefs.SetInt("player" + playerNumber + ".secretfoundcount", player.SecretAreaFoundList.Count);
            
            for (int i = 0; i < player.SecretAreaFoundList.Count; i++)
	            PlayerPrefs.SetString("player" + playerNumber + ".secret" + i +".secretfound", player.SecretAreaFoundList[i]);

            PlayerPrefs.SetInt("player" + playerNumber + ".otherstuffcount", player.otherStuff.Count);
            int index = 0;
            foreach (KeyValuePair<OtherStuff.Type, int> pair in player.otherStuff)
            {
                PlayerPrefs.SetInt("player" + playerNumber + ".otherstuff" + index + ".key", (int)pair.Key);
                PlayerPrefs.SetInt("player" + playerNumber + ".otherstuff" + index + ".value", pair.Value);
                ++index;
            }
            PlayerPrefs.SetInt("player" + playerNumber + ".isegg", player.isEgg ? 1 : 0);
            PlayerPrefs.SetInt("player" + playerNumber + ".wasegg", player.wasEgg ? 1 : 0);
            PlayerPrefs.SetString("player" + playerNumber + ".levelselectionlevel", player.levelSelectionLevel);
            PlayerPrefs.SetFloat("player" + playerNumber + ".tiltOffset", player.tiltOffset);
            PlayerPrefs.SetInt("player" + playerNumber + ".selectedpowerup", player.selectedPowerup);

            PlayerPrefs.SetFloat("player" + playerNumber + ".joystickSensitivity", player.joystickSensitivity);
            PlayerPrefs.SetInt("player" + playerNumber + ".previousCameraMode", (int)player.previousCameraMode);

            byte[] bytes = BitArrayToByteArray(player.powerupTypesCollectedEver);
            char[] chars = new char[Mathf.CeilToInt(bytes.Length/2f)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            PlayerPrefs.SetString("player" + playerNumber + ".collectedPowerupTypesEver",new string(chars));
            PlayerPrefs.SetString("player" + playerNumber + ".previouslevename", player.previousLevelName);
            PlayerPrefs.SetInt("player" + playerNumber + ".cameraMode",(int)player.cameraMode);
            PlayerPrefs.SetFloat("player" + playerNumber + ".calibrationAngle",player.calibrationAngle);
            PlayerPrefs.SetInt("player" + playerNumber + ".hasFinishedGame", player.hasFinishedGame? 1 : 0);
            ++playerNumber;
        }

        //save hiscore lists
        playerNumber = 0;
        PlayerPrefs.SetInt("hiscorecount", hiScores.Count);
        foreach (string name in hiScores.Keys)
        {
            PlayerPrefs.SetString("hiscore" + playerNumber + ".levelname", name);
            List<HiScore> scores = hiScores[name];
            PlayerPrefs.SetInt("hiscore" + playerNumber + ".besttimecount", scores.Count);
            int timeNumber = 0;
            foreach (HiScore timeholder in scores)
            {
                PlayerPrefs.SetFloat("hiscore" + playerNumber + ".besttime" + timeNumber + ".time", timeholder.time);
                PlayerPrefs.SetString("hiscore" + playerNumber + ".besttime" + timeNumber + ".player", timeholder.player.Name);
                ++timeNumber;
            }
            ++playerNumber;
        }

        PlayerPrefs.Save();
    }

    public void ResetState()
    {
        PlayerPrefs.DeleteAll();
        hiScores.Clear();
        players.Clear();
        CreateNewPlayer("Player 1");
        IEnumerator e = players.Values.GetEnumerator();
        e.MoveNext();
        currentPlayer = e.Current as Player;
        GetComponent<SettingsMenu>().DetectControllerSensitivity(false);
        PreviousLevelName = string.Empty;
        FixedCameraRotation = true;
    }

    void LoadState()
    {
        string prevVersion = PlayerPrefs.GetString("version");
        if (prevVersion != version)
        {
            Debug.Log("Game state was last saved with a different version ("+prevVersion+"), converting to current version ("+version+")");
            //we always should keep a way to convert between versions, for example if we save android with bigendian for eg.
            //and then we save ios in littleendian we need to convert the previous version to the then current version
            Version prevVersionNumber;
            if (!Version.TryParse(prevVersion, out prevVersionNumber) || prevVersionNumber < new Version(1, 1, 1160))
            {
                Debug.Log("Converting earlier than 1.1.1160 collected powerup types byte format to current");
                int playerCount = PlayerPrefs.GetInt("playercount");
                for (int playerNumber = 0; playerNumber < playerCount; ++playerNumber)
                {
                    string collectedPowerupTypes = PlayerPrefs.GetString("player" + playerNumber + ".collectedPowerupTypesEver");
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(collectedPowerupTypes);
                    char[] chars = new char[Mathf.CeilToInt(bytes.Length / 2f)]; 
                    Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
                    string collectedPowerupTypesAsChars = new string(chars);
                    PlayerPrefs.SetString("player" + playerNumber + ".collectedPowerupTypesEver", collectedPowerupTypesAsChars);
                }
            }
        }
        notFirstTime = PlayerPrefs.GetInt("notFirstTime") != 0;
        dontInvokeRateDialog = PlayerPrefs.GetInt("dontInvokeRateDialog") != 0;
        int playercount = PlayerPrefs.GetInt("playercount");
        for (int i = 0; i < playercount; ++i)
        {
            Player player = new Player(PlayerPrefs.GetString("player" + i));
            player.ballSkin = PlayerPrefs.GetString("player" + i + ".ball");
            int levelstatcount = PlayerPrefs.GetInt("player" + i + ".levelstatcount");
            for (int j = 0; j < levelstatcount; ++j)
            {
                string name = PlayerPrefs.GetString("player" + i + ".levelstats" + j + ".levelname");
                LevelStats stats = new LevelStats();
                stats.time = PlayerPrefs.GetFloat("player" + i + ".levelstats" + j + ".time");
                int k;
                int collectedcoincount = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".collectedcoincount");
                for (k = 0; k < collectedcoincount; ++k)
                {
                    stats.coinsCollected.Add(PlayerPrefs.GetString("player" + i + ".levelstats" + j + ".collectedcoin" + k));
                }
                int powerupcount = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".powerupcount");
                for (k = 0; k < powerupcount; ++k)
                {
                    stats.powerupsCollected.Add(PlayerPrefs.GetString("player" + i + ".levelstats" + j + ".powerup" + k));
                }
                int rescuedfriendlycount = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".rescuedfriendlycount");
                for (k = 0; k < rescuedfriendlycount; ++k)
                {
                    stats.rescuedFriendlies.Add(PlayerPrefs.GetString("player" + i + ".levelstats" + j + ".rescuedfriendly" + k));
                }
                int collectedotherstuffcount = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".collectedotherstuffcount");
                for (k = 0; k < collectedotherstuffcount; ++k)
                {
                    stats.otherStuffCollected.Add(PlayerPrefs.GetString("player" + i + ".levelstats" + j + ".otherstuffcollected" + k));
                }
                stats.stars = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".stars");
                stats.totalCoinsInLevel = PlayerPrefs.GetInt("player" + i + ".levelstats" + j + ".totalCoinsInLevel");
                player.progress.Add(name, stats);
            }
            for (int j = 0; j < (int)(PowerupSystem.PowerupType.END); ++j)
            {
                player.powerups[j] = PlayerPrefs.GetInt("player" + i + ".powerups" + j);
            }
            player.coins = PlayerPrefs.GetInt("player" + i + ".coins");
            int otherstuffcount = PlayerPrefs.GetInt("player" + i + ".otherstuffcount");
            int index;
            for (index = 0; index < otherstuffcount; ++index)
            {
                player.otherStuff.Add((OtherStuff.Type)(PlayerPrefs.GetInt("player" + i + ".otherstuff" + index + ".key")), (PlayerPrefs.GetInt("player" + i + ".otherstuff" + index + ".value")));
            }
            player.isEgg = PlayerPrefs.GetInt("player" + i + ".isegg") != 0;
            player.wasEgg = PlayerPrefs.GetInt("player" + i + ".wasegg") != 0;
            player.levelSelectionLevel = PlayerPrefs.GetString("player" + i + ".levelselectionlevel");
            player.tiltOffset = PlayerPrefs.GetFloat("player" + i + ".tiltOffset");
            player.selectedPowerup = PlayerPrefs.GetInt("player" + i + ".selectedpowerup");
            player.joystickSensitivity = PlayerPrefs.GetFloat("player" + i + ".joystickSensitivity");
            player.calibrationAngle = PlayerPrefs.GetFloat("player" + i + ".calibrationAngle");
            player.secretsFound = PlayerPrefs.GetInt("player" + i + ".secretfoundcount");

            for (int j = 0; j < player.secretsFound; j++)
            {
                player.SecretAreaFoundList.Add(PlayerPrefs.GetString("player" + i + ".secret" + j + ".secretfound"));
            }

            //doublecheck powerup
            string collectedPowerupTypes = PlayerPrefs.GetString("player" + i + ".collectedPowerupTypesEver");
            byte[] bytes = new byte[collectedPowerupTypes.Length*2];
            char[] chars = collectedPowerupTypes.ToCharArray();
            Buffer.BlockCopy(chars,0,bytes,0,bytes.Length);
            BitArray collectedEver = new BitArray(bytes);
            if (collectedEver.Length >= (int)(PowerupSystem.PowerupType.END))
            {
                player.powerupTypesCollectedEver = collectedEver;
            }
            else
            {
                player.powerupTypesCollectedEver = new BitArray((int)(PowerupSystem.PowerupType.END));
            }
            //end double check


            player.previousLevelName = PlayerPrefs.GetString("player" + i + ".previouslevename");
            player.cameraMode = (MainCamera.Mode)(PlayerPrefs.GetInt("player" + i + ".cameraMode"));
            player.previousCameraMode = (MainCamera.Mode)(PlayerPrefs.GetInt("player" + i + ".previousCameraMode"));
            player.hasFinishedGame = PlayerPrefs.GetInt("player" + i + ".hasFinishedGame") != 0;
            players.Add(player.Name, player);
            player.containingDictionary = players;
        }
        int hiscorecount = PlayerPrefs.GetInt("hiscorecount");
        for (int i = 0; i < hiscorecount; ++i)
        {
            string levelname = PlayerPrefs.GetString("hiscore" + i + ".levelname");
            List<HiScore> scores = new List<HiScore>();
            int besttimecount = PlayerPrefs.GetInt("hiscore" + i + ".besttimecount");
            for (int j = 0; j < besttimecount; ++j)
            {
                //a player deleted in Profiles keeps his times on the board, as before the restart
                string holder = PlayerPrefs.GetString("hiscore" + i + ".besttime" + j + ".player");
                scores.Add(new HiScore(PlayerPrefs.GetFloat("hiscore" + i + ".besttime" + j + ".time"), players.ContainsKey(holder) ? players[holder] : new Player(holder)));
            }
            hiScores.Add(levelname, scores);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if ((Level.Current != null) && (Time.timeScale >= 0.5f) && (!Level.Current.isCalibrationLevel))
            {
                GetComponent<PauseMenu>().Pause();
            }
            if (flurryEnabled)
            {
                FlurryAnalyticHandler.Singleton.LogEvent("Total deaths before quit (or pause to background)", new Dictionary<string, string>() { { "deaths", AnalyticCounters.Singleton.deathsBeforeQuit.ToString() } }, false);
                FlurryAnalyticHandler.Singleton.LogEvent("Application pauses (to background)", new Dictionary<string, string>() { { "level", Application.loadedLevelName } }, false);
                FlurryAnalyticHandler.Singleton.EndSessionOnAndroid();
            }
        }
        else
        {
            if (flurryEnabled)
            {
                if (AnalyticCounters.Singleton)
                {
                    AnalyticCounters.Singleton.deathsBeforeQuit = 0;
                }
            }
        }
    }

    public GameObject GetBallPrefabForCurrentPlayer()
    {
        return ballPrefabDictionary[currentPlayer.ballSkin];
    }

    public void CreateBall(Vector3 position, Quaternion rotation)
    {
        GameObject currentBall = Instantiate(GetBallPrefabForCurrentPlayer(), position, rotation) as GameObject;
        currentPlayer.currentBall = currentBall.GetComponent<Ball>();
    }

    public void CreateEgg(Vector3 position, Quaternion rotation)
    {
        GameObject currentBall = Instantiate(eggPrefab, position, rotation) as GameObject;
        currentPlayer.currentBall = currentBall.GetComponent<Ball>();
    }

    public Ball GetBall()
    {
        return currentPlayer.currentBall;
    }

    public void SwitchBallSkinForCurrentPlayer(string newSkinName)
    {
        if (ballPrefabDictionary.ContainsKey(newSkinName))
        {
            currentPlayer.ballSkin = newSkinName;

            Vector3 position = GetBall().transform.position;
            Quaternion rotation = GetBall().transform.rotation;
            DestroyImmediate(GetBall().gameObject);
            if (BallIsEgg)
                CreateEgg(position, rotation);
            else
                CreateBall(position, rotation);
            GetBall().collided = true;
        }
    }

    public bool HasPowerupBeenCollectedByCurrentPlayer(string level, string powerup)
    {
        if (currentPlayer.progress.ContainsKey(level))
        {
            return currentPlayer.progress[level].powerupsCollected.Contains(powerup);
        }
        return false;
    }

    public int CurrentPlayerPowerupAmount(PowerupSystem.PowerupType powerupType)
    {
        return currentPlayer.powerups[(int)powerupType];
    }

    public static bool IsOnMobilePlatform()
    {
        return ((Application.platform == RuntimePlatform.Android) ||
           (Application.platform == RuntimePlatform.IPhonePlayer) ||
           (Application.platform == RuntimePlatform.WP8Player));
    }

    void OnApplicationQuit()
    {
        if (flurryEnabled)
        {
            if (Application.loadedLevelName != mainMenuLevel)
            {
                FlurryAnalyticHandler.Singleton.EndTimedEvent("Level time", new Dictionary<string, string>() { { "first play", HasLevelBeenCompletedByCurrentPlayer(Application.loadedLevelName).ToString() }, { "exit", "quit" } });
            }
            FlurryAnalyticHandler.Singleton.LogEvent("Total deaths before quit (or pause to background)", new Dictionary<string, string>() { { "deaths", AnalyticCounters.Singleton.deathsBeforeQuit.ToString() } }, false);
            FlurryAnalyticHandler.Singleton.EndSessionOnAndroid();
        }
        SaveState();
    }
}
