using Autodesk.Revit.DB;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// Position data shared by the unit, its sections and its connections
    /// </summary>
    public class AhuObjectBase
    {
        public string Name { get; set; }

        public XYZ Direction { get; set; }

        // Position as exported, in millimetres
        public XYZ StringPosition { get; set; }

        // Position in Revit internal units
        public XYZ Position { get; set; }
    }
}
