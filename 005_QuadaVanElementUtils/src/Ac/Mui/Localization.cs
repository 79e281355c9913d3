namespace Ac.Mui
{
    /// <summary>
    /// The user interface texts of the program, by key. The tree holds no translated texts, so a key reads as
    /// the default text its caller gives (or as the key itself).
    /// </summary>
    public static class Localization
    {
        public static string GetString(string key, string defaultText)
        {
            return defaultText ?? key;
        }

        public static string GetString(string key)
        {
            return GetString(key, null);
        }
    }
}
