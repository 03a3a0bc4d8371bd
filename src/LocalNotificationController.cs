public static class LocalNotificationController
{
    private static int s_lastNotificationID;

    /// <summary>A fresh request code on every call.</summary>
    public static int GrabNotificationID()
    {
        return ++s_lastNotificationID;
    }
}
