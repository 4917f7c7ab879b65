using GameCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a paid shop tab for its price in game money: buying unlocks it for the current skin,
/// cancelling goes back to the tab open before.
/// </summary>
public class BuyTabScreen : MonoBehaviour
{
    public Text priceText;
    public Button buyButton;
    public Button cancelButton;

    private Tab tab;
    private int previousTab;
    private bool listening;

    public void Show(Tab tab, int previousTab)
    {
        this.tab = tab;
        this.previousTab = previousTab;
        if (priceText != null)
        {
            priceText.text = tab.price.ToString();
        }
        if (!listening)
        {
            if (buyButton != null)
            {
                buyButton.onClick.AddListener(Buy);
            }
            if (cancelButton != null)
            {
                cancelButton.onClick.AddListener(Cancel);
            }
            listening = true;
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Too little money leaves the screen open.
    /// </summary>
    public void Buy()
    {
        if (tab != null && GameManager.Instance.Buy(tab.price))
        {
            tab.Buy();
            AppMetrica.Instance.pSetEventKeyVal("Buy Item", "Tab " + tab.connectedAbilityTypeName);
            tab = null;
            gameObject.SetActive(false);
        }
    }

    public void Cancel()
    {
        tab = null;
        gameObject.SetActive(false);
        ShopController.Instance.SelectTab(previousTab);
    }
}
