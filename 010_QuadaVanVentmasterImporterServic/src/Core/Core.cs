using QuadaVan.VentmasterImporter.Model;

namespace QuadaVan.VentmasterImporter.Core
{
    /// <summary>
    /// The product that runs the importer: Ventmaster, DrateniaVentilation or DalveRex
    /// </summary>
    public class Core
    {
        public static ImporterType Importer { get; set; } = ImporterType.Ventmaster;
    }
}
