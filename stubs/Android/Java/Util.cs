// Stand-in of Java.Util (no Java VM behind it): java.util.Timer, which the link-up binding names.
namespace Java.Util
{
    public class Timer : Java.Lang.Object
    {
    }
}
