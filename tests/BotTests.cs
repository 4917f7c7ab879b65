/*
 * Tests how bots are spawned into areas around the player, how far bots are dropped and refilled,
 * how recruiting, map marks and each animal's behaviour work. Each test starts through EnterGame.
 * It starts the program, seeds Unity's random generator so the spawn rolls repeat, enters the
 * game, waits a fifth of a second and returns the player singleton. The tests move the player by
 * setting its transform and let game time pass by typing "wait" commands to Play. Bots are then
 * found either under their area container or by object name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BotTests
{
    private static Player EnterGame()
    {
        Play.Start();
        // The seed is set before EnterGame, so the rolls made while the game scene fills come out
        // the same on every run.
        Random.InitState(3);
        Play.EnterGame();
        Play.Type("wait 0.2");
        return Player.Instance;
    }

    private static Bot[] Area(string name)
    {
        // Passing true also returns inactive bots. So Assert.Empty on an area means its bots were
        // removed, not just switched off.
        return Program.Find("BotAreasContainer/" + name).GetComponentsInChildren<Bot>(true);
    }

    private static Bot First(string name)
    {
        // Unity's FindObjectsOfType without the flag skips inactive objects. First throws if no
        // active bot has the name, which fails the test at once.
        return Object.FindObjectsOfType<Bot>().First(b => b.name == name);
    }

    [Fact]
    public void AreasFillTheRingAroundThePlayerDropFarBotsAndRefill()
    {
        Player player = EnterGame();
        // There are eight forest bots, each 15 to 90 units from the world origin.
        Assert.Equal(8, Area("Forest").Length);
        Assert.All(Area("Forest"), b => Assert.InRange(Vector3.Distance(b.transform.position, Vector3.zero), 15f, 90f));
        Bot bear = Assert.Single(Area("Den"));
        Assert.Single(Area("Road"));
        Bot[] wolves = Area("Forest").Where(b => b.name == "Wolf(Clone)").ToArray();
        Assert.NotEmpty(wolves);
        // There is one PetMark for each forest wolf plus one more. For example, with three wolves
        // there are four marks, and only the extra one is left once the forest empties.
        Assert.Equal(wolves.Length + 1, Object.FindObjectsOfType<Transform>().Count(t => t.name == "PetMark(Clone)"));
        // The boss mark is kept as a Transform so its position can be compared with the bear's
        // after the bear comes back.
        Transform bossMark = Program.Find("BossMark(Clone)").transform;

        // This point is about 170 units from the origin (the square root of 2 × 120²), well past
        // the 90-unit ring.
        player.transform.position = new Vector3(-120f, 0f, -120f);
        Play.Type("wait 3");
        // The forest bots are gone, while the den's bear and the road bot stay in the scene
        // switched off. That is why the bear reference is still usable below.
        Assert.Empty(Area("Forest"));
        Assert.False(bear.gameObject.activeSelf);
        Assert.False(Area("Road")[0].gameObject.activeSelf);
        Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.name == "PetMark(Clone)"));

        player.transform.position = Vector3.zero;
        Play.Type("wait 3");
        // Back at the origin, the ring is filled to eight again and the same bear object is
        // switched back on.
        Assert.Equal(8, Area("Forest").Length);
        Assert.True(bear.gameObject.activeSelf);
        // The mark is compared only after three more seconds, and then must sit over the bear in x
        // and z to three decimals.
        Play.Type("wait 3");
        Assert.Equal(bear.transform.position.x, bossMark.position.x, 3);
        Assert.Equal(bear.transform.position.z, bossMark.position.z, 3);
    }

    [Fact]
    public void ARecruitedForestWolfLeavesItsArea()
    {
        Player player = EnterGame();
        // With Strays gone, the isAlly check below shows that the Recruit click reached this
        // forest wolf.
        Object.Destroy(Program.Find("Strays"));
        Bot wolf = Area("Forest").First(b => b.name == "Wolf(Clone)");
        // The wolf is put 1.5 units from the origin, in reach of the player standing there.
        wolf.transform.position = new Vector3(0f, 0f, 1.5f);
        Play.Type("wait 0.5", "click Recruit", "wait 0.2");
        Assert.True(wolf.GetAbility<AllyAbility>().isAlly);

        // Left far behind, an area's bot is dropped; the ally is not the area's any more.
        player.transform.position = new Vector3(-120f, 0f, -120f);
        Play.Type("wait 3");
        // Unity overloads == so that a destroyed object equals null. This passing therefore means
        // the recruited wolf was not dropped with the forest.
        Assert.True(wolf != null);
    }

    [Fact]
    public void WithoutTheLegendAllyBotsGetTheYellowFallbackMark()
    {
        Player player = EnterGame();
        // The legend is destroyed before leaving and coming back. That way the forest wolves
        // checked below are spawned anew, while no legend exists.
        Object.Destroy(Program.Find("MapLegendController"));
        player.transform.position = new Vector3(-120f, 0f, -120f);
        Play.Type("wait 3");
        player.transform.position = Vector3.zero;
        Play.Type("wait 3");
        Bot[] wolves = Area("Forest").Where(b => b.name == "Wolf(Clone)").ToArray();
        Assert.NotEmpty(wolves);
        // Each new wolf's mark renderer must be yellow and its mark must sit under the MapMarks
        // object.
        Assert.All(wolves, w => Assert.Equal(Color.yellow, w.mapMark.GetComponentInChildren<Renderer>().material.color));
        Assert.All(wolves, w => Assert.Equal("MapMarks", w.mapMark.transform.parent.name));
    }

    [Fact]
    public void HyenaChasesBitesCopiesTheMoveAndLetsGoPastTheLeash()
    {
        Player player = EnterGame();
        Bot hyena = First("Hyena(Clone)");
        AgressiveAbility agressive = hyena.GetAbility<AgressiveAbility>();
        // Five units off, the hyena takes the player as its path target and its peaceful behaviour
        // switches off.
        player.transform.position = hyena.transform.position + new Vector3(5f, 0f, 0f);
        Play.Type("wait 2.5");
        Assert.True(agressive.activated);
        Assert.Same(player.transform, hyena.GetAbility<PathFindAbility>().target);
        Assert.False(hyena.GetAbility<PeacefulAbility>().active);
        // After the player's Climb, the hyena's wall move is on and its ground move is off. After
        // Walk, six seconds give it time to reach the player and bite.
        Play.Type("click Climb", "wait 1");
        Assert.True(hyena.GetAbility<WallMoveAbility>().active);
        Assert.False(hyena.GetAbility<MoveAbility>().active);
        Play.Type("click Walk", "wait 6");
        Health health = player.GetAbility<Health>();
        Assert.True(health.Value < health.maxValue, "bitten");

        // Forty units away, past the leash, the aggression ends and the peaceful behaviour is back
        // on.
        player.transform.position = hyena.transform.position + new Vector3(40f, 0f, 0f);
        Play.Type("wait 2.5");
        Assert.False(agressive.activated);
        Assert.True(hyena.GetAbility<PeacefulAbility>().active);
    }

    [Fact]
    public void HurtDeerFleesAndHitBoarTurnsAgressive()
    {
        Player player = EnterGame();
        Bot deer = First("Deer");
        // The deer is hit with the player's attack. After two seconds, its path target is a point
        // under a container whose name ends in "Points".
        deer.GetAbility<Health>().ApplyDamage(player.GetAbility<AttackAbility>(), "bite", 5f, true, true);
        Play.Type("wait 2");
        Assert.EndsWith("Points", deer.GetAbility<PathFindAbility>().target.parent.name);
        // The deer must end more than one unit from (3, 0, 3) to count as having fled.
        Assert.True(Vector3.Distance(deer.transform.position, new Vector3(3f, 0f, 3f)) > 1f, "fled");

        Bot boar = First("Boar(Clone)");
        // The boar starts not aggressive, and a single hit switches its aggression on and its
        // peaceful behaviour off.
        Assert.False(boar.GetAbility<AgressiveAbility>().active);
        boar.GetAbility<Health>().ApplyDamage(player.GetAbility<AttackAbility>(), "bite", 5f, true, true);
        Assert.True(boar.GetAbility<AgressiveAbility>().active);
        Assert.False(boar.GetAbility<PeacefulAbility>().active);
        // After the second hit, its path target is the player.
        boar.GetAbility<Health>().ApplyDamage(player.GetAbility<AttackAbility>(), "bite", 5f, true, true);
        Assert.Same(player.transform, boar.GetAbility<PathFindAbility>().target);
        // Its peaceful wander, held off, no longer leads it away: it comes and bites.
        player.transform.position = boar.transform.position + new Vector3(12f, 0f, 0f);
        Play.Type("wait 8");
        Assert.True(player.GetAbility<Health>().Value < player.GetAbility<Health>().maxValue, "bitten");
    }

    [Fact]
    public void StrayBossIsLedHomeAndCarWrecksOnTheAnimalItHits()
    {
        Player player = EnterGame();
        Bot bear = First("Bear(Clone)");
        // Shifting the bear 25 units along −z makes it a stray. Within 2.5 seconds its path target
        // is BossStartPos.
        bear.transform.position += new Vector3(0f, 0f, -25f);
        Play.Type("wait 2.5");
        Transform home = bear.GetAbility<PathFindAbility>().target;
        Assert.Equal("BossStartPos", home.name);
        // Chasing, it lets go past the leash too.
        AgressiveAbility agressive = bear.GetAbility<AgressiveAbility>();
        bear.transform.position = home.position;
        player.transform.position = home.position + new Vector3(5f, 0f, 0f);
        Play.Type("wait 2.5");
        Assert.Same(player.transform, bear.GetAbility<PathFindAbility>().target);
        bear.transform.position = home.position + new Vector3(0f, 0f, -25f);
        // Act is called directly, so the leash check runs at once instead of waiting for the
        // bear's own timing.
        bear.GetAbility<BossAbility>().Act();
        Assert.False(agressive.activated);
        Assert.Same(home, bear.GetAbility<PathFindAbility>().target);

        Bot car = First("Car(Clone)");
        // The car drives to a point under CarPoints.
        Assert.Equal("CarPoints", car.GetAbility<PathFindAbility>().target.parent.name);
        Vector3 start = car.transform.position;
        // This waits at most 20 × 0.5 = 10 seconds for the car to have moved two units, so it is
        // under way before the player steps in front.
        for (int i = 0; i < 20 && Vector3.Distance(start, car.transform.position) < 2f; i++)
        {
            Play.Type("wait 0.5");
        }
        // The player stands four units ahead along the car's heading.
        player.transform.position = car.transform.position + car.transform.forward * 4f;
        Play.Type("wait 1.5");
        // The wrecked car has every axis frozen and zero health. The player it hit has lost
        // between 48 and 50 health.
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.rb.constraints);
        Assert.Equal(0f, car.GetAbility<Health>().Value);
        Assert.InRange(player.GetAbility<Health>().Value, player.GetAbility<Health>().maxValue - 50f, player.GetAbility<Health>().maxValue - 48f);
    }
}
