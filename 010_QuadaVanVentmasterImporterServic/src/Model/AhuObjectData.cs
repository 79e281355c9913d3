/*
 * One object read from the export: its kind, name and property items, with a position and a
 * direction each stored as separate X, Y and Z values.
 */
namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// One exported object, its position in millimetres and its properties
    /// </summary>
    public class AhuObjectData
    {
        public Enums.ObjectType ObjectType { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty property list, so Items on a new object is never null.
        /// </summary>
        public AhuObjectPropertiesData AHUPropData { get; set; } = new AhuObjectPropertiesData();

        public double DirectionX { get; set; }

        public double DirectionY { get; set; }

        public double DirectionZ { get; set; }

        public double PositionX { get; set; }

        public double PositionY { get; set; }

        public double PositionZ { get; set; }
    }
}
