/*
 * Receives conversion data as a JSON string, deserializes it with Newtonsoft.Json and reports it
 * as one analytics event named conversion_data, keeping only the status, media source and campaign
 * fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The object AppsFlyer sends its callbacks to, by name.
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public void didReceiveConversionData(string conversionData)
    {
        AppsFlyerConversionData data = JsonConvert.DeserializeObject<AppsFlyerConversionData>(conversionData);
        AnalyticSystem.ReportEvent("conversion_data", new Dictionary<string, object>
        {
            { "af_status", data.af_status },
            { "media_source", data.media_source },
            { "campaign", data.campaign },
        });
    }
}
