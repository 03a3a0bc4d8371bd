/*
 * Wraps the Facebook SDK through one persistent scene object: Awake stores it in a static field,
 * and the public static methods forward to it or do nothing when it is missing. Initialize must
 * run first, because login, logout and publish calls check FB.IsInitialized and otherwise do
 * nothing. The first successful read login after start or logout fetches the user's first name and
 * currency conversion. The currency values are handed back whenever the store raises its currency
 * request. Calls that open SDK dialogs lock game restarts, and their callbacks unlock them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Facebook.Unity;

public class FacebookController : MonoBehaviour
{
    /// <summary>
    /// Shape of the Graph reply to a "currency" field request; JsonWrapper fills it by matching
    /// field names.
    /// </summary>
    [System.Serializable]
    public class RawCurrencyResponse
    {
        public CurrencyResponse currency;
        public string id;
    }

    [System.Serializable]
    public class CurrencyResponse
    {
        public int currency_offset;
        public float usd_exchange;
        public float usd_exchange_inverse;
        public string user_currency;
    }

    private static FacebookController s_instance = null;
    private bool m_nameGot;

    /// <summary>
    /// Defaults reported to the store until a currency reply arrives: offset 100, both exchange
    /// rates 1 and currency "USD".
    /// </summary>
    private int m_currencyOffset = 100;
    private float m_usdExchange = 1f;
    private float m_usdInverseExchange = 1f;
    private string m_userCurrency = "USD";
    private string m_userName = string.Empty;

    public static bool Exists()
    {
        return s_instance != null;
    }

    public static bool LoggedIn
    {
        get{ return FB.IsLoggedIn; }
    }
    public static string UserName
    {
        // Static accessors return empty or false instead of throwing when no controller exists.
        get{ return s_instance == null ? string.Empty : s_instance.m_userName; }
    }
    public static bool NameGot
    {
        get{ return s_instance == null ? false : s_instance.m_nameGot; }
    }

    void Awake()
    {
        // Kept across scene loads; subscribing here lets the store ask for currencies at any time
        // after wake-up, even before login.
        DontDestroyOnLoad(gameObject);
        s_instance = this;

        EventManager.Store.StoreCurrenciesRequest += HandleCurrenciesRequest;
    }

    public static void Initialize()
    {
        if (s_instance == null)
            return;

        FB.Init(s_instance.HandleInit);
    }

    /// <summary>
    /// pauseStatus false means the app resumed; an activation is logged only once the SDK is
    /// initialized.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    void OnDestroy()
    {
        s_instance = null;

        EventManager.Store.StoreCurrenciesRequest -= HandleCurrenciesRequest;
    }

    private void HandleInit()
    {
        // Callback of FB.Init. A session restored from an earlier run is reported as authenticated
        // here without passing through HandleLoginResult, so name and currency are not fetched on
        // that path.
        EventManager.Facebook.OnFacebookInitialized();
        FB.ActivateApp();

		if(FB.IsLoggedIn) {
			EventManager.Facebook.OnFacebookAuthenticationResult(true, true);
		}
    }

    private void InternalLogin()
    {
        DebugTool.Log("FB " + FB.IsInitialized + " " + FB.IsLoggedIn);
        if(FB.IsInitialized && !FB.IsLoggedIn)
        {
            GameController.LockRestart();

            // The restart lock is released in HandleLoginResult.
            FB.LogInWithReadPermissions(new List<string>{"public_profile", "email", "user_friends"}, HandleLoginResult);
        }
    }

    private void InternalLoginPublish()
    {
        if(FB.IsInitialized)
        {
            GameController.LockRestart();

            // The callback only releases the restart lock; the login result is not inspected.
            FB.LogInWithPublishPermissions(new List<string>{"publish_actions"}, result => GameController.UnlockRestart());
        }
    }

    private void InternalLogout()
    {
        if(FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
            // Cleared so that the next successful login runs the name and currency fetch again.
            m_nameGot = false;
            EventManager.Facebook.OnFacebookAuthenticationResult(false, true);
        }
    }

    /// <summary>
    /// Checks in order: an error shows a localized alert containing the error text, a cancel
    /// reports (false, false), and a non-empty raw result while m_nameGot is false requests publish
    /// permission, fetches the first name, reports success and requests the currency. Further
    /// successful results while m_nameGot is true change nothing.
    /// </summary>
    protected void HandleLoginResult(IResult result)
    {
        GameController.UnlockRestart();

        if (result == null)
            return;

        if (!string.IsNullOrEmpty(result.Error))
        {
            DebugTool.Log(result.Error);
            // Closes any open alert before showing the error one.
            AlertPop.Hide();
            AlertPop.ShowAlert("facebookError", "AP_Facebook_Error_Title", Utils.Localize("AP_Facebook_Error_Msg", result.Error));
        }
        else if(result.Cancelled)
        {
            EventManager.Facebook.OnFacebookAuthenticationResult(false, false);
        }
        else if(!string.IsNullOrEmpty(result.RawResult))
        {
            if(m_nameGot == false)
            {
                m_nameGot = true;
                //See if they will accept new permissions
                FB.LogInWithPublishPermissions(new List<string>{"publish_actions"});

                FB.API("me?fields=first_name", HttpMethod.GET, UserCallBack);
                EventManager.Facebook.OnFacebookAuthenticationResult(true, true);

                GetCurrencyConversion();
            }
        }
    }

    /// <summary>
    /// Stores first_name in m_userName and reports it; an error or a reply without that field
    /// reports an empty name instead.
    /// </summary>
    private void UserCallBack(IResult result)
    {
        GameController.UnlockRestart();

        if (result.Error != null)
        {
            EventManager.Facebook.OnFacebookNameResult(string.Empty);
            return;
        }

        IDictionary<string, object> resultDictionary = result.ResultDictionary;

        if(resultDictionary.ContainsKey("first_name"))
        {
            string first_name = resultDictionary["first_name"].ToString();
            m_userName = first_name;
            EventManager.Facebook.OnFacebookNameResult(first_name);
        }
        else
        {
            EventManager.Facebook.OnFacebookNameResult(string.Empty);
        }
    }

    private void GetCurrencyConversion() {
        // The reply goes to HandleCurrencyResponse; the current access token exists once login has
        // succeeded.
        FB.API("me?fields=currency&access_token=" + AccessToken.CurrentAccessToken.TokenString, HttpMethod.GET, HandleCurrencyResponse);
    }

    private void HandleCurrenciesRequest()
    {
        // Answers from the stored fields, so before a currency reply arrives the store receives
        // the defaults.
        EventManager.Store.OnStoreCurrenciesResponse(m_currencyOffset, m_usdExchange, m_usdInverseExchange, m_userCurrency);
    }

    private void HandleCurrencyResponse(IResult result) {
        if (!String.IsNullOrEmpty(result.Error)) {
            DebugTool.Log("Couldn't get currency information! " + result.Error);
        } else {
            // On success the four fields are copied from the nested currency object; on error the
            // previous values stay.
            RawCurrencyResponse response = JsonWrapper.DeserializeObject<RawCurrencyResponse>(result.RawResult);

            m_currencyOffset = response.currency.currency_offset;
            m_usdExchange = response.currency.usd_exchange;
            m_usdInverseExchange = response.currency.usd_exchange_inverse;
            m_userCurrency = response.currency.user_currency;
        }
    }

    public static void Login()
    {
        DebugTool.Log("FB login " + FB.IsInitialized + " " + FB.IsLoggedIn);
        if(s_instance != null)
        {
            s_instance.InternalLogin();
        }
    }

    public static void LoginPublish()
    {
        DebugTool.Log("FB publish login " + FB.IsInitialized + " " + FB.IsLoggedIn);
        if(s_instance != null)
        {
            s_instance.InternalLoginPublish();
        }
    }

    public static void Logout()
    {
        DebugTool.Log("FB logout " + FB.IsInitialized + " " + FB.IsLoggedIn);
        if(s_instance != null)
        {
            s_instance.InternalLogout();
        }
    }

    /// <summary>
    /// Shares a fixed app link with the given title and photo. The description is the user's first
    /// name followed directly by description, e.g. "Ann" and " reached level 5" give "Ann reached
    /// level 5". The Uri constructor throws if photoURL is not an absolute URI.
    /// </summary>
    public static void Post(string name, string caption, string description, string photoURL, string source)
    {
        if(s_instance == null)
            return;

        GameController.LockRestart();

        string link = "https://apps.facebook.com/vvorigins";
        FB.ShareLink(
            contentURL: new Uri(link),
            contentTitle: name,
            contentDescription: s_instance.m_userName + description,
            photoURL: new Uri(photoURL),
            callback: s_instance.FacebookPostCallback
        );

        // Raised right after the share is requested and before FacebookPostCallback runs, so it
        // fires whatever the share outcome.
        EventManager.Facebook.OnFacebookUserShared(source);
    }

    private void FacebookPostCallback(IResult result)
    {
        GameController.UnlockRestart();

        if(result.Error != null)
        {
            DebugTool.Log("FACEBOOK POST ERROR:" + result.Error);

            // Error text containing "200" or "403" starts a publish-permission login; other errors
            // are only logged.
            if(result.Error.Contains("200") || result.Error.Contains("403"))
            {
                LoginPublish();
            }
        }
    }
}
