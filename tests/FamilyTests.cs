/*
 * Tests the player's group: recruiting, saving and restoring allies, the group-size cap and shop
 * upgrade, making and feeding cubs, and pack allies in angry mode. EnterGame seeds the random
 * generator and, for an adult start, writes the ages shop's keys to PlayerPrefs before entering
 * the game, so the game reads them as it starts. Saved state is then checked through PlayerPrefs
 * keys. Other tests save these keys and call Play.Restart to check what a new start rebuilds from
 * them.
 */
using GameCore;
using UnityEngine;
using Xunit;

public class FamilyTests
{
    private static void EnterGame(bool adult)
    {
        Play.Start();
        Random.InitState(7);
        if (adult)
        {
            // The ages shop's save: the adult age bought and chosen.
            PlayerPrefs.SetInt("Customizable_AgeAbility_selected", 2);
            // Ages 0, 1 and 2 are all marked bought, so the selected index 2 is one the shop owns.
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Customizable_AgeAbility_" + i + "_bought", 1);
            }
        }
        Play.EnterGame();
        Play.Type("wait 0.2");
    }

    [Fact]
    public void RecruitedWolfJoinsIsSavedAndComesBackCappedOnTheNextStart()
    {
        EnterGame(false);
        Bot stray = Play.Get<Bot>("Wolf");
        Assert.True(Program.Find("Recruit").activeSelf);
        Play.Type("click Recruit", "wait 0.5");
        GetAllysAbility group = Player.Instance.GetAbility<GetAllysAbility>();
        // The group holds exactly this wolf's AllyAbility. The Recruit button is hidden
        // afterwards.
        Assert.Equal(new[] { stray.GetAbility<AllyAbility>() }, group.allies);
        Assert.Equal("You've got a new animal in your group!", Play.Get<UnityEngine.UI.Text>("Info").text);
        Assert.False(Program.Find("Recruit").activeSelf);
        // The ally count, name and cub flag are written to PlayerPrefs right away, on recruiting.
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount0"));
        Assert.Equal("Wolf", PlayerPrefs.GetString("ally_0_name0"));
        Assert.Equal(1, PlayerPrefs.GetInt("ally_0_canMakeChild0"));
        // Hurt, it still follows the player.
        stray.GetAbility<Health>().ApplyDamage(null, "bite", 10f);
        // The player walks forward for three seconds and stands for three. The hurt wolf must end
        // within three units of the player.
        Play.Type("axis Forward 1", "wait 3", "axis Forward 0", "wait 3");
        Assert.True(Vector3.Distance(stray.transform.position, Player.Instance.transform.position) < 3f, "the hurt ally follows");

        // PlayerPrefs are saved before Restart, so the new start can read the ally back.
        PlayerPrefs.Save();
        Play.Restart(Application.persistentDataPath);
        // The missions load needs about five seconds; the extra four let the restored ally reach
        // the player.
        Play.Type("click Missions", "wait 6", "wait 4");
        // The group is fetched again, because the restart made a new player.
        group = Player.Instance.GetAbility<GetAllysAbility>();
        AllyAbility ally = Assert.Single(group.allies);
        Assert.Equal("Wolf(Clone)", ally.animal.name);
        Assert.True(ally.isAlly);
        Assert.Same(Player.Instance.transform, ally.GetAbility<PathFindAbility>().target);
        Assert.True(Vector3.Distance(ally.animal.transform.position, Player.Instance.transform.position) < 3f, "the ally follows");

        // The stray stands in reach again; level 0 allows one animal.
        Play.Type("click Recruit", "wait 0.2");
        Assert.Single(group.allies);
        // At the cap, Recruit leaves the group as it is, shows the upgrade hint and does not make
        // the stray an ally.
        Assert.Equal("Upgrade your group ability in shop to get more animals!", Play.Get<UnityEngine.UI.Text>("Info").text);
        Assert.False(Play.Get<Bot>("Wolf").GetAbility<AllyAbility>().isAlly);
        // A group level in the shop makes room for one more.
        GameManager.Instance.AddMoney(300);
        Play.Type("click ShopButton", "click AbilitiesTab", "click UpgradeGroup", "click CloseShop", "click Recruit", "wait 0.2");
        Assert.Equal(2, group.allies.Count);
        Assert.Equal(2, PlayerPrefs.GetInt("alliesCount0"));
    }

    [Fact]
    public void MotherMakesCubsThatAreFedAndGrowIntoTheGroup()
    {
        EnterGame(true);
        Bot mother = Play.Get<Bot>("Wolf");
        Play.Type("click Recruit", "wait 0.2");
        Assert.True(Program.Find("MakeChild").activeSelf);
        // MakeChild gives two cubs at 0.6 scale. The mother's AllyAbility is off while she has
        // cubs, and her saved cub flag drops to 0.
        Play.Type("click MakeChild", "wait 4");
        ParentAbility parent = Player.Instance.GetAbility<ParentAbility>();
        Assert.Equal(2, parent.childs.Count);
        Assert.All(parent.childs, c => Assert.Equal(0.6f, c.animal.transform.localScale.x, 3));
        Assert.False(mother.GetAbility<AllyAbility>().active);
        Assert.False(Program.Find("MakeChild").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ally_0_canMakeChild0"));

        // Up to the berries with a cub in reach, carry them and feed the brood a third time.
        FeedChildAbility feed = Player.Instance.GetAbility<FeedChildAbility>();
        GrabAbility grab = Player.Instance.GetAbility<GrabAbility>();
        // This loop walks forward while the mouth is empty, walks back while carrying and grabs
        // whenever grabbing is possible. It runs at most 40 steps of 0.1 s each, and stops once
        // food is held and feeding is possible.
        for (int i = 0; i < 40 && !(grab.foodInMouth != null && feed.active); i++)
        {
            Play.Type("axis Forward " + (grab.foodInMouth == null ? "1" : "-1"), "wait 0.1", "axis Forward 0");
            if (grab.foodInMouth == null && grab.active)
            {
                Play.Type("click Grab");
            }
        }
        Satiety satiety = parent.childs[0].GetAbility<Satiety>();
        Assert.True(satiety.Value < satiety.maxValue);
        Food berries = grab.foodInMouth;
        // Setting feedTimes to 2 makes this Feed click the third feeding. That feeding eats the
        // berries, empties the cub list, resets the count to 0 and turns both cubs into allies: 1
        // mother + 2 cubs = 3.
        feed.feedTimes = 2;
        Play.Type("click Feed", "wait 0.2");
        Assert.True(berries == null);
        Assert.Empty(parent.childs);
        Assert.Equal(0, feed.feedTimes);
        GetAllysAbility group = Player.Instance.GetAbility<GetAllysAbility>();
        Assert.Equal(3, group.allies.Count);
        Assert.Equal(3, PlayerPrefs.GetInt("alliesCount0"));
        Assert.True(mother.GetAbility<AllyAbility>().active);
        Assert.All(group.allies, a => Assert.True(a.isAlly));
    }

    [Fact]
    public void PackAllySpawnsInAngryModeAndItsDeathFreesOneSlot()
    {
        Play.StartAngry();
        // Bots placed so that no hyena comes near the pack in the first half minute.
        Random.InitState(2);
        Play.EnterGame();
        SizeOfPackAbility pack = Player.Instance.GetAbility<SizeOfPackAbility>();
        // Whatever side its prefab has, a pack ally joins the player's.
        GamePrefabs.Prefabs.allies[0].side = Animal.Side.Neutral;
        // Sixteen seconds are enough for exactly one pack ally to spawn and be counted in the
        // records.
        Play.Type("wait 16");
        Assert.Equal(1, pack.spawned);
        Assert.Equal(1, RecordsCounter.Instance.allies);
        Bot ally = null;
        // This keeps the last bot found whose AllyAbility is set. If none is found, ally stays
        // null and the next assert throws.
        foreach (Bot bot in Object.FindObjectsOfType<Bot>())
        {
            AllyAbility a = bot.GetAbility<AllyAbility>();
            if (a != null && a.isAlly)
            {
                ally = bot;
            }
        }
        Assert.Equal(Animal.Side.Ally, ally.side);
        // The spawned ally has 50 health and 5 attack damage.
        Assert.Equal(50f, ally.GetAbility<Health>().maxValue);
        Assert.Equal(5f, ally.GetAbility<AttackAbility>().damage);
        // Twenty more seconds still leave one spawned, so the pack does not add a second while the
        // first lives.
        Play.Type("wait 20");
        Assert.Equal(1, pack.spawned);

        // Infinite damage kills the ally, and its death drops the spawned count back to 0.
        ally.GetAbility<Health>().ApplyDamage(null, "test", float.PositiveInfinity, true, true);
        Assert.Equal(0, pack.spawned);
    }
}
