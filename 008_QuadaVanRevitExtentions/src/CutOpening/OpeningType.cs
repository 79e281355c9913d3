using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// The state of an opening: New (0, the default), Added (1) or Exported (2).
    /// </summary>
    public enum OpeningType
    {
        New = 0,
        Added = 1,
        Exported = 2
    }
}
