// The "Mechanics" level: a cage of friends to break, switches and moving parts, guidance, a secret area and the
// look-and-feel helpers, each to be tried with the player's contact/stay/separate, move, send and set commands.
// Animation events (ButtonDown/ButtonUp, Opened, NextHole, DeactivateForAnimation, ...) are sent by the host.
using UnityEngine;

public static partial class Scenes
{
    static void MechanicsScene()
    {
        Level level = LevelScene(false, 0f);
        level.exitGate = ExitGate("", new Vector3(0f, 0.5f, 20f));
        level.gameObject.AddComponent<VariableTimestep>();
        Cage(level.gameObject);
        MovingParts(Buttons());
        Guidance();
        SecretRoom();
        LookAndFeel();
    }

    // The cage (a child of "Level", which counts its friends) breaks when the ball hits it fast or the "Boulder" (a breaker)
    // touches it: Friend#1 leaves by its animation's events, Friend#2 at once, the bars fall loose and shatter on the ball.
    static void Cage(GameObject level)
    {
        GameObject cage = Block("Cage", new Vector3(0f, 0.5f, 4f), Vector3.one, true, level.transform);
        Sound(cage, "cage_break", 1f);
        cage.AddComponent<BreakableObject>().breakEffect = Effect("Cage Burst", 0.5f, true);
        GameObject teleport = Effect("Friend Teleport", 0.5f, true), shatter = Effect("Bar Shatter", 0.5f, true);
        for (int i = 1; i <= 2; i++)
        {
            GameObject friend = Child("Friend#" + i, cage);
            friend.transform.localPosition = new Vector3(i * 0.6f - 0.9f, 0f, 0f);
            friend.AddComponent<Rigidbody>().isKinematic = true;
            Sound(friend, "", 0f);
            RescuableFriendly rescuable = friend.AddComponent<RescuableFriendly>();
            rescuable.resquedSounds = new AudioClip[] { Clip("friend_thanks", 1f) };
            rescuable.teleportEffect = teleport;
            friend.AddComponent<Identifier>();
            if (i == 1)
            {
                Animate(friend, "friend_rescued", 1f, false);
            }
            GameObject bar = Block("Cage Bar " + i, new Vector3(i * 1.2f - 1.8f, 0f, 0.5f), Vector3.one, false, cage.transform);
            bar.AddComponent<Rigidbody>().isKinematic = true;
            Sound(bar, "bar_clank", 0.5f);
            bar.AddComponent<BreakablePart>().destroyEffect = shatter;
        }
        GameObject boulder = Block("Boulder", new Vector3(2.5f, 0.5f, 4f), Vector3.one, false);
        boulder.tag = "breaker";
        boulder.AddComponent<Rigidbody>();
        GameObject pot = Block("Flower Pot", new Vector3(-2f, 0.5f, 2f), Vector3.one, true);
        pot.AddComponent<CrushableProp>().crushEffect = Effect("Pot Crush", 0.5f, true);
    }

    // "Floor Button" opens the "Door" while pressed; "Timed Button" stays pressed for 3 s and moves the "Lift" (ping-pong)
    // and the "Spinner" (cycle). A button's parent holds its push animation and ButtonAnimEvents.
    static GameObject Buttons()
    {
        Button floor = FloorButton("Floor Button", new Vector3(-3f, 0f, -3f));
        floor.triggered = Block("Door", new Vector3(-3f, 1f, -6f), Vector3.one, false);
        DoorOn(floor.triggered);
        Button timed = FloorButton("Timed Button", new Vector3(3f, 0f, -3f));
        timed.staysPressed = true;
        timed.resetAfterSeconds = 3f;
        GameObject lift = Thing("Lift", 3f, 0f, -6f);
        Animate(lift, "lift_up", 2f, false);
        lift.AddComponent<TriggeredAnimation>().mode = TriggeredAnimation.Mode.PingPong;
        GameObject spinner = Thing("Spinner", 5f, 1f, -6f);
        Animation spin = Animate(spinner, "spin_left", 1f, false);
        spin.AddClip(new AnimationClip { name = "spin_right", length = 1f }, "spin_right");
        TriggeredAnimation cycle = spinner.AddComponent<TriggeredAnimation>();
        cycle.mode = TriggeredAnimation.Mode.Cycle;
        cycle.animations = new AnimationClip[] { spin.clip, spin.GetClip("spin_right") };
        timed.multiTriggered = new Button.MultiTriggered[]
        {
            new Button.MultiTriggered { triggered = lift }, new Button.MultiTriggered { triggered = spinner, showIndicator = false }
        };
        return spinner;
    }

