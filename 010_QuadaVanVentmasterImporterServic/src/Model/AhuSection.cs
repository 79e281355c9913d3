/*
 * A unit section with its weight item, its size as three plain numbers and the unit those numbers
 * are in.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.VentmasterImporter.Model
{
    public class AhuSection : AhuObjectBase
    {
        public Weight Weight { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public double Length { get; set; }

        public DisplayUnitType DimensionUnit { get; set; }
    }
}
