/*
 * Runs a skin shop for the player's customize ability. It builds one preview item per skin by
 * cloning a template, tracks which skins are bought and which is selected, and mirrors both into
 * the current animal's save data. Initialize must run first: it finds the player's abilities,
 * loads skins from a cloud sheet or the inspector, reads save state, builds the items and selects
 * the saved skin. Selecting tries to buy an unowned skin, then refreshes the item labels and every
 * other ShopItem under the scene root so they show the chosen skin and animal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameCore;

/// <summary>
/// One row of the cloud sheet. When copied into a Skin, bonusStats becomes minValue and maxStats
/// becomes maxValue.
/// </summary>
[System.Serializable]
public class SkinCloudData
{
	public string name;
	public int bonusStats;
	public int maxStats;
	public int price;
	public string description;
}

/// <summary>
/// Shop data for one skin. Its bought flag is overwritten from save data on every load.
/// </summary>
[System.Serializable]
public class Skin
{
	public string name;
	public int price;
	public bool bought;
	public string description;
	public int minValue;
	public int maxValue;
}

public class SkinsShop : ShopPanel
{
	[Header("Подгружать значения из облака (лист по имени gameObject'а")]
	public bool useCloudData;

	/// <summary>
	/// A main shop claims the static instance during Initialize.
	/// </summary>
	public bool mainShop;
	[HideInInspector]
	public string customizeName;
	public CustomizeAbillity customize;
	public CustomizeModelAbility customizeModel;

	public SkinShopItem templateSkin;
	/// <summary>
	/// Rebuilt in Initialize from every ShopItem under the scene root that is not one of this
	/// shop's own items.
	/// </summary>
	public System.Collections.Generic.List<ShopItem> otherItems;
	public System.Collections.Generic.List<CustomizeAbillity> otherCustomizeAbillities;
	public System.Collections.Generic.List<CustomizeMaterialAbility> customizeMaterialsAbillities;
    public System.Collections.Generic.List<CustomizeModelAbility> shopCustomizeModels;
    /// <summary>
    /// Keyed by skin name. Only the first skin with a given name is added.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, Skin> skinsDictionary = new System.Collections.Generic.Dictionary<string, Skin>();
	public Skin[] skins;
	public int selectedSkin;
	private SkinShopItem[] skinsItems;

	public Action<int> ChangeSkinEvent;

    string currentAnimalName = string.Empty;
    CustomizeAbillity templateCustomizeAbility;
    KindAbility kindAbility;
    int currentAnimal;


    /// <summary>
    /// Found with FindObjectOfType on first read unless a main shop has already set it.
    /// </summary>
    private static SkinsShop instance;
    public static SkinsShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SkinsShop>();
            }
            return instance;
        }
    }

	void OnValidate()
	{
		if (customize != null)
		{
			customizeName = customize.GetType().FullName;
		}
	}

    public override void Initialize()
	{
        if (!initialized)
        {
            if (mainShop && instance != this)
            {
                instance = this;
            }

            // Recreated on each initialization, because both the template and the clones add their
            // model abilities to it below.
            shopCustomizeModels = new System.Collections.Generic.List<CustomizeModelAbility>();

            FindCustomize();

            LoadCloudData();
            LoadPlayerPrefs();
            var shopParent = templateSkin.transform.parent;

            // Assigning Skin re-initializes the template with the first skin. The skins array must
            // hold at least one entry.
            templateSkin.Skin = skins[0];
            templateSkin.price = skins[0].price;
            if (templateSkin.mannequin == null)
                Mannequin.CreateMannequin(templateSkin);

            int customIndex = 0;
            // Each component whose type matches customizeName gets the next customize index (0, 1,
            // 2…, stopping at totalObjects−1). The last such component becomes the template
            // mannequin's main customize. Model abilities are collected separately.
            CustomizeAbillity[] templateComponents = templateSkin.GetComponentsInChildren<CustomizeAbillity>(true);
            foreach (CustomizeAbillity component in templateComponents)
            {
                if (component.GetType().ToString().Equals(customizeName))
                {
                    templateSkin.mannequin.mainCustomize = component;
                    component.SetCustom(customIndex);
                    if (customIndex < component.totalObjects - 1)
                        customIndex++;
                }
                else if (component is CustomizeModelAbility)
                {
                    shopCustomizeModels.Add((CustomizeModelAbility)component);
                }
            }
            templateCustomizeAbility = templateSkin.mannequin.mainCustomize;
            // Slot 0 is the template itself. Slots 1..n−1 are clones that carry index i and skin
            // i, each with its own mannequin set to customize index i.
            skinsItems = new SkinShopItem[skins.Length];
            skinsItems[0] = templateSkin;
            for (int i = 1; i < skins.Length; i++)
            {
                // In the alternative UI, clones are not parented under the template's parent; the
                // scale is copied explicitly in both cases.
                if (!GameManager.Instance.isAlternativeUI)
                {
                    skinsItems[i] = Instantiate(templateSkin, shopParent);
                }
                else
                {
                    skinsItems[i] = Instantiate(templateSkin);
                }
                    skinsItems[i].transform.localScale = templateSkin.transform.localScale;
                skinsItems[i].index = i;
                skinsItems[i].Skin = skins[i];
                Mannequin.CreateMannequin(skinsItems[i]);
                skinsItems[i].mannequin.mainCustomize.SetCustom(i);
                CustomizeModelAbility modelComponent = skinsItems[i].mannequin.GetComponentInChildren<CustomizeModelAbility>(true);
                if (modelComponent)
                    shopCustomizeModels.Add(modelComponent);
            }
            // Starts from the current animal's saved skin. SelectSkin tries to buy it if the
            // loaded data does not mark it as bought.
            customize.selected = SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].currentSkin;
            SelectSkin(customize.selected);

            otherItems = new System.Collections.Generic.List<ShopItem>(transform.root.GetComponentsInChildren<ShopItem>(true));
            // Only items outside this shop remain, so UpdateOtherItems can dress them in the
            // selected skin.
            otherItems.RemoveAll(o => skinsItems.Contains(o));

            UpdateOtherItems(selectedSkin);
            initialized = true;
        }
    }

	private void LoadCloudData() {
		SkinCloudData[] data = null;
		if (useCloudData)
        {
            if (GameManager.balanceSheetId != null)
            {
                data = CloudSheetReader.ReadSheet<SkinCloudData>(GameManager.balanceSheetId, name);
            }

            // Cloud rows are used only when their count equals the customize ability's object
            // count; otherwise the inspector skins stay.
            if (data != null && data.Length == customize.totalObjects)
            {
                skins = new Skin[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    skins[i] = new Skin();
                    skins[i].name = data[i].name;
                    skins[i].minValue = data[i].bonusStats;
                    skins[i].maxValue = data[i].maxStats;
                    skins[i].price = data[i].price;
                    skins[i].description = data[i].description;
                    string skinKey = skins[i].name;
                    if (!skinsDictionary.ContainsKey(skinKey))
                    {
                        skinsDictionary.Add(skinKey, skins[i]);
                }
            }
        }
        }
	}

    public override void Select(int index)
    {
        SelectSkin(index);
    }

    /// <summary>
    /// Wraps around at both ends: from 0 with step −1 it goes to the last index, and from the last
    /// index with +1 it goes to 0.
    /// </summary>
    public void ChangeSkin(int step)
    {
        var toSet = selectedSkin + step;
        if (toSet < 0)
            toSet = skins.Length - 1;
        else if (toSet >= skins.Length)
            toSet = 0;
        SetSkin(toSet);
    }

    /// <summary>
    /// Unlike SelectSkin, this never buys. An unowned skin becomes the selection only in the
    /// alternative UI; otherwise the previous selection stays.
    /// </summary>
    public void SetSkin(int index)
    {
        if (skins[index].bought)
        {
            selectedSkin = index;
            customize.SetCustom(selectedSkin);
            SavePlayerPrefs();
            UpdateOtherItems(selectedSkin);
        }
        else if (GameManager.Instance.isAlternativeUI)
        {
            selectedSkin = index;
        }

        SavePlayerPrefs();
        if (ChangeSkinEvent != null)
            ChangeSkinEvent(selectedSkin);

        // In the normal UI only the selected item reads "Selected". The alternative UI marks only
        // item 0.
        if (!GameManager.Instance.isAlternativeUI)
        {
            foreach (var item in skinsItems)
            {
                item.stateText.text = "Select";
            }
            skinsItems[selectedSkin].stateText.text = "Selected";
        }
        else
        {
            skinsItems[0].stateText.text = "Selected";
        }

    }
    /// <summary>
    /// A bought skin is applied and saved at once. An unowned skin is bought when possible, after
    /// which the method calls itself and now takes the bought branch to save and refresh. Without a
    /// purchase, the selection changes only in the alternative UI.
    /// </summary>
    public void SelectSkin(int index)
	{
		if (skins[index].bought)
		{
			selectedSkin = index;
			customize.SetCustom(selectedSkin);
			SavePlayerPrefs();
            UpdateOtherItems(selectedSkin);
		}
		else if (BuyCustom(index))
		{
			skinsItems[index].Bought = true;
			skinsItems[index].priceText.gameObject.SetActive(false);
			selectedSkin = index;
			customize.SetCustom(selectedSkin);
			SelectSkin(index);
		}
        else if (GameManager.Instance.isAlternativeUI)
        {
            selectedSkin = index;
        }

        if (ChangeSkinEvent != null)
                    ChangeSkinEvent(selectedSkin);
        if (!GameManager.Instance.isAlternativeUI)
        {
            foreach (var item in skinsItems)
            {
                item.stateText.text = "Select";
            }
            skinsItems[selectedSkin].stateText.text = "Selected";
        }
        else
        {
            skinsItems[0].stateText.text = "Selected";
        }
        
    }


	/// <summary>
	/// Reads the current animal, its saved skin and its upper-cased name, which is later matched
	/// against kind names. Without a save cell it falls back to animal 0, skin 0 and a fixed name.
	/// </summary>
	public override void OnOpen()
	{
        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
            currentAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
            selectedSkin = SaveManager.Instance.saveCell.Animals[currentAnimal].currentSkin;
            currentAnimalName = (SaveManager.Instance.saveCell.Animals[currentAnimal].name).ToUpper();
        }
        else
        {
            currentAnimal = selectedSkin = 0;
            currentAnimalName = "HYENA";
        }

        UpdateOtherItems(selectedSkin);
	}

	public override void OnClose()
	{
	}

	private void CheckItems()
	{
		foreach (var otherItem in otherItems)
		{
			otherItem.CheckMannequins();
		}
	}

	/// <summary>
	/// Save state is reloaded first, so selectedSkin returns to the saved value before any item is
	/// drawn.
	/// </summary>
	private void UpdateOtherItems(int index)
	{

        LoadPlayerPrefs();


        // These defaults apply when there is no kind ability. Otherwise the kind whose upper-cased
        // name equals currentAnimalName supplies the field of view and camera target, and kind 0
        // is used when none matches.
        float camFOV = 22.8f;
        int animalKindNumber = 0;
        Vector3 camTargetPos = new Vector3(0, -0.5f, 15);
        if (kindAbility)
        {
            for (int i = 0; i < kindAbility.Kinds.Length; i++)
            {
                if (kindAbility.Kinds[i].KindName.ToUpper().Equals(currentAnimalName))
                {
                    animalKindNumber = i;
                    break;
                }
            }
            camFOV = kindAbility.Kinds[animalKindNumber].mannequinCameraFieldOfView;
            camTargetPos = kindAbility.Kinds[animalKindNumber].mannequinCamTarget;
        }
        // The other items' customize components are collected only while the list is empty; later
        // calls reuse it. Items that have a skin image but no mannequin get one here.
        if (otherCustomizeAbillities == null || otherCustomizeAbillities.Count == 0)
        {
            otherCustomizeAbillities = new System.Collections.Generic.List<CustomizeAbillity>();
            customizeMaterialsAbillities = new System.Collections.Generic.List<CustomizeMaterialAbility>();

            foreach (var item in otherItems)
            {
                if (item != null)
                {
                    if (item.skinImage != null && item.mannequin == null)
                        Mannequin.CreateMannequin(item);
                    if (item.mannequin)
                    {
                        // Looks for a component of the same runtime type as the player's customize
                        // ability.
                        CustomizeAbillity component = item.mannequin.GetComponentInChildren(customize.GetType(), true) as CustomizeAbillity;
                        if (component)
                        {
                            otherCustomizeAbillities.Add(component);
                            if (component is CustomizeMaterialAbility)
                            {
                                customizeMaterialsAbillities.Add((CustomizeMaterialAbility)component);
                            }
                        }
                    }
                }
            }

        }
        // Model abilities are set to the current animal; the name is passed on only when it is
        // known.
        foreach (var modelComponent in shopCustomizeModels)
        {
            if (currentAnimalName.Length > 0)
                modelComponent.currentAnimalName = currentAnimalName;
            modelComponent.SetCustom(currentAnimal);
        }
        foreach (var component in otherCustomizeAbillities)
        {
            CustomizeMaterialAbility materialAbility = (CustomizeMaterialAbility)component;
            if (materialAbility)
                materialAbility.selectedAnimal = currentAnimal;
            component.SetCustom(index);
        }
            // Each item's camera takes the kind's settings. Bought skins show "Select" or
            // "Selected", and unowned ones show their price.
            for (int i = 0; i < skinsItems.Length; i++)
            {
                if(skinsItems[i].mannequin && skinsItems[i].mannequin.camera)
                {
                skinsItems[i].mannequin.camera.fieldOfView = camFOV;
                skinsItems[i].mannequin.camera.transform.GetChild(0).transform.localPosition = camTargetPos;

                }
                
               if (skins[i].bought)
                {
                    skinsItems[i].stateText.gameObject.SetActive(true);
                    skinsItems[i].stateText.text = (i == selectedSkin) ? "Selected" : "Select";
                    skinsItems[i].priceText.gameObject.SetActive(false);
                }
                else
                {

                    skinsItems[i].stateText.gameObject.SetActive(false);
                    skinsItems[i].priceText.gameObject.SetActive(true);
                    skinsItems[i].priceText.text = skins[i].price.ToString();
                }
            }
        

        // The selected skin is reapplied to the player's own customize ability last.
        if (customize)
        {

            customize.SetCustom(selectedSkin);
        }
    }

    /// <summary>
    /// When the skin is unowned and GameManager.Buy accepts its price, it is marked bought and
    /// selected. The ads component's Show is then called with "buyitem" and an AppMetrica event is
    /// sent, each only when that instance exists. Otherwise SetCustom is called with no argument
    /// and false is returned.
    /// </summary>
    public virtual bool BuyCustom(int index)
	{
		Skin skin = skins[index];
		if (skin.bought == false && GameManager.Instance.Buy(skin.price))
		{
			skin.bought = true;
			customize.selected = index;
            if (UnityAdsComponent.Instance)
            {
                UnityAdsComponent.Instance.Show("buyitem");
            }
            if (AppMetrica.Instance)
            {
                AppMetrica.Instance.pSetEventKeyVal("Buy Item", "Skin " + skinsItems[index].name);
            }

            return true;
		}
		else
		{
			customize.SetCustom();
			return false;
		}
	}

	/// <summary>
	/// Writes the selection and the bought flags of skins 1..n−1 into the current animal's record,
	/// then saves. Skin 0 is never stored because loading forces it to bought.
	/// </summary>
	private void SavePlayerPrefs()
	{
        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
            currentAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
            // A skin only previewed, not bought, is not kept as the animal's.
            if (skins[selectedSkin].bought)
                SaveManager.Instance.saveCell.Animals[currentAnimal].currentSkin = selectedSkin;

            for (int i = 1; i < skins.Length; i++)
            {
                SaveManager.Instance.saveCell.Animals[currentAnimal].skinsList[i].state = skins[i].bought ? 1 : 0;
            }
			SaveManager.Instance.SaveData();
        }
	}

	/// <summary>
	/// The counterpart of SavePlayerPrefs: it reads selectedSkin and the bought flags. skinsList
	/// must have at least as many entries as skins.
	/// </summary>
	private void LoadPlayerPrefs()
	{
        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
			selectedSkin = SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].currentSkin;
			skins[0].bought = true;

            for (int i = 1; i < skins.Length; i++)
            {
				skins[i].bought = SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].skinsList[i].state == 1;
            }
        }
	}

	/// <summary>
	/// Takes the player's kind ability, then scans the abilities for a material and a model
	/// ability, stopping as soon as both have been found.
	/// </summary>
	private void FindCustomize()
	{
        kindAbility = Player.Instance.GetAbility<KindAbility>();
		foreach (var ability in Player.Instance.abilities)
		{
            if (ability is CustomizeMaterialAbility)
            {
                customize = ability as CustomizeAbillity;
            }
            else if (ability is CustomizeModelAbility)
            {
                customizeModel = ability as CustomizeModelAbility;
            }
            if (customize && customizeModel)
            {
                break;
            }
        }
	}
}
