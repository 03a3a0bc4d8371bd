/*
 * Computes server time as the device's UTC clock plus an offset learned from a server time
 * request; until an answer arrives the offset is zero.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Server time: the device clock plus the offset the server's time answer gave.
/// </summary>
public static class GameSystem
{
    private static TimeSpan s_serverOffset = TimeSpan.Zero;

    public static bool TimeRequested { get; private set; }

    public static void RequestServerTime()
    {
        TimeRequested = true;
        PlayFabClientAPI.GetTime(new GetTimeRequest(), result =>
        {
            // Example: server 12:00:05 against device 12:00:00 gives +5 s, which later reads add
            // to DateTime.UtcNow.
            s_serverOffset = result.Time - DateTime.UtcNow;
            TimeRequested = false;
        }, error =>
        {
            DebugTool.LogError("Couldn't get server time: " + error.ErrorMessage);
            // TimeRequested is cleared on success and on failure; a failure keeps the previous
            // offset.
            TimeRequested = false;
        });
    }

    public static DateTime GetRealServerDateTime()
    {
        return DateTime.UtcNow + s_serverOffset;
    }

    public static DateTime GetGameDateTime()
    {
        return GetRealServerDateTime();
    }
}
