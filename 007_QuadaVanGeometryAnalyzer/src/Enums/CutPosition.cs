/*
 * Flags enum of cut positions; each value is its own bit, so positions combine, for example Left |
 * TopSide = 5.
 */
using QuadaVan.GeometryAnalyzer.Models;
using System;

namespace QuadaVan.GeometryAnalyzer.Enums
{
    /// <summary>
    /// Cut position.
    /// </summary>
    [Flags]
    public enum CutPosition
    {
        None = 0,
        Left = 1,
        Right = 2,
        TopSide = 4,
        TableSide = 8,
        FenceSide = 16,
        FenceOpSide = 32
    }
}
