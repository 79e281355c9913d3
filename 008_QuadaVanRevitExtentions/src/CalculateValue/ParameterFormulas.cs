using System;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// The saved formulas of one parameter, for calculating its value.
    /// </summary>
    [Serializable]
    public class ParameterFormulas
    {
        public string ParameterName { get; set; }

        public List<string> Formulas { get; set; } = new List<string>();
    }
}
