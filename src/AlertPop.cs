using System;
using UnityEngine;

/// <summary>
/// The game's alert: one at a time, each new one replacing the last.
/// </summary>
public static class AlertPop
{
    private static Action<string, int> s_callback;

    public static string CurrentId { get; private set; }
    public static string Title { get; private set; }
    public static string Message { get; private set; }

    public static void ShowAlert(string id, string titleKey, string message) { Show(id, titleKey, message, null); }

    public static void ShowBlocker(string id, string titleKey, string messageKey) { Show(id, titleKey, messageKey, null); }

    public static void ShowConfirmCancel(string id, string titleKey, string messageKey, Action<string, int> callback) { Show(id, titleKey, messageKey, callback); }

    private static void Show(string id, string titleKey, string messageKey, Action<string, int> callback)
    {
        CurrentId = id;
        Title = Utils.TryLocalize(titleKey, titleKey);
        Message = Utils.TryLocalize(messageKey, messageKey);
        s_callback = callback;
        DebugTool.Log("Alert " + id + ": " + Title + " - " + Message);
    }

    public static void Hide()
    {
        CurrentId = Title = Message = null;
        s_callback = null;
    }

    public static void Hide(string id)
    {
        if (CurrentId == id) Hide();
    }

    /// <summary>A button of the alert, by index (0 confirms): the alert hides and answers the callback.</summary>
    public static void HandleButton(int button)
    {
        Action<string, int> callback = s_callback;
        string id = CurrentId;
        Hide();
        callback?.Invoke(id, button);
    }
}
