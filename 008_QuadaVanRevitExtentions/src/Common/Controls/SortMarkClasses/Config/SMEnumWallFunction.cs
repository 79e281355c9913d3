using System;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// Mark text for each value of an integer (enumerated) parameter, indexed by the value.
    /// </summary>
    [Serializable]
    public class SMEnum
    {
        public List<string> Marks { get; set; } = new List<string>();
    }

    /// <summary>
    /// Mark text for each wall function (Interior, Exterior, Foundation, Retaining, Soffit, Core-shaft), for bearing
    /// walls (Marks) and non-bearing walls (MarksNonBearing).
    /// </summary>
    [Serializable]
    public class SMEnumWallFunction : SMEnum
    {
        public List<string> MarksNonBearing { get; set; } = new List<string>();

        public static SMEnumWallFunction CreateDefault()
        {
            var names = new[] { "Interior", "Exterior", "Foundation", "Retaining", "Soffit", "CoreShaft" };
            return new SMEnumWallFunction
            {
                Marks = new List<string>(names),
                MarksNonBearing = new List<string>(names)
            };
        }
    }
}
