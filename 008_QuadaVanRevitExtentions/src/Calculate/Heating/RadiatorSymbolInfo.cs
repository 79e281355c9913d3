/*
 * Pairs a Revit family symbol with a power and a length value, and can print all three as one
 * semicolon-separated line.
 */
namespace QuadaVan.Revit.Extentions.Calculate.Heating
{
    public class RadiatorSymbolInfo
    {
        public Autodesk.Revit.DB.FamilySymbol symbol;
        public double Power;
        public double Length;
        public RadiatorSymbolInfo(Autodesk.Revit.DB.FamilySymbol symbol,double Power,double Length)
        {
            this.symbol = symbol;
            this.Power = Power;
            this.Length = Length;
        }    

        public override string ToString()
        {
            // The symbol must not be null here, since its Id is read; the numbers are formatted in
            // the current culture.
            return "symbolId=" + symbol.Id.ToString() + ";Power=" + Power.ToString() + ";Length=" + Length.ToString();
        }
    }
}
