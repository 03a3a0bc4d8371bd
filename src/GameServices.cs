/*
 * Reports an achievement as fully complete, and only while the local platform user is signed in.
 */
using UnityEngine;

public static class GameServices
{
    public static void TriggerAchivement(string achievementId)
    {
        if (!Social.localUser.authenticated)
            return;

        Social.ReportProgress(achievementId, 100.0, success => DebugTool.Log("Achievement " + achievementId + " reported: " + success));
    }
}
