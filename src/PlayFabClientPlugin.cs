/*
 * Subscribes to the loading-started event for its lifetime. The login's success callback fills the
 * static PFID and IsLoggedIn, which stay set for every reader until this component is destroyed
 * and clears them. CreateAccount lets the first run on a device make a new account.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Logs in to the game's server with this device's id when loading starts, then asks the server's time.
/// </summary>
public class PlayFabClientPlugin : MonoBehaviour
{
    public static bool IsLoggedIn { get; private set; }
    public static string PFID { get; private set; }

    void Awake()
    {
        EventManager.Game.LoadingControlStarted += HandleLoadingControlStarted;
    }

    void OnDestroy()
    {
        EventManager.Game.LoadingControlStarted -= HandleLoadingControlStarted;
        IsLoggedIn = false;
        PFID = null;
    }

    private void HandleLoadingControlStarted()
    {
        var request = new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };
        PlayFabClientAPI.LoginWithCustomID(request, result =>
        {
            PFID = result.PlayFabId;
            IsLoggedIn = true;
            DebugTool.Log("PlayFab login: player " + PFID);
            // Reached only on success; a failed login only logs the error, so server time is never
            // requested.
            GameSystem.RequestServerTime();
        }, error => DebugTool.LogError("PlayFab login failed: " + error.ErrorMessage));
    }
}