    static Button FloorButton(string name, Vector3 position)
    {
        GameObject holder = Thing(name, position.x, position.y, position.z);
        Animate(holder, "button_push", 0.5f, false);
        holder.AddComponent<ButtonAnimEvents>();
        GameObject top = Block(name + " Top", Vector3.zero, Vector3.one, false, holder.transform);
        Sound(top, "", 0f);
        return Add<Button>(top);
    }

    static Door DoorOn(GameObject door)
    {
        Animate(door, "door_open", 1f, false);
        Sound(door, "", 0f);
        return Add<Door>(door);
    }

    // Area triggers (the bats' one-shot ones, and a repeating one that hops between two spots and lowers the "Drawbridge"
    // (one shot), turns the "Spinner" and shuts the "Side Door" that stands open from the start), force zones, the bouncer
    // tile, the trap floor (bats fly out), the tipping floor on its spring, the worm and the bat.
    static void MovingParts(GameObject spinner)
    {
        GameObject area = Block("Area Trigger", new Vector3(0f, 0.5f, -8f), Vector3.one, true);
        GameObject drawbridge = Thing("Drawbridge", 0f, 0f, -10f);
        Animate(drawbridge, "drawbridge_lower", 2f, false);
        drawbridge.AddComponent<TriggeredAnimation>().mode = TriggeredAnimation.Mode.Oneshot;
        GameObject sideDoor = Block("Side Door", new Vector3(-2f, 1f, -8f), Vector3.one, false);
        DoorOn(sideDoor).openAtStart = true;
        AreaTrigger repeating = area.AddComponent<AreaTrigger>();
        repeating.oneShot = false;
        repeating.targets = new Transform[] { drawbridge.transform, spinner.transform, sideDoor.transform };
        area.AddComponent<TriggerPositionRandomizer>().positions = new Transform[]
        {
            Thing("Spot A", -1f, 0.5f, -8f).transform, Thing("Spot B", 1f, 0.5f, -8f).transform
        };

        Block("Magnet", new Vector3(-6f, 0f, 0f), new Vector3(4f, 2f, 2f), true).AddComponent<ForceZone>();
        ForceZone push = Block("Fan", new Vector3(-6f, 0f, 3f), new Vector3(4f, 2f, 2f), true).AddComponent<ForceZone>();
        push.repel = true;
        push.drain = false;

        GameObject bouncer = Block("Bouncer Tile", new Vector3(-8f, 0f, -3f), Vector3.one, false);
        Animate(bouncer, "bouncer_bounce", 0.3f, false);
        Sound(bouncer, "boing", 0.3f);
        bouncer.AddComponent<BouncerTile>();
        GameObject trap = Block("Trap Floor", new Vector3(-8f, 0f, -6f), Vector3.one, false);
        Animate(trap, "trapfloor_open", 1f, false);
        Sound(trap, "trapfloor_creak", 1f);
        trap.AddComponent<TrapFloor>();
        GameObject swarm = Child("Bat Swarm", trap);
        ParticleSystem bats = swarm.AddComponent<ParticleSystem>();
        bats.playOnAwake = false;
        bats.loop = false;
        bats.duration = 2f;
        Sound(swarm, "bat_flutter", 0.5f);
        swarm.AddComponent<BatSounder>();

        GameObject tipping = Block("Tipping Floor", new Vector3(-10f, 0f, 0f), new Vector3(3f, 0.2f, 3f), false);
        tipping.AddComponent<Rigidbody>().useGravity = false;
        Sound(tipping, "tipping_creak", 2f).loop = true;
        tipping.AddComponent<RotationSpring>();
        tipping.AddComponent<TippingFloorSound>();
        tipping.AddComponent<DontSleep>();
        GameObject shadow = Child("Tipping Floor Shadow", tipping);
        shadow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        shadow.AddComponent<Projector>();
        shadow.AddComponent<ShadowProjectorRotationLock>();

        GameObject worm = Thing("Worm", 8f, -0.2f, 0f);
        Animate(worm, "worm_peek", 2f, true).clip.wrapMode = WrapMode.Loop;
        Worm w = worm.AddComponent<Worm>();
        w.offset = new Vector3(0f, -0.2f, 0f);
        w.holes = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            w.holes[i] = Thing("Worm Hole " + (i + 1), 8f + i * 2f, 0f, 0f).transform;
        }

