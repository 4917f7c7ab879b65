using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop popup of both scenes under the canvas, closed at the start: tab strip, animals, skins,
/// upgrades and ages panels, a paid tab and its buy screen.
/// </summary>
public static class ShopBuilder
{
    public static ShopController Build(Transform canvas, Assets assets)
    {
        GameObject shopObject = Kit.Panel("Shop", canvas, false);
        ShopController shop = shopObject.AddComponent<ShopController>();
        shop.ShopOverlay = Kit.Img("ShopOverlay", shop).gameObject;
        shop.activeTabSprite = Assets.Icon("TabActive");
        shop.inactiveTabSprite = Assets.Icon("TabInactive");
        shop.tabs = new List<ShopController.ShopTab>();
        Kit.Toggle("CloseShop", shop, null, shopObject);
        GridLayoutGroup strip = Kit.Obj("Tabs", shop, typeof(RectTransform)).AddComponent<GridLayoutGroup>();
        strip.cellSize = new Vector2(300f, 120f);
        strip.spacing = new Vector2(20f, 0f);
        GridLayoutScaler scaler = strip.gameObject.AddComponent<GridLayoutScaler>();
        scaler.layoutGroup = strip;
        scaler.shopCtrl = shop;
        strip.GetComponent<RectTransform>().sizeDelta = new Vector2(1200f, 120f);

        shop.animalsShop = Animals(shop, strip);
        shop.skinsShop = Skins(shop, strip);
        AbilitiesShop abilities = Upgrades(shop, strip);
        shop.agesShop = Ages(shop, strip, assets);
        Tab paid = AddTab(shop, strip, "SuperAttackTab", null);
        paid.paid = true;
        paid.price = 400;
        paid.connectedAbilityTypeName = nameof(SuperAttackAbility);

        BuyTabScreen buyTab = Kit.Panel("BuyTab", shop, false).AddComponent<BuyTabScreen>();
        buyTab.priceText = Kit.Label("BuyTabPrice", buyTab);
        buyTab.buyButton = Kit.Btn("Buy", buyTab);
        buyTab.cancelButton = Kit.Btn("Cancel", buyTab);
        shop.buyTabScreen = buyTab;
        return shop;
    }

    private static Tab AddTab(ShopController shop, GridLayoutGroup strip, string name, ShopPanel panel)
    {
        Button button = Kit.Btn(name, strip);
        Tab tab = button.gameObject.AddComponent<Tab>();
        tab.lockIcon = Kit.Img("Lock", tab).gameObject;
        Kit.Call(button, tab, nameof(Tab.Select));
        shop.tabs.Add(new ShopController.ShopTab { name = name, panel = panel, button = button.GetComponent<Image>() });
        return tab;
    }

    private static AnimalsShop Animals(ShopController shop, GridLayoutGroup strip)
    {
        // The tab opens a plain panel holding the animals shop, so a skin change does not select an animal.
        ShopPanel tabPanel = Kit.Panel("AnimalsPanel", shop, false).AddComponent<ShopPanel>();
        AnimalsShop panel = Kit.Add<AnimalsShop>("AnimalsShop", tabPanel);
        panel.useCloudData = true;
        panel.shopItems = new List<AnimalShopItem>();
        panel.IconsForShop = new AnimalIcons[Assets.Animals.Length];
        panel.animalData = new AnimalData[Assets.Animals.Length];
        for (int i = 0; i < Assets.Animals.Length; i++)
        {
            panel.IconsForShop[i] = new AnimalIcons { name = Assets.Animals[i], sprite = Assets.Icon(Assets.Animals[i]) };
            panel.animalData[i] = new AnimalData { isAvailable = i == 0, cloudData = new AnimalCloudData { name = Assets.Animals[i], price = i * 500 } };
        }
        GameObject items = Kit.Panel("AnimalItems", panel);
        // Animal cards show their icon and no mannequin picture: nothing turns a card's mannequin to
        // its animal, and a card with a picture gets its mannequin from the skins shop before the
        // animals shop copies it, so the copies would carry mannequins nothing initializes.
        AnimalShopItem item = Item<AnimalShopItem>("AnimalItem", items, false);
        Kit.Call(item.GetComponent<Button>(), item, nameof(AnimalShopItem.Select));
        item.animalNameText = Kit.Label("Name", item);
        item.CostObject = Kit.Panel("Cost", item);
        item.priceText = Kit.Label("Price", item.CostObject);
        item.stateText = Kit.Label("State", item);
        item.descriptionText = Kit.Label("Description", item);
        item.animalImage = Kit.Img("Icon", item);
        item.SelectedFrame = Kit.Img("Selected", item).gameObject;
        item.shop = panel;
        panel.templateAnimalItem = item;
        AddTab(shop, strip, "AnimalsTab", tabPanel);
        return panel;
    }

