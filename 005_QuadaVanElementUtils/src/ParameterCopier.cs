/*
 * Copies parameter values between a host element and an inserted detail element. For every detail
 * parameter in a chosen parameter group, a parameter of the same name is looked up on the host
 * instance or its type. Names starting with "#" are tried a second time without the marks. For a
 * few MEP categories, the English name is also resolved to a built-in host parameter through
 * CategoryToEnParameterNameToBuiltInParameter. Every pairing passes through CopyIfValid, and the
 * document can be regenerated once at the end.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class ParameterCopier
    {
        /// <summary>
        /// Any exception stops the loop for the remaining parameters and also skips regeneration,
        /// since both sit in the same try and the catch discards the exception silently.
        /// </summary>
        public static void CopyParametersFromConnectsToInsertedElement(this Element connectTo, Element detail, BuiltInParameterGroup pg, bool copyTypeParametersAlso = true, bool regenerate = true)
        {
            try
            {
                var paramsToCopyFrom = GetParametersInGroup(detail, pg);
                bool isType = false;

                foreach (var parameterInDetail in paramsToCopyFrom)
                {
                    //make sure they worked and were supposed to be copied

                    Parameter parameterInHost = connectTo.GetParameter_InstanceOrType(parameterInDetail.Definition.Name, ref isType);
                    // The host parameter is passed as paremeterFrom and the detail parameter as
                    // parameterTo. The isType flag, filled by the lookup, is weighed against
                    // copyTypeParametersAlso inside CopyIfValid.
                    CopyIfValid(copyTypeParametersAlso, parameterInHost, parameterInDetail, isType);

                    if (parameterInDetail.Definition.Name.StartsWith("#")) // try copy clean binding " dim = #parameter " > then connectTo's actual parameter name
                    {
                        // Replace removes every "#" in the name, not only the leading one:
                        // "#Width" becomes "Width" and "#A#B" becomes "AB".
                        var cleanParam = parameterInDetail.Definition.Name.Replace("#", "");
                        parameterInHost = connectTo.GetParameter_InstanceOrType(cleanParam, ref isType);

                        CopyIfValid(copyTypeParametersAlso, parameterInHost, parameterInDetail, isType);
                    }

                    // Runs for every detail parameter, whether or not the name-based attempts
                    // above wrote anything.
                    CopyMepHostBuiltinParametersToEnglishDetail(connectTo, parameterInDetail, copyTypeParametersAlso);
                }

                // Regeneration happens once after all copies rather than once per parameter.
                if (regenerate)
                    DocumentRefreshUtils.RegenerateDocument(detail.Document);

            }
            catch {

            }
        }

        /// <summary>
        /// Keys are fixed English names that a detail parameter may carry, and values are the
        /// built-in host parameters to read instead. This means the host side is found by built-in
        /// id rather than by its displayed, possibly localized, name. Categories not listed here
        /// get no built-in matching.
        /// </summary>
        public static Dictionary<BuiltInCategory, Dictionary<string, BuiltInParameter>> CategoryToEnParameterNameToBuiltInParameter = new Dictionary<BuiltInCategory, Dictionary<string, BuiltInParameter>>
        {
            [BuiltInCategory.OST_DuctCurves] = new Dictionary<string, BuiltInParameter>
            {
                ["Insulation Thickness"] = BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS,
                ["Diameter"] = BuiltInParameter.RBS_CURVE_DIAMETER_PARAM,
                ["Width"] = BuiltInParameter.RBS_CURVE_WIDTH_PARAM,
                ["Height"] = BuiltInParameter.RBS_CURVE_HEIGHT_PARAM,
            },
            [BuiltInCategory.OST_CableTray] = new Dictionary<string, BuiltInParameter>
            {
                ["Width"] = BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM,
                ["Height"] = BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM,
            },
            [BuiltInCategory.OST_Conduit] = new Dictionary<string, BuiltInParameter>
            {
                ["Outside Diameter"] = BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM,
            },
            [BuiltInCategory.OST_PipeCurves] = new Dictionary<string, BuiltInParameter>
            {
                ["Outside Diameter"] = BuiltInParameter.RBS_PIPE_OUTER_DIAMETER,
                ["Slope"] = BuiltInParameter.RBS_PIPE_SLOPE,
                ["Insulation Thickness"] = BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS,
            },
        };

        public static string GetMepHostBuiltinParameterTranslationFromEnglishDetail(Element connectTo, string parameterInDetail)
        {
            // Returns the display label of the mapped built-in parameter, or an empty string when
            // the host category or the name is not in the map. For example, a pipe host with
            // "Slope" gives the label of RBS_PIPE_SLOPE.
            if (CategoryToEnParameterNameToBuiltInParameter.ContainsKey(connectTo.Category.GetBuiltInCategory()))
            {
                var builtInCategory = connectTo.Category.GetBuiltInCategory();

                if (CategoryToEnParameterNameToBuiltInParameter.ContainsKey(builtInCategory)
                 && CategoryToEnParameterNameToBuiltInParameter[builtInCategory].ContainsKey(parameterInDetail))
                {
                    return LabelUtils.GetLabelFor(CategoryToEnParameterNameToBuiltInParameter[builtInCategory][parameterInDetail]);
                }

            }


            return string.Empty;
        }

        public static void CopyMepHostBuiltinParametersToEnglishDetail(Element connectTo, Parameter parameterInDetail, bool copyTypeParametersAlso)
        {


            // Tries the detail parameter's own name and, for "#" names, the stripped name too, so
            // "#Diameter" on a duct host can match RBS_CURVE_DIAMETER_PARAM.
            if (CategoryToEnParameterNameToBuiltInParameter.ContainsKey(connectTo.Category.GetBuiltInCategory()))
            {
                var builtInCategory = connectTo.Category.GetBuiltInCategory();

                if (CategoryToEnParameterNameToBuiltInParameter.ContainsKey(builtInCategory))
                {
                    CopyBuiltinParameterFromHostByEnglishNameInDetail(connectTo, copyTypeParametersAlso, builtInCategory, parameterInDetail, parameterInDetail.Definition.Name);

                    if (parameterInDetail.Definition.Name.StartsWith("#"))
                    {
                        var cleanParam = parameterInDetail.Definition.Name.Replace("#", "");
                        CopyBuiltinParameterFromHostByEnglishNameInDetail(connectTo, copyTypeParametersAlso, builtInCategory, parameterInDetail, cleanParam);
                    }
                }
            }
        }

        private static void CopyBuiltinParameterFromHostByEnglishNameInDetail(Element connectTo, bool copyTypeParametersAlso, BuiltInCategory builtInCategory, Parameter parameterInDetail, string copyParameterName)
        {
            // A local flag, so a type-level match in one call does not carry over to the next.
            var isType = false;

            if (CategoryToEnParameterNameToBuiltInParameter[builtInCategory].ContainsKey(copyParameterName))
            {
                var parameterInHost = connectTo.GetParameter_InstanceOrType(CategoryToEnParameterNameToBuiltInParameter[builtInCategory][copyParameterName], ref isType);
                CopyIfValid(copyTypeParametersAlso, parameterInHost, parameterInDetail, isType);
            }
        }

        /// <summary>
        /// Skips null entries and parameters without a definition, which lets CopyIfValid read
        /// parameterTo.Definition without a null check.
        /// </summary>
        private static List<Parameter> GetParametersInGroup(Element insertedElement, BuiltInParameterGroup pg)
        {
            List<Parameter> ret = new List<Parameter>();

            foreach (Parameter param in insertedElement.ParametersSet())
            {
                if (param?.Definition != null)
                {
                    if (param.Definition.ParameterGroup == pg)
                    {
                        ret.Add(param);
                    }
                }
            }

            return ret;
        }

        private static void CopyIfValid(bool copyTypeParametersAlso, Parameter paremeterFrom, Parameter parameterTo, bool isType)
        {
            // Nothing is written unless four conditions hold: the host parameter exists, its
            // ParameterType matches the detail's or is Invalid, the storage types are equal, and
            // any type-level match is allowed by copyTypeParametersAlso. Each failed condition is
            // a silent skip.
            if (paremeterFrom?.Definition != null)
            {
                if (paremeterFrom.Definition.ParameterType == parameterTo.Definition.ParameterType
                 || paremeterFrom.Definition.ParameterType == ParameterType.Invalid)
                {
                    if (paremeterFrom.StorageType == parameterTo.StorageType && (!isType || copyTypeParametersAlso))
                    {
                        paremeterFrom.SetParameterValue(parameterTo);
                    }
                }
            }
        }
    }
}
