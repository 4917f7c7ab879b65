/*
 * Drives the game through Play and checks the player's body, abilities and action buttons. Each
 * test starts on a fresh save folder, buys whatever it needs in the shop, and then types timed
 * axis, click and wait lines. The scene's fixed places (berries, deer, rock, lake, wall) are
 * reached by holding an axis for a set time, so changing move speeds or waits moves the player
 * elsewhere. The helpers read Player.Instance afresh on each call, so they stay valid across
 * restarts.
 */
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Resolved on every use, so after a Restart or EnterGame it names the newly built player and
    /// not one from an earlier scene.
    /// </summary>
    private static Player Me => Player.Instance;

    private static Vector3 At => Me.transform.position;

    /// <summary>
    /// activeInHierarchy is used, so a button under an inactive parent counts as hidden.
    /// </summary>
    private static bool Shown(string name) => Program.Find(name).activeInHierarchy;

    /// <summary>
    /// Play.Get fails the test when the object is missing, so a missing button is an error and not
    /// false.
    /// </summary>
    private static bool Usable(string name) => Shown(name) && Play.Get<Button>(name).interactable;

    private static float Stat<T>() where T : Stat => Me.GetAbility<T>().Value;

    [Fact]
    public void SetupTakesTheSavedAnimalItsKindAgeSkinAndLevels()
    {
        // 650 pays for the bear (500) and the first attack upgrade (150), the prices ShopTests
        // charges.
        Play.Start();
        GameManager.Instance.AddMoney(650);
        Play.EnterGame("click ShopButton", "click BEAR", "click CloseShop");
        Play.Type("click ShopButton", "click AbilitiesTab", "click UpgradeAttack", "click CloseShop");
        // Restarting on the same save folder makes the second start read the bear, its skin and
        // its attack level back from the save.
        Play.Restart(Application.persistentDataPath);
        Play.EnterGame();
        Assert.True(Shown("Player/BearModel"));
        Assert.False(Shown("Player/WolfModel"));
        // "Grey" is the bear's default skin, the only one bought on a first start.
        Assert.Equal("BEAR Grey", Program.Find("Player/BearModel").GetComponent<Renderer>().sharedMaterial.name);
        // The bear's kind lists super attack and smash but no howl; a cub holds super attack off.
        Assert.Contains(Me.GetAbility<KindAbility>(), Me.GetAbility<HowlAbility>().deactivators);
        // An empty list means nothing holds the bear's smash off.
        Assert.Empty(Me.GetAbility<BreakAbility>().deactivators);
        Assert.DoesNotContain(Me.GetAbility<KindAbility>(), Me.GetAbility<SuperAttackAbility>().deactivators);
        Assert.False(Shown("Howl"));
        Assert.False(Shown("SuperAttack"));
        AttackAbility attack = Me.GetAbility<AttackAbility>();
        // The level comes back from the save, and the damage is the per-level entry at that index.
        Assert.Equal(1, attack.level);
        Assert.Equal(attack.perLevelDamage[1], attack.damage);
        // The cub's multiplier; ShopTests shows the elder at 1.2.
        Assert.Equal(0.6f, attack.damageMultiplier, 3);
        // The bear's kind gives 1.5 times the health, the cub's age 0.6 of that.
        Assert.Equal(100f * 1.5f * 0.6f, Me.GetAbility<Health>().maxValue, 2);
        // The cub's scale of 0.6 also sets the body's size.
        Assert.Equal(0.6f, Me.transform.localScale.x, 3);
        Assert.Equal(new Vector3(0f, 0.75f, -1.8f), Me.transform.Find("CameraTarget").localPosition);
        // With no save to read, the model follows the index it is given.
        foreach (SaveManager save in Object.FindObjectsOfType<SaveManager>())
        {
            // DestroyImmediate removes every SaveManager within this frame, so SetCustom below
            // finds no save to read.
            Object.DestroyImmediate(save.gameObject);
        }
        CustomizeModelAbility model = Me.GetAbility<CustomizeModelAbility>();
        // With the name emptied the model cannot be chosen by animal name, so SetCustom(0) must
        // pick it by index, and index 0 is the wolf.
        model.currentAnimalName = string.Empty;
        model.SetCustom(0);
        Assert.True(Shown("Player/WolfModel"));
    }

    [Fact]
    public void HealthUpgradeRaisesTheMaximumByItsLevelBonus()
    {
        Play.Start();
        Play.EnterGame();
        GameManager.Instance.AddMoney(100);
        Play.Type("click ShopButton", "click AbilitiesTab", "click UpgradeHealth", "click CloseShop");
        // 100 buys the first health level: (100 + 10) × 0.6 = 66 for the cub.
        Assert.Equal((100f + 10f) * 0.6f, Me.GetAbility<Health>().maxValue, 2);
    }

    [Fact]
    public void WalksJumpsLongJumpsAndHowls()
    {
        Play.Start();
        // 150 is the first FlightDistance level, which the long jump's reach below depends on.
        GameManager.Instance.AddMoney(150);
        Play.EnterGame("click ShopButton", "click AbilitiesTab", "click UpgradeFlightDistance", "click CloseShop");
        Play.Type("axis Forward 1", "wait 1", "axis Forward 0");
        // One second of full forward input carries the wolf 2 to 3 m.
        Assert.InRange(At.z, 2f, 3f);
        Play.Type("click Jump", "wait 0.2");
        // Near the top of the jump after 0.2 s; 1.5 s later it must be back on the ground.
        Assert.True(At.y > 0.5f, "jumped " + At);
        Play.Type("wait 1.5");
        Assert.Equal(0f, At.y, 2);
        // Taken before the long jump, so the reach below is measured from the take-off point.
        float z = At.z;
        Play.Type("click LongJump", "wait 0.5");
        Assert.True(At.y > 1.5f, "long jump " + At);
        // The long jump spends endurance: from 100 it should sit between 65 and 75.
        Assert.InRange(Stat<Endurance>(), 65f, 75f);
        Play.Type("wait 1");
        // FlightDistance at level 1 gives the reach, whatever the body carried from walking.
        Assert.InRange(At.z - z, 6.98f, 7.02f);
        Play.Type("click Howl");
        // The howl refills endurance to 100 and starts its cool-down.
        Assert.Equal(100f, Stat<Endurance>());
        Assert.False(Usable("Howl"));
        // Its cool-down of 20 s at level 0 greys the button, half gone after 10 s.
        ButtonCoolDown coolDown = Me.GetAbility<HowlAbility>().buttonCoolDown;
        // A multiplier of 1 leaves the 20 s cool-down unscaled, so 10 s gives a fill of 10 / 20 =
        // 0.5.
        Assert.Equal(1f, coolDown.CD_multiplier);
        Play.Type("wait 10");
        Assert.False(Usable("Howl"));
        Assert.InRange(coolDown.coolDownImage.fillAmount, 0.45f, 0.55f);
        // A body on a character controller falls as gravity has it: 1.2 m in half a second.
        Animal body = new GameObject("Body", typeof(CharacterController)).AddComponent<Animal>();
        body.transform.position = new Vector3(0f, 10f, -20f);
        Play.Type("wait 0.5");
        Assert.InRange(body.transform.position.y, 8.5f, 9f);
    }

    [Fact]
    public void FliesAboveTheLakeLandsFloatsAndDrinksOnlyOverWater()
    {
        Play.Start();
        Play.EnterGame("click ShopButton", "click CloseShop");
        // One second of upward input lifts it past 2 m, and flying hides both Fly and Jump.
        Play.Type("click Fly", "axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.True(At.y > 2f);
        Assert.False(Shown("Fly"));
        Assert.False(Shown("Jump"));
        // 5.5 s forward puts it over the lake; 3 s of descending is stopped by the water at 0.45 m
        // or more.
        Play.Type("axis Forward 1", "wait 5.5", "axis Forward 0", "axis Vertical -1", "wait 3", "axis Vertical 0");
        Assert.InRange(At.z, 19.5f, 26f);
        Assert.True(At.y >= 0.45f, "above the water " + At);
        // Water is no place to land.
        Assert.False(Shown("Land"));
        Assert.False(Shown("Drink"));
        // Still descending and moving forward, it passes the shore (z > 32) and comes down to the
        // ground.
        Play.Type("axis Vertical -1", "axis Forward 1", "wait 3.5", "axis Forward 0", "wait 1", "axis Vertical 0");
        Assert.True(At.z > 32f && At.y < 0.2f, "over the shore " + At);
        Assert.True(Shown("Land"));
        // After landing it turns for 1.5 s and walks 2 s back into the lake, ending between z 20
        // and 30.
        Play.Type("click Land", "axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "axis Forward 1", "wait 2", "axis Forward 0", "wait 0.5");
        Assert.InRange(At.z, 20f, 30f);
        Assert.True(Me.GetAbility<MoveAbility>().active);
        // In the water WaterSurfAbility holds the jump off while Drink becomes usable.
        Assert.Contains(Me.GetAbility<WaterSurfAbility>(), Me.GetAbility<JumpAbility>().deactivators);
        Assert.False(Shown("Jump"));
        Assert.True(Usable("Drink"));
        // Below 95 shows the water stat dropped during the run, so the refill to 100 is visible.
        Assert.True(Stat<WaterStat>() < 95f);
        Play.Type("click Drink");
        Assert.Equal(100f, Stat<WaterStat>());
        // Back to the shore: once the ray from the mouth misses the water, the lake still in the
        // trigger does not keep the drink.
        DrinkAbility drink = Me.GetAbility<DrinkAbility>();
        // Records whether any step had the lake among the drink's activators while the Drink
        // button was hidden.
        bool lakeInTriggerOnly = false;
        Play.Type("axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "axis Forward 1");
        // At most 60 steps of 0.1 s, ending earlier once the player reaches z 33 on the shore.
        for (int i = 0; i < 60 && At.z < 33f; i++)
        {
            Play.Type("wait 0.1");
            lakeInTriggerOnly |= drink.activators.Count > 0 && !Shown("Drink");
            // Drink may only show while the drink ability's position is still short of the shore
            // line at z 31.3.
            Assert.True(!Shown("Drink") || drink.transform.position.z < 31.3f, "drink on the shore " + drink.transform.position);
        }
        Play.Type("axis Forward 0");
        Assert.True(lakeInTriggerOnly);
        Assert.False(Shown("Drink"));
        Assert.True(Shown("Jump"));
    }

    [Fact]
    public void HuntOnlyWhenGrownKillsCarriesOffAndEatsThePrey()
    {
        Play.Start();
        Play.EnterGame();
        // 0.6 s of walking brings the deer within reach; the 2 s wait lets the hunt button update.
        Play.Type("axis Forward 1", "wait 0.6", "axis Forward 0", "wait 2");
        // A cub's age holds the hunt off, though the deer grazes in reach.
        Assert.False(Shown("Hunt"));
        // 250 buys the next age (Young), which lifts the cub's hold on the hunt.
        GameManager.Instance.AddMoney(250);
        Play.Type("click ShopButton", "click AgesTab", "click BuyAge", "click CloseShop", "wait 1.5");
        Assert.True(Usable("Hunt"));
        Bot deer = Play.Get<Bot>("Deer");
        // Within 0.7 s the hunt kills the deer, puts it in the mouth, costs endurance and leaves
        // walking on.
        Play.Type("click Hunt", "wait 0.7");
        Assert.Equal(0f, deer.GetAbility<Health>().Value);
        Assert.Same(deer.GetComponent<Food>(), Me.GetAbility<GrabAbility>().foodInMouth);
        Assert.True(Stat<Endurance>() < 80f);
        Assert.True(Me.GetAbility<MoveAbility>().active);
        Play.Type("axis Forward 1", "wait 1", "axis Forward 0");
        // After a second of walking the deer stays within 1.5 m, carried along with the player.
        Assert.True((deer.transform.position - At).magnitude < 1.5f, "carried");
        // Grab with food in the mouth drops it: the mouth empties, the deer lies at ground height
        // and has no parent.
        Play.Type("click Grab", "wait 0.3");
        Assert.Null(Me.GetAbility<GrabAbility>().foodInMouth);
        Assert.Equal(0f, deer.transform.position.y, 2);
        Assert.Null(deer.transform.parent);
        Assert.True(Usable("Eat"));
        Play.Type("click Eat", "wait 3.5");
        // The comparison with null also holds for a destroyed Unity object, which is how the eaten
        // deer shows up.
        Assert.True(deer == null);
        // What is found of it now is the prefab, which never woke.
        Assert.Contains("Deer hidden by its parent", Play.Output(() => Play.Type("look Deer")));
    }

    [Fact]
    public void BearBitesAndSuperAttackSmashTheRock()
    {
        Play.Start();
        // 1150 = bear 500 + super attack tab 400 + next age 250.
        GameManager.Instance.AddMoney(1150);
        Play.EnterGame("click ShopButton", "click BEAR", "click CloseShop");
        Play.Type("click ShopButton", "click SuperAttackTab", "click Buy", "click AgesTab", "click BuyAge", "click CloseShop");
        // The bear walks and turns at 0.9 of the wolf's speed (its kinds sheet row).
        Play.Type("axis Horizontal 1", "wait 0.15", "axis Horizontal 0", "axis Forward 1", "wait 3.35", "axis Forward 0", "wait 0.5");
        Breakeable rock = Play.Get<Breakeable>("Rock");
        // The turn of 0.15 s and 3.35 s of walking must end within 2 m of the rock.
        Assert.True((At - rock.transform.position).magnitude < 2f, "at the rock " + At);
        Play.Type("click Attack", "wait 0.5");
        // A bite of 10, times the bear's 1.3 attack and the young age's 0.8.
        Assert.Equal(20f - 10f * 1.3f * 0.8f, rock.strength, 2);
        // After one bite the rock holds 20 − 10.4 = 9.6; the bought tab and the grown age leave
        // the super attack usable.
        Assert.True(Usable("SuperAttack"));
        Play.Type("click SuperAttack", "wait 0.1");
        // The super attack destroys the rock outright.
        Assert.True(rock == null);
        // Of the bear's 120 endurance (1.2 times 100) the super attack took 30.
        Assert.InRange(Stat<Endurance>(), 120f - 30f - 5f, 120f - 30f);
        // The super attack is greyed out on its cool-down after use.
        Assert.False(Usable("SuperAttack"));
    }

    [Fact]
    public void WolfBitesLeaveTheRockWhole()
    {
        Play.Start();
        Play.EnterGame();
        Play.Type("axis Horizontal 1", "wait 0.15", "axis Horizontal 0", "axis Forward 1", "wait 4", "axis Forward 0", "wait 0.5");
        Breakeable rock = Play.Get<Breakeable>("Rock");
        // Checks that the rock really is inside the attack trigger, so the unchanged strength
        // below comes from the kind and not from distance.
        Assert.Contains(rock.gameObject, Me.GetAbility<AttackAbility>().trigger.collidedObjects);
        // Two bites, each followed by a wait, in case a single bite were simply missed.
        Play.Type("click Attack", "wait 0.5", "click Attack", "wait 0.5");
        // The wolf's kind has no smash.
        Assert.Equal(20f, rock.strength);
    }

    [Fact]
    public void EatsTheBerriesInReachWithTheProgressShown()
    {
        Play.Start();
        Play.EnterGame();
        // Neither Eat nor Grab shows until food is in reach.
        Assert.False(Shown("Eat"));
        Assert.False(Shown("Grab"));
        Play.Type("axis Forward 1", "wait 1.5", "axis Forward 0");
        // 1.5 s of walking would go further, but the berries block the way before z 4.5.
        Assert.True(At.z < 4.5f, "the berries stop the walk " + At);
        Assert.True(Usable("Eat"));
        Food berries = Play.Get<Food>("Berries");
        Play.Type("click Eat", "wait 1");
        Assert.True(Shown("Progress"));
        // One second in, the eating progress bar is partly filled and satiety is already near
        // full.
        Assert.InRange(Play.Get<Image>("ProgressBar").fillAmount, 0.3f, 0.9f);
        Assert.True(Stat<Satiety>() > 99.5f);
        Play.Type("wait 1.5");
        // 2.5 s after the Eat click the berries are destroyed and the Eat button goes away.
        Assert.True(berries == null);
        Assert.False(Shown("Eat"));
    }

    [Fact]
    public void ClimbsTheWallWithTheFallButtonShownAndWalksBackDown()
    {
        Play.Start();
        Play.EnterGame();
        Assert.False(Shown("Fall"));
        // Three turn-and-walk legs lead to the foot of the wall; the last turn faces it before
        // Climb and 3 s of upward input.
        Play.Type("axis Horizontal -1", "wait 0.75", "axis Horizontal 0", "axis Forward 1", "wait 3", "axis Forward 0");
        Play.Type("axis Horizontal 1", "wait 0.75", "axis Horizontal 0", "axis Forward 1", "wait 4", "axis Forward 0");
        Play.Type("axis Horizontal -1", "wait 0.75", "axis Horizontal 0", "click Climb", "axis Vertical 1", "wait 3", "axis Vertical 0");
        Assert.True(At.y > 2.5f && At.x < -9f, "up the wall " + At);
        Assert.True(Usable("Fall"));
        // Climbing costs endurance.
        Assert.True(Stat<Endurance>() < 100f);
        Play.Type("click Walk", "wait 2");
        // Walk takes it back down to the ground with its up vector turned back to vertical (y >
        // 0.99).
        Assert.True(At.y < 0.05f && Me.transform.up.y > 0.99f, "level on the ground " + At + " up " + Me.transform.up);
        Assert.False(Shown("Fall"));
        // Up again, a little askew, and off: it drops clear of the wall, the ground ends the fall,
        // and it walks on.
        Play.Type("axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "click Climb", "axis Vertical 1", "wait 1.5", "axis Vertical 0");
        Assert.True(At.y > 2.5f, "up again " + At);
        Play.Type("click Fall", "wait 1.5");
        Assert.True(At.y < 0.05f, "fallen " + At);
        // After the fall, gravity is off again once the ground has ended it.
        Assert.False(Me.useGravity);
        float z = At.z;
        Play.Type("click Walk", "axis Forward 1", "wait 1", "axis Forward 0");
        Assert.True(Me.GetAbility<MoveAbility>().active);
        // The check uses the absolute distance, since the askew climb may leave it facing either
        // way along z.
        Assert.True(Mathf.Abs(At.z - z) > 2f, "walked on " + At);
    }

    [Fact]
    public void AngryAnimalsShowHealthBarsThatFollowTheirHealth()
    {
        // StartAngry sets GAME_ANGRY only for the duration of Start, so later starts in this test
        // run without it.
        Play.StartAngry();
        Play.EnterGame();
        Image bar = Play.Get<Image>("Player/HealthBarAbility/HealthBarCanvas(Clone)/Frame/Bar");
        Assert.Equal(1f, bar.fillAmount, 2);
        // The deer gets its own health bar canvas as well.
        Assert.NotNull(Program.Find("Deer").GetComponentInChildren<HealthBarAbility>().GetComponentInChildren<Canvas>());
        Me.GetAbility<Health>().ApplyDamage(null, "bitten", 30f);
        Play.Type("wait 2");
        // On a cub's maximum of 60 (100 × 0.6), 30 damage leaves a fill of 0.5; the range accepts
        // up to 0.6 after the 2 s wait.
        Assert.InRange(bar.fillAmount, 0.5f, 0.6f);
        // Out of that mode no bar is made.
        Play.Start();
        Play.EnterGame();
        Assert.Null(Program.Find("Player/HealthBarAbility/HealthBarCanvas(Clone)"));
    }
}
