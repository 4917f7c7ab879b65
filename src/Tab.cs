/*
 * Controls a shop tab that may need buying separately for each skin. For a paid tab, Initialize
 * finds the player ability whose type name matches connectedAbilityTypeName, loads the bought flag
 * for the current skin and listens for skin changes. UpdateTab then shows the lock icon and adds
 * or removes this tab as a deactivator of that ability. An unpaid tab disables this component and
 * only has its visibility set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Предмет на экране магазина
/// </summary>
public class Tab : MonoBehaviour
{
    [Header("Покупается ли таба")]
    public bool paid;
    
    [Header("Видна ли таба только в меню")]
    public bool isOnlyMenu;
    
	[ColorBackground (ColorBackground.ColorType.DebugOnly)]
	public string connectedAbilityTypeName; // имя (ShieldAbility) нужного нам объекта
	public Ability connectedAbility;
	public int price;

    public bool bought;
	private int selectedSkin = 0;
    public GameObject lockIcon;

    [HideInInspector]
    public int index;

    void OnValidate()
    {
        if (connectedAbility != null)
        {
            connectedAbilityTypeName = connectedAbility.GetType().Name;
        }

        if (lockIcon)
        {
            lockIcon.SetActive(paid && !bought);
        }
    }

    /// При создании обьекта таба
    public void Initialize()
    {
        if (paid)
        {
            FindAbility();
            LoadPlayerPrefs();

            //-- Проверка на покупку скина
            if (SkinsShop.Instance != null)
            {
				SkinsShop.Instance.ChangeSkinEvent += SkinChecking;
            }
        }
        else
        {
            // Disabling the component leaves the object shown; UpdateTab below still decides
            // visibility.
            enabled = false;
        }
        
        UpdateTab();
    }

	/// При каждой смене скина обновляем на купленность
	private void SkinChecking(int skinNumber)
	{
		// Reloads only when the skin differs from the one last loaded, since the bought flag is
		// stored per skin.
		if (selectedSkin != skinNumber)
		{
			LoadPlayerPrefs();
			UpdateTab();
		}
	}

    public void Buy()
    {
        bought = true;
        SavePlayerPrefs();
        UpdateTab();
    }

    public void Select()
    {
        ShopController.Instance.SelectTab(index);
    }

    //-- Используется для первоначальной загрузки покупок и смены скинов
    private void FindAbility()
    {
        foreach (var ability in Player.Instance.abilities)
        {
            // Matches by short type name, and with several matches the last one wins.
            if (ability.GetType().Name.Equals(connectedAbilityTypeName))
            {
                connectedAbility = ability;
            }
        }
    }

    //-- Две функции для единоразового запуска, и сохранения при покупке или смене скина
    private void LoadPlayerPrefs()
    {
		if (SkinsShop.Instance != null)
		{
			selectedSkin = SkinsShop.Instance.selectedSkin;

		}

        // A missing key reads as 0, so a tab counts as unbought for any skin it was never bought
        // with.
        bought = PlayerPrefs.GetInt("paidTabBough_" + connectedAbilityTypeName + "_skin" + selectedSkin) != 0;
    }

    private void SavePlayerPrefs()
    {
        PlayerPrefs.SetInt("paidTabBough_" + connectedAbilityTypeName + "_skin" + selectedSkin, bought ? 1 : 0);
    }

    private void UpdateTab()
    {
        if (lockIcon != null)
        {
            lockIcon.SetActive(paid && !bought);
        }

        if (paid)
        {
            if (connectedAbility != null)
            {
                if (!bought)
                {
                    // While unbought, this tab is registered as a deactivator of its ability;
                    // buying removes it.
                    connectedAbility.AddDeactivator(this);
                }
                else
                {
                    connectedAbility.RemoveDeactivator(this);
                }
            }
        }
        
        //-- Проверяем вдруг мы в игре, чтоб не показывать табы мам и архивы
        bool isInGame =
            SceneManager.GetActiveScene().name.ToLower().CompareTo("game") == 0;

        // Menu-only tabs are hidden in the game scene, while every other tab stays active.
        gameObject.SetActive(!isInGame || !isOnlyMenu);
    }
}
