using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// An element placed on a virtual grid, at a point of it (points counted row by row).
    /// </summary>
    public class InsertedElement
    {
        public InsertedElement(FamilyInstance familyInstance, int index)
        {
            Fi = familyInstance;
            Index = index;
        }

        public FamilyInstance Fi { get; }

        public int Index { get; set; }
    }
}
