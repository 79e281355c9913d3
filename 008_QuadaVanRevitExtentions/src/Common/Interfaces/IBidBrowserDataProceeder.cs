/*
 * Declares one preparation step over a DataTable. The parameter dictionary is passed by ref, so an
 * implementation may replace the caller's dictionary.
 */
using System.Collections.Generic;
using System.Data;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IBidBrowserDataProceeder
    {
        void PrepareBidBrowserData(DataTable dt, ref Dictionary<string, ParameterInfo> allParameters);
    }
}
