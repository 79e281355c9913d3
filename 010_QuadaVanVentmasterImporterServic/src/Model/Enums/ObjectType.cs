/*
 * The four kinds of object the importer handles: the unit, its sections, and its air and pipe
 * connections.
 */
namespace QuadaVan.VentmasterImporter.Model.Enums
{
    public enum ObjectType
    {
        AHU,
        AhuSection,
        AirConnection,
        PipeConnection
    }
}
