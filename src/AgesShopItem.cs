/*
 * Shop slot that shows a given age on its mannequin's AgeAbility and labels it with that age's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgesShopItem : ShopItem
{
	public Text ageName;

	public Text descriptionText;

	public AgeAbility ageAbility;

	public AgesShop shop;

	public void SetAge(AgesShop.AgeItem ageItem)
	{
		if (ageAbility == null)
		{
			ageAbility = mannequin.GetAbility<AgeAbility>();
		}
		ageAbility.SetCustom(ageAbility.ages.IndexOf(ageItem.age));
		ageName.text = ageItem.age.name;
	}
}
