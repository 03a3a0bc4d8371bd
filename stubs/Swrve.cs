// Stand-in for the Swrve SDK (SwrveComponent, SwrveSDK, SwrveUnity): a scene component whose SDK
// prints each call as one line and keeps it in Logged.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SwrveUnity
{
    public enum AndroidPushProvider { NONE, GOOGLE_FIREBASE }

    public class SwrveConfig
    {
        public string UserId;
        public string AppVersion;
        public bool AutoDownloadCampaignsAndResources;
        public bool PushNotificationEnabled;
        public AndroidPushProvider AndroidPushProvider;
        public string AndroidPushNotificationTitle;
        public HashSet<string> PushNotificationEvents;
        public string AppStore;
    }

    public interface ISwrveMessageListener { }

    public interface ISwrveCustomButtonListener { }

    public interface ISwrvePushNotificationListener { }
}

public class SwrveComponent : MonoBehaviour
{
    public static SwrveComponent Instance { get; private set; }
    public SwrveSDK SDK { get; } = new SwrveSDK();

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    public void Init(int appId, string apiKey, SwrveUnity.SwrveConfig config)
    {
        SDK.Keep("Init " + appId + " user " + config.UserId + " version " + config.AppVersion);
        SDK.Initialised = true;
    }
}

public class SwrveSDK
{
    public readonly List<string> Logged = new List<string>();

    public bool Initialised { get; internal set; }
    public SwrveUnity.ISwrveMessageListener GlobalMessageListener { get; set; }
    public SwrveUnity.ISwrveCustomButtonListener GlobalCustomButtonListener { get; set; }
    public SwrveUnity.ISwrvePushNotificationListener PushNotificationListener { get; set; }

    public void IapGooglePlay(string productId, double productPrice, string currency, string purchaseData, string dataSignature)
    {
        Keep("IapGooglePlay " + productId + " " + productPrice + " " + currency);
    }

    public void CurrencyGiven(string givenCurrency, int amount) { Keep("CurrencyGiven " + givenCurrency + " " + amount); }

    public void Purchase(string item, string currency, int cost, int quantity) { Keep("Purchase " + item + " " + currency + " " + cost + " " + quantity); }

    public void UserUpdate(Dictionary<string, string> attributes) { Keep("UserUpdate " + JsonConvert.SerializeObject(attributes)); }

    public void NamedEvent(string name, Dictionary<string, string> payload) { Keep("NamedEvent " + name + " " + JsonConvert.SerializeObject(payload)); }

    internal void Keep(string line)
    {
        Debug.Log("Swrve." + line);
        Logged.Add(line);
    }
}
