/*
 * Holds the single open cheat dialog, either a button alert or an item picker, with its callback
 * kept in static fields. Opening either kind first clears whatever was open, so the callback of a
 * replaced dialog is dropped and never fires. Answering reads the callback, clears the state and
 * only then invokes it, so a callback that opens a new dialog keeps that new one open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Perception
{
    /// <summary>
    /// The cheat menu's dialogs: one at a time, answered through its buttons or picks.
    /// </summary>
    public static class CheatsMain
    {
        private static Action<int> s_buttonCallback;
        private static Action<string> s_pickCallback;

        public static string[] Buttons { get; private set; }
        public static Dictionary<string, string> PickerItems { get; private set; }

        public static void SShowAlert(string title, string message, bool modal, Vector2 size, string[] buttons, object icon, Action<int> callback, AlertType type)
        {
            Close();
            Buttons = buttons;
            s_buttonCallback = callback;
            DebugTool.Log("Cheats alert " + title + ": " + message);
        }

        /// <summary>items maps each value passed back to the label shown.</summary>
        public static void SShowItemPicker(string title, Dictionary<string, string> items, Action<string> onPicked)
        {
            Close();
            PickerItems = items;
            s_pickCallback = onPicked;
            DebugTool.Log("Cheats picker " + title + ": " + items.Count + " items");
        }

        public static void HandleButton(int button)
        {
            Action<int> callback = s_buttonCallback;
            Close();
            callback?.Invoke(button);
        }

        /// <summary>
        /// key is one of the picker dictionary's keys, not its label; with no picker open the call
        /// only clears the state.
        /// </summary>
        public static void HandlePick(string key)
        {
            Action<string> callback = s_pickCallback;
            Close();
            callback?.Invoke(key);
        }

        private static void Close()
        {
            Buttons = null;
            PickerItems = null;
            s_buttonCallback = null;
            s_pickCallback = null;
        }
    }
}
