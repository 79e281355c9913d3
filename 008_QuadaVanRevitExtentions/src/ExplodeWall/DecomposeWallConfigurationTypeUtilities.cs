/*
 * Maps a wall decomposition configuration value to a localized caption for display in lists.
 */
using Ac.Mui;

namespace QuadaVan.Revit.Extentions.ExplodeWall
{
    public static class DecomposeWallConfigurationTypeUtilities
    {
        public static string GetEnumName(DecomposeWallConfigurationType confType)
        {
            switch (confType)
            {
                case DecomposeWallConfigurationType.PutOpeningsToStructuralLayer:
                    return Localization.GetString("globalCaptionOpeningsToStructuralLayer");
                case DecomposeWallConfigurationType.PutOpeningsToExternalLayer:
                    return Localization.GetString("globalCaptionOpeningsToExternalLayer");
                // Any value without its own case yields an empty caption.
                default:
                    return "";
            }
        }
    }
}
