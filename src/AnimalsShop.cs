/*
 * Builds the animal shop list from inspector or sheet data, lets the player buy animals with game
 * currency and stores the chosen animal in the save. Initialize runs once: it maps icon names to
 * sprites, looks up the player's abilities, optionally replaces animalData with rows from a sheet,
 * then clones the template card for each entry and hooks every card to BuyItem. BuyItem charges
 * for unowned animals and then calls Select, which records the current animal, saves, redraws the
 * highlight and passes the index to the customize ability.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;

public class AnimalsShop : ShopPanel
{
    /// <summary>
    /// Replaced at runtime by FindAbilities with the matching instance from the player's ability
    /// list.
    /// </summary>
    public KindAbility kindAbility;
    public CustomizeModelAbility customizeModelAbility;

    /// <summary>
    /// Full type names recorded in OnValidate; FindAbilities accepts an ability if its type name
    /// equals one of these or if it is of the matching type.
    /// </summary>
    string kindName;
    string customizeName;

    public AnimalIcons[] IconsForShop;

    /// <summary>
    /// Filled from IconsForShop on first Initialize; keys are animal names, so a name missing here
    /// gives its card a null sprite.
    /// </summary>
    Dictionary<string, Sprite> animalSprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Used as the first card (animal 0) and as the prefab for every other card, all placed under
    /// the same parent.
    /// </summary>
    public AnimalShopItem templateAnimalItem;

    public List<AnimalShopItem> shopItems;

    public AnimalData[] animalData;

    [Header(@"Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData = false;

    void OnValidate()
    {
        if (kindAbility != null)
        {
            kindName = kindAbility.GetType().FullName;
        }
        if (customizeModelAbility != null)
        {
            customizeName = customizeModelAbility.GetType().FullName;
        }
    }

    bool hasSaveManager;
    /// <summary>
    /// Maps each card to its save entry; filled only when a save exists.
    /// </summary>
    Dictionary<AnimalShopItem, AnimalKind> animalKindsDictionary = new Dictionary<AnimalShopItem, AnimalKind>();

    public override void Initialize()
    {
        // Recomputed on every call, even after the list has been built.
        hasSaveManager = SaveManager.Instance && SaveManager.Instance.saveCell;

        if (!initialized)
        {
            // Sprites have to be mapped before LoadCloudData, which looks them up by name; a
            // repeated icon name makes Add throw.
            for (int i = 0; i < IconsForShop.Length; i++)
            {
                animalSprites.Add(IconsForShop[i].name, IconsForShop[i].sprite);
            }

            // Done before the cards are built so that Select below can reach the customize
            // ability.
            FindAbilities();

            LoadCloudData();

            LoadPrefs();

            shopItems = new List<AnimalShopItem>();
            Transform parentTrasnform = templateAnimalItem.transform.parent;
            // Animal 0 is always shown as owned, whatever the save says.
            templateAnimalItem.SetItem(0, animalData[0].cloudData.price, animalData[0].cloudData.name, animalSprites.ContainsKey(animalData[0].cloudData.name) ? animalSprites[animalData[0].cloudData.name] : null, string.Empty, true);
            shopItems.Add(templateAnimalItem);
            templateAnimalItem.selectItemAction += BuyItem;
            if (hasSaveManager)
            {
                animalKindsDictionary.Add(templateAnimalItem, SaveManager.Instance.saveCell.Animals[0]);
            }
            // Starts at 1 because the template already stands for animal 0; save entries are read
            // at the same index as animalData.
            for (int i = 1; i < animalData.Length; i++)
            {
                AnimalShopItem item = Instantiate(templateAnimalItem, parentTrasnform);
                if (item)
                {
                    item.SetItem(i, animalData[i].cloudData.price, animalData[i].cloudData.name, animalSprites.ContainsKey(animalData[i].cloudData.name) ? animalSprites[animalData[i].cloudData.name] : null, string.Empty, hasSaveManager ? SaveManager.Instance.saveCell.Animals[i].animal.isBought : false);
                    item.selectItemAction += BuyItem;
                    if (hasSaveManager)
                    {
                        animalKindsDictionary.Add(item, SaveManager.Instance.saveCell.Animals[i]);
                    }
                    shopItems.Add(item);
                }
            }
            // Without a save the first animal is selected.
            Select(!hasSaveManager ? 0 : SaveManager.Instance.saveCell.CURRENT_ANIMAL);

            initialized = true;
        }
    }

    /// <summary>
    /// Example: animal 2 not owned, price 100, Buy(100) succeeds, so it is marked bought, an ad is
    /// requested, an event is logged and Select(2) runs. If it is already owned, only Select runs;
    /// without a save nothing happens.
    /// </summary>
    void BuyItem(int index)
    {
        bool selectable = hasSaveManager ? SaveManager.Instance.saveCell.Animals[index].animal.isBought : false;
        // Buying only happens when the item is not owned yet, at the price shown on the card.
        if (hasSaveManager && !selectable && GameManager.Instance.Buy(animalData[index].cloudData.price))
        {
            selectable = true;
            SaveManager.Instance.saveCell.Animals[index].animal.isBought = true;

            if (UnityAdsComponent.Instance)
                UnityAdsComponent.Instance.Show("buyitem");

            if (AppMetrica.Instance)
                AppMetrica.Instance.pSetEventKeyVal("Buy Item", "Animal " + SaveManager.Instance.saveCell.Animals[index].animal.name);
        }
        if (selectable)
        {
            Select(index);
        }
    }

    /// <summary>
    /// Sheet data is read only if useCloudData is set and a sheet id exists; the sheet is named
    /// after this gameObject. A null result leaves the inspector array as it is.
    /// </summary>
    private void LoadCloudData()
    {
        AnimalCloudData[] data = null;
        if (useCloudData)
        {
            if (GameManager.balanceSheetId != null)
            {
                data = CloudSheetReader.ReadSheet<AnimalCloudData>(GameManager.balanceSheetId, name);
            }
        }
        if (data != null)
        {
            animalData = new AnimalData[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                AnimalData item = new AnimalData();
                item.cloudData = data[i];
                if (animalSprites.ContainsKey(data[i].name))
                {
                    item.animalSprite = animalSprites[data[i].name];
                }
                // A free animal (price 0) counts as available.
                item.isAvailable = data[i].price == 0;
                animalData[i] = item;
            }
        }
    }

    public override void OnOpen()
    {
    }

    public override void OnClose()
    {
    }

    public override void Select(int index)
    {
        // Without a save no index is stored and no highlight changes, but the customize ability is
        // still told the index.
        if (hasSaveManager)
        {
            SaveManager.Instance.saveCell.CURRENT_ANIMAL = index;
            SaveManager.Instance.SaveData();
            for (int i = 0; i < shopItems.Count; i++)
            {
                shopItems[i].SetSelect(i == index);
            }
        }

        if (customizeModelAbility)
        {
            customizeModelAbility.SetCustom(index);
        }
    }

    /// <summary>
    /// Runs only when the save exists and there is at least one card, and marks the card matching
    /// the saved index.
    /// </summary>
    private void LoadPrefs()
    {
        if (hasSaveManager && shopItems.Count > 0)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                shopItems[i].SetSelect(i == SaveManager.Instance.saveCell.CURRENT_ANIMAL);
            }
        }
    }

    private void FindAbilities()
    {
        // Stops as soon as both abilities are found; if one is never found, the inspector
        // reference stays.
        for (int i = 0; i < Player.Instance.abilities.Count; i++)
        {
            string typeName = Player.Instance.abilities[i].GetType().FullName;
            if (typeName.Equals(kindName) || Player.Instance.abilities[i] is KindAbility)
            {
                kindAbility = Player.Instance.abilities[i] as KindAbility;
            }
            else if (typeName.Equals(customizeName) || Player.Instance.abilities[i] is CustomizeModelAbility)
            {
                customizeModelAbility = Player.Instance.abilities[i] as CustomizeModelAbility;
            }
            if (kindAbility && customizeModelAbility)
            {
                break;
            }
        }
    }
}

[Serializable]
public class AnimalData
{
    public bool isAvailable;
    public Sprite animalSprite;
    public AnimalCloudData cloudData;
}

[Serializable]
public class KindItem
{
    public Kind kind;
    public int price;
    public bool bought;
    public string description;

    public bool use = true;
}

[Serializable]
public class AnimalCloudData
{
    public string name;
    public int price;
    public float health; // здоровье
    public float speed; // скорость
    public float attack; // сила
    public float endurance; // выносливость
}

[Serializable]
public class AnimalIcons
{
    public string name;
    public Sprite sprite;
}
