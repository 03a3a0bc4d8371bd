using UnityEngine;

/// <summary>
/// The start of the game scene: readies the save, starts loading and Facebook, and stays active
/// until the user is loaded. It also hands the engine's pause message to the game.
/// </summary>
public class SceneLoadControl : MonoBehaviour
{
    private static bool s_active;

    public static bool IsActive()
    {
        return s_active;
    }

    void Start()
    {
        GameSave.Initialize();
        s_active = true;
        EventManager.Load.UserLoaded += HandleUserLoaded;

        EventManager.Game.OnLoadingControlStarted();
        FacebookController.Initialize();
    }

    void OnDestroy()
    {
        EventManager.Load.UserLoaded -= HandleUserLoaded;
        s_active = false;
    }

    void OnApplicationPause(bool paused)
    {
        EventManager.System.RaiseUnityPaused(paused);
    }

    private void HandleUserLoaded()
    {
        s_active = false;
        GameController.SetGameState(GameState.Normal);
    }
}
