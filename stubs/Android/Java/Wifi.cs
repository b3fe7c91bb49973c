// Stand-in of Android.Net.Wifi (no Java VM behind it): ScanResult, which the link-up binding names.
namespace Android.Net.Wifi
{
    public class ScanResult : Java.Lang.Object
    {
    }
}
