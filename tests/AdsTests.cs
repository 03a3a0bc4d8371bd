using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    private static GasImplementation StartWithAds(Action<GasImplementation> scene)
    {
        Load<SceneLoadControl>();
        Load<LocalClientPlugin>();
        Load<PlayFabClientPlugin>();
        GasImplementation ads = Load(scene);
        EngineHost.RunFrame();
        return ads;
    }

    [Fact]
    public void AssetsStartTheAdSystemOnceWithNoCampaignsWhenSkipped()
    {
        GasImplementation ads = StartWithAds(gas =>
        {
            EngineHost.Assign(gas, "networkAsset", new TextAsset(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "AdNetworkDefinitions.txt"))));
            EngineHost.Assign(gas, "m_dontFetchCampaign", true);
        });
        RunFramesUntil(() => VeltaliaAdSystem.Initialized);
        EngineHost.RunFrame();

        Assert.Equal(1, VeltaliaAdSystem.InitializeCount);
        Assert.Equal("ADN001", VeltaliaAdSystem.Networks[0].id);
        Assert.Empty(VeltaliaAdSystem.Campaigns);
        Assert.Equal("ADN001", VeltaliaAdSystem.Secrets[0].id);
        Assert.True(VeltaliaAdSystem.DebugMode);
        Assert.Null(GameObject.Find("GasImplementation"));
    }

    [Fact]
    public void ALoadErrorShowsTheAlertAndLeavesTheAdSystemWaiting()
    {
        StartWithAds(gas => EngineHost.Assign(gas, "base_url", new Uri(Path.Combine(DataPath, "missing")).AbsoluteUri));
        RunFramesUntil(() => AlertPop.CurrentId != null);

        Assert.Equal("gasLoad", AlertPop.CurrentId);
        Assert.StartsWith("The ad definitions could not be loaded: Could not find", AlertPop.Message);
        Assert.False(VeltaliaAdSystem.Initialized);
    }
}