    private static SkinsShop Skins(ShopController shop, GridLayoutGroup strip)
    {
        SkinsShop panel = Kit.Panel("SkinsShop", shop, false).AddComponent<SkinsShop>();
        panel.useCloudData = true;
        panel.mainShop = true;
        panel.customizeName = typeof(CustomizeMaterialAbility).FullName;
        panel.otherItems = new List<ShopItem>();
        panel.otherCustomizeAbillities = new List<CustomizeAbillity>();
        panel.customizeMaterialsAbillities = new List<CustomizeMaterialAbility>();
        panel.shopCustomizeModels = new List<CustomizeModelAbility>();
        panel.skins = new Skin[Assets.Skins.Length];
        for (int i = 0; i < panel.skins.Length; i++)
        {
            panel.skins[i] = new Skin { name = Assets.Skins[i], price = i * 400, description = Assets.Skins[i] + " coat" };
        }
        SkinShopItem item = Item<SkinShopItem>("SkinItem", Kit.Panel("SkinItems", panel));
        Kit.Call(item.GetComponent<Button>(), item, nameof(SkinShopItem.Select));
        item.skinName = Kit.Label("Name", item);
        item.priceText = Kit.Label("Price", item);
        item.stateText = Kit.Label("State", item);
        item.descriptionText = Kit.Label("Description", item);
        item.shop = panel;
        panel.templateSkin = item;
        Kit.Btn("PrevSkin", panel, panel, nameof(SkinsShop.ChangeSkin), -1);
        Kit.Btn("NextSkin", panel, panel, nameof(SkinsShop.ChangeSkin), 1);
        ShopItem dead = Item<ShopItem>("DeadPreview", panel);
        dead.setAnimationBool = true;
        dead.animationBoolToSet = "dead";
        AddTab(shop, strip, "SkinsTab", panel);
        return panel;
    }

    private static AbilitiesShop Upgrades(ShopController shop, GridLayoutGroup strip)
    {
        AbilitiesShop panel = Kit.Panel("AbilitiesShop", shop, false).AddComponent<AbilitiesShop>();
        panel.useCloudData = true;
        panel.shopItem = Item<ShopItem>("AbilitiesPreview", panel);
        ScrollRect scroll = Kit.Obj("AbilitiesScroll", panel, typeof(RectTransform)).AddComponent<ScrollRect>();
        scroll.content = Kit.Obj("Content", scroll, typeof(RectTransform)).GetComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(1000f, 1400f);
        GridLayoutGroup grid = Kit.Obj("Grid", scroll.content, typeof(RectTransform)).AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(1000f, 120f);
        ScrollViewHelper helper = scroll.gameObject.AddComponent<ScrollViewHelper>();
        helper.scrollRect = scroll;
        helper.topBorder = Kit.Img("TopBorder", panel);
        helper.bottomBorder = Kit.Img("BottomBorder", panel);
        Kit.Btn("ScrollLeft", panel, helper, nameof(ScrollViewHelper.ScrollLeft));
        Kit.Btn("ScrollRight", panel, helper, nameof(ScrollViewHelper.ScrollRight));
        // Rows in the order of the abilities sheet, then the stats with their prices as set here.
        Row(grid, "Attack", nameof(AttackAbility));
        Row(grid, "Hunt", nameof(HuntAbility));
        Row(grid, "Howl", nameof(HowlAbility));
        Row(grid, "SizeOfPack", nameof(SizeOfPackAbility));
        Row(grid, "AllyAttack", nameof(AllyAttackAbility));
        Row(grid, "AllyHealth", nameof(AllyHealthAbility));
        Row(grid, "FlightSpeed", nameof(FlightSpeedAbility));
        Row(grid, "FlightDistance", nameof(FlightDistanceAbility));
        Row(grid, "Group", nameof(GetAllysAbility));
        Row(grid, "Health", nameof(Health));
        Row(grid, "Endurance", nameof(Endurance));
        Row(grid, "Satiety", nameof(Satiety));
        AddTab(shop, strip, "AbilitiesTab", panel);
        return panel;
    }

