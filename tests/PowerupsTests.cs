/*
 * Drives scripted play sessions to check how powerups behave: collecting pickups, the info popup
 * and the ghost, using each type, choosing among held types, and buying them in the hub shop. Each
 * test starts the game through the fixture, sends commands through Run, and then asserts on scene
 * objects, physics values, the time scale or the GUI text. EnterHub, Collect, Amount and Ball are
 * shared shortcuts. The player state that the game keeps, such as coins, gained types and amounts,
 * is set before the scene reads it and is checked after saving and restarting.
 */
using UnityEngine;
using Xunit;

// Powerups (pickups, info popup, ghost, HUD, each powerup, the wheel), the powerup shop in the hub.
public class PowerupsTests : Fixture
{
    /// <summary>
    /// Short aliases for the three enum values these tests use most. Tests that reach Spikeball use
    /// pickups or the enum directly.
    /// </summary>
    const PowerupSystem.PowerupType Fireball = PowerupSystem.PowerupType.PUT_Fireball;
    const PowerupSystem.PowerupType BigJump = PowerupSystem.PowerupType.PUT_BigJump;
    const PowerupSystem.PowerupType ZeroGravity = PowerupSystem.PowerupType.PUT_ZeroGravity;

    // A player who has finished Level1 and once collected a fireball comes from the main menu to the hub.
    void EnterHub(int coins)
    {
        // The finish record has to exist before the play button is clicked, because otherwise the
        // menu does not load LevelSelection. Gaining a fireball type is what makes the shop stand
        // appear, as ShopStandShowsOnlyOnceAPowerupTypeWasEverCollected shows. The coins are set
        // before the hub loads so that the shop reads that value.
        Start();
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Game.PowerupTypeGainedByCurrentPlayer(Fireball);
        Game.CurrentPlayerCoin = coins;
        Run("click playButton", "frames 60");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    // Touches a pickup and, when the info popup opened, closes it with Escape.
    void Collect(string pickup)
    {
        Run("contact ball \"" + pickup + "\"", "frames 1");
        // The popup slows time to PowerupInfoPopupTimeScale. A scale below 0.01 is taken as proof
        // that it opened, which happens only for a type never gained before. Repeat pickups skip
        // the Escape, so no stray key reaches the level.
        if (Time.timeScale < 0.01f)
        {
            Run("key Escape", "frames 2");
        }
    }

    static int Amount(PowerupSystem.PowerupType type)
    {
        // Reads the live count for the running level. Game.CurrentPlayerPowerupAmount gives the
        // player's stored count, which is what survives retries and restarts.
        return PowerupSystem.Singleton.GetPowerupAmount(type);
    }

    static Ball Ball
    {
        get { return Game.GetBall(); }
    }

    [Fact]
    public void FirstPickupOfATypeFreezesTimeForTheInfoAndItsGhostFliesToTheExitThenToTheShop()
    {
        PlayLevel1();
        Run("contact ball \"Fireball Pickup\"", "frames 1");
        // Time stays slowed while the popup is open, and the ghost is created only once the popup
        // is dismissed.
        Assert.Equal(PowerupInfoPopup.PowerupInfoPopupTimeScale, Time.timeScale);
        Assert.Contains("Dash forward in flames.", Run("gui"));
        Assert.False(GameObject.Find("Fireball Pickup"));
        Assert.Null(GameObject.Find("PowerupGhost(Clone)"));

        Run("click label", "frames 2");
        Assert.Equal(1f, Time.timeScale);
        GameObject ghost = GameObject.Find("PowerupGhost(Clone)");
        // The ghost starts within 0.5 of (4, 1.5, 2). After 150 frames it has reached the exit
        // gate (within 0.1) and is hidden, not destroyed.
        Assert.True(Vector3.Distance(new Vector3(4f, 1.5f, 2f), ghost.transform.position) < 0.5f);
        Run("frames 150");
        Assert.True(Vector3.Distance(ghost.transform.position, Level.Current.exitGate.position) <= 0.1f);
        Assert.False(ghost.GetComponentInChildren<Renderer>().enabled);

        // A second pickup of a type already collected opens no popup and sends no ghost.
        Game.PowerupTypeGainedByCurrentPlayer(BigJump);
        // Renaming the first ghost keeps it from matching the Find below, so a null there can only
        // mean that no new ghost was spawned.
        ghost.name = "first ghost";
        Run("contact ball \"BigJump Pickup\"", "frames 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PowerupGhost(Clone)"));

        // After the level the ghost appears at the hub's gate and heads for the shop (no rate dialog by chance).
        Game.dontInvokeRateDialog = true;
        Run("move ball 0 0.5 19.5", "frames 1", "move ball 0 0.5 20.5", "frames 40", "click continueButtonStyle", "frames 12");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        // The same ghost object is still alive after the scene change, and it is shown again with
        // its sound playing. Within 70 frames it reaches the shop and hides, and about 160 frames
        // later it is destroyed.
        Assert.True(ghost.GetComponentInChildren<Renderer>().enabled);
        Assert.True(ghost.audio.isPlaying);
        Run("frames 70");
        Assert.True(Vector3.Distance(ghost.transform.position, Level.Current.powerupShop.position) <= 0.1f);
        Assert.False(ghost.GetComponentInChildren<Renderer>().enabled);
        Run("frames 160");
        Assert.False(ghost);
    }

