/*
 * Sets up and switches the tabs of a shop screen. Initialize runs once per instance: it claims the
 * static instance, drops hidden tabs, initializes the skins, animals and ages shops, hides animal
 * tabs when the scene is named game, numbers each shown tab's Tab component, and initializes every
 * ShopItem below it. SelectTab closes every panel, opens the chosen one, swaps button sprites and
 * remembers the index. OnEnable selects the first shown tab with a panel and reports the opening
 * to AppMetrica.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class ShopController : MonoBehaviour
{
    private static ShopController instance;

    public static ShopController Instance
    {
        get
        {
            // Lazily finds an instance in the scene when none has registered through Initialize.
            if (instance == null)
            instance = FindObjectOfType<ShopController>();
            
            return instance;
        }
    }

    public SkinsShop skinsShop;
    public AgesShop agesShop;
    public AnimalsShop animalsShop;

    public List<ShopTab> tabs;
    [HideInInspector]
    public int selectedTab;
    public Sprite activeTabSprite;
    public Sprite inactiveTabSprite;

    public BuyTabScreen buyTabScreen;

    public GameObject ShopOverlay;


    private bool initialized;

    public void Initialize()
    {
        if (!initialized)
        {
            // A second controller logs an error and stays uninitialized, so each later call
            // repeats this check.
            if (instance != null && instance != this)
            {
                Debug.LogError("Больше одного магазина, ахтунг!");
                return;
            }
            instance = this;

            // Hidden tabs are removed first so the indices handed to Tab components below match
            // positions in the shortened list.
            tabs.RemoveAll(o => !o.show);
            
            //-- Проверяем вдруг мы в игре, чтоб не показывать табы мам и архивы
            bool isInGame =
                SceneManager.GetActiveScene().name.ToLower().CompareTo("game") == 0;
            
            if (skinsShop != null)
                skinsShop.Initialize();

            if (animalsShop == null)
                animalsShop = GetComponentInChildren<AnimalsShop>(true);
            if (animalsShop != null)
            {
                animalsShop.Initialize();

                animalsShop.gameObject.SetActive(!isInGame);
            }
            
            for (var i = 0; i < tabs.Count; i++)
            {
                //-- Невидим табы мамонтов в игре
                var shop = tabs[i].panel != null ? tabs[i].panel.GetComponentInChildren<AnimalsShop>(true) : null;
                if (shop)
                {
                    if (isInGame)
                    {
                        tabs[i].show = false;
                        if (tabs[i].button) tabs[i].button.gameObject.SetActive(false);
                    }
                }

                
                if (tabs[i].show)
                {
                    if (tabs[i].panel != null)
                        tabs[i].panel.Initialize();

                    // A shown tab needs a button here, because its Tab component is read directly.
                    // The stored index is what Tab.Select passes back to SelectTab.
                    Tab tab = tabs[i].button.GetComponent<Tab>();
                    if (tab != null)
                    {
                        tab.index = i;
                        tab.Initialize();
                    }
                }

                // Every panel other than the skins shop re-selects on skin change, and this runs
                // for hidden tabs too.
                if (skinsShop != null && tabs[i].panel != null && tabs[i].panel != skinsShop)
                    skinsShop.ChangeSkinEvent += tabs[i].panel.Select;
            }

            initialized = true;
            
            if (agesShop != null)
            {
                // Requires skinsShop whenever agesShop is set, because its template mannequin is
                // copied into the first age item before the ages shop initializes.
                if (agesShop.ageShopItems[0] != null)
                    agesShop.ageShopItems[0].mannequin = skinsShop.templateSkin.mannequin;
                agesShop.Initialize();
                agesShop.OnOpen();
            }
                
            foreach (ShopItem shopItem in GetComponentsInChildren<ShopItem>(true))
            {
                shopItem.Initialize();
            }
                
            if (skinsShop != null)
                skinsShop.OnOpen();
            
        }
    }

    [Serializable]
    public class ShopTab
    {
        [HideInInspector]
        public string name;
        public ShopPanel panel;
        public Image button;
        public bool show = true;

        public void SetActive(bool active)
        {
            if (button != null)
            {
                button.gameObject.SetActive(active);
            }

            if (panel != null)
            {
                panel.gameObject.SetActive(active);
            }
        }
    }

    public void OnValidate()
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            ShopTab tab = tabs[i];
            if (tab.button != null)
            {
                tab.name = tab.button.name;
                tab.button.transform.SetSiblingIndex(i);
            }
            tab.SetActive(tab.show);
        }
    }

    void OnEnable()
    {
        if (initialized && AppMetrica.Instance)
            AppMetrica.Instance.pSetEventStr("Shop");

        // Each enable reopens the first shown tab with a panel, so the previous selection is not
        // restored.
        SelectTab(tabs.FindIndex(o => o.show && o.panel != null));

        if (ShopOverlay)
        {
            var sceneName = SceneManager.GetActiveScene().name;
            // Unlike Initialize, this compares case-sensitively, so only game or Game turns the
            // overlay on.
            ShopOverlay.SetActive(sceneName.CompareTo("game") == 0 || sceneName.CompareTo("Game") == 0);
        }
    }

    void OnDisable()
    {
        if (initialized && AppMetrica.Instance)
            AppMetrica.Instance.pSetEventStr("Close Shop");
    }

    public void SelectTab(int index)
    {
        if (!tabs[index].show)
            return;

        //-- Нужна ли покупка
        Tab tabControl = tabs[index].button.GetComponentInChildren<Tab>();
        // A paid, unbought tab opens the purchase screen with the previously selected index, yet
        // the switch below still happens.
        if (tabControl != null && tabControl.paid && !tabControl.bought)
        {
            buyTabScreen.Show(tabControl, selectedTab);
        }

        foreach (ShopTab tab in tabs)
        {
            if (tab.panel != null)
            {
                if (tab.panel.gameObject.activeSelf)
                {
                    tab.panel.OnClose();
                }
                tab.panel.gameObject.SetActive(false);
            }

            //-- Tab buttons update
            if (tab.panel != null)
                tab.button.sprite = inactiveTabSprite;
        }

        if (tabs[index].panel != null)
        {
            tabs[index].panel.gameObject.SetActive(true);
            tabs[index].panel.OnOpen();
        }

        //-- Tab buttons update
        if (tabs[index].panel != null)
            tabs[index].button.sprite = activeTabSprite;
            
        //-- Save Index
        selectedTab = index;
    }
}
