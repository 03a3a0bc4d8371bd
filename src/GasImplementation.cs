/*
 * Waits for the PlayFab client login, then loads ad network and campaign definitions, either from
 * assigned text assets or from files under base_url. Each source reports through GetText, which
 * keeps the text per id until both are present. It then deserializes both lists, initializes the
 * ad system with the player id and a debug flag, and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using PlayFab;
using PlayFab.ClientModels;

public class GasImplementation : MonoBehaviour {
    [SerializeField]
    private string base_url = string.Empty;
    [SerializeField]
    private TextAsset networkAsset;
    [SerializeField]
    private bool m_dontFetchCampaign;
    [SerializeField]
    private TextAsset campaignAsset;

    private string networks;
    private string campaigns;

    private void Start() {
        StartCoroutine(_waitToStart());
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator _waitToStart() {
        // Polls once per frame, since the player id passed at initialization comes from the
        // logged-in client.
        while (PlayFabClientPlugin.IsLoggedIn == false) {
            yield return null;
        }

        if (networkAsset != null) {
            GetText("networks", networkAsset.text, string.Empty);
        } else {
            // The random t query value gives each request a different URL.
            StartCoroutine(GetTextAtURL("networks", this.base_url + "/AdNetworkDefinitions.txt?t=" + UnityEngine.Random.Range(int.MinValue, int.MaxValue), GetText));
        }

        if (campaignAsset != null) {
            GetText("campaigns", campaignAsset.text, string.Empty);
        } else if(!m_dontFetchCampaign) {
            StartCoroutine(GetTextAtURL("campaigns", this.base_url + "/AdCampaignDefinitions.txt?t=" + UnityEngine.Random.Range(int.MinValue, int.MaxValue), GetText));
        }
        else
        {
            // A non-empty "[]" lets the both-present check in GetText pass with an empty campaign
            // list when fetching is turned off.
            GetText("campaigns", "[]", string.Empty);
        }
    }

    private void GetText(string id, string text, string error) {
        // On a download error the alert is shown and that text stays unset, so initialization does
        // not run.
        if (string.IsNullOrEmpty(error) == false) {
            AlertPop.ShowAlert("gasLoad", "AP_GAS_CantGetAsset_Title", Utils.Localize("AP_GAS_CantGetAsset_Msg", error));
            return;
        }

        if (id == "networks") {
            networks = text;
        }

        if (id == "campaigns") {
            campaigns = text;
        }

        if (string.IsNullOrEmpty(networks) == false && string.IsNullOrEmpty(campaigns) == false) {
            List<AdNetworkSecretsDefinition> secrets = new List<AdNetworkSecretsDefinition>();
            secrets.Add(new AdNetworkSecretsDefinition());
            secrets[0].id = "ADN001";

            secrets[0].arguments = new Dictionary<string, object>();
            secrets[0].arguments.Add("app_id_gp", "YOUR_GOOGLE_PLAY_APP_ID");
            secrets[0].arguments.Add("app_id_ios", "YOUR_IOS_APP_ID");
            secrets[0].arguments.Add("app_id_amazon", "YOUR_AMAZON_APP_ID");

            VeltaliaAdSystem.Initialize(
                Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdNetworkDefinition>>(networks), 
                Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdCampaignDefinition>>(campaigns),
                secrets,
                "1.0",
                PlayFabClientPlugin.PFID,
                !DataStorage.IsRelease,
                false
            );

            // Cleared after initializing; the object is destroyed right after, so initialization
            // runs once.
            networks = string.Empty;
            campaigns = string.Empty;

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Waits frame by frame for the request, then calls getText with (id, empty text, error) on
    /// failure or (id, text, null) on success, disposing the request either way.
    /// </summary>
    private IEnumerator GetTextAtURL(string id, string url, Action<string, string, string> getText) {
        WWW stream = new WWW(url);
        
        while (stream.isDone == false) {
            yield return null;
        }

        if (string.IsNullOrEmpty(stream.error) == false) {
            if (getText != null)
                getText(id, string.Empty, stream.error);
            stream.Dispose();
            yield break;
        }

        if (getText != null)
            getText(id, stream.text, null);
        stream.Dispose();
    }
}
