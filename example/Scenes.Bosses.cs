// The bosses' levels (jailer, cube guards, pyramid) and the witch's level: only what their jobs need.
using UnityEngine;

public static partial class Scenes
{
    // The jailer: an intro to skip, a respawning fireball pickup, friends to free, a door, a wall for the mace.
    static void JailerBossScene()
    {
        // The jailer's scene is the only boss scene here that keeps the level LevelScene returns,
        // because its two friends are parented to the level's object.
        Level level = LevelScene(false, 0f);
        Block("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f), false);
        Child("Friend 1", level.gameObject).AddComponent<RescuableFriendly>();
        Child("Friend 2", level.gameObject).AddComponent<RescuableFriendly>();
        // A separate root object named "black" carries a one-second "fade_to_black" clip and
        // passes false as Animate's last argument, where the intro below passes true.
        Animate(new GameObject("black"), "fade_to_black", 1f, false);

        GameObject go = Block("Jailer", new Vector3(0f, 1f, 10f), new Vector3(2f, 2f, 2f), false);
        // Five name, length pairs: "jailer" (5 s) becomes the default clip, and BossAnimate's loop
        // adds "jailer_jump", "jailer_stunned", "jailer_hit" and "jailer_death" from indices 2, 4,
        // 6 and 8.
        BossAnimate(go, "jailer", 5f, "jailer_jump", 1.5f, "jailer_stunned", 3f, "jailer_hit", 1f, "jailer_death", 3f);
        go.AddComponent<AudioSource>().clip = Clip("jailer_spin", 5f);
        Jailer jailer = go.AddComponent<Jailer>();
        jailer.turnSpeed = 45f;
        jailer.spinFollowSpeed = 2f;
        jailer.hitEffect = Effect("jailer hit effect");
        // An empty root that only groups no-jump areas; the one area below is parented to it
        // through Block's last argument, so adding more areas needs no change on the jailer.
        jailer.jumpColliderContainer = new GameObject("No Jump Areas");
        Block("No Jump Area", new Vector3(10f, 0.5f, 0f), new Vector3(4f, 2f, 4f), true, jailer.jumpColliderContainer.transform);
        // BossTriggered names the door's clip "exit_door_move" and gives it the one-shot mode.
        jailer.triggeredObjects = new GameObject[] { BossTriggered("Exit Door", new Vector3(0f, 1f, 19f)) };
        // The cage is the single entry of disabledObjects, and the friends are not its children.
        jailer.disabledObjects = new GameObject[] { Block("Cage", new Vector3(0f, 1f, -5f), new Vector3(4f, 2f, 1f), false) };
        // Parented to the jailer's transform, so the mace moves and turns with the boss.
        GameObject mace = Block("Mace", new Vector3(2f, 0f, 0f), Vector3.one, true, go.transform);
        mace.AddComponent<JailerMace>();
        jailer.mace = mace.AddComponent<DeadlyObject>();
        // The mace's DeadlyObject begins in its not-activated state.
        jailer.mace.activated = false;
        // The renderer sits on a child, and bodyTex holds three textures for it, ordered hurt1 to
        // hurt3.
        jailer.body = Child("jailer body", go).AddComponent<MeshRenderer>();
        jailer.bodyTex = new Texture2D[] { Tex("jailer_hurt1"), Tex("jailer_hurt2"), Tex("jailer_hurt3") };
        // The shadow is a root object, not a child of the jailer, turned 90 degrees about x; its
        // lock component is pointed at the jailer's transform instead.
        GameObject shadow = new GameObject("Jailer Shadow");
        shadow.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        shadow.AddComponent<JailerShadowRotationLock>().body = go.transform;

        GameObject wall = Block("Wall", new Vector3(-6f, 1f, 10f), new Vector3(1f, 2f, 4f), false);
        // The same block gets both the "Wall" tag and a Wall component whose brokenVersion is an
        // object made by Effect.
        wall.tag = "Wall";
        wall.AddComponent<Wall>().brokenVersion = Effect("broken wall");

        BossFireballPickup(new Vector3(3f, 0.5f, 0f));

        // The intro is an eight-second clip that passes true as Animate's last argument, with its
        // animation events component added through Add.
        GameObject intro = new GameObject("Jailer Intro");
        Animate(intro, "jailer_intro", 8f, true);
        JailerAnimationEvents events = Add<JailerAnimationEvents>(intro);
        // BossBars adds a new, disabled bars component to the main camera's object, and the intro
        // events keep that instance.
        events.carh = BossBars();
        // A bare transform that marks the point (0, 0.5, 2); it has no parent, so its position is
        // in world space.
        events.ballEndPos = new GameObject("Ball End Pos").transform;
        events.ballEndPos.position = new Vector3(0f, 0.5f, 2f);
    }

    // Two cube guards: one patrols between two waypoints, the other guards its spot.
    static void CubeguardLevelScene()
    {
        // The returned level is not needed here and is dropped.
        LevelScene(false, 0f);
        Block("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f), false);
        // This guard's two waypoints are z 9 and its own starting point z 6, three units apart.
        BossCubeguard("Cubeguard", new Vector3(0f, 0.5f, 6f), new Vector3(0f, 0.5f, 9f), new Vector3(0f, 0.5f, 6f));
        // With no waypoints passed, params gives an empty array, so this guard's waypoints array
        // is empty rather than null.
        BossCubeguard("Cubeguard 2", new Vector3(6f, 0.5f, 6f));
        BossFireballPickup(new Vector3(3f, 0.5f, 0f));
    }

    /// <summary>
    /// Builds one guard: a kinematic root with animations and the Cubeguard component, root-level
    /// waypoint objects, and a tagged body and an attack zone that are both parented to the root.
    /// </summary>
    static void BossCubeguard(string name, Vector3 position, params Vector3[] waypoints)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        // Kinematic, so physics forces do not move the root.
        go.AddComponent<Rigidbody>().isKinematic = true;
        BossAnimate(go, "cubeguard_hop", 0.7333333f, "cubeguard_attack", 1f);
        Cubeguard guard = go.AddComponent<Cubeguard>();
        guard.deathEffect = Effect("cubeguard death effect");
        // The array length follows the points given: two for the first guard and zero for the
        // second, whose loop then never runs.
        guard.waypoints = new Transform[waypoints.Length];
        for (int i = 0; i < waypoints.Length; i++)
        {
            // Waypoints are new root objects, for example "Cubeguard waypoint 1", not children of
            // the guard, so they keep their world positions when the guard moves.
            guard.waypoints[i] = new GameObject(name + " waypoint " + (i + 1)).transform;
            guard.waypoints[i].position = waypoints[i];
        }
        // The body block is parented to the guard; its "Enemy" tag and hit detector sit on this
        // child, and rootObject links the detector back to the guard component.
        GameObject body = Block(name + " body", Vector3.zero, Vector3.one, true, go.transform);
        body.tag = "Enemy";
        body.AddComponent<MeshRenderer>();
        body.AddComponent<CubeguardHitDetector>().rootObject = guard;
        guard.body = body.transform;
        GameObject zone = Block(name + " attack zone", Vector3.zero, new Vector3(1f, 1f, 3f), true, go.transform);
        // Moving the collider's center two units along local z puts the zone in front of the guard
        // instead of centered on it, stretched along z by the 3 in its size.
        zone.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 2f);
        zone.AddComponent<CubeguardAttackHandler>();
    }

