using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// The property items of an exported object (Height, Width, AirFlow, Name...)
    /// </summary>
    public class AhuObjectPropertiesData
    {
        public List<object> Items { get; set; } = new List<object>();
    }
}
