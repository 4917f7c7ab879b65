/*
 * Shows upgrade rows for the current animal's current skin, and reads and writes their levels in
 * the save data. Initialize collects the UpgradableAbility children and can take names and prices
 * from a cloud sheet. It wires each row's UpgradeEvent to Upgrade and hides rows whose ability is
 * not among the skin's abilities or stats. OnOpen rereads the selected animal and skin, rebuilds
 * the name-to-template dictionary, pushes saved levels into the abilities and frames the mannequin
 * camera. Upgrade buys one level and writes it back; UpdateScreen runs every frame after
 * initialization to redraw bars, buttons and prices.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AbilitiesShop : ShopPanel
{

	[Prefix("Учитывать бонус скина")]
	public bool baseUpgrade;
	
	[Header("Подгружать значения из облака (лист по имени gameObject'а")]
	[Prefix("Подгружать значения из облака", "Подгружается лист с именем gameObject")]
	public bool useCloudData;
	/// <summary>
	/// Kept in child order; each row's index and any cloud sheet row are matched to it by position.
	/// </summary>
	private UpgradableAbility[] upgradableAbilities;
	private int selectedSkin;
	private int selectedAnimal;
	private string selectedAnimalName;
	/// <summary>
	/// Stays at its previous value (0 at start) when no kind name matches the selected animal.
	/// </summary>
	private int animalKindNumber;
	private SkinTemplate skinTemplate;
	/// <summary>
	/// Keyed by upper-case ability name, from both the skin's abilities list and its stats list;
	/// rebuilt by LoadPlayerPrefs on each open.
	/// </summary>
	private Dictionary<string, AbilityTemplate> abilitiesDictionary = new System.Collections.Generic.Dictionary<string, AbilityTemplate>();
	public ShopItem shopItem;
	private CustomizeModelAbility customizeModelAbility;
	private CustomizeMaterialAbility customizeMaterialAbility;
	private KindAbility kindAbility;

	/// <summary>
	/// Must run before LoadPlayerPrefs, which reads skinTemplate and the selected indexes set here.
	/// Kind names are compared upper-cased, so the match ignores case.
	/// </summary>
	private void CheckCurrentAnimal()
	{
		selectedAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
		selectedSkin = SaveManager.Instance.saveCell.Animals[selectedAnimal].currentSkin;
		skinTemplate = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin];
		selectedAnimalName = SaveManager.Instance.saveCell.Animals[selectedAnimal].name.ToUpper();
		
		// At first this takes the player's KindAbility; Initialize later replaces it with the
		// mannequin's, so later opens match against that list.
		if (!kindAbility && Player.Instance)
		{
			kindAbility = Player.Instance.GetAbility<KindAbility>();
		}

		if (kindAbility)
        {
			for (int i = 0; i < kindAbility.Kinds.Length; i++)
            {
				if (kindAbility.Kinds[i].KindName.ToUpper().Equals(selectedAnimalName))
                {
					animalKindNumber = i;
					break;
				}
            }
        }
	}


	public override void OnOpen()
	{
		// Does nothing until Initialize has run or when SaveManager is missing.
		if (!initialized || !SaveManager.Instance)
			return;

		CheckCurrentAnimal();
		LoadPlayerPrefs();

		if (customizeModelAbility)
		{
            // An empty name keeps whatever name the model customizer already had.
            if (selectedAnimalName.Length > 0)
            {
				customizeModelAbility.currentAnimalName = selectedAnimalName;
			}
			customizeModelAbility.SetCustom(selectedAnimal);
		}

		if (customizeMaterialAbility)
		{
			customizeMaterialAbility.SetCustom(selectedSkin);
		}

		if (shopItem && SaveManager.Instance && shopItem.mannequin.camera)
        {
			// The camera's first child is moved as the view target. If no kind matched or the
			// index is out of range, kind 0 gets field of view 25 and target z 20, and any other
			// kind gets 50 and z 30.
			if (kindAbility && animalKindNumber < kindAbility.Kinds.Length)
            {
				shopItem.mannequin.camera.fieldOfView = kindAbility.Kinds[animalKindNumber].mannequinCameraFieldOfView;
				shopItem.mannequin.camera.transform.GetChild(0).transform.localPosition = kindAbility.Kinds[animalKindNumber].mannequinCamTarget;
			}
			else
			{
				shopItem.mannequin.camera.fieldOfView = animalKindNumber == 0 ? 25 : 50;
				shopItem.mannequin.camera.transform.GetChild(0).transform.localPosition = new Vector3(0, -0.2f, animalKindNumber == 0 ? 20 : 30);
			}
		}

		UpdateScreen();
	}

	public override void Initialize()
	{
		if (!initialized)
		{

			initialized = true;
			CheckCurrentAnimal();

			upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);
			// A null or empty sheet id turns cloud loading off even when it is ticked in the
			// inspector.
			if (GameManager.balanceSheetId == null || GameManager.balanceSheetId.Equals(string.Empty))
			{
				useCloudData = false;
			}

			UpgradableCloudData[] upgradableCloud = null;
			if (useCloudData)
			{
				upgradableCloud = CloudSheetReader.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, name);
			}

			for (int i = 0; i < upgradableAbilities.Length; i++)
			{
				// Sheet row i overrides the name and prices of the i-th row; if the sheet has
				// fewer rows, the remaining rows keep their inspector values.
				if (upgradableCloud != null && upgradableCloud.Length > i)
				{
					upgradableAbilities[i].nameText.text = upgradableCloud[i].name;
					upgradableAbilities[i].levelsPrices = upgradableCloud[i].Prices();
				}

				upgradableAbilities[i].UpgradeEvent += Upgrade;
				upgradableAbilities[i].index = i;
				// Awake is called by hand after index and prices are set.
				upgradableAbilities[i].Awake();
			}

			// Fills the dictionary and levels first, so the loop below can decide which rows to
			// show.
			LoadPlayerPrefs();
			foreach (var upgradableAbility in upgradableAbilities)
			{
				// Each row is guarded on its own; an exception is logged and the remaining rows
				// are still processed.
				try
				{
					var cloudName = upgradableAbility.ability.cloudName.ToUpper();
					if (abilitiesDictionary != null && abilitiesDictionary.ContainsKey(cloudName))
					{
						upgradableAbility.gameObject.SetActive(true);

						if (upgradableAbility.ability == null)
						{
							upgradableAbility.Awake();
						}

						var level = GetAbilityValue(cloudName);


						upgradableAbility.ability.level = level;
						upgradableAbility.ability.UpdateLevel();
					}
					else
					{
						upgradableAbility.gameObject.SetActive(false);
					}
				}
				catch (Exception e)
				{
					Debug.Log(e.ToString());
				}
			}
			if (shopItem && shopItem.mannequin)
			{
				customizeModelAbility = shopItem.mannequin.GetComponentInChildren<CustomizeModelAbility>(true);
				customizeMaterialAbility = shopItem.mannequin.GetComponentInChildren<CustomizeMaterialAbility>(true);
				// Replaces the player's KindAbility found in CheckCurrentAnimal with the
				// mannequin's copy.
				kindAbility = shopItem.mannequin.GetComponentInChildren<KindAbility>(true);
			}

			UpdateScreen();
		}
	}
	/// <summary>
	/// Clears the dictionary and refills it from the skin, abilities first and then stats;
	/// Dictionary.Add throws if two entries share an upper-case name. Each matching row then gets
	/// its level: the stats list is searched first, then the abilities list, and 0 is used when the
	/// template is in neither.
	/// </summary>
	private void LoadPlayerPrefs()
	{
		abilitiesDictionary.Clear();
		
		foreach (var abilityTemplate in skinTemplate.abilitiesList)
		{
			abilitiesDictionary.Add(abilityTemplate.abilityName.ToUpper(), abilityTemplate);
		}
		foreach (var statTemplate in skinTemplate.statsList)
		{
			abilitiesDictionary.Add(statTemplate.abilityName.ToUpper(), statTemplate);
		}
		foreach (UpgradableAbility upgradableAbility in upgradableAbilities)
		{
			try
			{
				var cloudName = upgradableAbility.ability.cloudName.ToUpper();
				if (abilitiesDictionary != null && abilitiesDictionary.ContainsKey(cloudName))
				{
					var skinIndex = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList.IndexOf(abilitiesDictionary[cloudName]);
					var currentLevel = 0;
					if (skinIndex != -1)
					{
						currentLevel = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList[skinIndex].value;
					}
					else
					{
						skinIndex = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList.IndexOf(abilitiesDictionary[cloudName]);
						if (skinIndex != -1)
						{
							currentLevel = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList[skinIndex].value;
						}
					}
					upgradableAbility.ability.level = currentLevel;
					upgradableAbility.ability.UpdateLevel();
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
			}
		}
		UpdateScreen();
	}

	/// <summary>
	/// Same lookup as in LoadPlayerPrefs: stats first, then abilities, else 0. It throws if the
	/// name is missing from the dictionary, so callers check ContainsKey first.
	/// </summary>
	private int GetAbilityValue(string abilityName)
	{
		abilityName = abilityName.ToUpper();
		var statIndex = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList.IndexOf(abilitiesDictionary[abilityName]);
		if (statIndex == -1)
		{
			var abilityIndex = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList.IndexOf(abilitiesDictionary[abilityName]);
			
			return abilityIndex == -1 ? 0 : SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList[abilityIndex].value;

		}
		return SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList[statIndex].value;
	}
	private void SavePlayerPrefs()
	{
		SaveManager.Instance.SaveData();
	}

	/// <summary>
	/// Ignored when the current animal changed since the last CheckCurrentAnimal, so a level is
	/// never written into another animal's skin.
	/// </summary>
	public  void Upgrade(int index)
	{
        if (selectedAnimal != SaveManager.Instance.saveCell.CURRENT_ANIMAL)
        {
            return;
        }
		var upgradableAbility = upgradableAbilities[index];
		var ability = upgradableAbility.ability;
		var cloudName = upgradableAbility.ability.cloudName.ToUpper();
		// For example, with 5 prices a level-2 ability pays levelsPrices[2] and stops at level 5.
		var maxLevel = MaxLevel(upgradableAbility);
		if (ability.level < maxLevel)
		{
			var level = ability.level;
			// The price is taken at the current level, so it is the cost of reaching the next
			// level.
			if (GameManager.Instance.Buy(upgradableAbility.levelsPrices[level]))
			{
                if (UnityAdsComponent.Instance)
                {
					UnityAdsComponent.Instance.Show("upgrade");
				}
				
				ability.level++;
				ability.UpdateLevel();
				// The new level is written to the abilities list first and then to the stats list,
				// the reverse of the read order; if the template is in neither, nothing is stored.
				if (abilitiesDictionary.ContainsKey(cloudName))
				{
					var index3 = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList.IndexOf(abilitiesDictionary[cloudName]);

					if (index3 == -1)
					{
						index3 = SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList.IndexOf(abilitiesDictionary[cloudName]);
						if (index3 != -1)
						{
							SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].statsList[index3].value = ability.level;
						}
					}
					else
					{
						SaveManager.Instance.saveCell.Animals[selectedAnimal].skinsList[selectedSkin].abilitiesList[index3].value = ability.level;
					}
				}
				if (AppMetrica.Instance)
				{
					AppMetrica.Instance.pSetEventNameKeyVal("Upgrade", ability.name, ability.level.ToString());
				}
				// Persists the whole save after every successful purchase.
				SavePlayerPrefs();
			}
		}
		// Runs whether or not the purchase succeeded.
		UpdateScreen();
	}

	/// <summary>
	/// With baseUpgrade the cap is the skin's maxValue, but never more than the number of prices.
	/// </summary>
	private int MaxLevel(UpgradableAbility upgradableAbility)
	{
		return baseUpgrade ? Mathf.Min(skinTemplate.maxValue, upgradableAbility.levelsPrices.Length) : upgradableAbility.levelsPrices.Length;
	}

	private void Update()
	{
		if (!initialized)
			return;

		UpdateScreen();
	}
	
	/// <summary>
	/// The bar fill is capped at the skin's maxValue: level 7 with maxValue 5 shows 5. At or above
	/// MaxLevel the buy button and price are hidden; otherwise the price shows levelsPrices[level].
	/// </summary>
	private void UpdateScreen()
	{
		foreach (var upgradableAbility in upgradableAbilities)
		{
			// Rows with no ability, an empty cloud name or a name missing from the dictionary are
			// hidden.
			if (upgradableAbility.ability && upgradableAbility.ability.cloudName.Length > 0 && abilitiesDictionary.ContainsKey(upgradableAbility.ability.cloudName.ToUpper()))
			{
				if (!upgradableAbility.gameObject.activeSelf)
				{
					upgradableAbility.gameObject.SetActive(true);
				}
				var ability = upgradableAbility.ability;

				upgradableAbility.bar.Fill = ability.level <= skinTemplate.maxValue ? ability.level : skinTemplate.maxValue;
				upgradableAbility.bar.MaxValue = MaxLevel(upgradableAbility);
				
				if (ability.level >= MaxLevel(upgradableAbility))
				{
					upgradableAbility.buyButton.SetActive(false);
					
					upgradableAbility.priceText.gameObject.SetActive(false);
				}
				else
				{
					upgradableAbility.buyButton.SetActive(true);
					upgradableAbility.priceText.gameObject.SetActive(true);
					upgradableAbility.priceText.text = upgradableAbility.levelsPrices[ability.level].ToString();
				}
			}
			else
			{
				upgradableAbility.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Reopens only when the index differs from the stored skin; OnOpen then rereads the current
	/// skin from the save.
	/// </summary>
	public override void Select(int index)
	{
        if (index != selectedSkin)
		{
			OnOpen();
		}
	}
}
