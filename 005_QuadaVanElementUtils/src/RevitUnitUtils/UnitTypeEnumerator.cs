using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.RevitUnitUtils
{
    /// <summary>
    /// Revit's parameter types, unit types, display unit types, categories and parameter groups read from their names
    /// (as data files write them). Each answer is null (or 0) when the name is none of them.
    /// </summary>
    public static class UnitTypeEnumerator
    {
        public static object GetParameterType(string name)
        {
            return Parse<ParameterType>(name);
        }

        public static object GetDisplayUnitType(string name)
        {
            return Parse<DisplayUnitType>(name) ?? Parse<DisplayUnitType>("DUT_" + name);
        }

        public static object GetUnitTypeFromFormatOptionsName(string name)
        {
            return Parse<UnitType>(name) ?? Parse<UnitType>("UT_" + name);
        }

        public static int GetCategoryId(string name)
        {
            object category = Parse<BuiltInCategory>(name) ?? Parse<BuiltInCategory>("OST_" + name);
            return category == null ? 0 : (int)(BuiltInCategory)category;
        }

        public static int GetParameterGroup(string name)
        {
            object group = Parse<BuiltInParameterGroup>(name) ?? Parse<BuiltInParameterGroup>("PG_" + name);
            return group == null ? 0 : (int)(BuiltInParameterGroup)group;
        }

        /// <summary>
        /// The parameter types by their labels, grouped by the unit group of the unit type of the same name
        /// (types without units, such as Text or YesNo, under Common).
        /// </summary>
        public static Dictionary<UnitGroup, Dictionary<string, ParameterType>> GetGroupedParameterTypesByUnitGroup(Document doc)
        {
            Dictionary<UnitGroup, Dictionary<string, ParameterType>> groups = new Dictionary<UnitGroup, Dictionary<string, ParameterType>>();
            foreach (ParameterType parameterType in Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>().Where(t => t != ParameterType.Invalid))
            {
                object unitType = Parse<UnitType>("UT_" + parameterType);
                UnitGroup group = unitType == null ? UnitGroup.Common : UnitUtils.GetUnitGroup((UnitType)unitType);
                if (!groups.TryGetValue(group, out Dictionary<string, ParameterType> types))
                {
                    groups[group] = types = new Dictionary<string, ParameterType>();
                }
                types[LabelUtils.GetLabelFor(parameterType)] = parameterType;
            }
            return groups;
        }

        private static object Parse<T>(string name) where T : struct
        {
            if (!string.IsNullOrWhiteSpace(name) && Enum.TryParse(name.Trim(), true, out T value) && Enum.IsDefined(typeof(T), value))
            {
                return value;
            }
            return null;
        }
    }
}
