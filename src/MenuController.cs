/*
 * Holds the shown menu in one static field: Show deactivates a different shown menu before
 * activating the new one, and Hide deactivates and forgets it.
 */
using UnityEngine;

/// <summary>
/// The one menu shown at a time.
/// </summary>
public static class MenuController
{
    private static GameObject s_current;

    public static void Show(GameObject menu)
    {
        if (s_current != null && s_current != menu) s_current.SetActive(false);
        s_current = menu;
        menu.SetActive(true);
    }

    public static void Hide()
    {
        if (s_current != null) s_current.SetActive(false);
        s_current = null;
    }

    public static bool IsShowing() { return s_current != null; }
}