    [Fact]
    public void CollectedPickupStaysGoneForThePlayerButARespawningOneReturnsOnceNoneIsHeld()
    {
        PlayLevel1();
        Collect("Fireball Pickup");
        Collect("BigJump Pickup");
        GameObject bigJump = GameObject.Find("BigJump Pickup");
        // A pickup the player currently holds keeps its collider off, even after 60 frames, so it
        // cannot be taken twice.
        Assert.False(bigJump.collider.enabled);
        Run("frames 60");
        Assert.False(bigJump.collider.enabled);
        // The ball is moved away from the pickup at (4, 0.5, 4) and the BigJump is spent. Once the
        // held amount is 0, the pickup becomes collidable and visible again within 35 frames.
        Run("move ball 4 0.5 4", "frames 1", "click powerupButtonStyle", "frames 2");
        Assert.Equal(0, Amount(BigJump));
        Run("frames 35");
        Assert.True(bigJump.collider.enabled);
        Assert.True(bigJump.GetComponentInChildren<Renderer>().enabled);

        // The level is finished, retried and confirmed, and Space starts play again. After
        // reloading, the held Fireball pickup is gone, while the never-taken Spikeball and the
        // respawning BigJump are present. The stored Fireball count of 1 is carried over.
        Run("move ball 0 0.5 4", "frames 1", "move ball 0 0.5 19.5", "frames 1", "move ball 0 0.5 20.5", "frames 40", "click retryButtonStyle", "frames 2");
        Run("click confirmButton", "frames 10", "key Space", "frames 10");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Fireball Pickup"));
        Assert.NotNull(GameObject.Find("Spikeball Pickup"));
        Assert.NotNull(GameObject.Find("BigJump Pickup"));
        Assert.Equal(1, Game.CurrentPlayerPowerupAmount(Fireball));
    }

