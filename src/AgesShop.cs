/*
 * Sells ages one step at a time for an AgeAbility, wrapping from the last age to the first.
 * Initialize finds the player's ability whose full type name equals customizeName and drops items
 * whose age that ability lacks. It then restores the selected age and bought flags from
 * PlayerPrefs and gives each item slot's mannequin the matching customize component. OnOpen lays
 * out ages from the selected one and sets the buy or grow button for the next age. UpgradeAge
 * advances to the next age, buying it when needed, then saves and refreshes.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AgesShop : ShopPanel
{

	[Serializable]
	public class AgeItem
	{
		public Age age;

		public int price;

		public bool bought;

		public string description;

		public bool use = true;
	}

	private static AgesShop instance;

	[HideInInspector]
	public string customizeName;

	public AgeAbility ageAbility;

	public AgesShopItem[] ageShopItems;

	public GameObject buttonBuy;

	public Text priceText;

	public GameObject buttonGrow;

	public List<AgeItem> ageItems;

	[HideInInspector]
	public int selectedAge;

	/// <summary>
	/// Falls back to a scene search when Initialize has not yet set the instance.
	/// </summary>
	public static AgesShop Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<AgesShop>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Runs in the editor and stores the ability's full type name, which FindCustomize and
	/// Initialize match at run time.
	/// </summary>
	private void OnValidate()
	{
		if (ageAbility != null)
		{
			customizeName = ageAbility.GetType().FullName;
		}
	}

	public override void Initialize()
	{
		if (!initialized)
		{
			instance = this;
			FindCustomize();
			LoadPlayerPrefs();
			for (int i = 0; i < ageShopItems.Length; i++)
			{
				AgesShopItem agesShopItem = ageShopItems[i];
				agesShopItem.shop = this;
				agesShopItem.CheckMannequins();
				foreach (CustomizeAbillity customizeAbillity in agesShopItem.GetComponentsInChildren<CustomizeAbillity>(true))
				{
					if (customizeAbillity.GetType().ToString().Equals(customizeName))
					{
						agesShopItem.mannequin.mainCustomize = customizeAbillity;
						customizeAbillity.SetCustom(0);
					}
				}
			}
			ageAbility.SetCustom(selectedAge);
			initialized = true;
		}
	}

	/// <summary>
	/// The next index wraps around: with 4 items and selectedAge 3, num becomes -1 and then 0. A
	/// bought age just grows; otherwise it is bought first. Saving and OnOpen run even when the
	/// purchase fails.
	/// </summary>
	public void UpgradeAge()
	{
		int num = selectedAge;
		if (num >= ageItems.Count - 1)
		{
			num = -1;
		}
		num++;
		if (ageItems[num].bought)
		{
			ageAbility.Grow();
			selectedAge = num;
		}
		else if (BuyCustom(num))
		{
			ageItems[num].bought = true;
			ageAbility.Grow();
			selectedAge = num;
		}
		SavePlayerPrefs();
		OnOpen();
	}

	/// <summary>
	/// Returns false for an already bought item, so callers check bought before calling.
	/// </summary>
	public virtual bool BuyCustom(int index)
	{
		AgeItem ageItem = ageItems[index];
		if (!ageItem.bought && GameManager.Instance.Buy(ageItem.price))
		{
			if (AppMetrica.Instance)
			{
				AppMetrica.Instance.pSetEventKeyVal("Buy Item", "Age " + ageItem.age.name);
			}
			ageItem.bought = true;
			return true;
		}
		return false;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Slot i shows age selectedAge + i, wrapped once: with 4 ages, 3 slots and selectedAge 2,
		// the slots show 2, 3 and 0.
		for (int i = 0; i < ageShopItems.Length; i++)
		{
			int num = selectedAge + i;
			if (num >= ageItems.Count)
			{
				num -= ageItems.Count;
			}
			ageShopItems[i].SetAge(ageItems[num]);
		}
		int num2 = selectedAge;
		if (num2 >= ageItems.Count - 1)
		{
			num2 = -1;
		}
		num2++;
		// In the alternative UI, the buttons appear only when the selected skin is bought, and the
		// first slot is relabelled with the next age's name.
		if (GameManager.Instance.isAlternativeUI)
		{
			bool flag = SkinsShop.Instance.skins[SkinsShop.Instance.selectedSkin].bought;
			if (flag)
			{
				buttonBuy.SetActive(!ageItems[num2].bought);
				buttonGrow.SetActive(ageItems[num2].bought);
				priceText.text = ageItems[num2].price.ToString();
				ageShopItems[0].ageName.text = ageItems[num2].age.name;
			}
			else
			{
				buttonBuy.SetActive(false);
				buttonGrow.SetActive(false);
			}
		}
		else
		{
			buttonBuy.SetActive(!ageItems[num2].bought);
			buttonGrow.SetActive(ageItems[num2].bought);
			priceText.text = ageItems[num2].price.ToString();
		}
	}

	/// <summary>
	/// Index 0 is not stored because LoadPlayerPrefs always marks it bought. Keys include the
	/// ability's type name.
	/// </summary>
	private void SavePlayerPrefs()
	{
		PlayerPrefs.SetInt("Customizable_" + ageAbility.GetType() + "_selected", selectedAge);
		for (int i = 1; i < ageItems.Count; i++)
		{
			PlayerPrefs.SetInt("Customizable_" + ageAbility.GetType() + "_" + i + "_bought", ageItems[i].bought ? 1 : 0);
		}
	}

	private void LoadPlayerPrefs()
	{
		// A missing key reads as 0, so a first run selects the first age.
		ageAbility.selected = PlayerPrefs.GetInt("Customizable_" + ageAbility.GetType() + "_selected");
		selectedAge = ageAbility.selected;
		ageItems[0].bought = true;
		for (int i = 1; i < ageItems.Count; i++)
		{
			ageItems[i].bought = PlayerPrefs.GetInt("Customizable_" + ageAbility.GetType() + "_" + i + "_bought") != 0;
		}
	}

	private void FindCustomize()
	{
		foreach (Ability ability in Player.Instance.abilities.ToArray())
		{
			if (string.Equals(ability.GetType().FullName, customizeName))
			{
				ageAbility = ability as AgeAbility;
				break;
			}
		}
		// Filtering runs before LoadPlayerPrefs, so saved bought flags refer to positions in the
		// filtered list.
		ageItems.RemoveAll((AgeItem age) => !ageAbility.ages.Contains(age.age));
	}

	public override void Select(int index)
	{
	}
}
