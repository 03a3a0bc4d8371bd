// Stand-in for the Veltalia ad system (VeltaliaAdSystem, VeltaliaAdEvents and its definitions), an ad
// service that is not rebuilt here: Initialize keeps and prints what it was given.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdNetworkDefinition
{
    public string id;
    public string name;
}

public class AdCampaignDefinition
{
    public string id;
    public string network;
}

public class AdNetworkSecretsDefinition
{
    public string id;
    public Dictionary<string, object> arguments;
}

public static class VeltaliaAdSystem
{
    public static bool Initialized { get; private set; }
    public static List<AdNetworkDefinition> Networks { get; private set; }
    public static List<AdCampaignDefinition> Campaigns { get; private set; }
    public static List<AdNetworkSecretsDefinition> Secrets { get; private set; }
    public static string UserId { get; private set; }
    public static bool DebugMode { get; private set; }
    public static int InitializeCount { get; private set; }

    public static void Initialize(List<AdNetworkDefinition> networks, List<AdCampaignDefinition> campaigns, List<AdNetworkSecretsDefinition> secrets,
        string version, string userId, bool debug, bool testMode)
    {
        Initialized = true;
        InitializeCount++;
        Networks = networks;
        Campaigns = campaigns;
        Secrets = secrets;
        UserId = userId;
        DebugMode = debug;
        Debug.Log("VeltaliaAdSystem.Initialize version " + version + " user " + userId + " debug " + debug + " networks [" +
            string.Join(",", networks.Select(n => n.id)) + "] campaigns [" + string.Join(",", campaigns.Select(c => c.id)) + "]");
    }

    public static void Reset()
    {
        Initialized = false;
        InitializeCount = 0;
        Networks = null;
        Campaigns = null;
    }
}

public static class VeltaliaAdEvents
{
    public static event Action<string, Dictionary<string, object>> AdDismissed;
}
