/*
 * Groups the game's static events by area, with OnX methods that raise them with the same
 * arguments. Raisers use the null-conditional invoke, so raising with no subscribers does nothing.
 * Subscribers run synchronously inside the raiser's call, in the order they subscribed, and an
 * exception from one stops the rest and reaches the raiser. Because the events are static, a
 * subscriber stays registered until it removes itself.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The game's event hub. Each event X is raised by its OnX method; System.OnUnityPaused is itself the
/// event and is raised by RaiseUnityPaused.
/// </summary>
public static class EventManager
{
    public static class Load
    {
        /// <summary>
        /// Raised by GameSave after it adopts the loaded save, so listeners read the new data.
        /// </summary>
        public static event Action UserLoaded;
        public static void OnUserLoaded() { UserLoaded?.Invoke(); }
    }

    public static class System
    {
        public static event Action<string, int, string> CurrencyPreSpent;
        /// <summary>
        /// RaiseUnityPaused fires this with true on pause and false on resume; GameSave saves only
        /// on true.
        /// </summary>
        public static event Action<bool> OnUnityPaused;
        public static event Action<string, Dictionary<string, string>> EventTriggered;
        public static event Action<string, int> CurrencyUpdated;

        public static void RaiseUnityPaused(bool paused) { OnUnityPaused?.Invoke(paused); }
        public static void OnEventTriggered(string eventName, Dictionary<string, string> parameters) { EventTriggered?.Invoke(eventName, parameters); }
        public static void OnCurrencyUpdated(string currency, int amount) { CurrencyUpdated?.Invoke(currency, amount); }
    }

    public static class Facebook
    {
        public static event Action FacebookInitialized;
        /// <summary>
        /// Passes success and triggerLink through exactly as the caller gives them.
        /// </summary>
        public static event Action<bool, bool> FacebookAuthenticationResult;
        public static event Action<string> FacebookNameResult;
        public static event Action<string> FacebookUserShared;
        public static event Action<string> FacebookUserNotShared;

        public static void OnFacebookInitialized() { FacebookInitialized?.Invoke(); }
        public static void OnFacebookAuthenticationResult(bool success, bool triggerLink) { FacebookAuthenticationResult?.Invoke(success, triggerLink); }
        public static void OnFacebookNameResult(string name) { FacebookNameResult?.Invoke(name); }
        public static void OnFacebookUserShared(string source) { FacebookUserShared?.Invoke(source); }
    }

    public static class Cloud
    {
        public static event Action<StoreItemDefinition> PurchaseItem;
        /// <summary>
        /// GameSave adds one to its saved inventory count for each entry in this list, keyed by the
        /// entry's ItemId.
        /// </summary>
        public static event Action<List<ServerInventoryItem>> ItemsPurchased;
        /// <summary>
        /// GameSave stores each pair as a balance not marked changed, replacing any balance of the
        /// same name.
        /// </summary>
        public static event Action<Dictionary<string, int>> CurrenciesResponse;

        public static void OnPurchaseItem(StoreItemDefinition item) { PurchaseItem?.Invoke(item); }
        public static void OnItemsPurchased(List<ServerInventoryItem> items) { ItemsPurchased?.Invoke(items); }
        public static void OnCurrenciesResponse(Dictionary<string, int> currencies) { CurrenciesResponse?.Invoke(currencies); }
    }

    public static class InAppPurchase
    {
        /// <summary>
        /// InAppPurchaseController sends every product id raised here to billing, as it does for
        /// Store.StorePurchaseRequest.
        /// </summary>
        public static event Action<string> Purchase;
        /// <summary>
        /// Raised with the billing result's product id, purchase data and signature when the answer
        /// is Paid.
        /// </summary>
        public static event Action<string, string, string> PurchaseSuccessful;
        /// <summary>
        /// Raised for every billing answer other than Paid or Cancelled, with the result's error
        /// text.
        /// </summary>
        public static event Action<string, string> PurchaseFailed;
        public static event Action<string> PurchaseCancelled;

        public static void OnPurchase(string productId) { Purchase?.Invoke(productId); }
        public static void OnPurchaseSuccessful(string productId, string data, string signature) { PurchaseSuccessful?.Invoke(productId, data, signature); }
        public static void OnPurchaseFailed(string productId, string error) { PurchaseFailed?.Invoke(productId, error); }
        public static void OnPurchaseCancelled(string productId) { PurchaseCancelled?.Invoke(productId); }
    }

    public static class Game
    {
        public static event Action LoadingControlStarted;
        public static event Action GameClientInitiated;
        public static event Action<string> PuzzleFinished;
        public static event Action<string, int> PuzzleUpdated;
        public static event Action VillagersMaxUpdated;

        public static void OnLoadingControlStarted() { LoadingControlStarted?.Invoke(); }
        public static void OnGameClientInitiated() { GameClientInitiated?.Invoke(); }
        public static void OnPuzzleFinished(string id) { PuzzleFinished?.Invoke(id); }
        public static void OnPuzzleUpdated(string id, int step) { PuzzleUpdated?.Invoke(id, step); }
        public static void OnVillagersMaxUpdated() { VillagersMaxUpdated?.Invoke(); }
    }

    public static class Store
    {
        public static event Action<string, string> OpenStore;
        public static event Action StoreCurrenciesRequest;
        public static event Action<int, float, float, string> StoreCurrenciesResponse;
        public static event Action<string> StorePurchaseRequest;

        public static void OnOpenStore(string tab, string source) { OpenStore?.Invoke(tab, source); }
        public static void OnStoreCurrenciesRequest() { StoreCurrenciesRequest?.Invoke(); }
        public static void OnStoreCurrenciesResponse(int currencyOffset, float usdExchange, float usdExchangeInverse, string userCurrency)
        {
            StoreCurrenciesResponse?.Invoke(currencyOffset, usdExchange, usdExchangeInverse, userCurrency);
        }
        public static void OnStorePurchaseRequest(string itemId) { StorePurchaseRequest?.Invoke(itemId); }
    }

    public static class Save
    {
        /// <summary>
        /// Raised with a save version and the loaded values; GameSave then adopts the dictionary as
        /// its save.
        /// </summary>
        public static event Action<int, Dictionary<string, SaveValue>> UpgradeGameSaveRequest;
        /// <summary>
        /// GameSave raises this on pause with only the values marked changed, after calling Saving
        /// on each.
        /// </summary>
        public static event Action<Dictionary<string, SaveValue>> SaveRequest;
        /// <summary>
        /// Gets the changed currency balances; their Changed flags are cleared only when a handler
        /// calls Saving on them.
        /// </summary>
        public static event Action<Dictionary<string, CurrencyValue>> CurrenciesSaveRequest;
        public static event Action GameSaved;
        public static event Action CurrenciesSaved;

        public static void OnUpgradeGameSaveRequest(int saveVersion, Dictionary<string, SaveValue> save) { UpgradeGameSaveRequest?.Invoke(saveVersion, save); }
        public static void OnSaveRequest(Dictionary<string, SaveValue> data) { SaveRequest?.Invoke(data); }
        public static void OnCurrenciesSaveRequest(Dictionary<string, CurrencyValue> data) { CurrenciesSaveRequest?.Invoke(data); }
        public static void OnGameSaved() { GameSaved?.Invoke(); }
        public static void OnCurrenciesSaved() { CurrenciesSaved?.Invoke(); }
    }
}
