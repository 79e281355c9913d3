using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>
    /// The named set of parameters of one insertion rule (an item of RuleParameterSetSet), with the image resource
    /// that shows the rule.
    /// </summary>
    public class RuleParameterSet
    {
        public string Name;

        public RuleParameterSetResourceManager Resource;

        public List<RuleParameter> RuleParameters = new List<RuleParameter>();

        public RuleParameterSet()
        {
        }

        /// <summary>
        /// Name of the column that marks the chosen rows of a rule parameter's data source.
        /// </summary>
        public static string Selected_TableName
        {
            get { return "Selected"; }
        }

        /// <summary>
        /// The parameter of that name; null when the set has none.
        /// </summary>
        public RuleParameter GetRuleParameter(string name)
        {
            return RuleParameters?.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// The value of the parameter of that name, as text; null when the set has none.
        /// </summary>
        public string GetValueString(string name)
        {
            return GetRuleParameter(name)?.ValueString;
        }
    }
}
