namespace QuadaVan.Geometry
{
    /// <summary>
    /// The ends of a curve, by the index Revit gives them (Curve.GetEndPoint(int)).
    /// </summary>
    public enum CurveEnd
    {
        Start = 0,
        End = 1
    }
}