    private static void Row(GridLayoutGroup grid, string title, string typeName)
    {
        UpgradableAbility row = Kit.Add<UpgradableAbility>(title + "Row", grid);
        row.abilityTypeName = typeName;
        row.levelsPrices = new[] { 100, 200, 300, 400, 500 };
        row.nameText = Kit.Label("Name", row, title);
        row.priceText = Kit.Label("Price", row);
        row.bar = Kit.Add<Bar>("Bar", row);
        row.bar.fillImage = Kit.Img("Fill", row.bar, Image.Type.Filled);
        row.buyButton = Kit.Btn("Upgrade" + title, row, row, nameof(UpgradableAbility.Upgrade)).gameObject;
        row.abilityIcon = Kit.Img("Icon", row);
    }

    private static AgesShop Ages(ShopController shop, GridLayoutGroup strip, Assets assets)
    {
        AgesShop panel = Kit.Panel("AgesShop", shop, false).AddComponent<AgesShop>();
        panel.customizeName = typeof(AgeAbility).FullName;
        panel.ageItems = new List<AgesShop.AgeItem>();
        for (int i = 0; i < assets.ages.Count; i++)
        {
            panel.ageItems.Add(new AgesShop.AgeItem { age = assets.ages[i], price = i * 250, description = assets.ages[i].name });
        }
        panel.ageShopItems = new AgesShopItem[3];
        for (int i = 0; i < panel.ageShopItems.Length; i++)
        {
            AgesShopItem card = Item<AgesShopItem>("AgeCard" + (i + 1), panel);
            card.ageName = Kit.Label("Name", card);
            card.descriptionText = Kit.Label("Description", card);
            card.shop = panel;
            panel.ageShopItems[i] = card;
        }
        panel.buttonBuy = Kit.Btn("BuyAge", panel, panel, nameof(AgesShop.UpgradeAge)).gameObject;
        panel.priceText = Kit.Label("AgePrice", panel.buttonBuy);
        panel.buttonGrow = Kit.Btn("Grow", panel, panel, nameof(AgesShop.UpgradeAge)).gameObject;
        AddTab(shop, strip, "AgesTab", panel);
        return panel;
    }

    /// <summary>
    /// A shop cell, by default with the picture its mannequin is shown in; the cell itself is its
    /// button.
    /// </summary>
    private static T Item<T>(string name, Object parent, bool picture = true) where T : ShopItem
    {
        GameObject go = Kit.Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
        T item = go.AddComponent<T>();
        item.animationBoolToSet = string.Empty;
        item.animationTriggerToSet = string.Empty;
        if (picture)
        {
            item.skinImage = Kit.Obj("Preview", item, typeof(RectTransform)).AddComponent<RawImage>();
            item.skinImage.rectTransform.sizeDelta = new Vector2(256f, 256f);
        }
        return item;
    }
}