    // The pyramid: its comic first, an attack trigger, platforms, spike walls and corners, a breaking floor.
    static void PyramidBossScene()
    {
        LevelScene(false, 0f);
        Block("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f), false);
        Animate(new GameObject("endblack"), "end_fade", 1f, false);
        // A wide, thin block (10 by 2 by 1) at z 3, between the origin and the pyramid at z 10.
        Block("Attack Trigger", new Vector3(0f, 0.5f, 3f), new Vector3(10f, 2f, 1f), true).AddComponent<PyramidAttackTrigger>();

        GameObject go = Block("Pyramid", new Vector3(0f, 1f, 10f), new Vector3(2f, 2f, 2f), false);
        // Kinematic like the cube guards, so physics forces do not move the pyramid.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<AudioSource>().clip = Clip("pyramid_death", 2f);
        // The death clip is assigned but kept from playing when the object wakes.
        go.audio.playOnAwake = false;
        // The DeadlyObject is on the pyramid's own block, not on a separate part as with the
        // jailer's mace.
        go.AddComponent<DeadlyObject>();
        // The default is "pyramid_angry" (2 s); jump, fall, floorattack and charge are added by
        // BossAnimate's loop from indices 2 to 8.
        BossAnimate(go, "pyramid_angry", 2f, "pyramid_jump", 1f, "pyramid_fall", 1f, "pyramid_floorattack", 3f, "pyramid_charge", 2f);
        Pyramid pyramid = go.AddComponent<Pyramid>();
        pyramid.noJumpObj = new GameObject("No Jump Zones");
        Block("No Jump Zone", new Vector3(-8f, 0.5f, 0f), new Vector3(4f, 2f, 4f), true, pyramid.noJumpObj.transform);
        // Two bare transforms mark the platforms, mirrored at x 8 and x -8 on z 12.
        pyramid.platforms = new Transform[] { new GameObject("Platform 1").transform, new GameObject("Platform 2").transform };
        pyramid.platforms[0].position = new Vector3(8f, 0f, 12f);
        pyramid.platforms[1].position = new Vector3(-8f, 0f, 12f);
        // Each spike object comes from BossTriggered, so its clip name derives from its name:
        // "Topdown Spike Wall" becomes "topdown_spike_wall_move", and "LeftRight Mover 1" becomes
        // "leftright_mover_1_move".
        pyramid.corners = new GameObject[] { BossTriggered("Spike Corner", new Vector3(10f, 0f, 18f)) };
        pyramid.topdownWall = BossTriggered("Topdown Spike Wall", new Vector3(0f, 0f, 19f));
        pyramid.leftRightWall = BossTriggered("LeftRight Spike Wall", new Vector3(-19f, 0f, 10f));
        pyramid.topDownSpikeMovers = new GameObject[] { BossTriggered("Topdown Mover 1", new Vector3(-4f, 0f, 18f)), BossTriggered("Topdown Mover 2", new Vector3(4f, 0f, 18f)) };
        pyramid.leftRightSpikeMovers = new GameObject[] { BossTriggered("LeftRight Mover 1", new Vector3(-18f, 0f, 6f)), BossTriggered("LeftRight Mover 2", new Vector3(-18f, 0f, 14f)) };
        // The face is a child with its own renderer; faces lists the calm texture first, then the
        // angry one.
        pyramid.face = Child("pyramid face", go);
        pyramid.face.AddComponent<MeshRenderer>();
        pyramid.faces = new Texture2D[] { Tex("pyramid_calm"), Tex("pyramid_angry") };
        pyramid.floorHitEffect = Effect("floor hit effect");

        // The breaking floor is a root at (4, 0, 6) whose children are the starting "floor whole"
        // piece and a tagged area block.
        GameObject floor = new GameObject("Breaking Floor");
        floor.transform.position = new Vector3(4f, 0f, 6f);
        PyramidBreakingFloor breaking = floor.AddComponent<PyramidBreakingFloor>();
        // objs holds the cracked and crumbling stages in that order; floorParts and dustEffect are
        // separate effect objects.
        breaking.objs = new GameObject[] { Effect("floor cracked"), Effect("floor crumbling") };
        breaking.floorParts = Effect("floor parts");
        breaking.dustEffect = Effect("floor dust");
        breaking.current = Child("floor whole", floor);
        // The tag is set on the area block that Block returns, one unit up inside the floor
        // object.
        Block("Breaking Floor Area", new Vector3(0f, 1f, 0f), new Vector3(4f, 4f, 4f), true, floor.transform).tag = "pyramidbreakingfloors";

        GameObject comic = new GameObject("Pyramid Comic");
        // Ten seconds, with true as the last argument like the jailer's intro; BossComic keeps
        // this scene's bars instance.
        Animate(comic, "pyramid_comic", 10f, true);
        Add<BossComic>(comic).carh = BossBars();
    }

    // The witch's level: the cauldron and its comic, the six items, the witch, her gate, speech bubble and magic.
    static void WitchLevelScene()
    {
        // Gravity control waits for the egg.
        LevelScene(false, 0f).witchLevelSelector = true;
        Block("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f), false);
        // WitchComic turns the bars off on the camera it finds by the name "Main Camera".
        GameObject.Find("Main Camera").name = "Camera Rig";
        // Renaming the found object first frees the name, so afterwards "Main Camera" belongs to
        // the object holding Camera.main; if that is the same object, it simply gets its name
        // back.
        Camera.main.gameObject.name = "Main Camera";
        // Made after the renames on Camera.main's object, and shared by the comic's events below.
        ComicAspectRatioHandler bars = BossBars();

        GameObject go = Block("Cauldron", new Vector3(0f, 0.5f, 4f), Vector3.one, false);
        go.AddComponent<AudioSource>().clip = Clip("witch_comic_talk", 5f);
        go.audio.playOnAwake = false;
        WitchComic cauldron = Add<WitchComic>(go);
        // Three clips, in the order hit, bubble, laugh.
        cauldron.clips = new AudioClip[] { Clip("cauldron_hit", 1f), Clip("cauldron_bubble", 1f), Clip("witch_laugh", 1f) };
        cauldron.collisionEffect = Effect("cauldron smoke");
        cauldron.collisionSparks = Effect("cauldron sparks");
        cauldron.fallenCauldron = Effect("Fallen Cauldron");
        cauldron.bats = new ParticleSystem[] { new GameObject("Bats").AddComponent<ParticleSystem>() };
        cauldron.comic = new GameObject("Witch Comic");
        // A twelve-second clip with false as the last argument, on the comic object that also
        // holds the events and subtitles.
        Animate(cauldron.comic, "witch_comic", 12f, false);
        WitchComicEvents events = cauldron.comic.AddComponent<WitchComicEvents>();
        events.cauldron = go;
        events.carh = bars;
        Subtitles subtitles = cauldron.comic.AddComponent<Subtitles>();
        // Two subtitle keys, shown through the TextMesh on the comic's child.
        subtitles.subtitles = new string[] { "witchcomic_1", "witchcomic_2" };
        subtitles.textMesh = Child("Witch Comic Text", cauldron.comic).AddComponent<TextMesh>();
        // The comic is deactivated only after all its components and children are in place, so it
        // starts off with its wiring complete.
        cauldron.comic.SetActive(false);

        // The loop steps the enum's underlying integer from BatWings to Worm, so it makes one item
        // for every integer value between them, named or not.
        for (OtherStuff.Type type = OtherStuff.Type.BatWings; type <= OtherStuff.Type.Worm; type++)
        {
            // The item and its holder share a name: the holder keys what is saved, the item what is counted.
            GameObject holder = new GameObject(type.ToString());
            // Spacing follows the enum value, x = -10 + 4 × value, so a type whose value is 2 sits
            // at x -2 and each next type four units further on.
            holder.transform.position = new Vector3(-10f + 4f * (int)type, 0.5f, -6f);
            // The item block reuses the holder's name and is parented to it.
            GameObject item = Block(holder.name, Vector3.zero, Vector3.one, true, holder.transform);
            OtherStuff stuff = item.AddComponent<OtherStuff>();
            stuff.stuffType = type;
            stuff.collectionEffect = Effect("item sparkle");
        }
        // One indicator object for all the items, with a 64 by 64 icon size.
        Add<WitchItemIndicator>(new GameObject("Witch Items")).iconSize = new Vector2(64f, 64f);

        // Risen while the ball is an egg, the gate shuts the egg in with the witch.
        GameObject gate = Block("Witch Gate", new Vector3(0f, 1f, -9f), new Vector3(6f, 2f, 0.5f), false);
        gate.AddComponent<Witchgate>();
        // A trigger block at z 10, between the gate and the witch, whose speech clip is held back
        // from playing on wake.
        GameObject zone = Block("Speech Zone", new Vector3(0f, 0.5f, 10f), new Vector3(6f, 2f, 3f), true);
        zone.AddComponent<AudioSource>().clip = Clip("witch_speech", 2f);
        zone.audio.playOnAwake = false;
        WitchSpeechBubble bubble = zone.AddComponent<WitchSpeechBubble>();
        // The bubble is a child of the zone with its own renderer.
        bubble.bubble = Child("Speech Bubble", zone);
        bubble.bubble.AddComponent<MeshRenderer>();

        GameObject witch = Block("Witch", new Vector3(0f, 1f, 14f), new Vector3(1f, 2f, 1f), false);
        witch.AddComponent<AudioSource>().clip = Clip("witch_spell", 3f);
        witch.audio.playOnAwake = false;
        Witch spell = Add<Witch>(witch);
        // Four seconds for the transformation.
        spell.transformTime = 4f;
        // A root transform at (0, 1.5, 12), between the speech zone at z 10 and the witch at z 14.
        spell.magicPoint = new GameObject("Magic Point").transform;
        spell.magicPoint.position = new Vector3(0f, 1.5f, 12f);
        spell.eggOpenEffect = Effect("egg open effect");
        // The transform effect is a child of the witch holding "Magic", which in turn holds the
        // line renderer, the Magic component and a "Magic Sparkles" particle child.
        spell.transformEffect = Child("Transform Effect", witch);
        GameObject magic = Child("Magic", spell.transformEffect);
        magic.AddComponent<LineRenderer>();
        Child("Magic Sparkles", magic).AddComponent<ParticleSystem>();
        magic.AddComponent<Magic>();
        // Deactivated last, so the whole effect tree starts off after it is built.
        spell.transformEffect.SetActive(false);
    }

    // Clips given as name, length pairs; the first is the default clip.
    static void BossAnimate(GameObject go, params object[] clips)
    {
        // clips[0] and clips[1] must be a string and a boxed float: unboxing with (float) throws
        // InvalidCastException for a boxed double or int, so every call passes f literals.
        Animation anim = Animate(go, (string)clips[0], (float)clips[1], false);
        // Pairs after the first go in as extra clips; i steps by two, so an odd count of arguments
        // would make clips[i + 1] run past the end. Example: the cube guard's four arguments give
        // one pass, at i = 2.
        for (int i = 2; i < clips.Length; i += 2)
        {
            // Each added clip is a new AnimationClip carrying only a name and a length, registered
            // under that same name.
            anim.AddClip(new AnimationClip { name = (string)clips[i], length = (float)clips[i + 1] }, (string)clips[i]);
        }
    }

    // Something an OnTriggerDown sets going once (door, spike wall, corner).
    static GameObject BossTriggered(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        // The clip name derives from the object's name: "Exit Door" becomes "exit_door", then
        // "exit_door_move".
        Animate(go, name.ToLower().Replace(' ', '_') + "_move", 1f, false);
        go.AddComponent<TriggeredAnimation>().mode = TriggeredAnimation.Mode.Oneshot;
        // Returned so callers can put it straight into their arrays or fields.
        return go;
    }

    // A fireball to pick up, back again once the player has none.
    static void BossFireballPickup(Vector3 position)
    {
        CollectiblePowerup pickup = Block("Fireball Pickup", position, Vector3.one, true).AddComponent<CollectiblePowerup>();
        pickup.type = PowerupSystem.PowerupType.PUT_Fireball;
        // Every pickup this helper makes respawns.
        pickup.respawns = true;
        pickup.collectionEffect = Effect("fireball pickup effect");
        // The collection effect gets an audio source that does not play on wake.
        pickup.collectionEffect.AddComponent<AudioSource>().playOnAwake = false;
    }

    // Black bars on the level's camera for a 4:3 comic, off until the comic turns them on.
    static ComicAspectRatioHandler BossBars()
    {
        // Each call adds another component to the main camera's object; each boss scene calls this
        // once, and the witch level shares its one instance.
        ComicAspectRatioHandler bars = Camera.main.gameObject.AddComponent<ComicAspectRatioHandler>();
        // 640 by 480 gives the 4:3 shape.
        bars.desiredWidth = 640f;
        bars.desiredHeight = 480f;
        bars.enabled = false;
        return bars;
    }
}
