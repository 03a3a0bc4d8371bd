using System.Collections.Generic;
using System.Linq;
using Billing;
using Facebook.Unity;
using Firebase.Analytics;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
    private static Dictionary<string, string> NamedEvent(string name)
    {
        string line = SwrveLog.LastOrDefault(l => l.StartsWith("NamedEvent " + name + " "));
        return line == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(line.Substring(("NamedEvent " + name + " ").Length));
    }

    private static Dictionary<string, string> UserProperties()
    {
        var properties = new Dictionary<string, string>();
        foreach (string line in SwrveLog.Where(l => l.StartsWith("UserUpdate ")))
            foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(line.Substring(11))) properties[pair.Key] = pair.Value;
        return properties;
    }

    [Fact]
    public void GameReadySetsUpTheSdksAndCountsTheFirstLaunch()
    {
        StartGame();

        Assert.True(SwrveComponent.Instance.SDK.Initialised);
        Assert.Contains("init YOUR_APPSFLYER_DEV_KEY AppsFlyerTrackerCallbacks", AppsFlyer.Logged);
        Assert.NotNull(GameObject.Find("AppsFlyerTrackerCallbacks").GetComponent<AppsFlyerTrackerCallbacks>());
        Assert.NotNull(NamedEvent("VVO2.MAINMENU.GAME_READY"));
        Assert.Equal(1, GameSave.Sessions);
        Assert.Equal(1, GameSave.GameLaunch);
        Assert.Equal(1, GameSave.DaysActive);
    }

    [Fact]
    public void ReportEventAddsTheContextAndTheCategoryExtras()
    {
        WriteSave(new Dictionary<string, string> { { "inventory", "{\"Totem2\":2,\"Totem4\":1}" }, { "research", "{\"construction\":3,\"crafting\":1}" },
            { "villagers", "[{\"health\":5,\"maxHealth\":5},{\"health\":2,\"maxHealth\":5}]" } },
            new Dictionary<string, int> { { "LS", 7 }, { "TP", 40 }, { "FD", 9 } });
        StartGame();
        var triggered = new List<string>();
        EventManager.System.EventTriggered += (name, parameters) => triggered.Add(name);

        AnalyticSystem.ReportEvent("VVO2.RESEARCH.RESEARCH_DONE");
        AnalyticSystem.ReportEvent("VVO2.FARMING.FARM_HARVEST");
        AnalyticSystem.ReportEvent("VVO2.VILLAGE.BIRTH");
        AnalyticSystem.ReportEvent("VVO2.ECONOMY.SPEND", "item", "axe");

        Dictionary<string, string> research = NamedEvent("VVO2.RESEARCH.RESEARCH_DONE");
        Assert.Equal("7", research["lavastonesBalance"]);
        Assert.Equal("1", research["sessions"]);
        Assert.Equal("1", research["daysActive"]);
        Assert.Equal("40B4", research["techBalanceAndBonusRate"]);
        Assert.Equal("9B2", NamedEvent("VVO2.FARMING.FARM_HARVEST")["foodBalanceAndBonusRate"]);
        Assert.Equal("2", NamedEvent("VVO2.VILLAGE.BIRTH")["populationSize"]);
        Assert.Equal("B3H0F0R0C1", NamedEvent("VVO2.ECONOMY.SPEND")["techStatus"]);
        Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith("LogEvent VVO2_ECONOMY_SPEND item=axe,lavastonesBalance=7"));
        Assert.Equal(new[] { "VVO2.RESEARCH.RESEARCH_DONE", "VVO2.FARMING.FARM_HARVEST", "VVO2.VILLAGE.BIRTH", "VVO2.ECONOMY.SPEND" }, triggered);
        Assert.DoesNotContain(FB.Logged, l => l.StartsWith("LogAppEvent"));
    }

    [Fact]
    public void MilestonesAlsoGoToFacebookAndAppsFlyerAndConversionDataGoesAsGiven()
    {
        StartGame();

        AnalyticSystem.ReportEvent("VVO2.TUTORIAL.TUTORIAL_COMPLETE", "time", 2.5f);
        AnalyticSystem.ReportEvent("VVO2.ADS.AD_COMPLETE_RV", "placement", 3);
        GameObject.Find("AppsFlyerTrackerCallbacks").GetComponent<AppsFlyerTrackerCallbacks>()
            .didReceiveConversionData("{\"af_status\":\"Non-organic\",\"media_source\":\"ads\",\"campaign\":\"spring\",\"is_fb\":false}");

        Assert.Contains(FB.Logged, l => l.StartsWith("LogAppEvent TUTORIAL_COMPLETE 2.5 "));
        Assert.Contains(FB.Logged, l => l.StartsWith("LogAppEvent AD_COMPLETE_RV 3 "));
        Assert.Contains(AppsFlyer.Logged, l => l.StartsWith("trackRichEvent VVO2.TUTORIAL.TUTORIAL_COMPLETE "));
        Assert.Equal(new Dictionary<string, string> { { "af_status", "Non-organic" }, { "media_source", "ads" }, { "campaign", "spring" } }, NamedEvent("conversion_data"));
    }

    [Fact]
    public void DelayedEventsWaitForNormalPlayAndGoOneAFrame()
    {
        StartGame();
        AnalyticSystem.DelayedEvent("VVO2.GAME.FIRST");
        AnalyticSystem.DelayedEvent("VVO2.GAME.SECOND");

        MenuController.Show(new GameObject("menu"));
        EngineHost.RunFrame();
        MenuController.Hide();
        GameSave.IsSimulating = true;
        EngineHost.RunFrame();
        GameSave.IsSimulating = false;
        TransitionScreen.Show();
        EngineHost.RunFrame();
        Assert.Null(NamedEvent("VVO2.GAME.FIRST"));

        TransitionScreen.Hide();
        EngineHost.RunFrame();
        Assert.NotNull(NamedEvent("VVO2.GAME.FIRST"));
        Assert.Null(NamedEvent("VVO2.GAME.SECOND"));
        EngineHost.RunFrame();
        Assert.NotNull(NamedEvent("VVO2.GAME.SECOND"));
    }

    [Fact]
    public void PropertiesFollowBalancesPausesAndResumes()
    {
        WriteSave(new Dictionary<string, string> { { "isTester", "True" } });
        StartGame();
        EventManager.Cloud.OnCurrenciesResponse(new Dictionary<string, int> { { "LS", 5 }, { "TP", 6 }, { "FD", 7 }, { "XP", 8 } });
        GameController.SetSimStat("food", 10);
        GameController.SetSimStat("bonusfood", 5);
        GameController.SetSimStat("atefood", 3);

        EngineHost.SendPause(true);
        Dictionary<string, string> properties = UserProperties();
        Assert.Equal("5", properties["lavastoneBalance"]);
        Assert.Equal("6", properties["techPointBalance"]);
        Assert.Equal("7", properties["foodBalance"]);
        Assert.DoesNotContain(properties.Keys, k => k.Contains("XP") || k == "xpBalance");
        Assert.Equal("True", properties["isTester"]);
        Assert.Contains("CurrencyGiven FD 15", SwrveLog);
        Assert.DoesNotContain(SwrveLog, l => l.StartsWith("Purchase eatenFoodSim"));
        Assert.Equal(0, GameController.GetSimStatValue("food"));

        EngineHost.SendPause(false);
        Assert.Equal(2, GameSave.Sessions);
    }

    [Fact]
    public void SimSpendingOfPlayersIsSent()
    {
        StartGame();
        GameController.SetSimStat("atefood", 3);
        EngineHost.SendPause(true);
        Assert.Contains("Purchase eatenFoodSim FD 3 1", SwrveLog);
    }

    [Fact]
    public void RealMoneyPurchaseIsRecordedAndReported()
    {
        StartGame();
        BillingClient.SetAnswer(BillingAnswer.Paid);

        EventManager.InAppPurchase.OnPurchase("com.alterel.vvo2.lavastones1");
        EventManager.InAppPurchase.OnPurchase("com.alterel.vvo2.lavastones1");

        Assert.Equal(2, GameSave.IAPs.Count);
        Assert.Equal(9.98f, GameSave.USDSpent, 3);
        Assert.Equal(200, GameSave.GetCurrency("LS"));
        Assert.Contains(AppsFlyer.Logged, l => l.StartsWith("trackRichEvent af_purchase ") && l.Contains("\"af_revenue\":\"4.99\""));
        Assert.Contains(SwrveLog, l => l.StartsWith("IapGooglePlay com.alterel.vvo2.lavastones1 "));
        Assert.Equal("2", NamedEvent("VVO2.IAP.lavastones1")["numPurchase"]);
        Assert.Contains(FB.Logged, l => l.StartsWith("LogPurchase 4.99 USD"));
        Assert.Single(SwrveLog, l => l.Contains("\"firstpurchase\""));
        Assert.Equal("2", UserProperties()["purchaseCountLifetime"]);
    }

    [Fact]
    public void PurchasedItemsReportTheirKindsAndAllTotemsOnlyWhenEveryTotemIsCapped()
    {
        WriteSave(new Dictionary<string, string> { { "inventory", "{\"Totem1\":2,\"Totem2\":3,\"Totem3\":3,\"Totem4\":3,\"Totem5\":3}" },
            { "triggers", "[\"collection_shells\"]" } }, new Dictionary<string, int> { { "LS", 1000 }, { "TP", 500 } });
        StartGame();

        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.totem1"));
        Assert.Equal("1", NamedEvent("VVO2.ECONOMY.BUY_TOTEM_totem1")["count"]);
        Assert.Null(NamedEvent("VVO2.TOTEMS.ALL_TOTEMS_PURCHASED"));

        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.totem5"));
        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.totem5"));
        Assert.Single(SwrveLog, l => l.StartsWith("NamedEvent VVO2.TOTEMS.ALL_TOTEMS_PURCHASED "));

        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.villagers1"));
        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.techpoints1"));
        EventManager.Cloud.OnPurchaseItem(DataStorage.GetStoreItem("com.alterel.vvo2.food1"));
        Assert.NotNull(NamedEvent("VVO2.ECONOMY.BUY_VILLAGERS"));
        Assert.NotNull(NamedEvent("VVO2.ECONOMY.BUY_TECHPOINTS_techpoints1"));
        Assert.NotNull(NamedEvent("VVO2.ECONOMY.BUY_FOOD_food1"));
    }

    [Fact]
    public void PuzzleStepsAndCompletionsReportProgressAndEachChapterOnce()
    {
        WriteSave(new Dictionary<string, string> { { "puzzle_crafting_hut", "2" }, { "puzzle_fire_pit", "2" }, { "puzzle_release_the_kraken", "1" } });
        StartGame();

        EventManager.Game.OnPuzzleUpdated("fire_pit", 1);
        Assert.NotNull(NamedEvent("VVO2.PUZZLE.FIRE_PIT_STEP_LIT"));
        Assert.Equal(100.0, Social.reported["ACH_FIRE"]);
        Assert.Equal("83", UserProperties()["puzzlesProgress"]);

        EventManager.Game.OnPuzzleFinished("crafting_hut");
        EventManager.Game.OnPuzzleFinished("fire_pit");
        Assert.Equal("lavastone5", NamedEvent("VVO2.PUZZLE.CRAFTING_HUT_COMPLETE")["reward"]);
        Assert.False(NamedEvent("VVO2.PUZZLE.FIRE_PIT_COMPLETE").ContainsKey("reward"));
        Assert.Single(SwrveLog, l => l.StartsWith("NamedEvent VVO2.PUZZLE.PUZZLE_CHAPTER_1_COMPLETE "));
        Assert.Null(NamedEvent("VVO2.PUZZLE.PUZZLE_CHAPTER_2_COMPLETE"));
        Assert.Equal("2", UserProperties()["puzzlesCompleted"]);
    }

    [Fact]
    public void FacebookLoginAndVillageSizeAreReported()
    {
        StartGame();
        EventManager.Facebook.OnFacebookAuthenticationResult(true, true);
        EventManager.Game.OnVillagersMaxUpdated();

        Assert.NotNull(NamedEvent("VVO2.SOCIAL.FACEBOOK_LOGIN"));
        Assert.Equal("12", UserProperties()["maxPopulationSize"]);
    }
}
