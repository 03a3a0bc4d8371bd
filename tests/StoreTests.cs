/*
 * Tests the store screen. StartWithStore seeds a save, starts the game and attaches six tabs to a
 * closed StoreMenu, and Open raises the open-store event and returns the row built for one catalog
 * item. Assertions read each row's private fields by name through Get, so they depend on those
 * field names and on rows being created in catalog order. State lives in static classes such as
 * StoreMenu, AlertPop, GameSave and DataStorage, so a test that changes catalog data puts it back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Billing;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Tabs are kept in the order they are built, so index 0 is Totems and index 1 is Pets; tests
    /// use these indexes to reach a tab's toggle and roots.
    /// </summary>
    private readonly List<StoreMenuTab> m_tabs = new List<StoreMenuTab>();

    /// <summary>Starts the game with the store screen in its scene, closed, as the menu's prefab sets it up.</summary>
    private void StartWithStore(Dictionary<string, string> save = null, Dictionary<string, int> currencies = null)
    {
        WriteSave(save ?? new Dictionary<string, string>(), currencies);
        StartGame();
        foreach (string key in new[] { "Totems", "Pets", "Villagers", "potion", "Resources", "LavaStone" })
        {
            // Every tab gets a sprite for each catalog id plus TP, FD and LS, each sprite named
            // after its id so tests can check which image a row shows; only the Totems tab closes
            // the menu after a purchase.
            m_tabs.Add(new StoreMenuTab
            {
                key = key, toggleButton = Load<Toggle>(), itemPrefab = Prefab<StoreItem>(), tabRoot = new GameObject(key), itemRoot = new GameObject(key + " items").transform,
                itemSprites = DataStorage.StoreItems.Select(i => i.id).Concat(new[] { "TP", "FD", "LS" }).Select(id => new StoreMenuItemSprite { key = id, itemSprite = new Sprite { name = id } }).ToList(),
                closeAfterPurchase = key == "Totems",
            });
        }
        // The tabs list is assigned through the load callback, then the menu's object is
        // deactivated so the store starts closed.
        Load<StoreMenu>(menu => EngineHost.Assign(menu, "tabs", m_tabs)).gameObject.SetActive(false);
    }

    private StoreItem Open(string tab, string itemId)
    {
        EventManager.Store.OnOpenStore(tab, "test");
        // The row index is the item's position among catalog entries whose itemClass equals the
        // tab key; FindIndex gives -1 for an id outside that tab, which is no valid child index.
        int index = DataStorage.StoreItems.Where(i => i.itemClass == tab).ToList().FindIndex(i => i.id == itemId);
        return StoreMenu.CurrentTab.itemRoot.GetChild(index).GetComponent<StoreItem>();
    }

    /// <summary>
    /// A field may hold a GameObject or a Component; a Component is resolved to its GameObject
    /// before activeSelf is read.
    /// </summary>
    private static bool Shown(StoreItem item, string field) { object o = Get<object>(item, field); return (o as GameObject ?? ((Component)o).gameObject).activeSelf; }
    private static string Text(StoreItem item, string field) { return Get<Text>(item, field).text; }
    /// <summary>
    /// A row counts as buyable when either its premium or its real-money button is active.
    /// </summary>
    private static bool Buyable(StoreItem item) { return Shown(item, "premiumSpendButton") || Shown(item, "realMoneySpendButton"); }
    /// <summary>
    /// Serializes a SaleProgress whose start lies the given number of minutes before now in UTC,
    /// the form stored under a sale_ save key.
    /// </summary>
    private static string Ago(int minutes) { return JsonConvert.SerializeObject(new SaleProgress { startTime = DateTime.UtcNow.AddMinutes(-minutes) }); }

    [Fact]
    public void OpeningATabListsItsItemsAndItsToggleSwitchesTabs()
    {
        StartWithStore();
        StoreItem heron = Open("Pets", "com.alterel.vvo2.heron");

        Assert.True(StoreMenu.CheckOpen());
        // Opening on Pets turns on tab 1's toggle and root and turns off those of tab 0.
        Assert.True(m_tabs[1].toggleButton.isOn && m_tabs[1].tabRoot.activeSelf);
        Assert.False(m_tabs[0].toggleButton.isOn || m_tabs[0].tabRoot.activeSelf);
        Assert.Equal(2, m_tabs[1].itemRoot.childCount);
        Assert.Equal("com.alterel.vvo2.heron", Get<Image>(heron, "rewardImage").sprite.name);
        Assert.Equal("Heron", Text(heron, "nameLabel"));
        Assert.Equal("Catches fish", Text(heron, "extraDesc"));
        Assert.Equal("120", Get<Text>(Get<CurrencySpendButton>(heron, "premiumSpendButton"), "label").text);

        // Setting the toggle alone switches the current tab and hides the Pets root.
        m_tabs[0].toggleButton.isOn = true;
        Assert.Equal("Totems", StoreMenu.CurrentTab.key);
        Assert.False(m_tabs[1].tabRoot.activeSelf);
        Assert.Equal(2, m_tabs[0].itemRoot.childCount);
    }

    [Fact]
    public void ASaleShowsItsCountdownOldPriceLinesAndParsedBonuses()
    {
        // The sale began 30 minutes ago, and the timer is expected to show about one hour left.
        // That implies a sale of roughly 90 minutes, the span the next test uses to end it.
        StartWithStore(new Dictionary<string, string> { { "sale_sale_lavastones2", Ago(30) } });
        StoreItem item = Open("LavaStone", "com.alterel.vvo2.lavastones2");

        Assert.True(Shown(item, "saleHolder") && Shown(item, "saleInfoHolder") && Shown(item, "saleSlash"));
        Assert.Matches(@"^(0:59:\d\d|1:00:00) left$", Text(item, "saleTimer"));
        Assert.Equal("$14.99", Text(item, "saleOldPrice"));
        Assert.Equal("Weekend sale", Text(item, "saleDesc"));
        Assert.Equal("250 lava stones and bonuses.", Text(item, "descLabel"));
        // Each bonus line shows an amount and then a name; bonus2's icon is the FD sprite,
        // matching the second line.
        Assert.Equal(new[] { "50 Tech Points", "100 Food", "5 Lava Stones" }, new[] { "bonus1Text", "bonus2Text", "bonus3Text" }.Select(f => Text(item, f)));
        Assert.Equal("FD", Get<Image>(item, "bonus2Icon").sprite.name);
        Assert.Equal("9.99 USD", Get<Text>(Get<CurrencySpendButton>(item, "realMoneySpendButton"), "label").text);
    }

    [Fact]
    public void AnEndedSaleClearsItsPanels()
    {
        StartWithStore(new Dictionary<string, string> { { "sale_sale_lavastones2", Ago(30) } });
        try
        {
            StoreItem item = Open("LavaStone", "com.alterel.vvo2.lavastones2");
            EngineHost.RunFrame();
            Assert.True(Shown(item, "saleHolder") && Shown(item, "bonus1Holder"));

            // Moving the stored start to 90 minutes ago puts the sale past its end, so after the
            // following frames the sale and bonus panels must be hidden and the timer must read
            // zero.
            Get<SaleProgress>(item, "saleSave").startTime = DateTime.UtcNow.AddMinutes(-90);
            EngineHost.RunFrame();
            EngineHost.RunFrame();

            Assert.False(Shown(item, "saleHolder") || Shown(item, "bonus1Holder"));
            Assert.Equal("0:00:00 left", Text(item, "saleTimer"));
            // Ending the sale also clears the item's sale id in the catalog.
            Assert.Equal(string.Empty, DataStorage.GetItemSaleID("com.alterel.vvo2.lavastones2"));
        }
        finally
        {
            // The catalog item is reached through static DataStorage, so its sale flag is restored
            // even when an assertion fails, leaving other tests' sale state unchanged.
            DataStorage.GetStoreItem("com.alterel.vvo2.lavastones2").saleActive = true;
        }
    }

    [Fact]
    public void OtherLanguagesFallBackToTheCatalogText()
    {
        StartWithStore();
        // With French selected, the row still shows the English catalog strings.
        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        StoreItem heron = Open("Pets", "com.alterel.vvo2.heron");

        Assert.Equal("Heron", Text(heron, "nameLabel"));
        Assert.Equal("A heron that fishes for the village.", Text(heron, "descLabel"));
        Assert.Equal("Catches fish", Text(heron, "extraDesc"));
    }

    [Fact]
    public void TheBuyButtonHidesAtTotemCapsForOwnedPetsAndAFullVillage()
    {
        // Repeat puts one villager instance in all 12 slots, each at full health.
        var fullVillage = Enumerable.Repeat(new VillagerManager.Villager { health = 5, maxHealth = 5 }, 12);
        // The inventory holds 3 of Totem1, 3 of Totem5 and the heron. The checks below expect
        // totem1 hidden and totem5 buyable, the owned pet hidden along with its sale and extra
        // panels, and all four potions hidden.
        StartWithStore(new Dictionary<string, string>
        {
            { "inventory", "{\"Totem1\":3,\"Totem5\":3,\"com.alterel.vvo2.heron\":1,\"Heron\":1}" }, { "triggers", "[\"collection_shells\"]" },
            { "villagers", JsonConvert.SerializeObject(fullVillage) },
        });

        Assert.False(Buyable(Open("Totems", "com.alterel.vvo2.totem1")));
        Assert.True(Buyable(Open("Totems", "com.alterel.vvo2.totem5")));
        StoreItem heron = Open("Pets", "com.alterel.vvo2.heron");
        Assert.False(Buyable(heron) || Shown(heron, "saleHolder") || Shown(heron, "extraHolder"));
        Assert.True(Buyable(Open("Pets", "com.alterel.vvo2.lemur")));
        Assert.False(Buyable(Open("Villagers", "com.alterel.vvo2.villagers1")));
        foreach (string potion in new[] { "Health", "Aging", "Curing", "Gather" })
            Assert.False(Buyable(Open("potion", "com.alterel.vvo2.potion" + potion)));
    }

    [Fact]
    public void PotionsShowWhenTheyHaveSomethingToActOn()
    {
        // One villager below full health who is a child and sick, plus a gathering source
        // collected just now with a 3600 next-collect time, give each of the four potions
        // something to act on.
        var gathering = new Dictionary<string, InteractiveObjectSave> { { "bush", new GatheringSourceSave { id = "bush", lastCollect = DateTime.UtcNow, nextCollectTime = 3600 } } };
        // TypeNameHandling.Auto writes each value's $type, so entries in the
        // InteractiveObjectSave-typed dictionary can be read back as GatheringSourceSave.
        StartWithStore(new Dictionary<string, string>
        {
            { "villagers", "[{\"health\":1,\"maxHealth\":5,\"child\":true,\"sick\":true}]" },
            { "interactiveObjects", JsonConvert.SerializeObject(gathering, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }) },
        });

        foreach (string potion in new[] { "Health", "Aging", "Curing", "Gather" })
            Assert.True(Buyable(Open("potion", "com.alterel.vvo2.potion" + potion)));
    }

    [Fact]
    public void RealMoneyPricesAreConvertedAtTheMenusRateAndRoundedUp()
    {
        StartWithStore();
        // The three replies feed the login and the two API calls after it; the last one carries
        // the user's currency with an offset of 100 and the code EUR.
        FB.QueueReply("LogInWithReadPermissions", Result.Raw("{}"));
        FB.QueueReply("API", Result.Raw("{\"first_name\":\"Ada\"}"));
        FB.QueueReply("API", Result.Raw("{\"currency\":{\"currency_offset\":100,\"usd_exchange\":0.9,\"usd_exchange_inverse\":1.1,\"user_currency\":\"EUR\"}}"));
        FacebookController.Login();

        CurrencySpendButton button = Get<CurrencySpendButton>(Open("LavaStone", "com.alterel.vvo2.lavastones1"), "realMoneySpendButton");
        // Cost is in hundredths of the user currency: 549 with an offset of 100 is shown as 5.49
        // EUR.
        Assert.Equal(549, button.Cost);
        Assert.Equal("5.49 EUR", Get<Text>(button, "label").text);
    }

    [Fact]
    public void BuyingWithEnoughCurrencySpendsGrantsAndClosesAFlaggedTab()
    {
        // With 100 Lava Stones, buying totem1 leaves 50 and adds one Totem1. It also closes the
        // menu, because the Totems tab is flagged, and shows no alert.
        StartWithStore(null, new Dictionary<string, int> { { "LS", 100 } });
        Open("Totems", "com.alterel.vvo2.totem1").HandlePurchaseButtonClicked();

        Assert.Equal(50, GameSave.GetCurrency("LS"));
        Assert.Equal(1, GameSave.GetServerInventoryItemCount("Totem1"));
        Assert.False(StoreMenu.CheckOpen());
        Assert.Null(AlertPop.CurrentId);
    }

    [Fact]
    public void TooLittleLavaStoneOffersTheLavaStoneTabAndOtherShortfallsShowTheFailedAlert()
    {
        // 10 Lava Stones is below the heron's premium price of 120 shown in the first test.
        StartWithStore(null, new Dictionary<string, int> { { "LS", 10 } });
        Open("Pets", "com.alterel.vvo2.heron").HandlePurchaseButtonClicked();
        Assert.Equal("Not enough Lava Stones", AlertPop.Title);
        // The alert's first button switches to the LavaStone tab and keeps the store open.
        AlertPop.HandleButton(0);
        Assert.Equal("LavaStone", StoreMenu.CurrentTab.key);
        Assert.True(StoreMenu.CheckOpen());

        // A shortfall on a Resources item shows the generic failed alert instead, and no Lava
        // Stones are taken.
        Open("Resources", "com.alterel.vvo2.food1").HandlePurchaseButtonClicked();
        Assert.Equal("failed", AlertPop.CurrentId);
        Assert.Equal("Purchase failed", AlertPop.Title);
        Assert.Equal(10, GameSave.GetCurrency("LS"));
    }

    [Fact]
    public void RealMoneyPurchasesFollowTheBillingAnswer()
    {
        StartWithStore();
        StoreItem item = Open("LavaStone", "com.alterel.vvo2.lavastones1");

        // Reads the private static ItemsPurchased delegate through reflection and reports whether
        // this row is among its handlers, so each step can check that no purchase listener stays
        // attached.
        Func<bool> subscribed = () => ((Delegate)typeof(EventManager.Cloud).GetField("ItemsPurchased", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).GetInvocationList().Any(d => d.Target == item);

        // With no billing answer set, the purchase ends in the failed alert.
        item.HandlePurchaseButtonClicked();
        Assert.Equal("Purchase failed", AlertPop.Title);
        Assert.False(subscribed());

        // A cancelled payment shows no alert and leaves no listener behind.
        BillingClient.SetAnswer(BillingAnswer.Cancelled);
        item.HandlePurchaseButtonClicked();
        Assert.Null(AlertPop.CurrentId);
        Assert.False(subscribed());

        // A paid purchase grants 100 Lava Stones and logs an IAP event for the item. The menu
        // stays open because the LavaStone tab is not flagged to close.
        BillingClient.SetAnswer(BillingAnswer.Paid);
        item.HandlePurchaseButtonClicked();
        Assert.Null(AlertPop.CurrentId);
        Assert.Equal(100, GameSave.GetCurrency("LS"));
        Assert.Contains(SwrveLog, l => l.StartsWith("NamedEvent VVO2.IAP.lavastones1 "));
        Assert.True(StoreMenu.CheckOpen());
    }

    [Fact]
    public void ADelayedPurchaseRequestsAgainClosesAFlaggedTabAndTellsThePlayer()
    {
        StartWithStore();
        var failed = new List<string>();
        EventManager.InAppPurchase.PurchaseFailed += (id, error) => failed.Add(id);

        // A delayed purchase reports its item through PurchaseFailed, closes the flagged Totems
        // tab and shows the pending alert.
        Open("Totems", "com.alterel.vvo2.totem1").HandleDelayedPurchase();

        Assert.Equal(new[] { "com.alterel.vvo2.totem1" }, failed);
        Assert.False(StoreMenu.CheckOpen());
        Assert.Equal("Purchase pending", AlertPop.Title);
    }
}
