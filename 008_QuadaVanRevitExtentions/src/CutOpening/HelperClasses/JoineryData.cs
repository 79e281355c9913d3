/*
 * Plain data holder with public mutable fields. The parameterless constructor leaves thickness and
 * tolerance at 0 and AutoJoin false, while the three-argument constructor copies each argument
 * into its field.
 */
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.CutOpening.HelperClasses
{
    /// <summary>
    /// Cointains joinery settings: insulation thickness by configuration, intersection offset tolerance and auto join
    /// </summary>
    public class JoineryData
    {
        public bool AutoJoin;

        public double InsulationThicknessByConfig;

        public double IntersectionOffsetTollerance;

        public JoineryData()
        {
        }

        public JoineryData(double insulationThicknessByConfiguration, double intersectionOffsetTollerance, bool autoJoin )
        {
            InsulationThicknessByConfig = insulationThicknessByConfiguration;

            IntersectionOffsetTollerance = intersectionOffsetTollerance;

            AutoJoin = autoJoin;

        }
    }

    
}
