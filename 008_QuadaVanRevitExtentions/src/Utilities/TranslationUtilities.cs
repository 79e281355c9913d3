namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Texts of the user interface in the user's language.
    /// </summary>
    public static class TranslationUtilities
    {
        public static string GetMessageText(string key)
        {
            return Ac.Mui.Localization.GetString(key);
        }
    }
}
