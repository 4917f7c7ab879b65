/*
 * Shop entry for one animal. SetItem fills its texts and image and treats the animal as owned when
 * it is free or already bought. Select passes the entry's index to selectItemAction, and SetSelect
 * switches the frame, the "SELECT"/"SELECTED" label and the price display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnimalShopItem:ShopItem 
{
    public Text priceText;
    public Text stateText;
    public Text animalNameText;
    public Image animalImage;
    public Text descriptionText;
    [HideInInspector]
    public int index;
    public int price;
    [HideInInspector]
    public bool isBoughted = false;
    public ShopPanel shop;
    public GameObject CostObject;
    public GameObject SelectedFrame;
    public Action<int> selectItemAction;

    /// <summary>
    /// Only swaps the price and state text visibility; isBoughted is left unchanged.
    /// </summary>
    public bool Bought
    {
        set
        {
            priceText.gameObject.SetActive(!value);
            stateText.gameObject.SetActive(value);
        }
    }


    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Awake calls this, so the base setup runs once when the item loads.
    /// </summary>
    public override void Initialize()
    {
        if(!initialized)
         base.Initialize();
    }

    public void SetItem(int num,int price,string name,Sprite animalSprite,string desc = "",bool wasBoughted = false)
    {
        index = num;

        if (priceText)
        {
            priceText.text = price.ToString();
        }

        // A price of 0 counts as owned: the cost is hidden and the label reads "SELECT".
        if (price == 0 || wasBoughted)
        {
            isBoughted = true;
            if (CostObject)
            {
                CostObject.SetActive(false);
            }
            if (stateText)
            {
                stateText.text = "SELECT";
                stateText.gameObject.SetActive(true);
            }
        }
        else
        {
            isBoughted = false;
            if (CostObject)
            {
                CostObject.SetActive(true);
            }
            if (stateText)
            {
                stateText.gameObject.SetActive(false);
            }
        }

        if (animalNameText)
        {
            animalNameText.text = name;
        }
        if(descriptionText)
            descriptionText.text = desc;

        if (animalImage && animalSprite)
        {
            animalImage.sprite = animalSprite;
        }
    }

    public void Select()
    {
        if (selectItemAction != null)
        {
            selectItemAction(index);
        }
    }

    /// <summary>
    /// Marks the item owned and shows "SELECTED" without charging anything; SetSelect(true) relies
    /// on this.
    /// </summary>
    public void BuyItem()
    {
        if (stateText)
        {
            stateText.text = "SELECTED";
            stateText.gameObject.SetActive(true);
        }

        if (!isBoughted)
        {
            isBoughted = true;
        }


        if (priceText)
        {
            priceText.gameObject.SetActive(false);
        }
    }

    public void SetSelect(bool isActive)
    {
        if (SelectedFrame)
        {
            SelectedFrame.SetActive(isActive);
        }

        if (isActive)
        {
            BuyItem();
        }
        else
        {
            // Deselected: owned items show "SELECT", unowned items show their price and cost
            // object.
            if (stateText)
            {
                stateText.gameObject.SetActive(isBoughted);
                stateText.text = "SELECT";
            }

            if (priceText)
            {
                priceText.gameObject.SetActive(!isBoughted);
            }

            if (CostObject)
            {
                CostObject.SetActive(!isBoughted);
            }
        }
    }

   
}