    [Fact]
    public void FireballDashBreaksTheWallInItsPathAndRestoresTheBallAfterItsDuration()
    {
        PlayLevel1();
        PowerupSystem.Singleton.AddPowerup(Fireball);
        PowerupSystem.Singleton.AddPowerup(Fireball);
        // The ball starts at z 8.1, just before the wall at z 9, moving at 2 on z. The dash
        // replaces that with 10 on z, raises the mass to 1000 and the velocity limit to 11. The
        // next frame the wall is swapped for a broken copy at the same position, along with a
        // crush effect.
        Run("move ball 4 0.5 8.1", "frames 1", "set ball Rigidbody.velocity 0 0 2", "click powerupButtonStyle", "frames 2");
        Assert.Equal(new Vector3(0f, 0f, 10f), Ball.rigidbody.velocity);
        Assert.Equal(1000f, Ball.rigidbody.mass);
        Assert.Equal(11f, Ball.velocityLimit);
        Assert.True(Ball.GetComponent<Fireball>().flameTrail.isPlaying);
        Run("frames 1");
        Assert.Null(GameObject.Find("Wall"));
        Assert.Equal(new Vector3(4f, 1f, 9f), GameObject.Find("Broken Wall(Clone)").transform.position);
        Assert.NotNull(GameObject.Find("wall crush effect(Clone)"));

        // A second use while dashing is refused and spends nothing.
        Run("click powerupButtonStyle", "frames 2");
        // Two fireballs were added and only one was spent, because the click during the dash
        // spends nothing.
        Assert.Equal(1, Amount(Fireball));
        Run("frames 15");
        Assert.False(Ball.GetComponent<Fireball>().activated);
        // About 17 frames after the dash starts, the ball is back to a mass of 10 and a limit of
        // 8, and the trail has stopped.
        Assert.Equal(10f, Ball.rigidbody.mass);
        Assert.Equal(8f, Ball.velocityLimit);
        Assert.False(Ball.GetComponent<Fireball>().flameTrail.isPlaying);
    }

    [Fact]
    public void SpikeballSurvivesSpikesBlinksBeforeItEndsAndGivesTheRollingSoundBack()
    {
        PlayLevel1();
        Collect("Spikeball Pickup");
        GameObject spikes = Ball.GetComponent<Spikeball>().spikes;
        Assert.False(spikes.activeSelf);
        Run("click powerupButtonStyle", "frames 2");
        Assert.True(spikes.activeSelf);
        // While spikes are active, the rolling clip is replaced, and the original ball_rolling
        // clip is restored when they end.
        Assert.Equal("rollingSound", Ball.sounder.audio.clip.name);
        Run("contact ball \"Spike Trap\"", "frames 1");
        Assert.True(Ball.alive);

        Run("frames 215");
        // Near the end, the spikes toggle visibility, so two samples 6 frames apart must differ.
        // Sampling the state rather than asserting a fixed value keeps the test independent of
        // which phase the blink is in.
        bool shown = spikes.activeSelf;
        Run("frames 6");
        Assert.NotEqual(shown, spikes.activeSelf);
        Run("frames 90");
        Assert.False(Ball.GetComponent<Spikeball>().Activated);
        Assert.False(spikes.activeSelf);
        Assert.Equal("ball_rolling", Ball.sounder.audio.clip.name);
        // The ball must separate from the trap before a new contact counts. Without the separate
        // step, the earlier touch would still be ongoing and the unprotected ball would not be
        // hit.
        Run("separate ball \"Spike Trap\"", "contact ball \"Spike Trap\"", "frames 1");
        Assert.False(Ball.alive);
    }

    [Fact]
    public void BigJumpAndTheJumpButtonLiftTheBallOnlyFromTheGround()
    {
        PlayLevel1();
        // At a height of 3 the ball is airborne, so the jump does nothing. At 0.5 it is grounded,
        // and the jump sets an upward velocity of exactly 4.
        Run("move ball 4 3 4", "frames 1", "click jumpButtonStyle", "frames 2");
        Assert.Equal(Vector3.zero, Ball.rigidbody.velocity);
        Run("move ball 4 0.5 4", "frames 1", "click jumpButtonStyle", "frames 2");
        Assert.Equal(new Vector3(0f, 4f, 0f), Ball.rigidbody.velocity);

        Ball.rigidbody.velocity = Vector3.zero;
        PowerupSystem.Singleton.AddPowerup(BigJump);
        // An airborne use is refused without spending, so the count stays 1.
        Run("move ball 4 3 4", "frames 1", "click powerupButtonStyle", "frames 2");
        Assert.Equal(1, Amount(BigJump));
        Assert.Equal(Vector3.zero, Ball.rigidbody.velocity);
        Run("move ball 4 0.5 4", "frames 1", "click powerupButtonStyle", "frames 2");
        Assert.Equal(0, Amount(BigJump));
        Run("frames 3");
        // Three frames after the jump, the upward speed is above the ball's velocityLimit. After
        // three more it has been clamped to exactly that limit.
        Assert.True(Ball.rigidbody.velocity.y > Ball.velocityLimit);
        Run("frames 3");
        Assert.Equal(Ball.velocityLimit, Ball.rigidbody.velocity.y);
    }