        // The bat flies waypoints 1-3 when the ball enters "Bat Trigger 1", hovers, then 4-5 at "Bat Trigger 2".
        GameObject bat = Thing("Bat", 6f, 2f, 6f);
        Animation flap = Animate(bat, "batjar_hover", 1f, true);
        flap.clip.wrapMode = WrapMode.Loop;
        flap.AddClip(new AnimationClip { name = "batjar_fly", length = 0.5f, wrapMode = WrapMode.Loop }, "batjar_fly");
        Batjar batjar = bat.AddComponent<Batjar>();
        batjar.speed = 3f;
        batjar.steps = new int[] { 3, 2 };
        batjar.waypoints = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            batjar.waypoints[i] = Thing("Bat Waypoint " + (i + 1), 6f + i, 2f, 7f + (i % 2)).transform;
        }
        GameObject batShadow = Thing("Bat Shadow", 6f, 0f, 6f);
        batShadow.AddComponent<Projector>();
        batShadow.AddComponent<JailerShadowRotationLock>().body = bat.transform;
        for (int i = 1; i <= 2; i++)
        {
            Block("Bat Trigger " + i, new Vector3(4f + i * 2f, 0.5f, 4f), Vector3.one, true).AddComponent<AreaTrigger>().target = bat.transform;
        }
    }

    // A text that floats up while the ball is inside (and a second after), one that follows the ball and lights up the
    // jump button, and a picture shown at the second contact that holds the ball until it is tapped.
    static void Guidance()
    {
        Block("Guidance Tilt", new Vector3(0f, 0.5f, 1.5f), Vector3.one, true).AddComponent<GuidanceText>().text = "guidance_tilt";
        GuidanceText jumpText = Block("Guidance Jump", new Vector3(2f, 0.5f, -1f), Vector3.one, true).AddComponent<GuidanceText>();
        jumpText.text = "guidance_jump";
        jumpText.stayWithTheBall = true;
        jumpText.hilightJumpButton = true;
        jumpText.stayUpAfterPlayerLeftSeconds = 0f;
        GuidanceGraphic graphic = Block("Guidance Picture", new Vector3(-2f, 0.5f, -1f), Vector3.one, true).AddComponent<GuidanceGraphic>();
        graphic.texture = Tex("guidance_picture", 256, 128);
        graphic.collisionsUntilShown = 1;
    }

    // Entering "Secret Area" fades "Secret Roof" out and opens "Secret Exit"; leaving fades it back and closes the exit.
    static void SecretRoom()
    {
        SecretArea secret = Add<SecretArea>(Block("Secret Area", new Vector3(10f, 0.5f, 8f), new Vector3(4f, 2f, 4f), true));
        GameObject roof = Thing("Secret Roof", 10f, 2f, 8f);
        roof.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        secret.roof = new GameObject[] { roof };
        GameObject exit = Thing("Secret Exit", 10f, 0.5f, 6f);
        Animation slide = Animate(exit, "open", 1f, false);
        slide.AddClip(new AnimationClip { name = "beopen", length = 1f }, "beopen");
        slide.AddClip(new AnimationClip { name = "close", length = 1f }, "close");
        secret.exit = exit.AddComponent<SecretAreaExit>();
    }

    // A title with a 3D shadow that turns to the camera, a text whose colour an animation drives, the lighting, a background
    // held at the origin with its own camera, a waterfall whose spray stops when it is out of view, and the build settings.
    static void LookAndFeel()
    {
        GameObject title = Thing("Level Title", 0f, 3f, 10f);
        title.AddComponent<MeshRenderer>();
        title.AddComponent<TextMesh>().text = "Mechanics";
        title.AddComponent<Shadow3DText>();
        title.AddComponent<CopyCameraRotation>();
        GameObject glow = Thing("Glow Text", 0f, 4f, 10f);
        glow.AddComponent<MeshRenderer>();
        glow.AddComponent<TextMesh>().text = "Secrets nearby";
        Animate(glow, "glow", 2f, true).clip.wrapMode = WrapMode.PingPong;
        glow.AddComponent<MaterialColorAnim>().color = Color.white;
        GameObject sun = Thing("Sun", 0f, 10f, 0f);
        sun.AddComponent<Light>();
        Lighting lighting = sun.AddComponent<Lighting>();
        lighting.ambientColor = new Color(0.3f, 0.3f, 0.4f);
        lighting.directionalColor = new Color(1f, 0.95f, 0.8f);
        GameObject background = Thing("Background", 0f, 0f, 0f);
        background.AddComponent<MeshRenderer>();
        background.AddComponent<BackgroundPositionLock>();
        GameObject backgroundCamera = Thing("Background Camera", 0f, 0f, -10f);
        backgroundCamera.AddComponent<Camera>().depth = -1f;
        backgroundCamera.AddComponent<SortModeFix>();
        GameObject waterfall = Thing("Waterfall", -4f, 2f, 8f);
        waterfall.AddComponent<MeshRenderer>();
        waterfall.AddComponent<PaticleCull>();
        Child("Spray", waterfall).AddComponent<ParticleSystem>();
        Thing("Build Settings", 0f, 0f, 0f).AddComponent<MazementBuilder>();
    }

    static GameObject Thing(string name, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    // An audio source that does not play by itself; without a name it is only there for one-shot sounds.
    static AudioSource Sound(GameObject go, string clip, float length)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        if (clip != "")
        {
            source.clip = Clip(clip, length);
        }
        return source;
    }
}
