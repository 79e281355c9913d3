using System.Resources;

namespace Ac.Mui
{
    /// <summary>
    /// The user interface texts of the program, by key: the English table Localization.resx beside this file.
    /// A key the table lacks reads as the default text its caller gives (or as the key itself).
    /// </summary>
    public static class Localization
    {
        private static readonly ResourceManager Texts = new ResourceManager(typeof(Localization));

        public static string GetString(string key, string defaultText)
        {
            return Texts.GetString(key) ?? defaultText ?? key;
        }

        public static string GetString(string key)
        {
            return GetString(key, null);
        }
    }
}
