namespace QuadaVan.VentmasterImporter.Model.Enums
{
    // The first three values are the numbers of Revit's pipe connector flow direction
    public enum FlowDirection
    {
        Bidirectional,
        In,
        Out,
        Drain
    }
}