    [Fact]
    public void ZeroGravityTurnsGravityAlmostOffForItsDurationAndASecondUseEndsItEarly()
    {
        PlayLevel1();
        Collect("ZeroGravity Pickup");
        // One collected and one added gives 2, so the first use leaves 1 and the early cancel
        // spends nothing.
        PowerupSystem.Singleton.AddPowerup(ZeroGravity);
        Run("click powerupButtonStyle", "frames 2");
        // The gravity magnitude during the effect is 0.001, and after the effect it is back to
        // 9.81.
        Assert.Equal(0.001f, Physics.gravity.magnitude, 5);
        Assert.Equal(1, Amount(ZeroGravity));
        Run("click powerupButtonStyle", "frames 2");
        Assert.Equal(9.81f, Physics.gravity.magnitude, 3);
        Assert.Equal(1, Amount(ZeroGravity));

        Run("click powerupButtonStyle", "frames 2");
        Assert.Equal(0.001f, Physics.gravity.magnitude, 5);
        Assert.Equal(0, Amount(ZeroGravity));
        // The third use spends the last one. Gravity is still reduced 87 frames after the click
        // and is normal again by 97 frames.
        Run("frames 85");
        Assert.Equal(0.001f, Physics.gravity.magnitude, 5);
        Run("frames 10");
        Assert.Equal(9.81f, Physics.gravity.magnitude, 3);
    }

    [Fact]
    public void ArrowsCycleAmongHeldTypesAndTheWheelWhilePausedSelectsToo()
    {
        PlayLevel1();
        Collect("Fireball Pickup");
        // The first pickup of a type shows its collected text and adds one to the count. With a
        // single type held, no arrows are drawn.
        Assert.Contains("Fireball collected!", TextsShownIn(0));
        Assert.Equal(1, Amount(Fireball));
        Assert.DoesNotContain("leftArrowStyle", Run("gui"));
        Collect("BigJump Pickup");
        Collect("ZeroGravity Pickup");
        // The last collected type becomes the selection. The arrows cycle in the order Fireball,
        // BigJump, ZeroGravity and wrap at both ends, so right from ZeroGravity goes to Fireball.
        Assert.Equal((int)ZeroGravity, Game.CurrentPlayerSelectedPowerup);
        Run("click rightArrowStyle", "frames 2");
        Assert.Equal((int)Fireball, Game.CurrentPlayerSelectedPowerup);
        Run("key LeftArrow", "frames 2");
        Assert.Equal((int)ZeroGravity, Game.CurrentPlayerSelectedPowerup);
        Run("click leftArrowStyle", "frames 2");
        Assert.Equal((int)BigJump, Game.CurrentPlayerSelectedPowerup);
        Run("key RightArrow", "frames 2");
        Assert.Equal((int)ZeroGravity, Game.CurrentPlayerSelectedPowerup);

        Run("click pauseButton", "frames 5");
        // While paused, the wheel has one child per held type, three here. A scroll of -1 moves
        // the selection from ZeroGravity to BigJump, and resuming removes the wheel and shows the
        // new selection's icon on the powerup button.
        Assert.Equal(3, GameObject.Find("PowerupSelectionWheel").transform.childCount);
        Run("axis \"Mouse ScrollWheel\" -1", "frames 1", "axis \"Mouse ScrollWheel\" 0", "frames 30");
        Assert.Equal((int)BigJump, Game.CurrentPlayerSelectedPowerup);
        Run("click playButton", "frames 2");
        Assert.Null(GameObject.Find("PowerupSelectionWheel"));
        Assert.Contains("[powerupButtonStyle] bigJumpIcon", Run("gui"));
    }

