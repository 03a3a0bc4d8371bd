/// <summary>
/// The game's listener for Swrve's in-app messages and their custom buttons.
/// </summary>
public class SwrveIAM : SwrveUnity.ISwrveMessageListener, SwrveUnity.ISwrveCustomButtonListener
{
}
