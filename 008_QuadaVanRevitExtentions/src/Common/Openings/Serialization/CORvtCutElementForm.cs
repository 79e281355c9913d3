/*
 * The form of a cut element: Undefined as the 0 default, Rectangle as 1 or Cylinder as 2.
 */
namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public enum CORvtCutElementForm
    {
        Undefined = 0,
        Rectangle = 1,
        Cylinder = 2,
    }
}
