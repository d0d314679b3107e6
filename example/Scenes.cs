// The host program that plays the Unity editor/player's part: the persistent "Main" object and the scenes,
// built in code with only the objects and settings the jobs need, and blank placeholder art.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // Registers the scenes (in build order) and builds "Main"; flags: --lite, --debug, --expires YYYY-MM-DD.
    public static void Setup(string[] args)
    {
        // Each call pairs a scene name with the method that builds its objects. These names are
        // the same strings given to Game and LevelSelectingMenu further down, so renaming a scene
        // here means changing those strings as well.
        StandIn.RegisterScene("MainMenu", MainMenuScene);
        // This scene's builder is a lambda that creates nothing, so loading "empty" gives a scene
        // with no objects of its own.
        StandIn.RegisterScene("empty", () => { });
        StandIn.RegisterScene("IntroComic", IntroComicScene);
        StandIn.RegisterScene("LevelSelection", HubScene);
        StandIn.RegisterScene("Level1", StartingLevelScene);
        StandIn.RegisterScene("Credits", CreditsScene);
        StandIn.RegisterScene("calibration", CalibrationScene);
        StandIn.RegisterScene("Mechanics", MechanicsScene);
        StandIn.RegisterScene("Dungeons", DungeonsScene);
        StandIn.RegisterScene("JailerBoss", JailerBossScene);
        StandIn.RegisterScene("CubeguardLevel", CubeguardLevelScene);
        StandIn.RegisterScene("PyramidBoss", PyramidBossScene);
        StandIn.RegisterScene("WitchLevel", WitchLevelScene);
        StandIn.RegisterScene("End Comic", EndComicScene);
        // The lambda captures args, so the command-line flags are only read when MainObject runs
        // inside this build call.
        StandIn.Build(() => MainObject(args));
    }

    /// <summary>
    /// Components are added in a fixed order because some Awake methods rely on components added
    /// earlier. The objects built here are what the menus, the HUD and the ball prefabs are wired
    /// to.
    /// </summary>
    static void MainObject(string[] args)
    {
        GameObject main = new GameObject("Main");
        GameObject stick = Child("Single Joystick", main);
        // A GUITexture's position is in viewport units, so the pad sits 15% in from the left and
        // 20% up from the bottom. The inset below centres a 128-pixel square on that point (-64 to
        // +64).
        stick.transform.position = new Vector3(0.15f, 0.2f, 0f);
        GUITexture pad = stick.AddComponent<GUITexture>();
        pad.texture = Tex("joystick");
        pad.pixelInset = new Rect(-64, -64, 128, 128);
        // The pad and its Joystick component both start disabled. PauseMenu is given this object
        // below.
        pad.enabled = false;
        stick.AddComponent<Joystick>().enabled = false;
        GameObject guiCamera = Child("GUI Camera", main);
        guiCamera.AddComponent<Camera>();
        // The camera object starts inactive, but GetComponent still finds its Camera later, when
        // PowerupSystem is set up.
        guiCamera.SetActive(false);
        AudioSource sample = main.AddComponent<AudioSource>();
        sample.clip = Clip("volume_sample", 1f);
        // The volume sample is played only when code asks for it, never when the object wakes.
        sample.playOnAwake = false;

        // ConfirmDialog wakes before Game, whose Awake shows the expiry notice with it.
        ConfirmDialog confirm = Add<ConfirmDialog>(main);
        Size(120, 60, confirm.confirmButton, confirm.cancelButton);
        // Because Game is created through Add, any texture or clip field it leaves null has
        // already been filled before the fields below are set.
        Game game = Add<Game>(main);
        game.version = "1.2.0";
        game.controllerSensitivity = 1.5f;
        game.flurryEnabled = true;
        game.mainMenuLevel = "MainMenu";
        game.startComicLevel = "IntroComic";
        game.startingLevelSelectionLevel = "LevelSelection";
        game.startingLevel = "Level1";
        game.creditsLevel = "Credits";
        // The ball list holds a single prefab. The egg is built by the same BallPrefab method
        // under a different name.
        game.ballPrefabs = new GameObject[] { BallPrefab("ball") };
        game.eggPrefab = BallPrefab("egg");
        // Flags are read left to right and unknown arguments are ignored. --expires takes effect
        // only if a value follows it, and it consumes that value through ++i so the value is not
        // read again as a flag.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--lite")
            {
                // --lite turns on both lite and liteInitializeAds.
                game.lite = game.liteInitializeAds = true;
            }
            else if (args[i] == "--debug")
            {
                game.debugFeatures = true;
            }
            else if (args[i] == "--expires" && i + 1 < args.Length)
            {
                game.canExpire = true;
                // The date must match yyyy-MM-dd exactly, read in the invariant culture, or
                // ParseExact throws a FormatException. The result is stored as the decimal string
                // of DateTime.ToBinary.
                game.expiryDate = DateTime.ParseExact(args[++i], "yyyy-MM-dd", CultureInfo.InvariantCulture).ToBinary().ToString();
            }
        }

        // Add returns the component, so GUIHelper's back button can be sized in the same statement
        // that creates it.
        Size(80, 80, Add<GUIHelper>(main).backButton);
        SettingsMenu settings = Add<SettingsMenu>(main);
        settings.enabled = false;
        // Size takes a params array, so all of these settings styles get the same 64 by 64 fixed
        // size in one call.
        Size(64, 64, settings.settingsButton, settings.topdownCameraModeButton, settings.slantManualCameraModeButton,
            settings.slantAutoCameraModeButton, settings.joystickButtonOn, settings.joystickButtonOff, settings.phoneSensitivityButton,
            settings.tabletSensitivityButton, settings.otherSensitivityButton, settings.joystickSensitivityButton, settings.musicToggle, settings.soundToggle);
        Size(24, 24, settings.sliderThumb);
        PauseMenu pause = Add<PauseMenu>(main);
        pause.joystick = stick;
        pause.deathImageWidth = 300;
        Size(64, 64, pause.pauseButton);
        Size(100, 100, pause.playButton, pause.backButton, pause.restartButton);
        LevelEndScreen end = Add<LevelEndScreen>(main);
        end.enabled = false;
        end.timeMultiplier = 1;
        end.backgroundSize = new Vector2(600, 400);
        end.starsTop = 120;
        end.starGap = 10;
        // The retry and continue buttons share the row at y 300, each 100 wide, starting at x 150
        // and x 350. The share button at x 480 is 80 wide, so it ends at 560, inside the 600-wide
        // background.
        end.retryButtonRect = new Rect(150, 300, 100, 80);
        end.continueButtonRect = new Rect(350, 300, 100, 80);
        end.shareButtonRect = new Rect(480, 300, 80, 80);
        LoadingScreen loading = Add<LoadingScreen>(main);
        loading.enabled = false;
        loading.loadingTextOffset = 300;
        PowerupSystem powerups = Add<PowerupSystem>(main);
        // PowerupSystem draws with the GUI camera's Camera component, the one that was made
        // inactive above.
        powerups.guiCamera = guiCamera.GetComponent<Camera>();
        powerups.fireballGraphic = Graphic("fireball");
        powerups.spikeballGraphic = Graphic("spikeball");
        powerups.bigJumpGraphic = Graphic("bigjump");
        powerups.zeroGravityGraphic = Graphic("zerogravity");
        powerups.amountTextGraphic = Graphic("powerup_amount");
        // Graphic returns the prefab's transform, so the TextMesh is added to the amount graphic's
        // own object.
        powerups.amountTextGraphic.gameObject.AddComponent<TextMesh>();
        Size(100, 100, powerups.jumpButtonStyle, powerups.powerupButtonStyle);
        Size(50, 50, powerups.leftArrowStyle, powerups.rightArrowStyle);
        Add<PowerupInfoPopup>(main);
        Add<AdjustmentUI>(main);
        Add<HUDFPS>(main).enabled = false;
        RateThisAppDialog rate = Add<RateThisAppDialog>(main);
        rate.andLiteUrl = "market://details?id=com.example.maze.lite";
        rate.andFullUrl = "market://details?id=com.example.maze";
        rate.dialogPropability = 3;
        // This name has to match a registered scene, and "Dungeons" is one of the names registered
        // in Setup.
        rate.launchInLiteAtStartOfLevel = "Dungeons";
        Size(600, 300, rate.BackgroundStyle);
        Size(150, 80, rate.RatenowButtonStyle, rate.LaterButtonStyle, rate.NoneverButtonStyle);
        Add<FlurryAdLauncher>(main);
        Add<FlurryAnalyticHandler>(main);
        Add<AnalyticCounters>(main);
        Add<Texts>(main).textObjectPrefab = FloatingTextPrefab();
        Add<EventIndicatorSystem>(main);
        Add<AchievementCounter>(main);
        // The full-game menu reuses the rate dialog's full-version URL, so both always point to
        // the same store page.
        Add<BuyFullGameMenu>(main).fullGameUrl = rate.andFullUrl;
    }

    // One object with the menus; only MainMenu starts enabled.
    static void MainMenuScene()
    {
        GameObject menu = new GameObject("Menu");
        // All of these menus sit on the one "Menu" object. Every menu except MainMenu is disabled
        // right after it is added.
        MainMenu mainMenu = Add<MainMenu>(menu);
        // This 200 by 100 texture replaces the 64 by 64 blank that Add gave the field.
        mainMenu.djMazementAd = Tex("djMazementAd", 200, 100);
        Size(200, 100, mainMenu.playButton);
        Size(80, 80, mainMenu.otherButton, mainMenu.buyMenuButton);
        LevelSelectingMenu select = Add<LevelSelectingMenu>(menu);
        // Every name in this list is registered in Setup, including "End Comic" with its space. A
        // name missing from there could not be loaded.
        select.loadableLevels = new string[] { "LevelSelection", "Level1", "Credits", "Mechanics", "End Comic", "JailerBoss", "CubeguardLevel", "PyramidBoss", "WitchLevel" };
        select.enabled = false;
        OtherMenu other = Add<OtherMenu>(menu);
        Size(80, 80, other.creditsButton, other.guidesButton, other.resetButton, other.achievementsAndHiscoreButton,
            other.everyplayButton, other.calibrationButton, other.profilesButton);
        other.enabled = false;
        Add<HiScoreList>(menu).enabled = false;
        GuidesMenu guides = Add<GuidesMenu>(menu);
        // Both guide pages are built at 1024 by 768, not at Tex's default size.
        guides.guides = new Texture2D[] { Tex("guide1", 1024, 768), Tex("guide2", 1024, 768) };
        guides.enabled = false;
        Profiles profiles = Add<Profiles>(menu);
        Size(64, 64, profiles.newButton, profiles.deleteButton, profiles.selectToggle);
        profiles.enabled = false;
    }

    static void IntroComicScene()
    {
        GameObject comic = new GameObject("Comic");
        // The 30-second intro clip starts by itself when the scene loads, because
        // playAutomatically is true.
        Animate(comic, "intro_comic", 30f, true);
        comic.AddComponent<ComicLevelLoader>();
    }

    // The comic that ends the game: loops until skipped (Space or a tap), then the credits.
    static void EndComicScene()
    {
        GameObject comic = new GameObject("End Comic");
        // Animate returns the Animation component, whose default clip is set to PingPong so it
        // runs back and forth instead of stopping at its end.
        Animate(comic, "end_comic", 20f, true).clip.wrapMode = WrapMode.PingPong;
        comic.AddComponent<EndComic>();
    }

    static void HubScene()
    {
        // The hub is built with an introLength of 0, so its camera gets no fly-by animation.
        LevelScene(true, 0f);
        // Because the gate is given a level name, passing it loads Level1, and the gate object is
        // named "Gate Level1".
        ExitGate("Level1", new Vector3(0f, 0.5f, 8f));
        // This must run after LevelScene, because the shop stand looks up the "Level" object with
        // GameObject.Find and stores itself on that object's Level component.
        PowerupShopStand();
        HubObjects();
    }

    static void StartingLevelScene()
    {
        // The starting level gets a 6-second camera fly-by.
        Level level = LevelScene(false, 6f);
        // The empty level name makes this the finishing gate, named "Exit Gate", and the level
        // keeps its transform.
        level.exitGate = ExitGate("", new Vector3(0f, 0.5f, 20f));
        PlayLevel1(level);
        PowerupPickups();
    }

    static void CreditsScene()
    {
        GameObject credits = new GameObject("Credits");
        Animation anim = Animate(credits, "credits_text", 4f, true);
        anim.clip.wrapMode = WrapMode.PingPong;
        // The second clip is added under its own name and is not the default clip, so it plays
        // only when code asks for "credits_dj".
        anim.AddClip(new AnimationClip { name = "credits_dj", length = 3f }, "credits_dj");
        CreditsTextLoader loader = credits.AddComponent<CreditsTextLoader>();
        // The as-cast leaves creditsFile null if there is no "credits" resource or if that
        // resource is not a TextAsset.
        loader.creditsFile = Resources.Load("credits") as TextAsset;
        loader.textMesh = Child("Credits Text", credits).AddComponent<TextMesh>();
    }

    // "Level", the "ball" that Level.Awake replaces, "Main Camera" (with the intro fly-by when introLength > 0) and the music.
    static Level LevelScene(bool hub, float introLength)
    {
        GameObject go = new GameObject("Level");
        Level level = go.AddComponent<Level>();
        PlayListener(go);
        level.isLevelSelectionLevel = hub;
        // The level gets two star times, 40 and 60 seconds.
        level.starTimes = new float[] { 40f, 60f };
        // GravityController is added to the level but starts disabled.
        go.AddComponent<GravityController>().enabled = false;
        new GameObject("ball").transform.position = new Vector3(0f, 0.5f, 0f);
        // The rig object carries the MainCamera script, while the child carries the "MainCamera"
        // tag and the Camera component, so Camera.main finds the child.
        GameObject rig = new GameObject("Main Camera");
        rig.transform.position = new Vector3(0f, 6f, -2f);
        rig.AddComponent<MainCamera>();
        GameObject view = Child("Camera", rig);
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        view.AddComponent<MaincameraAnimationEventHandler>();
        if (introLength > 0f)
        {
            // With playAutomatically false, the fly-by does not start by itself when the scene
            // loads.
            Animate(view, "intro_flyby", introLength, false);
        }
        GameObject music = new GameObject("Music");
        AudioSource song = music.AddComponent<AudioSource>();
        // The music clip is 120 seconds long and loops. The hub flag chooses between the hub track
        // and the level track.
        song.clip = Clip(hub ? "hub_music" : "level_music", 120f);
        song.loop = true;
        song.playOnAwake = false;
        music.AddComponent<MusicVolumeController>();
        return level;
    }

    // A gate with its portal: passing it loads changesToLevel, or finishes the level when that is empty.
    static Transform ExitGate(string changesToLevel, Vector3 position)
    {
        GameObject gate = new GameObject(changesToLevel == "" ? "Exit Gate" : "Gate " + changesToLevel);
        gate.transform.position = position;
        Animate(gate, "gateroll", 1f, false);
        // The trigger box is 2 wide, 2 high and only 0.5 deep along local z, with no rotation of
        // its own, so its forward is the gate's forward. BallDontGoThrough counts a crossing only
        // from back to front: on the hub gate at z 8, a ball going from z 7.9 to z 8.1 gives dot
        // products of -0.1 and then 0.1, so it passes.
        GameObject trigger = Block("Portal", Vector3.zero, new Vector3(2f, 2f, 0.5f), true, gate.transform);
        Portal portal = trigger.AddComponent<Portal>();
        portal.changesToLevel = changesToLevel;
        portal.passTrigger = trigger.collider;
        portal.twirl = Child("Twirl", trigger);
        portal.portalEffect = Child("Portal Effect", trigger).AddComponent<ParticleEmitter>();
        // Both portal effects start idle: the emitter does not emit and the particle system does
        // not play on awake.
        portal.portalEffect.emit = false;
        portal.gateBurstEffect = Child("Gate Burst", trigger).AddComponent<ParticleSystem>();
        portal.gateBurstEffect.playOnAwake = false;
        return gate.transform;
    }

    // The ball (or egg) prefab: body, sounds, jump and powerups, with its mesh child.
    static GameObject BallPrefab(string name)
    {
        GameObject go = new GameObject(name);
        // The ball is tagged "Player" and has a sphere collider and a rigidbody with a mass of 10.
        go.tag = "Player";
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>().mass = 10f;
        AudioSource rolling = go.AddComponent<AudioSource>();
        rolling.clip = Clip(name + "_rolling", 2f);
        rolling.playOnAwake = false;
        GameObject mesh = Child("mesh", go);
        // The face mesh is a child object, and Ball is later given this same child as its
        // meshObject.
        mesh.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { mainTexture = Tex("face_normal") };
        Add<ChangingFace>(mesh);
        Ball ball = Add<Ball>(go);
        ball.meshObject = mesh;
        Add<BallSounder>(go);
        go.AddComponent<BallDontGoThrough>();
        Add<Bouncer>(go);
        Add<Fireball>(go).flameTrail = Child("flame trail", go).AddComponent<ParticleSystem>();
        GameObject spikes = Child("spikes", go);
        // The spikes child starts inactive. Spikeball is given the object to show.
        spikes.SetActive(false);
        Add<Spikeball>(go).spikes = spikes;
        Add<BigJump>(go);
        Add<ZeroGravity>(go).effect = Child("zero gravity effect", go).AddComponent<ParticleSystem>();
        // Passing true to GetComponentsInChildren includes inactive children, so no particle
        // effect under the ball, such as the flame trail or the zero-gravity effect, plays on its
        // own.
        foreach (ParticleSystem effect in go.GetComponentsInChildren<ParticleSystem>(true))
        {
            effect.playOnAwake = false;
        }
        return StandIn.MakePrefab(go);
    }

    // The text Texts.ShowTextAt shows: floats up for its clip's length.
    static Transform FloatingTextPrefab()
    {
        GameObject go = new GameObject("FloatingText");
        // The default float clip plays automatically. The extra clip "guidance_text_notvanish" is
        // added alongside it and plays only when asked for by name.
        Animate(go, "text_float", 1f, true).AddClip(new AnimationClip { name = "guidance_text_notvanish", length = 1f }, "guidance_text_notvanish");
        go.AddComponent<FloatingText>();
        Child("text", go).AddComponent<TextMesh>();
        return StandIn.MakePrefab(go).transform;
    }

    static Transform Graphic(string name)
    {
        GameObject go = new GameObject(name);
        go.layer = 2; // Ignore Raycast: the HUD's powerup graphics are not in the ball's way
        go.AddComponent<BoxCollider>();
        return StandIn.MakePrefab(go).transform;
    }

    // A box collider object (a trigger when asked) at a position in its parent, if it has one.
    static GameObject Block(string name, Vector3 position, Vector3 size, bool trigger, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position, so the position is relative to the parent.
        // With no parent, the local position is the world position.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // An effect prefab: empty, or, given how long it lasts, a particle system that plays once for that long; one that
    // destructs has a ParticlesystemDestructor, which removes it once its particles are gone.
    static GameObject Effect(string name, float lasts = 0f, bool destructs = false)
    {
        GameObject go = new GameObject(name);
        // With the default lasts of 0 the prefab stays empty. The wall crush effect is made this
        // way, and the ghost vanish effect gets its ParticleSystem added by the caller.
        if (lasts > 0f)
        {
            ParticleSystem burst = go.AddComponent<ParticleSystem>();
            burst.loop = false;
            // Duration and particle lifetime are both set to lasts, so for a value of 2 the system
            // emits for 2 seconds and each particle lives 2 seconds.
            burst.duration = burst.startLifetime = lasts;
        }
        if (destructs)
        {
            go.AddComponent<ParticlesystemDestructor>();
        }
        return StandIn.MakePrefab(go);
    }

    // Adds a component and gives every texture and sound it leaves unset a blank one named after the field.
    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        // GetFields with no arguments returns public fields only. Any field that is already set,
        // including every value-type field since those are never null, is skipped.
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            if (f.GetValue(c) != null)
            {
                continue;
            }
            // The IsAssignableFrom check matches fields declared as Texture2D or as one of its
            // base types, such as Texture, while the AudioClip check below matches only that exact
            // type.
            if (f.FieldType.IsAssignableFrom(typeof(Texture2D)))
            {
                f.SetValue(c, Tex(f.Name));
            }
            else if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(c, Clip(f.Name, 1f));
            }
        }
        return c;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        // A zero local position puts the child at its parent's origin.
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static Animation Animate(GameObject go, string clip, float length, bool playAutomatically)
    {
        Animation anim = go.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = clip, length = length };
        // The clip becomes the default clip and is also registered under its own name, so playing
        // it by name works too.
        anim.AddClip(anim.clip, clip);
        anim.playAutomatically = playAutomatically;
        return anim;
    }

    static Texture2D Tex(string name, int width = 64, int height = 64)
    {
        // Textures default to 64 by 64 unless a size is passed.
        return new Texture2D(width, height) { name = name };
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    static void Size(float width, float height, params GUIStyle[] styles)
    {
        // An empty styles list leaves nothing to change.
        foreach (GUIStyle style in styles)
        {
            style.fixedWidth = width;
            style.fixedHeight = height;
        }
    }
}
