namespace SmartHeater
{
    /// <summary>
    /// Font families of the app's texts. A null family is the platform's default font.
    /// </summary>
    public static class Fonts
    {
        public static readonly string Standard = null;
        public static readonly string Bold = null;
        public const string FontAwesome = "FontAwesome";
    }
}
