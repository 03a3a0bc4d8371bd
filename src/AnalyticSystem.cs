/*
 * Collects session, purchase, economy and puzzle data and sends it as named events and user
 * properties to Swrve, Firebase Analytics, Facebook and AppsFlyer. One persistent MonoBehaviour
 * stores itself in a static field in Awake and waits for the user-loaded event. It then
 * initializes the SDKs, reports GAME_READY, and subscribes to purchase, pause, Facebook, cloud and
 * puzzle events, all of which OnDestroy unsubscribes. Static ReportEvent adds shared balance and
 * session fields to each event and converts its parameters for each SDK. Property updates are
 * dropped until InitializePlugin sets m_bInitted, and Update sends queued delayed events one per
 * frame once the game is idle.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using Firebase.Analytics;
using Facebook.Unity;

public class AnalyticSystem : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static UpdateUserProperties reads m_bInitted
	/// through it, so the component must exist before properties are sent.
	/// </summary>
	private static AnalyticSystem s_instance = null;

	/// <summary>
	/// Copy of GameSave.GameLaunch taken in ConnectEvents after the launch counter is incremented.
	/// </summary>
	private int launches = 0;
	/// <summary>
	/// Set by FirstLaunch and cleared by HandleSceneFullyChanged the first time the GAME scene is
	/// entered afterwards.
	/// </summary>
	private bool m_firstGameLoad = false;
	private float m_firstLaunch = 0.0f;
	/// <summary>
	/// Set by ConnectEvents; HandlePause ignores pause changes until it is true.
	/// </summary>
	private bool m_connect = false;
	/// <summary>
	/// Realtime at the start of the current session, reset on every resume in HandlePause.
	/// </summary>
	private float m_sessionStarted = 0.0f;

	/// <summary>
	/// Queue of event names added by DelayedEvent and sent oldest first by Update.
	/// </summary>
	private List<string> delayedEvents = new List<string>();

	/// <summary>
	/// Becomes true only at the end of InitializePlugin; gates UpdateUserProperties and Update.
	/// </summary>
	private bool m_bInitted = false;

	public static bool Exists()
	{
		return s_instance != null;
	}

    /// <summary>
    /// Subscribes only to UserLoaded here; every other subscription waits for HandleGameLoaded so
    /// nothing is reported before the SDKs are set up.
    /// </summary>
    private void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);

        s_instance = this;
		
		EventManager.Load.UserLoaded += HandleGameLoaded;
    }

    /// <summary>
    /// Removes every handler added by HandleGameLoaded and ConnectGameEvents. Removing a delegate
    /// that was never added does nothing in C#, so this also works when the user never loaded.
    /// </summary>
    private void OnDestroy()
    {
		EventManager.Load.UserLoaded -= HandleGameLoaded;
		EventManager.System.CurrencyPreSpent -= HandlePreSpent;
		EventManager.Facebook.FacebookAuthenticationResult -= HandleFacebookAuthenticationResult;
		EventManager.Facebook.FacebookUserShared -= HandleFacebookShared;
		EventManager.Facebook.FacebookUserNotShared -= HandleFacebookNotShared;
		EventManager.System.OnUnityPaused -= HandlePause;
		VeltaliaAdEvents.AdDismissed -= HandleAdDismissed;
		EventManager.Cloud.ItemsPurchased -= HandleItemPurchase;
		EventManager.InAppPurchase.PurchaseSuccessful -= HandleStorePurchaseCompleted;
		EventManager.Cloud.CurrenciesResponse -= HandleCurrenciesResponse;

		s_instance = null;

        DisconnectEvents();
    }

	/// <summary>
	/// Reports economy events for each server inventory item granted by a purchase. Ids with no
	/// store definition are logged and skipped, and a null list does nothing.
	/// </summary>
	private void HandleItemPurchase(List<ServerInventoryItem> items)
	{
		if (items == null)
			return;

		StoreItemDefinition storeItem = null;


		for (int i = 0; i < items.Count; i++)
		{
			storeItem = DataStorage.GetStoreItem(items[i].ItemId);
			
			if (storeItem == null)
			{
				DebugTool.LogError("Bad item id trying to report? " + items[i].ItemId);
				continue;
			}

			// These two villager packs get a BUY_VILLAGERS event in addition to the reward-based
			// events below.
			if (storeItem.id == "com.alterel.vvo2.villagers1" || storeItem.id == "com.alterel.vvo2.villagersElf1")
				ReportEvent("VVO2.ECONOMY.BUY_VILLAGERS", new Dictionary<string, object>
				{
					{ "isSale", DataStorage.GetItemSaleID(storeItem.id) },
				} );

			// Events use the last dot segment of the store id, e.g. "com.alterel.vvo2.villagers1"
			// becomes "villagers1".
			string[] splits = storeItem.id.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			string id = storeItem.id;

			if (splits.Length > 0)
				id = splits[splits.Length - 1];
			
			// Only the TP and FD reward keys produce events, named with the short id, e.g. an FD
			// reward on "villagers1" gives VVO2.ECONOMY.BUY_FOOD_villagers1; other keys are
			// ignored.
			if (storeItem.rewards != null)
			{
				var Keys = new List<string>(storeItem.rewards.Keys);
				for (int j = 0; j < Keys.Count; j++)
				{
					switch (Keys[j])
					{
						case "TP":
							ReportEvent("VVO2.ECONOMY.BUY_TECHPOINTS_" + id, new Dictionary<string, object>
							{
								{ "isSale", DataStorage.GetItemSaleID(storeItem.id) },
							} );
							break;
						case "FD":
							ReportEvent("VVO2.ECONOMY.BUY_FOOD_" + id, new Dictionary<string, object>
							{
								{ "isSale", DataStorage.GetItemSaleID(storeItem.id) },
							} );
							break;
						default:
							break;
					}
				}
			}

			// One BUY_TOTEM_ event is sent per item reward whose name starts with "Totem", each
			// carrying the server inventory count of the store item.
			bool bHasTotem = false;

			for (int j = 0; j < storeItem.itemRewards.Count; j++)
			{
				if (storeItem.itemRewards[j].StartsWith("Totem"))
				{
					bHasTotem = true;

					ReportEvent("VVO2.ECONOMY.BUY_TOTEM_" + id, new Dictionary<string, object>
					{
						{ "isSale", DataStorage.GetItemSaleID(storeItem.id) },
						{ "count", GameSave.GetServerInventoryItemCount(storeItem.id) },
					} );
				}
			}

			// After a totem purchase, checks once per save whether every totem has reached its
			// maximum. The scan stops at the first totem still below its cap; if none is found,
			// ALL_TOTEMS_PURCHASED is reported and the "AllTotem" trigger blocks any repeat.
			if (bHasTotem && !GameSave.HasTriggeredOnce("AllTotem"))
			{
				bool bTotemNeeded = false;

				for (int j = 0; j < DataStorage.StoreItems.Count; j++)
				{
					if (DataStorage.StoreItems[j].id.StartsWith("Totem"))
					{
						int count = GameSave.GetServerInventoryItemCount(DataStorage.StoreItems[j].id);
						// Ids that start with "Totem" but are not Totem1 to Totem5 match no case
						// and never mark a totem as needed.
						switch (DataStorage.StoreItems[j].id)
						{
							case "Totem1":
								if (count < GameSettings.totem1Max)
								{
									bTotemNeeded = true;
								}
								break;

							case "Totem2":
								if (count < GameSettings.totem2Max)
								{
									bTotemNeeded = true;
								}
								break;

							case "Totem3":
								if (count < GameSettings.totem3Max)
								{
									bTotemNeeded = true;
								}
								break;

							case "Totem4":
								if (count < GameSettings.totem4Max)
								{
									bTotemNeeded = true;
								}
								break;

							// Totem5 copies can also come from triggered collectible collections
							// tied to Totem5 and from the daily rewards totem, so those are
							// subtracted first. For example, a count of 5 with 2 such grants
							// compares 3 against totem5Max.
							case "Totem5":

								int totem5AchievementCount = 0;

								foreach (CollectibleCollectionDefinition pack in DataStorage.CollectibleCollections)
								{
									if (pack.totem == "Totem5" && GameSave.HasTriggeredOnce(pack.id))
									{
										totem5AchievementCount ++;
									}
								}

								if (GameSave.HasTriggeredOnce("DailyRewardsTotem"))
								{
									totem5AchievementCount ++;
								}

								if (count - totem5AchievementCount < GameSettings.totem5Max)
								{
									bTotemNeeded = true;
								}
								break;
						}

						if (bTotemNeeded)
							break;
					}
				}

				if (!bTotemNeeded)
				{
					ReportEvent("VVO2.TOTEMS.ALL_TOTEMS_PURCHASED");
					GameSave.TriggerOnce("AllTotem");
				}
			}
		}
	}

	/// <summary>
	/// Handles a completed store purchase. An unknown id returns before anything is recorded. The
	/// IAP and its USD value are stored in GameSave first, so numPurchase and the purchase counts
	/// below include this purchase.
	/// </summary>
	private void HandleStorePurchaseCompleted(string id, string data, string signature)
	{
		bool sandbox = false;

		StoreItemDefinition storeItem = DataStorage.GetStoreItem(id);

		if (storeItem == null)
			return;
		
		GameSave.SetIAP(id);

		GameSave.USDSpent += storeItem.usdAmount;

		Dictionary<string, string> appsFlyerEvents = new Dictionary<string, string>();
		appsFlyerEvents.Add("af_currency", storeItem.realCurrency);
		// AppsFlyer receives the local-currency amount as a string revenue value with quantity 1.
		appsFlyerEvents.Add("af_revenue", storeItem.realAmount.ToString());
		appsFlyerEvents.Add("af_quantity", "1");
		appsFlyerEvents.Add("af_content_id", id);
		AppsFlyer.trackRichEvent("af_purchase", appsFlyerEvents);


		// The store receipt data and signature are passed on to Swrve with the price and currency.
		SwrveComponent.Instance.SDK.IapGooglePlay(id, storeItem.realAmount, storeItem.realCurrency, data, signature);

		// The IAP event uses the last dot segment, e.g. "a.b.pack1" gives VVO2.IAP.pack1; splits
		// is empty only when the id has nothing but dots.
		string[] splits = id.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("numPurchase", GameSave.IAPs.Count);
		eventData.Add("isSale", DataStorage.GetItemSaleID(id));
		eventData.Add("price", storeItem.usdAmount);
		eventData.Add("sandbox", sandbox);

		if (splits.Length > 0)
		{
			ReportEvent("VVO2.IAP." + splits[splits.Length - 1], eventData);
		}
		else
		{
			DebugTool.LogWarning("PURCHASE ID NOT CORRECTLY SPLIT");
		}

		// sandbox is set to false above, so this call runs for every purchase that reaches it, and
		// the event's sandbox field is false.
		if (!sandbox)
		{
			FB.LogPurchase(storeItem.realAmount, storeItem.realCurrency, new Dictionary<string, object>(){
				{
					"sku", id
				}});
		}

		// The first-purchase property is sent when the lifetime list has at most one entry and the
		// trigger has not yet been set; the trigger keeps it from being sent twice.
		if (GameSave.IAPsLifetime.Count <= 1 && !GameSave.HasTriggeredOnce("FirstPurchase"))
		{
			GameSave.TriggerOnce("FirstPurchase");

			ReportUserData("firstpurchase", id);
		}

		ReportUserData("purchaseCount", GameSave.IAPs.Count.ToString());
		ReportUserData("purchaseCountLifetime", GameSave.IAPsLifetime.Count.ToString());
	}

	/// <summary>
	/// Maps the LS, TP and FD balances to user property names and drops other currencies; if none
	/// match, the empty dictionary makes UpdateUserProperties return early.
	/// </summary>
	private void HandleCurrenciesResponse(Dictionary<string, int> values)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		foreach (KeyValuePair<string, int> pair in values)
		{
			if (pair.Key == "LS")
				data.Add("lavastoneBalance", pair.Value.ToString());
			else if (pair.Key == "TP")
				data.Add("techPointBalance", pair.Value.ToString());
			else if (pair.Key == "FD")
				data.Add("foodBalance", pair.Value.ToString());
		}

		UpdateUserProperties(data);
	}

	private void HandleAdDismissed(string id, Dictionary<string, object> extras)
	{
	}

	private void HandleFacebookAuthenticationResult(bool success, bool triggerLink)
	{
		if (success)
			ReportEvent("VVO2.SOCIAL.FACEBOOK_LOGIN");
	}

	private void HandleFacebookShared(string source)
    {
    }

	private void HandleFacebookNotShared(string source)
    {
    }

    private void HandlePreSpent(string currency, int amount, string reason)
    {
    }

    /// <summary>
    /// Runs when the user loads. InitializePlugin comes first so that m_bInitted is set and Swrve
    /// is configured before GAME_READY is reported and before any subscribed handler can fire.
    /// </summary>
    private void HandleGameLoaded()
    {
		InitializePlugin(); // put here for superpowers, so init doesnt happen till we actually load the user	

		EventManager.System.CurrencyPreSpent += HandlePreSpent;
		EventManager.Facebook.FacebookAuthenticationResult += HandleFacebookAuthenticationResult;
		EventManager.Facebook.FacebookUserShared += HandleFacebookShared;
		EventManager.Facebook.FacebookUserNotShared += HandleFacebookNotShared;

		HandleGameReady();

		EventManager.System.OnUnityPaused += HandlePause;
		VeltaliaAdEvents.AdDismissed += HandleAdDismissed;
		EventManager.InAppPurchase.PurchaseSuccessful += HandleStorePurchaseCompleted;
		EventManager.Cloud.ItemsPurchased += HandleItemPurchase;
		EventManager.Cloud.CurrenciesResponse += HandleCurrenciesResponse;

        // Runs last, so the launch and session counts are updated only after every handler is
        // attached.
        ConnectEvents();
    }

	private void HandleGameReady()
	{
		ReportEvent("VVO2.MAINMENU.GAME_READY");
	}

    /// <summary>
    /// Begins a session. GameSave.Sessions is checked before IncreaseSession, so it sees the count
    /// from before this launch and calls FirstLaunch only while it is still zero.
    /// </summary>
    private void ConnectEvents()
    {
        m_connect = true;

        if (GameSave.Sessions == 0)
        {
            FirstLaunch();
        }

        GameSave.GameLaunch++;
        launches = GameSave.GameLaunch;
		GameSave.IncreaseSession();

        DateTime endDate = GameSystem.GetGameDateTime();
        TimeSpan ts = endDate - GameSave.LaunchDate;
        m_sessionStarted = Utils.realtimeSinceStartup;

        int days = Mathf.FloorToInt((float)ts.TotalDays);
        ConnectGameEvents();
    }

    private void DisconnectEvents()
    {
        DisconnectGameEvents();
    }

    /// <summary>
    /// On pause, sends a snapshot of user properties and flushes the simulation stat accumulators
    /// to Swrve as currency events. On resume, counts a new session and restarts the session timer.
    /// </summary>
    private void HandlePause(bool paused)
    {
        if (!m_connect)
            return;

        if(paused)
        {
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("daysActive", GameSave.DaysActive.ToString());
			data.Add("daysActiveLifetime", GameSave.DaysActiveLifetime.ToString());
			data.Add("launch", GameSave.GameLaunch.ToString());
			data.Add("sessions", GameSave.Sessions.ToString());
			data.Add("sessionsLifetime", GameSave.SessionsLifetime.ToString());
			data.Add("fbLoggedIn", FB.IsLoggedIn.ToString());
			data.Add("playfabId", GameSave.UUID);
			data.Add("deviceID", SystemInfo.deviceUniqueIdentifier);
			data.Add("learningRate", GetTotemBonus("Totem1", GameSettings.totem1Bonus).ToString());
			data.Add("scienceRate", GetTotemBonus("Totem2", GameSettings.totem2Bonus).ToString());
			data.Add("lifeRate", GetTotemBonus("Totem3", GameSettings.totem3Bonus).ToString());
			data.Add("nourishmentRate", GetTotemBonus("Totem4", GameSettings.totem4Bonus).ToString());
			data.Add("resetsCount", GameSave.ResetCount.ToString());
			data.Add("isTester", GameSave.UserIsTester.ToString());
			data.Add("isPoi", GameSave.UserIsPOI.ToString());

			// Village figures are added only while a VillagerManager instance exists.
			if (VillagerManager.instance != null)
			{
				data.Add("populationSize", VillagerManager.instance.VillagersCount().ToString());
				data.Add("preferredSkillsCount", VillagerManager.instance.GetVillageSkillDemos());
				data.Add("buildingsRepaired", VillagerManager.instance.GetCountofRepairedBuildings().ToString());
				data.Add("buildingsProgress", VillagerManager.instance.GetTotalBuildingsProgress().ToString());
			}

			UpdateUserProperties(data);

			// The amount given is food plus bonus food; for example, food 30 and bonusfood 10 give
			// CurrencyGiven("FD", 40).
			if (GameController.GetSimStatValue("food") > 0 || GameController.GetSimStatValue("bonusfood") > 0)
			{
				VirtualCurrencyGiven("FD", GameController.GetSimStatValue("food") + GameController.GetSimStatValue("bonusfood"));
			}

			if (GameController.GetSimStatValue("atefood") > 0)
			{
				VirtualCurrencyPurchase("eatenFoodSim" , "FD", GameController.GetSimStatValue("atefood"));
			}

			if (GameController.GetSimStatValue("tech") > 0 || GameController.GetSimStatValue("bonustech") > 0)
			{
				VirtualCurrencyGiven("TP", GameController.GetSimStatValue("tech") + GameController.GetSimStatValue("bonustech"));
			}

			// The stats are zeroed after they are reported, so each pause sends only the amounts
			// gathered since the previous pause.
			GameController.SetSimStat("food", 0);
			GameController.SetSimStat("bonusfood", 0);
			GameController.SetSimStat("tech", 0);
			GameController.SetSimStat("bonustech", 0);
			GameController.SetSimStat("atefood", 0);
		}
		else
		{
			GameSave.IncreaseSession();
			GameSave.CheckLastDayPlayed();

			m_sessionStarted = Utils.realtimeSinceStartup;
		}
	}

    /// <summary>
    /// Clears the first-load flag on the first arrival in the GAME scene after FirstLaunch has set
    /// it.
    /// </summary>
    private void HandleSceneFullyChanged(GameScenes new_scene, GameScenes old_scene)
    {
        if (m_firstGameLoad && new_scene == GameScenes.GAME)
        {
            m_firstGameLoad = false;
        }
    }

    /// <summary>
    /// Stores the UTC first-launch date in GameSave, which ConnectEvents later subtracts from the
    /// game date.
    /// </summary>
    private void FirstLaunch()
    {
		string date = DateTime.UtcNow.ToShortDateString() + " " + DateTime.UtcNow.ToShortTimeString();

		GameSave.LaunchDate = DateTime.UtcNow;
		m_firstLaunch = Utils.realtimeSinceStartup;
		m_firstGameLoad = true;
    }

	#region APIS / SWRVE - EVENTS ONLY
	/// <summary>
	/// Zero and negative amounts are not sent.
	/// </summary>
	public static void VirtualCurrencyGiven(string currency, int amount)
	{
		if (amount > 0)
			SwrveComponent.Instance.SDK.CurrencyGiven(currency, amount);
	}

	/// <summary>
	/// Tester and POI users are skipped with a warning; quantity defaults to 1.
	/// </summary>
	public static void VirtualCurrencyPurchase(string item, string currency, int cost, int quantity = 1)
	{
		if (GameSave.UserIsPOI || GameSave.UserIsTester)
		{
			DebugTool.LogWarning("ignore VirtualCurrencyPurchase events for testers or poi " + GameSave.UserIsTester + " " + GameSave.UserIsPOI + " " + item);
			return;
		}

		SwrveComponent.Instance.SDK.Purchase(item, currency, cost, quantity);
	}

	/// <summary>
	/// Sends the whole dictionary to Swrve as one update, then sets each key as a separate Firebase
	/// user property. A null or empty dictionary, or a call before initialization, sends nothing.
	/// </summary>
	public static void UpdateUserProperties(Dictionary<string, string> props)
	{
		if (!s_instance.m_bInitted || props == null || props.Count == 0)
			return;

		DebugTool.Log("<color=#FF8F00FF>Sending UserData: </color>: " + props);

		SwrveComponent.Instance.SDK.UserUpdate(props);

		var Keys = new List<string>(props.Keys);

		for (int i = 0; i < Keys.Count; i++)
		{
			FirebaseAnalytics.SetUserProperty(Keys[i], props[Keys[i]]);
		}
	}

	public static void ReportUserData(string param, string value)
	{
		UpdateUserProperties(new Dictionary<string, string>()
			{
				{ param, value }
			}
		);
	}

	/// <summary>
	/// Events are dropped when no instance exists; otherwise they wait in the queue until Update
	/// finds the game idle.
	/// </summary>
	public static void DelayedEvent(string event_name)
	{
		if (s_instance != null)
			s_instance.delayedEvents.Add(event_name);
	}

	public static void ReportEvent(string event_name)
	{
		ReportEvent(event_name, new Dictionary<string, object>());
	}

	/// <summary>
	/// The bonus is cut to an int before multiplying, e.g. 3 totems with bonus 1.5 give 3 * 1 = 3;
	/// a count of zero or less gives 0.
	/// </summary>
	private static int GetTotemBonus(string totemID, float bonus)
	{
		int count = GameSave.GetServerInventoryItemCount(totemID);

		if (count <= 0)
			return 0;
		else
			return (count * (int)bonus);
	}

	/// <summary>
	/// Central event sender. It adds shared fields directly to the caller's dictionary, so a caller
	/// that already supplied a key such as "sessions" makes Dictionary.Add throw ArgumentException.
	/// </summary>
	public static void ReportEvent(string event_name, Dictionary<string, object> param)
	{
		// Events whose names start with "conversion_data" are sent without the shared balance and
		// session fields.
		if (!event_name.StartsWith("conversion_data"))
		{
			param.Add("lavastonesBalance", GameSave.GetCurrency("LS"));
			param.Add("sessions", GameSave.GameLaunch);
			param.Add("daysActive", GameSave.DaysActive);

			// Values look like "120B4": 120 tech points, then B, then the Totem2 bonus, here 2
			// totems with bonus 2.
			if (event_name.Contains(".RESEARCH.RESEARCH"))
				param.Add("techBalanceAndBonusRate", GameSave.GetCurrency("TP") + "B" + GetTotemBonus("Totem2", GameSettings.totem2Bonus).ToString());

			if (event_name.Contains(".FARMING.FARM"))
				param.Add("foodBalanceAndBonusRate", GameSave.GetCurrency("FD") + "B" + GetTotemBonus("Totem4", GameSettings.totem4Bonus).ToString());

			if (event_name.Contains(".VILLAGE.") && VillagerManager.instance != null)
			{
				param.Add("populationSize", VillagerManager.instance.VillagersCount());
			}

			if (event_name.Contains(".ECONOMY."))
			{
				SkillSet score = GameSave.GetResearchState();
				// Encodes research levels as letter-number pairs, e.g. "B2H1F3R0C1" for
				// construction, healing, farming, research and crafting.
				param.Add("techStatus", "B" + score.construction + "H" +
					score.healing + "F" + score.farming + "R" + score.research + "C" + score.crafting);
			}
		}
			
		DebugTool.Log("<color=#FF8F00FF>Sending Event: </color>: " + event_name + "\nParameters: \"" + JsonWrapper.SerializeObject(param));
		float? facebookValue = null;

		var analyticParams = new Dictionary<string, string>();

		var Keys = new List<string>(param.Keys);

		// The Facebook value is the first float parameter in key order; only when there is none is
		// the first int used, converted to float, and otherwise it stays null.
		for(int i = 0; i < Keys.Count; i++)
		{
			facebookValue = param[Keys[i]] as float?;

			if (facebookValue.HasValue)
				break;
		}

		// Swrve, AppsFlyer and listeners need string values, so null becomes "null" and
		// non-strings use ToString.
		for (int i = 0; i < Keys.Count; i++)
		{
			if (param[Keys[i]] == null)
				analyticParams.Add(Keys[i], "null");
			else
				analyticParams.Add(Keys[i], (param[Keys[i]] is string) ? param[Keys[i]] as string : param[Keys[i]].ToString());
		}

		if (!facebookValue.HasValue)
		{
			for(int i = 0; i < Keys.Count; i++)
			{
				var intValue = param[Keys[i]] as int?;

				facebookValue = (intValue.HasValue) ? (float?)intValue.Value : null;

				if (facebookValue.HasValue)
					break;
			}
		}

		// swrve
		if (SwrveComponent.Instance != null && SwrveComponent.Instance.SDK.Initialised)
		{
			SwrveComponent.Instance.SDK.NamedEvent(event_name, analyticParams);
		}

		// firebase
		Firebase.Analytics.Parameter[] analyticParams_firebase = new Firebase.Analytics.Parameter[param.Count];


		for (int i = 0; i < Keys.Count; i++)
		{
			if (param[Keys[i]] is string)
			{
				analyticParams_firebase[i] = new Firebase.Analytics.Parameter(Keys[i], param[Keys[i]] as string);
			}
			else if (param[Keys[i]] is int)
			{
				analyticParams_firebase[i] = new Firebase.Analytics.Parameter(Keys[i], (int)param[Keys[i]]);
			}
			else if (param[Keys[i]] is float)
			{
				analyticParams_firebase[i] = new Firebase.Analytics.Parameter(Keys[i], (float)param[Keys[i]]);
			}
			else if (param[Keys[i]] != null)
			{
				analyticParams_firebase[i] = new Firebase.Analytics.Parameter(Keys[i], param[Keys[i]].ToString());
			}
			else
			{
				analyticParams_firebase[i] = new Firebase.Analytics.Parameter(Keys[i], "null");
			}
		}

		// Firebase gets the name with dots replaced by underscores, e.g. VVO2_MAINMENU_GAME_READY.
		FirebaseAnalytics.LogEvent(event_name.Replace('.', '_'), analyticParams_firebase);

		// Only these five events also go to Facebook and AppsFlyer; Facebook receives the last
		// name segment, e.g. TUTORIAL_COMPLETE, with the raw parameters.
		if (event_name == "VVO2.TUTORIAL.TUTORIAL_COMPLETE" ||
			event_name == "VVO2.ADS.AD_COMPLETE_RV" ||
			event_name == "VVO2.GAME.TUTORIAL_DISABLE" ||
			event_name == "VVO2.PUZZLE.RELEASE_THE_KRAKEN_STEP_EYE2_DELIVERED" ||
			event_name == "VVO2.PUZZLE.CRAFTING_HUT_COMPLETE")
		{
			string[] splits = event_name.Split('.');

			string id = splits[splits.Length - 1];

			FB.LogAppEvent(id, facebookValue, param);
			AppsFlyer.trackRichEvent(event_name, analyticParams);
		}

		// Every event is rebroadcast with its string parameters after all SDK calls.
		EventManager.System.OnEventTriggered(event_name, analyticParams);
	}

	public static void ReportEvent(string event_name, string param_name, string value)
	{
		Dictionary<string, object> p_data = new Dictionary<string, object>();
		p_data.Add(param_name, value);
		ReportEvent(event_name, p_data);
	}

	public static void ReportEvent(string event_name, string param_name, int value)
	{
		Dictionary<string, object> p_data = new Dictionary<string, object>();

		p_data.Add(param_name, value);
		ReportEvent(event_name, p_data);
	}

	/// <summary>
	/// A single float parameter passed this way becomes the Facebook value if the event goes to
	/// Facebook.
	/// </summary>
	public static void ReportEvent(string event_name, string param_name, float value)
	{
		Dictionary<string, object> p_data = new Dictionary<string, object>();
		p_data.Add(param_name, value);
		ReportEvent(event_name, p_data);
	}
	#endregion

	/// <summary>
	/// Sends at most one queued event per frame, and only in the normal game state with no menu,
	/// simulation, transition or scene load active. Remove deletes the first match, which is the
	/// event just sent.
	/// </summary>
	void Update()
    {
		if (!m_bInitted)
			return;

        if (delayedEvents.Count > 0)
		{
			if (GameController.HasGameState(GameState.Normal) && !MenuController.IsShowing() && !GameSave.IsSimulating && !TransitionScreen.IsActive() && !SceneLoadControl.IsActive())
			{
				string id = delayedEvents[0];

				ReportEvent(id);

				delayedEvents.Remove(id);
			}

			return;
		}
    }

	/// <summary>
	/// Configures Swrve with the user id, app version, Android push through Firebase and the listed
	/// push event, then sets up AppsFlyer. m_bInitted is set last, so property updates stay blocked
	/// until every step above has run.
	/// </summary>
	private void InitializePlugin()
	{
		var swrveConfig = new SwrveUnity.SwrveConfig ();
		
		swrveConfig.UserId = GameSave.UUID;
		swrveConfig.AppVersion = DataStorage.VersionString;
		swrveConfig.AutoDownloadCampaignsAndResources = true;
		swrveConfig.PushNotificationEnabled = true;
		swrveConfig.AndroidPushProvider = SwrveUnity.AndroidPushProvider.GOOGLE_FIREBASE;
		swrveConfig.AndroidPushNotificationTitle = "Virtual Villagers Origin 2";

		var pushNotificationEvents = new HashSet<string> {
			"VVO2.TUTORIAL.TUTORIAL_COMPLETE"
		};

		swrveConfig.PushNotificationEvents = pushNotificationEvents;
		swrveConfig.AppStore = "google";

		SwrveComponent.Instance.Init (0, "YOUR_SWRVE_API_KEY", swrveConfig);

		//AppsFlyer -- This is where you would set your AppsFlyer Dev Key and App ID 
		string devKey = "YOUR_APPSFLYER_DEV_KEY";
		string appId = "YOUR_APPSFLYER_APP_ID";

		AppsFlyer.setAppsFlyerKey (devKey);

		// AppsFlyer debug logging is turned on for non-release builds.
		if(!DataStorage.IsRelease)
			AppsFlyer.setIsDebug (true);

		AppsFlyer.setAppID (appId);

		//Create object for AppsFlyer Tracker Callbacks, used to check we get callbacks from the SDK
		GameObject AppsFlyerObject = new GameObject ("AppsFlyerTrackerCallbacks", typeof (AppsFlyerTrackerCallbacks));
		// Parented under this persistent object so the callbacks object survives scene loads with
		// it; init receives the same name as this GameObject.
		AppsFlyerObject.transform.SetParent(transform);

		AppsFlyer.init (devKey,
			"AppsFlyerTrackerCallbacks");

		AppsFlyer.setCustomerUserID(GameSave.UUID);

		// Register for Global Button clicks.
		SwrveIAM specialIAM = new SwrveIAM();
		SwrveComponent.Instance.SDK.GlobalMessageListener = specialIAM;
		SwrveComponent.Instance.SDK.GlobalCustomButtonListener = specialIAM;

		// Register for push listener
		SwrvePush swrvePushListener = new SwrvePush();

		SwrveComponent.Instance.SDK.PushNotificationListener = swrvePushListener;
		m_bInitted = true;
	}

    #region GAME_EVENTS
    /// <summary>
    /// Called from ConnectEvents once the user is loaded; DisconnectGameEvents removes the same
    /// three handlers.
    /// </summary>
    private void ConnectGameEvents()
    {
        EventManager.Game.PuzzleFinished += Handle_PuzzleCompleted;
        EventManager.Game.PuzzleUpdated += Handle_PuzzleStepUpdate;

		EventManager.Game.VillagersMaxUpdated += Handle_MaxVillagerCountUpdate;
    }

    private void DisconnectGameEvents()
    {
        EventManager.Game.PuzzleFinished -= Handle_PuzzleCompleted;
        EventManager.Game.PuzzleUpdated -= Handle_PuzzleStepUpdate;

		EventManager.Game.VillagersMaxUpdated -= Handle_MaxVillagerCountUpdate;
	}

	/// <summary>
	/// Step is used directly as an index into the puzzle's steps. For example, id
	/// "release_the_kraken" with completion event "EYE2_DELIVERED" gives
	/// VVO2.PUZZLE.RELEASE_THE_KRAKEN_STEP_EYE2_DELIVERED, one of the names ReportEvent also
	/// forwards to Facebook.
	/// </summary>
	private void Handle_PuzzleStepUpdate(string id, int step)
	{
		var data = DataStorage.GetPuzzleSteps(id);
		PuzzleStepLogic cur_step = data.steps[step];
		int puzzleIndex = DataStorage.GetPuzzleIndex(id);

		if (!string.IsNullOrEmpty(cur_step.completionEvent))
		{
			ReportEvent("VVO2.PUZZLE." + id.ToUpper() + "_STEP_" + cur_step.completionEvent);
		}

		if (!string.IsNullOrEmpty(cur_step.completionAchievement))
		{
			GameServices.TriggerAchivement(cur_step.completionAchievement);
		}

		// Progress is a truncated percentage over all puzzles, e.g. 37 of 120 steps gives 30.8,
		// sent as "30".
		int total_steps = 0;
		int cur_steps = 0;

		for (int i = 0; i < DataStorage.PuzzleSteps.Count; i++)
		{
			data = DataStorage.PuzzleSteps[i];
			total_steps += data.steps.Count;
			cur_steps += data.GetSteps();
		}

		ReportUserData("puzzlesProgress", ((int)(((float) cur_steps / total_steps) * 100)).ToString());
	}

    /// <summary>
    /// Reports the finished puzzle, then counts completed puzzles and steps per chapter to update
    /// progress properties and report each newly completed chapter once.
    /// </summary>
    private void Handle_PuzzleCompleted(string id)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

		PuzzleLogicDefinition puzzleData = DataStorage.GetPuzzleSteps(id);

		// The reward reads like "lavastone5" and is added only when the puzzle grants lavastones.
		if (puzzleData.lavastones > 0)
			data.Add("reward", "lavastone" + puzzleData.lavastones);

		ReportEvent("VVO2.PUZZLE." + id.ToUpper() + "_COMPLETE", data);

		int total_steps = 0;
		int cur_steps = 0;
		int completed_puzzles = 0;

		Dictionary<int, int> chapter_count_current = new Dictionary<int, int>();
		Dictionary<int, int> chapter_count_total = new Dictionary<int, int>();

		int total = 0;
		int completed = 0;

		// check all puzzles to see how many are completed and how many steps are done
		// as well as if a puzzle chapter is complete
		for (int i = 0; i < DataStorage.PuzzleSteps.Count; i++)
		{
			puzzleData = DataStorage.PuzzleSteps[i];

			total = puzzleData.steps.Count;
			completed = puzzleData.GetSteps();

			if (chapter_count_total.ContainsKey(puzzleData.chapter))
			{
				chapter_count_total[puzzleData.chapter]++;
			}
			else
			{
				chapter_count_total.Add(puzzleData.chapter, 1);
			}

			// A puzzle counts as complete when its finished steps reach its step count.
			if (completed >= total)
			{
				completed_puzzles++;

				if (chapter_count_current.ContainsKey(puzzleData.chapter))
				{
					chapter_count_current[puzzleData.chapter]++;
				}
				else
				{
					chapter_count_current.Add(puzzleData.chapter, 1);
				}
			}

			//Interate total step count and Completed step count
			total_steps += total;
			cur_steps += completed;
		}

		List<int> chapters = new List<int>(chapter_count_total.Keys);

		for (int i = 0; i < chapters.Count; i++)
		{
			// Chapters with no completed puzzle are absent from chapter_count_current and are
			// skipped.
			if (!chapter_count_total.ContainsKey(chapters[i]) || !chapter_count_current.ContainsKey(chapters[i]))
				continue;

			// The "pz_" trigger for each chapter makes its completion event fire once; e.g.
			// chapter 2 with all 3 puzzles done reports VVO2.PUZZLE.PUZZLE_CHAPTER_2_COMPLETE.
			if (!GameSave.HasTriggeredOnce("pz_" + chapters[i]))
			{
				if (chapter_count_current[chapters[i]] >= chapter_count_total[chapters[i]])
				{
					ReportEvent("VVO2.PUZZLE.PUZZLE_CHAPTER_" + chapters[i] + "_COMPLETE");
					GameSave.TriggerOnce("pz_" + chapters[i]);
				}
			}
		}

		UpdateUserProperties(new Dictionary<string,string>()
			{
				{ "puzzlesProgress", ((int)(((float) cur_steps / total_steps) * 100)).ToString() },
				{ "puzzlesCompleted", completed_puzzles.ToString() },
			}
		);
    }

    /// <summary>
    /// Reads VillagerManager.instance without a null check, so it needs the village to be loaded
    /// when the event fires.
    /// </summary>
    private void Handle_MaxVillagerCountUpdate()
    {
		ReportUserData("maxPopulationSize", VillagerManager.instance.MaxVillageSize().ToString());
    }
    #endregion
}
