/*
 * A shop entry for one skin. Assigning Skin clears the initialized flag and reruns Initialize,
 * which fills in the price, name, description and bought state. Select passes this item's index to
 * its panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinShopItem : ShopItem
{
	public Text priceText;
	public Text stateText;
	public Text skinName;
	public Text descriptionText;
	public int price;
	public int index;

    private Skin skin;
    public ShopPanel shop;

    /// <summary>
    /// Write-only. Setting it to true shows the state text and hides the price; false does the
    /// reverse.
    /// </summary>
    public bool Bought
    {
        set
        {
            priceText.gameObject.SetActive(!value);
            stateText.gameObject.SetActive(value);
        }
    }
    public Skin Skin
    {
        get { return skin; }
        set
        {
            skin = value;
            initialized = false;
            Initialize();
        }
    }
    void Awake()
    {
        Initialize();
    }

    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();
            if (skin != null)
            {
                priceText.text = skin.price.ToString();
                // Index 0 always counts as bought.
                Bought = index == 0 || skin.bought;
                skinName.text = skin.name;
                descriptionText.text = skin.description;
            }
        }
    }

    public void Select()
    {
        shop.Select(index);
    }
}
