/*
 * Enumerates tenon shapes with fixed integer values, Undifiend being 0.
 */
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public enum TenonShape
    {
        Undifiend=0,
        Round=1,
        Rounded=2,
        CornerRadius=3,
        Square=4
    }
}
