using System;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// Specify numbering type. <para/>
    /// Values of the DB are:<para/>
    /// 0 - Standard<para/>
    /// 1 - StructuralSubnumbering<para/>
    /// 2 - StructuralMarking<para/>
    /// 3 - StructuralSubnumberingAndMarking<para/>
    /// 4 - WallSubnumberingAndMarking<para/>
    /// </summary>
    [Serializable]
    public enum SMNumberingType
    {
        /// <summary>
        /// These numbers are the stored DB values listed above. Keep each number with its member
        /// when renaming or reordering.
        /// </summary>
        Standard = 0,
        StructuralSubnumbering = 1,
        StructuralMarking = 2,
        StructuralSubnumberingAndMarking = 3,
        WallSubnumberingAndMarking = 4
    }
}
