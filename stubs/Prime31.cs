// Stand-in for Prime31's Android notifications plugin: the notification's settings as the game builds
// them; there is no device to show them on.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string soundUri;
        public string largeIcon;
        public string smallIcon;
        public string groupKey;
        public string extraData;
        public int color;
        public int requestCode;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
