// Powerups and the powerup shop: the pickups, a floor, a breakable wall and a spike trap in the
// starting level; the shop in the hub, whose stand shows once any powerup type was ever collected.
using UnityEngine;

public static partial class Scenes
{
    // One pickup of each type (the big jump one respawns) and, on a floor along the right side, a wall the
    // fireball breaks and spikes a spikeball survives.
    static void PowerupPickups()
    {
        PowerupGhost ghost = GhostPrefab();
        GameObject effect = new GameObject("powerup collection effect");
        AudioSource sound = effect.AddComponent<AudioSource>();
        sound.clip = Clip("powerup_collected", 1f);
        effect.AddComponent<ParticleSystem>();
        StandIn.MakePrefab(effect);
        Pickup("Fireball Pickup", PowerupSystem.PowerupType.PUT_Fireball, false, new Vector3(4f, 0.5f, 2f), ghost, effect);
        Pickup("Spikeball Pickup", PowerupSystem.PowerupType.PUT_Spikeball, false, new Vector3(-4f, 0.5f, 2f), ghost, effect);
        Pickup("BigJump Pickup", PowerupSystem.PowerupType.PUT_BigJump, true, new Vector3(4f, 0.5f, 5f), ghost, effect);
        Pickup("ZeroGravity Pickup", PowerupSystem.PowerupType.PUT_ZeroGravity, false, new Vector3(-4f, 0.5f, 5f), ghost, effect);

        Block("Powerup Floor", new Vector3(4f, -0.5f, 6f), new Vector3(4f, 1f, 14f), false);

        GameObject broken = new GameObject("Broken Wall");
        Child("pieces", broken).AddComponent<MeshRenderer>();
        GameObject wall = new GameObject("Wall");
        wall.tag = "Wall";
        wall.transform.position = new Vector3(4f, 1f, 9f);
        Wall breakable = wall.AddComponent<Wall>();
        breakable.brokenVersion = StandIn.MakePrefab(broken);
        breakable.crushEffect = Effect("wall crush effect");
        Block("WallCollider", Vector3.zero, new Vector3(3f, 2f, 0.5f), false, wall.transform).tag = "WallCollider";

        GameObject spikes = Block("Spike Trap", new Vector3(4f, 0.25f, 11f), new Vector3(1f, 0.5f, 1f), true);
        spikes.AddComponent<DeadlyObject>().survivableWithPowerup = true;
    }

    static void Pickup(string name, PowerupSystem.PowerupType type, bool respawns, Vector3 position, PowerupGhost ghost, GameObject effect)
    {
        GameObject go = Block(name, position, Vector3.one, true);
        Child("mesh", go).AddComponent<MeshRenderer>();
        CollectiblePowerup pickup = go.AddComponent<CollectiblePowerup>();
        pickup.type = type;
        pickup.respawns = respawns;
        pickup.ghostPrefab = ghost;
        pickup.collectionEffect = effect;
    }

    // The ghost that flies from a first pickup to the exit gate and on, in the hub, to the shop.
    static PowerupGhost GhostPrefab()
    {
        GameObject go = new GameObject("PowerupGhost");
        Child("mesh", go).AddComponent<MeshRenderer>();
        ParticleSystem trail = Child("Particle System", go).AddComponent<ParticleSystem>();
        trail.loop = true;
        AudioSource whoosh = go.AddComponent<AudioSource>();
        whoosh.clip = Clip("ghost_whoosh", 2f);
        whoosh.playOnAwake = false;
        PowerupGhost ghost = go.AddComponent<PowerupGhost>();
        ghost.trail = trail;
        ghost.vanishEffect = Effect("ghost vanish effect").AddComponent<ParticleSystem>();
        StandIn.MakePrefab(go);
        return ghost;
    }

    // The shop on its stand in the hub: contact opens it.
    static void PowerupShopStand()
    {
        GameObject stand = new GameObject("Powerup Shop Stand");
        stand.transform.position = new Vector3(4f, 0.5f, 2f);
        GameObject go = Block("Powerup Shop", Vector3.zero, new Vector3(2f, 2f, 2f), true, stand.transform);
        go.AddComponent<AudioSource>().playOnAwake = false;
        Camera camera = Child("Shop Camera", stand).AddComponent<Camera>();
        camera.enabled = false;
        PowerupShop shop = Add<PowerupShop>(go);
        shop.guiCamera = camera;
        shop.powerupPrices = new int[] { 2, 3, 3, 4 };
        shop.powerupGraphicSize = new Vector2(80, 80);
        shop.playerCoinImageSize = new Vector2(40, 40);
        shop.coinIndicatorHeight = 60;
        shop.shopPaneWidth = shop.playerPaneWidth = 300;
        Size(80, 60, shop.buyButton, shop.acceptButton, shop.cancelButton);
        GameObject.Find("Level").GetComponent<Level>().powerupShop = go.transform;
    }
}
