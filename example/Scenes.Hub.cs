// The hub: gates showing the saved stats, an exit needing finished levels, a tollbooth, a door opened by a
// finished level and the lite ending's offer; "Dungeons", a small second level that ends the lite game.
using UnityEngine;

public static partial class Scenes
{
    // Level1's gate is open from the start, Dungeons' once Level1 is done, Mechanics' once Dungeons is done (not in lite).
    static void HubObjects()
    {
        // The Level1 gate is found by name; its empty prerequisite names its portal just "Portal".
        GateStats(GameObject.Find("Gate Level1"), "", false);
        // ExitGate makes the Dungeons gate, which needs Level1; openIfLite is true for it, unlike
        // the Mechanics gate below.
        GateStats(ExitGate("Dungeons", new Vector3(6f, 0.5f, 8f)).gameObject, "Level1", true);
        GateStats(ExitGate("Mechanics", new Vector3(-6f, 0.5f, 8f)).gameObject, "Dungeons", false);

        GameObject exit = new GameObject("Hub Exit");
        exit.transform.position = new Vector3(0f, 0.5f, 16f);
        LevelSelectorExit selectorExit = exit.AddComponent<LevelSelectorExit>();
        // Both Dungeons and Mechanics must be complete for the exit.
        selectorExit.levelsNeededCompleteToOpen = new string[] { "Dungeons", "Mechanics" };
        selectorExit.twirl = Child("Exit Twirl", exit);
        // The pass trigger is the exit block's collider, reached through the collider property,
        // and its LevelChanger leads to "Credits".
        selectorExit.passTrigger = Block("Exit Trigger", Vector3.zero, new Vector3(2f, 2f, 0.5f), true, exit.transform).collider;
        selectorExit.passTrigger.gameObject.AddComponent<LevelChanger>().changesToLevel = "Credits";

        // The lite ending block is parented to the exit and shows once Dungeons is complete.
        GameObject offer = Block("Lite Ending", new Vector3(0f, 0f, -2f), new Vector3(4f, 2f, 0.5f), true, exit.transform);
        offer.AddComponent<LiteEndingAd>().showWhenLevelComplete = "Dungeons";
        Add<BuyFullGameMenu>(offer).fullGameUrl = "market://details?id=com.example.maze";

        GameObject toll = new GameObject("Tollbooth");
        toll.transform.position = new Vector3(0f, 0.5f, -6f);
        // The tollbooth waits on Dungeons; its barrier child carries the "barrier_up" clip, and
        // its sign shows the "hub_tollbooth" text key.
        Tollbooth tollbooth = toll.AddComponent<Tollbooth>();
        tollbooth.levelNeededToFinish = "Dungeons";
        tollbooth.tollbooth = Child("Barrier", toll);
        Animate(tollbooth.tollbooth, "barrier_up", 1f, false);
        GameObject sign = Block("Tollbooth Sign", Vector3.zero, new Vector3(2f, 2f, 1f), true, toll.transform);
        tollbooth.guidanceText = sign.AddComponent<GuidanceText>();
        tollbooth.guidanceText.text = "hub_tollbooth";

        GameObject door = new GameObject("Hub Door");
        door.transform.position = new Vector3(6f, 0.5f, -6f);
        Animate(door, "door_open", 1f, false);
        door.AddComponent<AudioSource>().playOnAwake = false;
        Add<Door>(door);
        // The door's opener checks Level1, the same level the Dungeons gate needs.
        door.AddComponent<LevelFinishDoorOpener>().openedWhenCompletedLevel = "Level1";
    }

    // The stats over a gate's portal; the gate rolls ("gateroll", "gate_open" whose event StartRoll rolls on).
    static void GateStats(GameObject gate, string openedWhenCompletedLevel, bool openIfLite)
    {
        // The gate must already have a Portal among its children and an Animation; the portal's
        // parts are then copied into the stats display.
        Portal portal = gate.GetComponentInChildren<Portal>();
        portal.level = GameObject.Find("Level").GetComponent<Level>();
        // An empty prerequisite names it "Portal"; otherwise the name adds the portal's
        // changesToLevel, for example "Portal Dungeons" for a portal leading there.
        portal.name = openedWhenCompletedLevel == "" ? "Portal" : "Portal " + portal.changesToLevel;
        // gate.animation is the shortcut to the gate's Animation; "gate_open" is added next to its
        // existing clips.
        gate.animation.AddClip(new AnimationClip { name = "gate_open", length = 1f }, "gate_open");
        gate.AddComponent<GateRollAnimationStart>();
        portal.twirl.AddComponent<MeshRenderer>();
        GameObject go = Child("Stats " + portal.changesToLevel, gate);
        AudioSource sound = go.AddComponent<AudioSource>();
        sound.clip = Clip("gate_open", 1f);
        sound.playOnAwake = false;
        GateStatsDisplay stats = go.AddComponent<GateStatsDisplay>();
        stats.openedWhenCompletedLevel = openedWhenCompletedLevel;
        stats.openIfLite = openIfLite;
        stats.twirl = portal.twirl;
        stats.gateBurstEffect = portal.gateBurstEffect;
        stats.passTrigger = portal.passTrigger;
        stats.openEffect = portal.twirl.AddComponent<ParticleAnimator>();
        // Two Diffuse materials told apart only by name: "twirl_open" for not completed and
        // "twirl_done" for completed.
        stats.notCompletedMaterial = new Material(Shader.Find("Diffuse")) { name = "twirl_open" };
        stats.completedMaterial = new Material(Shader.Find("Diffuse")) { name = "twirl_done" };
        // One child per star, LevelEndScreen.maxStars of them, named from "Star 1" upward.
        stats.stars = new GameObject[LevelEndScreen.maxStars];
        for (int i = 0; i < stats.stars.Length; i++)
        {
            stats.stars[i] = Child("Star " + (i + 1), go);
        }
        stats.nameText = Child("Name", go).AddComponent<TextMesh>();
        stats.timeText = Child("Time", go).AddComponent<TextMesh>();
        stats.coinsText = Child("Coins", go).AddComponent<TextMesh>();
    }

    static void DungeonsScene()
    {
        Level level = LevelScene(false, 0f);
        // Dungeons ends the lite game, and its exit gate is made with an empty name.
        level.endLiteAfterThisLevel = true;
        level.exitGate = ExitGate("", new Vector3(0f, 0.5f, 6f));
    }
}
