using System.Collections.Generic;

namespace QuadaVan.VentmasterImporter.Model
{
    /// <summary>
    /// One unit exported by Ventmaster: the unit, its sections and its connections
    /// </summary>
    public class AhuData
    {
        public List<AhuObjectData> ObjectType { get; set; } = new List<AhuObjectData>();

        public string DxfName { get; set; }
    }
}
