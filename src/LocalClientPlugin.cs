/*
 * Acts as a local game backend that keeps the save and the currency balances as JSON files under
 * the persistent data path. Initialization runs once, from Initialize or the loading event. It
 * passes both files to the save-upgrade and currency events before announcing that the client is
 * ready. Save requests merge incoming keys into the stored file and rewrite it. Store purchases
 * and in-app payments update the stored balances and report the granted items. Each file read
 * falls back to an empty dictionary when the file is missing or unreadable as JSON.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class LocalClientPlugin : MonoBehaviour {
    private static LocalClientPlugin s_instance = null;

    private bool m_userLoaded;
    private bool m_initialized;
    private string m_lastJob = string.Empty;

    /// <summary>
    /// Relative to Application.persistentDataPath; the directory is created on each write.
    /// </summary>
    private string m_savePath = "/data/data1.gm3s";
    private string m_currencyPath = "/data/data2.gm3s";

    private MultiProgressTracker progressTracker = new MultiProgressTracker();

    public static bool Exists() {
        return s_instance != null;
    }

    public static void Initialize() {
        if(s_instance != null) {
            s_instance._Initialize();
        }
    }

    private void HandleInitialize() //subscribed to event
    {
        _Initialize();
    }

    void Awake () {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        EventManager.Game.LoadingControlStarted += HandleInitialize;
        EventManager.Save.SaveRequest += HandleSaveRequest;
        EventManager.Save.CurrenciesSaveRequest += HandleCurrenciesSaveRequest;
        EventManager.Cloud.PurchaseItem += HandlePurchaseItem;
        EventManager.InAppPurchase.PurchaseSuccessful += HandleInAppPurchaseSuccessful;
    }

    void OnDestroy() {
        EventManager.Game.LoadingControlStarted -= HandleInitialize;
        EventManager.Save.SaveRequest -= HandleSaveRequest;
        EventManager.Save.CurrenciesSaveRequest -= HandleCurrenciesSaveRequest;
        EventManager.Cloud.PurchaseItem -= HandlePurchaseItem;
        EventManager.InAppPurchase.PurchaseSuccessful -= HandleInAppPurchaseSuccessful;
        s_instance = null;
    }

    private void _Initialize() {
        // Keeps the load and the initiated event to one run, even when both Initialize and the
        // loading event fire.
        if (m_initialized == true)
            return;

        m_initialized = true;
        LoadGame();

        EventManager.Game.OnGameClientInitiated();
    }

    /// <summary>
    /// Returns an empty dictionary when the file is missing, when parsing throws (the exception is
    /// logged) or when the text parses to null, so callers never receive null.
    /// </summary>
    private Dictionary<string, string> GetSaveFromLocal() {
        string path = Application.persistentDataPath + m_savePath;
        if (System.IO.File.Exists(path) == false)
            return new Dictionary<string, string>();

        string json = System.IO.File.ReadAllText(path, Encoding.UTF8);
        Dictionary<string, string> save = null;

        try {
            save = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }
        catch(Exception e) {
            DebugTool.LogError(e.ToString());
        }

        return save ?? new Dictionary<string, string>();
    }

    private Dictionary<string, int> GetCurrenciesFromLocal() {
        string path = Application.persistentDataPath + m_currencyPath;
        if(System.IO.File.Exists(path) == false)
            return new Dictionary<string, int>();

        string json = System.IO.File.ReadAllText(path, Encoding.UTF8);
        Dictionary<string, int> save = null;

        try {
            save = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
        }
        catch(Exception e) {
            DebugTool.LogError(e.ToString());
        }

        return save ?? new Dictionary<string, int>();
    }

    private void LoadGame() {
        Dictionary<string, string> save = GetSaveFromLocal();
        Dictionary<string, int> currencies = GetCurrenciesFromLocal();
        
        Dictionary<string, SaveValue> newSave = new Dictionary<string, SaveValue>();
        List<string> keys = new List<string>(save.Keys);
        SaveValue value = null;

        for(int i = 0; i < keys.Count; i++) {
            // Each stored string is wrapped as a SaveValue with both flags false.
            value = new SaveValue(save[keys[i]], false, false);
            newSave.Add(keys[i], value);
        }

        // A save without a "saveVersion" key is treated as already at the current DataStorage
        // version.
        int saveVersion = DataStorage.SaveVersion;
        if(newSave.ContainsKey("saveVersion")) {
            saveVersion = newSave["saveVersion"].GetInt();
        }

        // The save goes out before the currencies, and the initiated event in _Initialize follows
        // both.
        EventManager.Save.OnUpgradeGameSaveRequest(saveVersion, newSave);
        EventManager.Cloud.OnCurrenciesResponse(currencies);
    }

    private void HandleCurrencyLoad(string key, int amount) {
        EventManager.System.OnCurrencyUpdated(key, amount);
    }

    /// <summary>
    /// Merges rather than replaces: stored {a:"1", b:"2"} with incoming {b:"3", c:"4"} is written
    /// as {a:"1", b:"3", c:"4"}. Keys absent from data keep their stored values, and no key is
    /// removed.
    /// </summary>
    private void HandleSaveRequest(Dictionary<string, SaveValue> data) {
        progressTracker.SetupNewQueries(1);
        progressTracker.StartQuery(1);

        Dictionary<string, string> save = GetSaveFromLocal();
        var keys = new List<string>(data.Keys);

        for(int i = 0; i < keys.Count; i++) {
            if(save.ContainsKey(keys[i]) == true) {
                save[keys[i]] = data[keys[i]].StringValue;
            }
            else {
                save.Add(keys[i], data[keys[i]].StringValue);
            }
        }

        string path = Application.persistentDataPath + m_savePath;

        string json = Newtonsoft.Json.JsonConvert.SerializeObject(save);
        if(File.Exists(path))
            File.Delete(path);

        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json, System.Text.Encoding.UTF8);

        progressTracker.FinishQuery(1);
        EventManager.Save.OnGameSaved();
    }

    /// <summary>
    /// Same merge and rewrite as HandleSaveRequest, but for integer balances.
    /// </summary>
    private void HandleCurrenciesSaveRequest(Dictionary<string, CurrencyValue> data) {
        progressTracker.SetupNewQueries(1);
        progressTracker.StartQuery(1);

        Dictionary<string, int> currencies = GetCurrenciesFromLocal();
        var keys = new List<string>(data.Keys);
        CurrencyValue value = null;

        for(int i = 0; i < keys.Count; i++) {
            value = data[keys[i]];

            if(currencies.ContainsKey(keys[i]) == true) {
                currencies[keys[i]] = value.Value;
            }
            else {
                currencies[keys[i]] = value.Value;
            }

            // Each passed value is told it is being saved once its amount has been copied.
            value.Saving();
        }

        string path = Application.persistentDataPath + m_currencyPath;

        string json = Newtonsoft.Json.JsonConvert.SerializeObject(currencies);
        if(File.Exists(path))
            File.Delete(path);

        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json, System.Text.Encoding.UTF8);

        progressTracker.FinishQuery(1);
        EventManager.Save.OnCurrenciesSaved();

    }

    /// <summary>
    /// An in-game-currency purchase: paid from the balance when it is enough, then granted.
    /// </summary>
    private void HandlePurchaseItem(StoreItemDefinition item) {
        Dictionary<string, int> currencies = GetCurrenciesFromLocal();
        int balance;
        // TryGetValue leaves balance at 0 for a currency with no entry, so such a purchase passes
        // only when cost is 0 or less.
        currencies.TryGetValue(item.currency, out balance);
        if(balance < item.cost) {
            DebugTool.LogWarning("Not enough " + item.currency + " to buy " + item.id);
            return;
        }

        // Example: balance 120 and cost 50 store 70. GrantItem writes the file, so the early
        // return saves nothing.
        currencies[item.currency] = balance - item.cost;
        GrantItem(item, currencies);
    }

    private void HandleInAppPurchaseSuccessful(string id, string data, string signature) {
        // An id with no matching store item grants nothing.
        StoreItemDefinition item = DataStorage.GetStoreItem(id);
        if(item != null)
            GrantItem(item, GetCurrenciesFromLocal());
    }

    /// <summary>
    /// Grants the item, its item rewards and its currency rewards, writes the balances and reports both.
    /// </summary>
    private void GrantItem(StoreItemDefinition item, Dictionary<string, int> currencies) {
        var items = new List<ServerInventoryItem> { new ServerInventoryItem { ItemId = item.id } };
        // item.itemRewards must be non-null here, while item.rewards may be null.
        for(int i = 0; i < item.itemRewards.Count; i++) {
            items.Add(new ServerInventoryItem { ItemId = item.itemRewards[i] });
        }

        if(item.rewards != null) {
            foreach(KeyValuePair<string, int> reward in item.rewards) {
                int balance;
                currencies.TryGetValue(reward.Key, out balance);
                // A missing currency starts at 0: gems at 70 with a reward of 10 gems become 80.
                currencies[reward.Key] = balance + reward.Value;
            }
        }

        // Every balance is wrapped and written, not only the changed ones. The save goes through
        // HandleCurrenciesSaveRequest, which raises the currencies-saved event before the response
        // and purchase events.
        var values = new Dictionary<string, CurrencyValue>();
        foreach(KeyValuePair<string, int> pair in currencies) {
            values.Add(pair.Key, new CurrencyValue(pair.Value, false));
        }

        HandleCurrenciesSaveRequest(values);
        EventManager.Cloud.OnCurrenciesResponse(currencies);
        EventManager.Cloud.OnItemsPurchased(items);
    }
}
