/// <summary>
/// Keeps only a static shown flag that Show and Hide toggle.
/// </summary>
public static class TransitionScreen
{
    private static bool s_shown;

    public static void Show() { s_shown = true; }
    public static void Hide() { s_shown = false; }
    public static bool IsActive() { return s_shown; }
}
