using System;
using UnityEngine;

/// <summary>
/// The game scene as the engine loads it: the service objects and the start, with their serialized
/// fields set as the scene file sets them.
/// </summary>
public static class Scene
{
    public static void Load(string persistentDataPath)
    {
        Application.persistentDataPath = persistentDataPath;

        Create<SceneLoadControl>();
        Create<LocalClientPlugin>();
        Create<PlayFabClientPlugin>();
        Create<AnalyticSystem>();
        Create<FacebookController>();
        GasImplementation ads = Create<GasImplementation>();
        EngineHost.Assign(ads, "base_url", new Uri(Application.streamingAssetsPath).AbsoluteUri);
        Create<InAppPurchaseController>();
        Create<SwrveComponent>();
        Create<VillagerManager>();
        Create<Island>();
    }

    private static T Create<T>() where T : Component
    {
        return new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    }
}
