/*
 * A shop row for one upgradable player ability. Awake binds it to the player's ability whose full
 * type name equals abilityTypeName and gives the bar one step per level price. Upgrade only raises
 * UpgradeEvent with this row's index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradableAbility : MonoBehaviour
{
		public Action<int> UpgradeEvent;

	[HideInInspector]
	public int index;
	public string abilityTypeName;
	public Ability ability;
	public GameObject buyButton;
	public int[] levelsPrices;
	public Bar bar;
	public Text priceText;
	public Text nameText;
	public Image abilityIcon;
    [SerializeField] Image icon;
    /// <summary>
    /// When no icon is assigned, it looks for an "Icon/Image" child and caches what it finds.
    /// </summary>
    public Image Icon
    {
        get
        {
            if (icon == null)
            {
                var imageTransform = transform.Find("Icon/Image");
                if (imageTransform)
                    icon = imageTransform.GetComponent<Image>();
            }
            return icon;
        }
    }

	void OnValidate()
	{
		if (ability != null)
		{
			abilityTypeName = ability.GetType().FullName;
		}
	}

	public void Awake()
	{
		foreach (var ability in Player.Instance.abilities)
		{

            if (ability == null)
                continue;
			if (string.Equals(ability.GetType().FullName, abilityTypeName))
			{
				this.ability = ability;
				break;
			}
		}

		bar.total = levelsPrices.Length;
		bar.Initialize();
	}

	public void Upgrade()
	{
		if (UpgradeEvent != null)
		{
			UpgradeEvent(index);
		}
	}
}
