/*
 * Registers itself as the static instance on Awake and subscribes to the open and currency events,
 * undoing both on destroy. Currency values keep their defaults (offset 1, inverse rate 1, empty
 * currency) until the response event sets them. Each StoreItem built is handed this menu in Setup.
 */
using System.Collections.Generic;
using Rewards;
using UnityEngine;

/// <summary>
/// The store screen. Opening it at a tab asks the currency rates, shows that tab and lists the catalog
/// items of that tab's class, one StoreItem each.
/// </summary>
public class StoreMenu : MonoBehaviour
{
    private static StoreMenu s_instance = null;

    [SerializeField] private List<StoreMenuTab> tabs = new List<StoreMenuTab>();

    private StoreMenuTab m_currentTab;
    private int m_currencyOffset = 1;
    private float m_usdExchangeInverse = 1f;
    private string m_userCurrency = string.Empty;

    public int CurrencyOffset { get { return m_currencyOffset; } }
    public float UsdExchangeInverse { get { return m_usdExchangeInverse; } }
    public string UserCurrency { get { return m_userCurrency; } }

    /// <summary>
    /// Gives null when no store exists, so callers need no instance check.
    /// </summary>
    public static StoreMenuTab CurrentTab { get { return s_instance == null ? null : s_instance.m_currentTab; } }

    public static bool CheckOpen()
    {
        // activeSelf reads only this object's own flag, not whether a parent is active.
        return s_instance != null && s_instance.gameObject.activeSelf;
    }

    void Awake()
    {
        s_instance = this;
        EventManager.Store.OpenStore += HandleOpenStore;
        EventManager.Store.StoreCurrenciesResponse += HandleCurrenciesResponse;

        foreach (StoreMenuTab tab in tabs)
        {
            tab.toggleButton.onValueChanged.AddListener(on =>
            {
                // The guard skips the event that ShowTab itself raises by setting isOn for the
                // current tab, so the list is not rebuilt twice; turning a toggle off does
                // nothing.
                if (on && m_currentTab != tab) ShowTab(tab.key);
            });
        }
    }

    void OnDestroy()
    {
        EventManager.Store.OpenStore -= HandleOpenStore;
        EventManager.Store.StoreCurrenciesResponse -= HandleCurrenciesResponse;
        if (s_instance == this) s_instance = null;
    }

    private void HandleOpenStore(string tab, string source)
    {
        DebugTool.Log("Open store " + tab + " from " + source);
        MenuController.Show(gameObject);
        // Sent on every open; the response handler only stores the values and never rebuilds the
        // tab.
        EventManager.Store.OnStoreCurrenciesRequest();
        ShowTab(tab);
    }

    private void HandleCurrenciesResponse(int currencyOffset, float usdExchange, float usdExchangeInverse, string userCurrency)
    {
        m_currencyOffset = currencyOffset;
        m_usdExchangeInverse = usdExchangeInverse;
        m_userCurrency = userCurrency;
    }

    private void ShowTab(string key)
    {
        // An unknown key leaves no current tab, so every toggle goes off, every tab root hides,
        // and no items are built.
        m_currentTab = tabs.Find(tab => tab.key == key);
        foreach (StoreMenuTab tab in tabs)
        {
            tab.toggleButton.isOn = tab == m_currentTab;
            tab.tabRoot.SetActive(tab == m_currentTab);
        }
        if (m_currentTab == null)
            return;

        for (int i = m_currentTab.itemRoot.childCount - 1; i >= 0; i--)
            Destroy(m_currentTab.itemRoot.GetChild(i).gameObject);

        foreach (StoreItemDefinition item in DataStorage.StoreItems)
        {
            if (item.itemClass != key) continue;
            GameObject go = Instantiate(m_currentTab.itemPrefab);
            go.SetActive(true);
            // Passing false keeps the prefab's local layout values instead of its world position.
            go.transform.SetParent(m_currentTab.itemRoot, false);
            StoreMenuItemSprite sprite = m_currentTab.itemSprites.Find(s => s.key == item.id);
            go.GetComponent<StoreItem>().Setup(item, sprite == null ? null : sprite.itemSprite, this);
        }
    }

    public static Sprite GetSpriteForBonusIcon(string rewardItem)
    {
        if (s_instance == null)
            return null;
        // Returns the first match in tab order, so a key repeated across tabs uses the earliest
        // tab's sprite. Null when nothing matches.
        foreach (StoreMenuTab tab in s_instance.tabs)
        {
            StoreMenuItemSprite sprite = tab.itemSprites.Find(s => s.key == rewardItem);
            if (sprite != null) return sprite.itemSprite;
        }
        return null;
    }

    public static string GetTextForBonusItem(Bonus bonus)
    {
        return bonus.amount + " " + Utils.Localize(bonus.rewardItem);
    }
}
