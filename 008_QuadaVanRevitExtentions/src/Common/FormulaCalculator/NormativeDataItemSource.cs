/*
 * Names the source of a formula data item. Undefined is 0 even though it is declared last.
 */
namespace QuadaVan.Revit.Extentions.Common.FormulaCalculator
{
    public enum NormativeDataItemSource
    {
        Project = 1,
        Element = 2,
        Calculated = 3,
        Normative = 4,
        Constant = 5,
        Undefined = 0
    }
}
