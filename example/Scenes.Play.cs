// Playing a level: the starting level's pickups, checkpoint and dangers, the calibration level
// and the audio listener every level has.
using UnityEngine;

public static partial class Scenes
{
    // Level1's star times (a good time first, then an excellent one) and its objects, under "Level" where it counts
    // the coins left: two coins, a pumpkin whose pickup makes the bottle pour, the bottle's item, a checkpoint with
    // its torch, spikes, a death zone, the fading level name.
    static void PlayLevel1(Level level)
    {
        level.isLevelFirstLevel = true;
        level.starTimes = new float[] { 60f, 40f };
        Transform parent = level.transform;
        PlayCoin(parent, "Coin 1", new Vector3(0f, 0.5f, 3f));
        PlayCoin(parent, "Coin 2", new Vector3(1f, 0.5f, 6f));

        GameObject bottle = PlayStuff(parent, "Bottle", OtherStuff.Type.Bottle, new Vector3(-2f, 0.5f, 8f), "bottle_collected");
        bottle.AddComponent<AudioSource>().clip = Clip("bottle_pour", 1.5f);
        bottle.audio.playOnAwake = false;
        Bottle pour = bottle.AddComponent<Bottle>();
        pour.liquidEffect = Child("liquid effect", bottle).AddComponent<ParticleSystem>();
        pour.liquidEffect.playOnAwake = pour.liquidEffect.loop = false;
        pour.liquidEffect.duration = 1.5f;
        pour.liquid = Child("liquid", bottle);
        pour.liquid.SetActive(false);
        PlayStuff(parent, "Pumpkin", OtherStuff.Type.Pumpkin, new Vector3(-2f, 0.5f, 5f), "").GetComponent<OtherStuff>().triggerWhenCollected = bottle;

        GameObject checkpoint = Block("Checkpoint", new Vector3(0f, 0f, 10f), Vector3.one, true, parent);
        checkpoint.AddComponent<MeshRenderer>();
        Checkpoint point = Add<Checkpoint>(checkpoint);
        point.torch = Child("Torch", checkpoint);
        Torch torch = point.torch.AddComponent<Torch>();
        torch.green = Child("green flame", point.torch);
        torch.green.AddComponent<ParticleSystem>();
        torch.blue = Child("blue flame", point.torch);
        torch.blue.AddComponent<ParticleSystem>();

        Block("Spikes", new Vector3(0f, 0.5f, 13f), Vector3.one, true, parent).AddComponent<DeadlyObject>().survivableWithPowerup = true;
        Block("Death Zone", new Vector3(0f, -5f, 15f), new Vector3(20f, 1f, 4f), true, parent).AddComponent<DeathZone>();

        GameObject name = Child("Level Name", GameObject.Find("Main Camera").GetComponentInChildren<Camera>().gameObject);
        Animate(name, "levelname_fade", 3f, false);
        Child("text", name).AddComponent<TextMesh>();
        name.AddComponent<FadingLevelName>();
    }

    // The calibration level: tilt the ball around without a valid time; back leads to the main menu.
    static void CalibrationScene()
    {
        LevelScene(false, 0f).isCalibrationLevel = true;
    }

    // The listener that follows the ball (or the camera); as a child its DontDestroyOnLoad keeps nothing, so it
    // goes with the level and is not left in menus without a camera.
    static void PlayListener(GameObject level)
    {
        GameObject listener = Child("Audio Listener", level);
        listener.AddComponent<AudioListener>();
        Game.Singleton.alph = listener.AddComponent<AudioListenerPositionHandler>();
    }

    // A coin: the parent is its key and plays its animations (idle, collected); the child is touched.
    static void PlayCoin(Transform parent, string name, Vector3 position)
    {
        GameObject coin = new GameObject(name);
        coin.transform.parent = parent;
        coin.transform.position = position;
        Animate(coin, "coin_idle", 1f, false).clip.wrapMode = WrapMode.Loop;
        coin.animation.AddClip(new AnimationClip { name = "coin_collected", length = 0.5f }, "coin_collected");
        GameObject body = Block("coin", Vector3.zero, Vector3.one, true, coin.transform);
        body.AddComponent<AudioSource>().clip = Clip("coin_pickup", 0.5f);
        body.audio.playOnAwake = false;
        body.AddComponent<Coin>();
        CoinDestroyer destroyer = coin.AddComponent<CoinDestroyer>();
        destroyer.coinObj = body.transform;
        destroyer.collectionEffect = Effect("coin_sparkle", 5f);
    }

    // Other stuff: the parent is its key (and plays the collected animation, if any); returns the touched child.
    static GameObject PlayStuff(Transform parent, string name, OtherStuff.Type type, Vector3 position, string collectedClip)
    {
        GameObject holder = new GameObject(name);
        holder.transform.parent = parent;
        holder.transform.position = position;
        if (collectedClip != "")
        {
            Animate(holder, name.ToLower() + "_idle", 1f, false).clip.wrapMode = WrapMode.Loop;
            holder.animation.AddClip(new AnimationClip { name = collectedClip, length = 0.5f }, collectedClip);
            holder.AddComponent<OtherStuffDestroyer>();
        }
        GameObject body = Block(name.ToLower(), Vector3.zero, Vector3.one, true, holder.transform);
        OtherStuff stuff = body.AddComponent<OtherStuff>();
        stuff.stuffType = type;
        stuff.collectionAnimationName = collectedClip;
        stuff.collectionEffect = Effect(name.ToLower() + "_sparkle", 5f);
        return body;
    }
}
