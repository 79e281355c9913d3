/*
 * Runs the mapping form end to end. The manager gets one wall and one mapping column whose choices
 * are two opening types for a rectangular profile. The form is shown modally and filled in by an
 * idle handler. The chosen type is then read back from the project information and looked up for
 * the wall by profile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.MappingUtilities;
using QuadaVan.Revit.Extentions.MappingUtilities.Forms;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;
using QuadaVan.Tests.Utilities;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    [Collection("Utilities")]
    public class MappingTests
    {
        [Fact]
        public void R6_AMappingChosenInTheFormIsStoredAndFoundForAnElement()
        {
            {
                var doc = new Document();
                var uiApp = new UIApplication(doc.Application);
                uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
                var wall = doc.Add(new Wall(doc.Add(new WallType("Concrete 200")), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)), 10));
                var family = doc.Add(new Family { Name = "Opening", Category = new Category(BuiltInCategory.OST_GenericModel) });
                var round = doc.Add(new FamilySymbol(family, "Round"));
                var rectangular = doc.Add(new FamilySymbol(family, "Rectangular"));
                // Both symbols become choices for the Rectangular profile.
                var choices = MappingElementInfo.CreateMappingElementsInfo(ConnectorProfileType.Rectangular, new List<Element> { round, rectangular });

                var manager = new MappingManager(uiApp)
                {
                    AllDocuments = new List<Document> { doc },
                    AllElements = new List<ElementInfoCS> { new ElementInfoCS(wall, false) },
                    InitialElements = new HashSet<ElementInfoCS>(),
                    mappingColumnData = new List<MappingColumnData> { new MappingColumnData(new DataColumn("Opening"), choices) }
                };

                // ShowMappingForm blocks in a modal loop, so the test acts through
                // Application.Idle. The handler waits for a visible mapping form, then unhooks
                // itself first so it acts only once.
                EventHandler choose = null;
                choose = (s, e) =>
                {
                    var form = Application.OpenForms.OfType<MODIFY2_Mapping>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    Application.Idle -= choose;
                    var grid = form.elementBrowser.bidBrowser.dataGridView;
                    Assert.IsType<DataGridViewComboBoxColumn>(grid.Columns["Opening"]);
                    // Choosing the second entry and clicking OK makes the dialog return OK and
                    // store the mapping.
                    grid.Rows[0].Cells["Opening"].Value = choices[1];
                    form.buttonOK.PerformClick();
                };
                Application.Idle += choose;
                Assert.Equal(DialogResult.OK, manager.ShowMappingForm("Mapping"));

                // The stored mapping is read with the same schema, field, documentation and GUID
                // that the manager used to write it.
                MappingInfo stored = MappingProjectInfoPersistance.InitIfExists(doc, manager.Mapping_SchemaName, manager.Mapping_FieldName,
                    manager.Mapping_Documentation, manager.Mapping_Persistance_GUID).GetMappingInfo();
                Assert.Same(rectangular, stored.GetFamilySymbolByConfig(doc, wall, (int)ConnectorProfileType.Rectangular));
                // Nothing was stored for Round, so no symbol is found.
                Assert.Null(stored.GetFamilySymbolByConfig(doc, wall, (int)ConnectorProfileType.Round));
            }
        }
    }
}
