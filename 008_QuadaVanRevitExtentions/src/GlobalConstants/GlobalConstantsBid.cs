using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.GlobalConstants
{
    /// <summary>
    /// Constants of the element browser.
    /// </summary>
    public static class GlobalConstantsBid
    {
        /// <summary>
        /// Ids of the parameters a schedule shows but cannot filter on (family and type names).
        /// </summary>
        public static readonly HashSet<int> ScheduleNoFiltersparameters = new HashSet<int>
        {
            (int)BuiltInParameter.ELEM_FAMILY_PARAM,
            (int)BuiltInParameter.ALL_MODEL_TYPE_NAME
        };
    }
}
