/*
 * Keeps a list of parameters without duplicates. Entries are compared through SMParameter
 * equality, which goes by ID (source, kind and name), so two separately built descriptions of one
 * parameter count once.
 */
using System;
using System.Collections.Generic;

using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData
{
    /// <summary>
    /// A list of Sort &amp; Mark parameters, each at most once.
    /// </summary>
    [Serializable]
    public class SMParameters : List<SMParameter>
    {
        public SMParameters()
        {
        }

        public SMParameters(IEnumerable<SMParameter> parameters)
        {
            AddRangeIfNotContains(parameters);
        }

        public void AddIfNotContains(SMParameter parameter)
        {
            // A null is dropped. For a duplicate, the entry already in the list stays and the new
            // description is ignored.
            if (parameter != null && !Contains(parameter))
                Add(parameter);
        }

        public void AddRangeIfNotContains(IEnumerable<SMParameter> parameters)
        {
            if (parameters == null)
                return;
            foreach (SMParameter parameter in parameters)
                AddIfNotContains(parameter);
        }
    }
}
