namespace QuadaVan.VentmasterImporter.Model.Enums
{
    // unknown must stay the first value: a SystemType that does not parse maps to it
    public enum AirConnectionType
    {
        unknown,
        SupplyAir,
        ExtractAir,
        OutdoorAir,
        ExhaustAir
    }
}
