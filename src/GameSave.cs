/*
 * Keeps the save as a dictionary of string values and the currency balances in a second
 * dictionary. Initialize subscribes the handlers; until it runs, no loaded save, balances or
 * purchases reach this class. The loaded save arrives through the upgrade request, which then
 * raises UserLoaded, and balances and purchases arrive through cloud events. Typed getters and
 * setters turn keys into ints, bools, ticks and JSON lists, and every save write goes through
 * SetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// The loaded save and the currency balances. Values set here are marked changed; on pause the
/// changed ones are handed to the save requests.
/// </summary>
public static class GameSave
{
    private static Dictionary<string, SaveValue> s_save = new Dictionary<string, SaveValue>();
    private static Dictionary<string, CurrencyValue> s_currencies = new Dictionary<string, CurrencyValue>();
    private static InteractiveObjectsSaveData s_interactiveObjects = new InteractiveObjectsSaveData(null);

    public static bool IsSimulating { get; set; }
    public static InteractiveObjectsSaveData InteractiveObjects { get { return s_interactiveObjects; } }

    /// <summary>
    /// Starts from an empty save and listens for the loaded one, the balances, purchases and pauses.
    /// </summary>
    public static void Initialize()
    {
        EventManager.Save.UpgradeGameSaveRequest -= HandleUpgradeGameSaveRequest;
        EventManager.Cloud.CurrenciesResponse -= HandleCurrenciesResponse;
        EventManager.Cloud.ItemsPurchased -= HandleItemsPurchased;
        EventManager.System.OnUnityPaused -= HandlePause;
        EventManager.Save.UpgradeGameSaveRequest += HandleUpgradeGameSaveRequest;
        EventManager.Cloud.CurrenciesResponse += HandleCurrenciesResponse;
        EventManager.Cloud.ItemsPurchased += HandleItemsPurchased;
        EventManager.System.OnUnityPaused += HandlePause;

        // The reset also drops any save loaded before, so calling Initialize after loading
        // discards it.
        s_save = new Dictionary<string, SaveValue>();
        s_currencies = new Dictionary<string, CurrencyValue>();
        s_interactiveObjects = new InteractiveObjectsSaveData(null);
        IsSimulating = false;
    }

    /// <summary>
    /// No upgrade steps exist yet, so the loaded save is taken as it is.
    /// </summary>
    private static void HandleUpgradeGameSaveRequest(int saveVersion, Dictionary<string, SaveValue> save)
    {
        // The dictionary reference is kept as is, so later SetValue calls change the same instance
        // the raiser passed.
        s_save = save;
        // Interactive objects are rebuilt from the loaded string under their save key, or from
        // null when the key is absent.
        s_interactiveObjects = new InteractiveObjectsSaveData(GetString(InteractiveObjectsSaveData.SaveKey));
        // UserLoaded fires only after both fields are set, so its listeners read the new save.
        EventManager.Load.OnUserLoaded();
    }

    private static void HandleCurrenciesResponse(Dictionary<string, int> currencies)
    {
        // Server balances replace local ones unmarked, so they are not sent back on the next
        // pause.
        foreach (KeyValuePair<string, int> pair in currencies)
            s_currencies[pair.Key] = new CurrencyValue(pair.Value, false);
    }

    private static void HandleItemsPurchased(List<ServerInventoryItem> items)
    {
        // Example: inventory {"a":2} with purchases a, a and b gives {"a":4,"b":1}; a missing
        // entry starts at 0 because TryGetValue leaves count at 0.
        Dictionary<string, int> inventory = GetJson<Dictionary<string, int>>("inventory");
        foreach (ServerInventoryItem item in items)
        {
            int count;
            inventory.TryGetValue(item.ItemId, out count);
            inventory[item.ItemId] = count + 1;
        }
        // Rewriting the whole JSON string marks the inventory key changed.
        SetValue("inventory", JsonConvert.SerializeObject(inventory));
    }

    private static void HandlePause(bool paused)
    {
        // Resuming does nothing; only pausing saves.
        if (!paused)
            return;

        var changed = new Dictionary<string, SaveValue>();
        foreach (KeyValuePair<string, SaveValue> pair in s_save)
        {
            // Only changed values are sent, and each gets Saving called before the request goes
            // out.
            if (!pair.Value.Changed) continue;
            pair.Value.Saving();
            changed.Add(pair.Key, pair.Value);
        }
        // The request is raised even when nothing changed, with an empty dictionary.
        EventManager.Save.OnSaveRequest(changed);

        var changedCurrencies = new Dictionary<string, CurrencyValue>();
        foreach (KeyValuePair<string, CurrencyValue> pair in s_currencies)
        {
            // Currency flags are not reset here; a handler has to call Saving on the balances it
            // stores.
            if (pair.Value.Changed) changedCurrencies.Add(pair.Key, pair.Value);
        }
        EventManager.Save.OnCurrenciesSaveRequest(changedCurrencies);
    }

    public static void SetValue(string key, string value)
    {
        SaveValue saveValue;
        if (s_save.TryGetValue(key, out saveValue))
            saveValue.Set(value);
        else
            s_save.Add(key, new SaveValue(value, true, false));
    }

    private static string GetString(string key)
    {
        SaveValue value;
        // Absent keys read as null, which the typed getters turn into their defaults: 0, false or
        // a new empty object.
        return s_save.TryGetValue(key, out value) ? value.StringValue : null;
    }

    private static int GetInt(string key)
    {
        SaveValue value;
        return s_save.TryGetValue(key, out value) ? value.GetInt() : 0;
    }

    private static void SetInt(string key, int value)
    {
        SetValue(key, value.ToString(CultureInfo.InvariantCulture));
    }

    private static bool GetBool(string key)
    {
        bool value;
        // bool.TryParse accepts "true" in any letter case; null, missing or other text gives
        // false.
        return bool.TryParse(GetString(key), out value) && value;
    }

    private static T GetJson<T>(string key) where T : new()
    {
        string json = GetString(key);
        // A null or empty string gives a fresh new T, so callers can add to the result without a
        // null check.
        return string.IsNullOrEmpty(json) ? new T() : JsonConvert.DeserializeObject<T>(json);
    }

    public static int GetServerInventoryItemCount(string itemId)
    {
        int count;
        return GetJson<Dictionary<string, int>>("inventory").TryGetValue(itemId, out count) ? count : 0;
    }

    public static bool HasTriggeredOnce(string key)
    {
        return GetJson<List<string>>("triggers").Contains(key);
    }

    public static void TriggerOnce(string key)
    {
        // Reads, adds and rewrites the list, so a key is stored once however often this is called.
        List<string> triggers = GetJson<List<string>>("triggers");
        if (triggers.Contains(key)) return;
        triggers.Add(key);
        SetValue("triggers", JsonConvert.SerializeObject(triggers));
    }

    public static List<string> IAPs { get { return GetJson<List<string>>("iaps"); } }
    public static List<string> IAPsLifetime { get { return GetJson<List<string>>("iapsLifetime"); } }

    public static void SetIAP(string productId)
    {
        // Both lists get the id on every call with no duplicate check, so a product bought twice
        // appears twice.
        List<string> iaps = IAPs;
        List<string> lifetime = IAPsLifetime;
        iaps.Add(productId);
        lifetime.Add(productId);
        SetValue("iaps", JsonConvert.SerializeObject(iaps));
        SetValue("iapsLifetime", JsonConvert.SerializeObject(lifetime));
    }

    public static float USDSpent
    {
        get
        {
            float value;
            // A missing or unparsable value leaves value at 0; the "R" format on set keeps the
            // float round-trippable.
            float.TryParse(GetString("usdSpent"), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
        set { SetValue("usdSpent", value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    /// <summary>Made once, the first time it is read.</summary>
    public static string UUID
    {
        get
        {
            string uuid = GetString("uuid");
            // Generated and written back on the first read as 32 hex digits without hyphens
            // (format N); later reads return the stored value.
            if (string.IsNullOrEmpty(uuid))
            {
                uuid = Guid.NewGuid().ToString("N");
                SetValue("uuid", uuid);
            }
            return uuid;
        }
    }

    public static int Sessions { get { return GetInt("sessions"); } }
    public static int SessionsLifetime { get { return GetInt("sessionsLifetime"); } }
    public static int GameLaunch { get { return GetInt("launches"); } set { SetInt("launches", value); } }

    public static void IncreaseSession()
    {
        // Both counters rise together; CheckLastDayPlayed then counts the day if it is new.
        SetInt("sessions", Sessions + 1);
        SetInt("sessionsLifetime", SessionsLifetime + 1);
        CheckLastDayPlayed();
    }

    public static DateTime LaunchDate
    {
        get
        {
            string ticks = GetString("launchDate");
            // Without a stored value the current game time is returned but not saved, so it
            // changes between reads.
            return string.IsNullOrEmpty(ticks) ? GameSystem.GetGameDateTime() : new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture), DateTimeKind.Utc);
        }
        set { SetValue("launchDate", value.Ticks.ToString(CultureInfo.InvariantCulture)); }
    }

    public static int DaysActive { get { return GetInt("daysActive"); } }
    public static int DaysActiveLifetime { get { return GetInt("daysActiveLifetime"); } }

    /// <summary>Counts a day as active the first time it is played.</summary>
    public static void CheckLastDayPlayed()
    {
        // The day key is the ticks of midnight UTC of the server-adjusted date; example: two
        // sessions on the same UTC date raise daysActive by only 1.
        string today = GameSystem.GetGameDateTime().Date.Ticks.ToString(CultureInfo.InvariantCulture);
        if (GetString("lastDayPlayed") == today)
            return;

        SetValue("lastDayPlayed", today);
        SetInt("daysActive", DaysActive + 1);
        SetInt("daysActiveLifetime", DaysActiveLifetime + 1);
    }

    public static int ResetCount { get { return GetInt("resets"); } }
    public static bool UserIsTester { get { return GetBool("isTester"); } }
    public static bool UserIsPOI { get { return GetBool("isPoi"); } }

    public static int GetCurrency(string currency)
    {
        CurrencyValue value;
        return s_currencies.TryGetValue(currency, out value) ? value.Value : 0;
    }

    public static SkillSet GetResearchState()
    {
        return GetJson<SkillSet>("research");
    }

    /// <summary>Null when the sale has no progress saved.</summary>
    public static SaleProgress GetSaleProgressSave(string saleId)
    {
        // Each sale's progress is stored under its own key, sale_ plus the sale id.
        string json = GetString("sale_" + saleId);
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<SaleProgress>(json);
    }

    public static int GetPuzzleSteps(string puzzleId)
    {
        // Puzzle progress is a step count under puzzle_ plus the id, 0 when unset.
        return GetInt("puzzle_" + puzzleId);
    }

    public static List<VillagerManager.Villager> Villagers { get { return GetJson<List<VillagerManager.Villager>>("villagers"); } }
}
