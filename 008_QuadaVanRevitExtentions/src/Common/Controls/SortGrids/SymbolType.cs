/*
 * Classifies a symbol as numeric, lower or upper, with Undefined as the 0 default.
 */
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortGrids
{
    public enum SymbolType
    {
        Undefined = 0,
        Numeric = 1,
        Lower = 2,
        Upper = 3,
    }
}
