/*
 * Adds a menu action that points a family-type parameter on a set of elements to a family symbol
 * the user picks. GetToolStripItem builds the menu entry. IsAvailable decides whether to offer the
 * action by checking that at least one element carries the named parameter as a FamilyType
 * parameter. The grid overload of ReplaceNestedType pulls the elements and the parameter name out
 * of a DataGridView, then hands them to the element-list overload. That overload reads the current
 * value from the first element that has the parameter, asks the user for a replacement symbol, and
 * writes its id to every element that has the parameter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public class ReplaceNestedTypeCommand
    {
        /// <summary>
        /// The Name and the localization key are the same string, and the same key supplies the
        /// caption of the symbol picker in ReplaceNestedType.
        /// </summary>
        public static ToolStripMenuItem GetToolStripItem()
        {
            return new ToolStripMenuItem
            {
                Name = "menuItemReplaceNestedType",
                Size = new Size(203, 22),
                Text = Ac.Mui.Localization.GetString("menuItemReplaceNestedType")
            };
        }

        /// <summary>
        /// Returns true as soon as any element has the parameter, found as instance or type, with a
        /// FamilyType definition. A null list, a blank name, no match or any exception all give
        /// false.
        /// </summary>
        public static bool IsAvailable(List<Element> elements, string parameterName)
        {
            try
            {
                if (elements != null && !string.IsNullOrWhiteSpace(parameterName))
                {
                    bool isTypeParameter = false;

                    foreach (var element in elements)
                    {
                        var parameter = ParameterUtils.GetParameter_InstanceOrType(element, parameterName, ref isTypeParameter);

                        if (parameter != null && parameter.Definition.ParameterType == ParameterType.FamilyType)
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns false when the grid helper returns false, reports no selected elements or leaves
        /// the parameter name blank. Otherwise it returns the result of the element-list overload,
        /// and any exception on the way also gives false.
        /// </summary>
        public static bool ReplaceNestedType(UIApplication uiApp, DataGridView dg)
        {
            try
            {
                var doc = uiApp.ActiveUIDocument.Document;

                string parameterName = null;
                List<Element> elements = null;

                bool noSelElements;
                Category uniqueCategory = null;

                if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(
                    result: out noSelElements,
                    commonCategory: ref uniqueCategory, 
                    parameterName: ref parameterName,
                    elements: ref elements,
                    dg: ref dg,
                    doc: doc,
                    paramType: ParameterType.FamilyType,
                    useAllCategories: true, // to allow multi category elements to be processed together
                    parameterMayBeNull: true)) // allows to work also with those elements, which don't have this parameter
                {

                    if (noSelElements || string.IsNullOrWhiteSpace(parameterName))
                    {
                        return false;
                    }

                    return ReplaceNestedType(elements, parameterName, uiApp);
                }
            }
            catch { }

            return false;
        }

        public static bool ReplaceNestedType(List<Element> elements, string parameterName, UIApplication uiApp)
        {
            try
            {
                var doc = uiApp.ActiveUIDocument.Document;

                bool isTypeParameter = false;
                // Takes the parameter from the first element that has it. If no element has it,
                // First throws, and the catch turns that into a false result.
                var parameter = elements
                    .Select(e => new { e, par = ParameterUtils.GetParameter_InstanceOrType(e, parameterName, ref isTypeParameter) })
                    .Where(a => a.par != null)
                    .Select(a => a.par)
                    .First();

                if (parameter != null)
                {
                    // The element currently referenced by the parameter supplies the category, as
                    // a BuiltInCategory cast from its id's integer, that is handed to the symbol
                    // picker.
                    var hostElement = ParameterUtils.GetParameterValueAsElement(doc, parameter);

                    if (hostElement != null && hostElement.Category != null)
                    {
                        var newHostFamilySymbol = FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbol(
                            uiApp: uiApp,
                            builtInCategory: (BuiltInCategory)hostElement.Category.Id.IntegerValue,
                            formsCaption: Ac.Mui.Localization.GetString("menuItemReplaceNestedType"));

                        if (newHostFamilySymbol != null)
                        {
                            bool exchanged = false;

                            // The parameter is looked up again on each element, so elements
                            // without it are skipped instead of stopping the run.
                            foreach (Element el in elements)
                            {
                                var elParam = ParameterUtils.GetParameter_InstanceOrType(el, parameterName, ref isTypeParameter);

                                if (elParam != null)
                                {
                                    if (ParameterUtils.SetParameterValue(elParam, newHostFamilySymbol.Id))
                                    {
                                        exchanged = true;
                                    }
                                }
                            }

                            // True means at least one element accepted the new symbol id, even if
                            // others did not.
                            if (exchanged)
                            {
                                return true;
                                
                            }

                        }
                    }
                }

            }
            catch { }
            return false;
        }

    }
}
