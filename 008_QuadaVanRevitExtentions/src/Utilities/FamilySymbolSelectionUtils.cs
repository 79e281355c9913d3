/*
 * Collects every family type of one category in the active document, sorted by family name and
 * then by type name. It shows them in a modal list dialog owned by the host window and returns the
 * type chosen with OK or a double-click, or null otherwise. Both public entry points run the same
 * query and the same dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Lets the user pick a family type of a category in a list.
    /// </summary>
    public static class FamilySymbolSelectionUtils
    {
        public static FamilySymbol PromptUserToSelectFamilySymbolOpening(UIApplication uiApp, BuiltInCategory builtInCategory, string formsCaption, CategoryBrowserController options)
        {
            return Prompt(GetSymbols(uiApp.ActiveUIDocument.Document, builtInCategory).ToList(), formsCaption);
        }

        public static FamilySymbol PromptUserToSelectFamilySymbol(UIApplication uiApp, BuiltInCategory builtInCategory, string formsCaption)
        {
            return Prompt(GetSymbols(uiApp.ActiveUIDocument.Document, builtInCategory).ToList(), formsCaption);
        }

        private static IEnumerable<FamilySymbol> GetSymbols(Document document, BuiltInCategory category)
        {
            // ThenBy keeps the types of one family together, in name order, under their "Family:
            // Type" captions.
            return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).OfCategory(category)
                .Cast<FamilySymbol>().OrderBy(x => x.FamilyName).ThenBy(x => x.Name);
        }

        /// <summary>
        /// A list of "Family: Type" with OK and Cancel; the chosen type, null on Cancel.
        /// </summary>
        private static FamilySymbol Prompt(List<FamilySymbol> symbols, string caption)
        {
            using (var form = new Form { Text = caption, Width = 400, Height = 450, StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false })
            {
                var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Caption", ValueMember = "Symbol" };
                // Each item pairs its caption with the symbol itself, so SelectedValue, through
                // ValueMember, gives back the FamilySymbol. When the category has no types, the
                // list is empty and SelectedValue stays null.
                list.DataSource = symbols.Select(x => new { Caption = x.FamilyName + ": " + x.Name, Symbol = x }).ToList();
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                // The list is added before the panel, so docking gives the panel its bottom strip
                // first and the filled list takes the rest.
                form.Controls.Add(list);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Setting DialogResult on a modal form closes it, so a double-click acts like OK.
                list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                // Owning the dialog by the host's window keeps it in front. Closing it by its
                // title bar gives Cancel, not OK.
                if (form.ShowDialog(new FormWrapper()) != DialogResult.OK)
                    return null;
                return list.SelectedValue as FamilySymbol;
            }
        }
    }
}