    [Fact]
    public void ShopInTheHubSellsForCoinsRefusesWhenShortAndBothAreKeptAfterARestart()
    {
        EnterHub(3);
        Run("contact ball \"Powerup Shop\"", "frames 2");
        PowerupShop shop = PowerupShop.Current;
        Assert.True(shop.Activated);
        // While the shop is open, the ball is kinematic and the gravity controller is disabled, so
        // the ball stays still.
        Assert.True(Ball.rigidbody.isKinematic);
        Assert.False(Level.Current.gravityController.enabled);
        Assert.Contains("[shopPriceStyle]", Run("gui"));

        Run("click buyButton", "frames 2");
        // The purchase is only shown in the GUI: the display drops from 3 to 1 coin, while
        // Game.CurrentPlayerCoin still reads 3. At that price a second purchase with 1 coin left
        // fails and leaves the bought amount at 1.
        Assert.Contains("\"1\" [playerCoinTextStyle]", Run("gui"));
        Assert.Contains("buySuccessfulSound", AudioSource.OneShots);
        Run("click buyButton", "frames 2");
        Assert.Contains("buyFailedSound", AudioSource.OneShots);
        Assert.Contains("\"1\" [playerPowerupAmountStyle]", Run("gui"));
        Assert.Equal(3, Game.CurrentPlayerCoin);

        // Accept commits the purchase: the stored coins become 1, the Fireball count becomes 1,
        // and the ball is released. The button is drawn disabled, and the values persist through
        // quit and Start.
        Run("click acceptButton", "frames 2");
        Assert.False(shop.Activated);
        Assert.False(Ball.rigidbody.isKinematic);
        Assert.True(Level.Current.gravityController.enabled);
        Assert.Equal(1, Game.CurrentPlayerCoin);
        Assert.Equal(1, Amount(Fireball));
        Assert.Contains("[powerupButtonStyle] fireballIcon (disabled)", Run("gui"));
        Run("quit");

        Start();
        Assert.Equal(1, Game.CurrentPlayerCoin);
        Assert.Equal(1, Game.CurrentPlayerPowerupAmount(Fireball));
    }

    [Fact]
    public void ShopStandShowsOnlyOnceAPowerupTypeWasEverCollected()
    {
        Start();
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Run("click playButton", "frames 60");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        // Finishing a level alone does not bring the stand. It appears once a type has been
        // gained, which EnterHub does.
        Assert.Null(GameObject.Find("Powerup Shop Stand"));

        EnterHub(0);
        Assert.NotNull(GameObject.Find("Powerup Shop Stand"));
    }

    [Fact]
    public void CancelKeepsTheCoinsAndTheShopOpensAgainOnlyAfterTheBallLeftIt()
    {
        EnterHub(20);
        // Cancel drops the pending purchase, so the coins stay at 20 and the Fireball count stays
        // at 0.
        Run("contact ball \"Powerup Shop\"", "frames 2", "click buyButton", "frames 2", "click cancelButton", "frames 2");
        Assert.False(PowerupShop.Current.Activated);
        Assert.False(Ball.rigidbody.isKinematic);
        Assert.Equal(20, Game.CurrentPlayerCoin);
        Assert.Equal(0, Amount(Fireball));

        // A contact that continues from before does not reopen the shop. It takes a separate
        // followed by a new contact, and the reopened shop shows the unchanged 20 coins and 0
        // bought.
        Run("contact ball \"Powerup Shop\"", "frames 2");
        Assert.False(PowerupShop.Current.Activated);
        Run("separate ball \"Powerup Shop\"", "contact ball \"Powerup Shop\"", "frames 2");
        Assert.True(PowerupShop.Current.Activated);
        string gui = Run("gui");
        Assert.Contains("\"20\" [playerCoinTextStyle]", gui);
        Assert.Contains("\"0\" [playerPowerupAmountStyle]", gui);
    }
}
