/// <summary>
/// The game's listener for Swrve's push notifications.
/// </summary>
public class SwrvePush : SwrveUnity.ISwrvePushNotificationListener
{
}
