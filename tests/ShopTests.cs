/*
 * Exercises the shop through clicks: tabs, animals, skins, ability upgrades, ages, the paid tab,
 * and the mannequin previews. Each test starts on a fresh save folder, adds money, buys, and
 * checks money, the save cell, PlayerPrefs keys and the UI, often through a Restart on the same
 * folder. The prices used in the money sums are the ones the assertions prove: bear 500, Black
 * 300, attack upgrades 150 to 750, health 100, ages 250 to 750, super attack tab 400. Save and
 * Active read the current objects on every call, so they stay valid across restarts.
 */
using System.Linq;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    private static SaveCell Save
    {
        get
        {
            // Read afresh each time, so it names the save cell loaded by the latest start.
            return SaveManager.Instance.saveCell;
        }
    }

    private static bool Active(string name)
    {
        // activeSelf ignores parents, unlike Shown in PlayerTests, so a panel counts as on even
        // while the shop is closed.
        return Program.Find(name).activeSelf;
    }

    private static GameObject Model(ShopItem item, string model)
    {
        // Inactive children are searched too; First throws when the mannequin has no child of that
        // name.
        return item.mannequin.GetComponentsInChildren<Transform>(true).First(t => t.name == model).gameObject;
    }

    // The material on the mannequin's model of that animal.
    private static string Coat(ShopItem item, string model)
    {
        return Model(item, model).GetComponent<Renderer>().sharedMaterial.name;
    }

    [Fact]
    public void TabsOpenOneAtATimeFitTheStripAndHideTheAnimalsInTheGame()
    {
        Play.Start();
        Play.Type("click ShopButton");
        // At the menu the shop opens on the animals panel.
        Assert.True(Active("AnimalsPanel"));
        Play.Type("click SkinsTab");
        Assert.True(Active("SkinsShop"));
        Assert.False(Active("AnimalsPanel"));
        // The open tab takes the active sprite and every other tab the inactive one.
        Assert.Same(ShopController.Instance.activeTabSprite, Play.Get<Image>("SkinsTab").sprite);
        Assert.Same(ShopController.Instance.inactiveTabSprite, Play.Get<Image>("AnimalsTab").sprite);
        // Five tabs of 300 with gaps of 20 make 1580 in a strip of 1200.
        Assert.Equal(300f * 1200f / 1580f, Play.Get<GridLayoutGroup>("Tabs").cellSize.x, 2);

        // Five tabs of 300 with gaps of 20 are 1580 wide, so each cell shrinks to 300 × 1200 /
        // 1580 ≈ 227.8.
        Play.Start();
        Play.EnterGame();
        Play.Type("click ShopButton");
        // In the game the animals tab is hidden, so the shop opens on skins and four tabs (4 × 300
        // + 3 × 20 = 1260) get 300 × 1200 / 1260 ≈ 285.7.
        Assert.False(Active("AnimalsTab"));
        Assert.True(Active("SkinsShop"));
        Assert.Equal(300f * 1200f / 1260f, Play.Get<GridLayoutGroup>("Tabs").cellSize.x, 2);
    }

    [Fact]
    public void PaidTabHoldsItsAbilityOffUntilBoughtForTheSkin()
    {
        Play.Start();
        Play.EnterGame();
        Tab tab = Play.Get<Tab>("SuperAttackTab");
        SuperAttackAbility super = Player.Instance.GetAbility<SuperAttackAbility>();
        Assert.Same(super, tab.connectedAbility);
        // Until bought, the tab is among the super attack's deactivators, holding the ability off.
        Assert.Contains(tab, super.deactivators);
        Play.Type("click ShopButton", "click SuperAttackTab");
        Assert.True(Active("BuyTab"));
        Assert.Equal("400", Play.Get<Text>("BuyTabPrice").text);
        // Cancel closes the buy dialog without charging and returns to the skins shop.
        Play.Type("click Cancel");
        Assert.False(Active("BuyTab"));
        Assert.True(Active("SkinsShop"));

        GameManager.Instance.AddMoney(400);
        Play.Type("click SuperAttackTab", "click Buy");
        // 400 spent out of 400.
        Assert.Equal(0, Save.MONEY);
        Assert.False(Active("BuyTab"));
        // The bought flag is kept per ability and skin index.
        Assert.Equal(1, PlayerPrefs.GetInt("paidTabBough_SuperAttackAbility_skin0"));
        Assert.DoesNotContain(tab, super.deactivators);
        Assert.False(tab.lockIcon.activeSelf);

        // Bought per skin: on a new skin the tab is locked again.
        GameManager.Instance.AddMoney(300);
        // 300 buys and selects the Black skin; the tab's purchase was made for skin 0, so it locks
        // again.
        Play.Type("click SkinsTab", "click Black");
        Assert.False(tab.bought);
        Assert.Contains(tab, super.deactivators);
        Assert.True(tab.lockIcon.activeSelf);
    }

    [Fact]
    public void AnimalIsBoughtSelectedAndSavedAndTheModelFollows()
    {
        Play.Start();
        // 500 is the bear's sheet price.
        GameManager.Instance.AddMoney(500);
        // The card's price from the sheet is charged, not an older one kept in the save.
        Save.Animals[1].animal.price = 100;
        // The save's price is lowered to 100 first, yet 500 is charged, leaving 0.
        Play.Type("click ShopButton", "click BEAR");
        Assert.Equal(0, Save.MONEY);
        Assert.True(Save.Animals[1].animal.isBought);
        Assert.Equal(1, Save.CURRENT_ANIMAL);
        Assert.True(Active("Player/BearModel"));
        Assert.False(Active("Player/WolfModel"));
        AnimalsShop shop = Play.Get<AnimalsShop>("AnimalsShop");
        // Owned animals read SELECT or SELECTED; the price text shows only on the unbought
        // mammoth.
        Assert.Equal(new[] { "SELECT", "SELECTED", "SELECT" }, shop.shopItems.Select(i => i.stateText.text));
        Assert.Equal(new[] { false, false, true }, shop.shopItems.Select(i => i.priceText.gameObject.activeSelf));

        // After the restart the bear is still the current animal.
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(1, Save.CURRENT_ANIMAL);
        Assert.True(Active("Player/BearModel"));
        // Selecting an already owned animal costs nothing.
        Play.Type("click ShopButton", "click WOLF");
        Assert.Equal(0, Save.CURRENT_ANIMAL);
        Assert.Equal(0, Save.MONEY);
    }

    [Fact]
    public void SkinIsBoughtSelectedSteppedThroughAndPreviewsFollow()
    {
        Play.Start();
        GameManager.Instance.AddMoney(300);
        // 300 buys Black, which also becomes the current skin.
        Play.Type("click ShopButton", "click SkinsTab", "click Black");
        AnimalKind wolf = Save.Animals[0];
        Assert.Equal(0, Save.MONEY);
        // Grey and Black are now bought; White is not.
        Assert.Equal(new[] { 1, 1, 0 }, wolf.skinsList.Select(s => s.state));
        Assert.Equal(1, wolf.currentSkin);
        Assert.Equal(0, Save.CURRENT_ANIMAL);
        SkinShopItem[] cards = Program.Find("SkinItems").GetComponentsInChildren<SkinShopItem>();
        // Each skin card's mannequin wears its own skin.
        Assert.Equal(new[] { "WOLF Grey", "WOLF Black", "WOLF White" }, cards.Select(c => Coat(c, "WolfModel")));
        // The previews and the player's model all follow the selected skin.
        Assert.Equal("WOLF Black", Coat(Play.Get<ShopItem>("DeadPreview"), "WolfModel"));
        Assert.Equal("WOLF Black", Coat(Play.Get<ShopItem>("AbilitiesPreview"), "WolfModel"));
        Assert.Equal("WOLF Black", Program.Find("Player/WolfModel").GetComponent<Renderer>().sharedMaterial.name);

        // PrevSkin moves to the bought Grey and the previews follow.
        Play.Type("click PrevSkin");
        Assert.Equal(0, wolf.currentSkin);
        Assert.Equal("WOLF Grey", Coat(Play.Get<ShopItem>("DeadPreview"), "WolfModel"));
        // The arrows never buy: White stays unbought and Black stays chosen.
        Play.Type("click NextSkin", "click NextSkin");
        // From Grey, two NextSkin clicks end on Black, not on the unbought White.
        Assert.Equal(1, wolf.currentSkin);
        Assert.Equal(0, wolf.skinsList[2].state);
        Assert.Equal(new[] { "Select", "Selected", "Select" }, cards.Select(c => c.stateText.text));
        // The alternative UI shows an unbought skin but keeps the bought one.
        GameManager.Instance.isAlternativeUI = true;
        // With the alternative UI set, stepping onto White still leaves the bought skin chosen.
        Play.Type("click NextSkin");
        Assert.Equal(1, wolf.currentSkin);
        // The restart shows the chosen Black skin and the wolf were saved.
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(1, Save.Animals[0].currentSkin);
        Assert.Equal(0, Save.CURRENT_ANIMAL);
    }

    [Fact]
    public void UpgradeChargesTheNextLevelUpToTheCapAndSavesItForTheSkin()
    {
        Play.Start();
        // 3350 = five attack levels (150 + 300 + 450 + 600 + 750) + one health level (100) + 1000
        // that is left over at the end.
        GameManager.Instance.AddMoney(150 + 300 + 450 + 600 + 750 + 100 + 1000);
        Play.Type("click ShopButton", "click AbilitiesTab", "click UpgradeAttack");
        UpgradableAbility row = Play.Get<UpgradableAbility>("AttackRow");
        Assert.Same(Player.Instance.GetAbility<AttackAbility>(), row.ability);
        Assert.Equal(1, row.ability.level);
        // The price shown is the next level's: 300 after the first.
        Assert.Equal("300", row.priceText.text);
        // Level 1 of a cap of 5 gives a fill of 1 / 5 = 0.2.
        Assert.Equal(0.2f, row.bar.fillImage.fillAmount, 3);
        // The level is saved under the current skin, Grey at index 0.
        Assert.Equal(1, Save.Animals[0].skinsList[0].abilitiesList.First(a => a.abilityName == "ATTACK").value);
        Play.Type("click UpgradeAttack", "click UpgradeAttack", "click UpgradeAttack", "click UpgradeAttack");
        Assert.Equal(5, row.ability.level);
        // At the cap the buy button hides and the bar is full; 3350 − 2250 leaves 1100.
        Assert.False(row.buyButton.activeSelf);
        Assert.Equal(1f, row.bar.fillImage.fillAmount, 3);
        Assert.Equal(1100, Save.MONEY);
        // Calling Upgrade directly at the cap neither raises the level nor charges money.
        row.Upgrade();
        Assert.Equal(5, row.ability.level);
        Assert.Equal(1100, Save.MONEY);

        Play.Type("click UpgradeHealth");
        // The first health level costs 100, leaving 1000, and is saved for the skin.
        Assert.Equal(1000, Save.MONEY);
        Assert.Equal(1, Save.Animals[0].skinsList[0].statsList.First(a => a.abilityName == "HEALTH").value);
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(5, Save.Animals[0].skinsList[0].abilitiesList.First(a => a.abilityName == "ATTACK").value);
        // Black's attack level stays 0, so levels belong to each skin.
        Assert.Equal(0, Save.Animals[0].skinsList[1].abilitiesList.First(a => a.abilityName == "ATTACK").value);

        // Held to the skin's cap (5 for Grey), the hunt still stops at its last price, the third.
        Play.Get<AbilitiesShop>("AbilitiesShop").baseUpgrade = true;
        // The three hunt prices total 1200; after the third, the buy button hides and 1000 is
        // left.
        GameManager.Instance.AddMoney(200 + 400 + 600);
        Play.Type("click ShopButton", "click AbilitiesTab", "click UpgradeHunt", "click UpgradeHunt", "click UpgradeHunt");
        Assert.False(Play.Get<UpgradableAbility>("HuntRow").buyButton.activeSelf);
        Assert.Equal(1000, Save.MONEY);
    }

    [Fact]
    public void NextAgeIsBoughtOrGrownIntoSavedAndShownOnTheCards()
    {
        Play.Start();
        // 1500 pays for all three ages: 250 + 500 + 750.
        GameManager.Instance.AddMoney(250 + 500 + 750);
        Play.Type("click ShopButton", "click AgesTab", "click BuyAge");
        // Buying an age also selects it, and both facts go to PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("Customizable_AgeAbility_selected"));
        Assert.Equal(1, PlayerPrefs.GetInt("Customizable_AgeAbility_1_bought"));
        Assert.Equal(0.8f, Player.Instance.transform.localScale.x, 3);
        // The card names start from the selected age and wrap around, as the later Elder and Cub
        // orders show.
        Assert.Equal("Young Adult Elder", Names());
        Play.Type("click BuyAge", "click BuyAge", "click CloseShop");
        Assert.Equal(0, Save.MONEY);
        Assert.Equal("Elder Cub Young", Names());

        // The elder in the game: its scale, stats, abilities and material.
        Play.EnterGame();
        Player me = Player.Instance;
        // The elder's scale, attack multiplier and health are 1.1, 1.2 and 120.
        Assert.Equal(1.1f, me.transform.localScale.x, 3);
        Assert.Equal(1.2f, me.GetAbility<AttackAbility>().damageMultiplier, 3);
        Assert.Equal(120f, me.GetAbility<Health>().maxValue, 2);
        // The elder does not hold the hunt off, but it does hold off material customization, so
        // its own Elder material is shown.
        Assert.DoesNotContain(me.GetAbility<AgeAbility>(), me.GetAbility<HuntAbility>().deactivators);
        Assert.Contains(me.GetAbility<AgeAbility>(), me.GetAbility<CustomizeMaterialAbility>().deactivators);
        Assert.Equal("Elder", Program.Find("Player/WolfModel").GetComponent<Renderer>().sharedMaterial.name);
        Play.Type("click ShopButton", "click AgesTab");
        // With every age bought, Grow replaces BuyAge.
        Assert.True(Active("Grow"));
        Assert.False(Active("BuyAge"));
        // Grow returns to the first age: selection 0 and scale 0.6.
        Play.Type("click Grow");
        Assert.Equal(0, PlayerPrefs.GetInt("Customizable_AgeAbility_selected"));
        Assert.Equal(0.6f, Player.Instance.transform.localScale.x, 3);

        Play.Restart(Application.persistentDataPath);
        Play.Type("click ShopButton", "click AgesTab");
        // After the restart the cards start again at Cub, and Grow stays offered.
        Assert.Equal("Cub Young Adult", Names());
        Assert.True(Active("Grow"));
    }

    private static string Names()
    {
        // Joins the age cards' names in order, separated by spaces.
        return string.Join(" ", Play.Get<AgesShop>("AgesShop").ageShopItems.Select(c => c.ageName.text));
    }

    [Fact]
    public void PreviewsCopyThePlayerOnceWithoutPhysicsRenderAndTurn()
    {
        Play.Start();
        Play.Type("click ShopButton", "click SkinsTab", "wait 1");
        // Previews are copies that hold no Player, so only the one player exists.
        Assert.Single(Object.FindObjectsOfType<Player>());
        ShopItem[] items = ShopController.Instance.GetComponentsInChildren<ShopItem>(true);
        // The first age card shows the skin template's mannequin; every other item has its own.
        Assert.Same(Play.Get<ShopItem>("SkinItem").mannequin, Play.Get<ShopItem>("AgeCard1").mannequin);
        // One mannequin is shared between two items, so there is one fewer distinct mannequin than
        // items.
        Assert.Equal(items.Length - 1, items.Select(i => i.mannequin).Distinct().Count());
        // Every mannequin has a parent.
        Assert.DoesNotContain(Object.FindObjectsOfType<Mannequin>(), m => m.transform.parent == null);
        foreach (ShopItem item in items)
        {
            Mannequin m = item.mannequin;
            // Mannequins carry no colliders, rigidbodies, or abilities other than the customize
            // ones.
            Assert.Empty(m.GetComponentsInChildren<Collider>(true));
            Assert.Empty(m.GetComponentsInChildren<Rigidbody>(true));
            Assert.All(m.GetComponentsInChildren<Ability>(true), a => Assert.IsAssignableFrom<CustomizeAbillity>(a));
            Assert.NotNull(m.camera.targetTexture);
            // Each camera renders to a texture; apart from animal cards, an item's image shows
            // that same texture.
            Assert.True(item is AnimalShopItem || m.camera.targetTexture == item.skinImage.texture);
        }
        Mannequin turning = Play.Get<ShopItem>("SkinItem").mannequin;
        // The skin template mannequin turns 30° per second of unscaled time, taken modulo 360.
        Assert.Equal(30f * Time.unscaledTime % 360f, turning.transform.eulerAngles.y, 1);

        // The dead preview takes the current animal and skin when shown again.
        GameManager.Instance.AddMoney(800);
        // 800 buys the bear (500) and its Black skin (300); leaving the skins tab and coming back
        // refreshes the dead preview.
        Play.Type("click AnimalsTab", "click BEAR", "click SkinsTab", "click Black", "click AbilitiesTab", "click SkinsTab");
        ShopItem dead = Play.Get<ShopItem>("DeadPreview");
        Assert.True(Model(dead, "BearModel").activeSelf);
        Assert.False(Model(dead, "WolfModel").activeSelf);
        Assert.Equal("BEAR Black", Coat(dead, "BearModel"));
        // The preview's animator holds the dead pose.
        Assert.True(Model(dead, "BearModel").GetComponent<Animator>().GetBool("dead"));
    }

    [Fact]
    public void TooLittleMoneyBuysNothing()
    {
        Play.Start();
        GameManager.Instance.AddMoney(100);
        Play.Type("click ShopButton", "click BEAR");
        // 100 cannot pay the bear's 500, and the info text says so.
        Assert.Equal("Not enough money!", Play.Get<Text>("Info").text);
        // Every other purchase also costs more than 100: Black 300, attack 150, the first age 250.
        Play.Type("click SkinsTab", "click Black", "click AbilitiesTab", "click UpgradeAttack", "click AgesTab", "click BuyAge");
        Assert.Equal(new[] { "Selected", "Select", "Select" }, Program.Find("SkinItems").GetComponentsInChildren<SkinShopItem>(true).Select(c => c.stateText.text));
        Play.Type("click SuperAttackTab", "click Buy");
        // The super attack tab's 400 is not paid, so its buy dialog stays open.
        Assert.True(Active("BuyTab"));
        Play.Restart(Application.persistentDataPath);
        // The restart shows nothing was charged or saved: money, animal, skins, attack level, age
        // and paid tab keys are all unchanged.
        Assert.Equal(100, Save.MONEY);
        Assert.False(Save.Animals[1].animal.isBought);
        Assert.Equal(0, Save.CURRENT_ANIMAL);
        Assert.Equal(new[] { 1, 0, 0 }, Save.Animals[0].skinsList.Select(s => s.state));
        Assert.Equal(0, Save.Animals[0].skinsList[0].abilitiesList.First(a => a.abilityName == "ATTACK").value);
        Assert.Equal(0, PlayerPrefs.GetInt("Customizable_AgeAbility_selected"));
        Assert.Equal(0, PlayerPrefs.GetInt("Customizable_AgeAbility_1_bought"));
        Assert.Equal(0, PlayerPrefs.GetInt("paidTabBough_SuperAttackAbility_skin0"));
    }
}
