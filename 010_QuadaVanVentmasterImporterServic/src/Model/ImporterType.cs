/*
 * Three importer kinds, numbered 0, 1 and 2 in declaration order.
 */
namespace QuadaVan.VentmasterImporter.Model
{
    public enum ImporterType
    {
        Ventmaster,
        DrateniaVentilation,
        DalveRex
    }
}
