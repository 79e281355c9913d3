/*
 * Checks that project parameters are created and bound from a definition library folder, once from
 * an XML file serialized here and once from a text table whose file name and header describe the
 * parameter. The constructor gives every test the same "definitions" folder under the fixture's
 * root. Each step gets a fresh UIApplication over the same document.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Serializations.ParameterDefinitions;
using QuadaVan.Tests.Utilities;
using Xunit;
using DefinitionCategory = QuadaVan.Revit.Extentions.Common.Serializations.ParameterDefinitions.Category;

namespace QuadaVan.Tests.RevitExtentions
{
    /// <summary>
    /// The collection supplies the TempAppData fixture injected into the constructor.
    /// </summary>
    [Collection("Utilities")]
    public class ParameterDefinitionsTests
    {
        private readonly string library;

        public ParameterDefinitionsTests(TempAppData temp)
        {
            library = Path.Combine(temp.Root, "definitions");
            // xUnit builds a new instance per test, and CreateDirectory does not fail when the
            // folder already exists, so both tests share the folder.
            Directory.CreateDirectory(library);
        }

        private static UIApplication Application(Document document)
        {
            var uiApp = new UIApplication(document.Application);
            uiApp.ActiveUIDocument = new UIDocument(document, uiApp);
            return uiApp;
        }

        private static bool IsBound(Document document, string name, BuiltInCategory category)
        {
            CategorySet categories = null;
            // The category set is checked only when a definition with that name was found.
            return document.ParameterBindings.GetParametersDefinition(name, ref categories) != null
                && categories.Contains(document.Settings.Categories.get_Item(category));
        }

        [Fact]
        public void R11_ParametersAreCreatedFromAnXmlDefinitionAndChecked()
        {
            var definitions = new ParameterDefinitions
            {
                Parameters = new List<ParameterDefinition>
                {
                    new ParameterDefinition { Name = "Heat Load", ParameterType = ParameterType.Number, ParameterGroup = BuiltInParameterGroup.PG_ENERGY_ANALYSIS, InstanceParameter = true, Visible = true,
                        Categories = new List<DefinitionCategory> { new DefinitionCategory { Id = BuiltInCategory.OST_MEPSpaces } } }
                }
            };
            // The using block disposes the writer, so Energy.xml is flushed before DeserializeXml
            // reads it.
            using (var writer = new StreamWriter(Path.Combine(library, "Energy.xml")))
                new XmlSerializer(typeof(ParameterDefinitions)).Serialize(writer, definitions);
            var document = new Document();

            var read = ParameterDefinitions.DeserializeXml(Application(document), library, "Energy.xml", "Energy.txt");
            string message = null;
            // Before creation the check fails and reports the parameter in its first row as
            // "0_NotCreated"; after CreateParametersFromXml the same check passes.
            Assert.False(read.CheckParameters(out var notFound, ref message));
            Assert.Equal("0_NotCreated", notFound.Rows[0]["NotFoundType"]);

            read.CreateParametersFromXml(Application(document));

            Assert.True(IsBound(document, "Heat Load", BuiltInCategory.OST_MEPSpaces));
            Assert.True(read.CheckParameters(out notFound, ref message));
        }

        [Fact]
        public void R11_ParametersAreCreatedFromTheTxtTablesOfTheLibrary()
        {
            // The header row names the columns, and the test expects the "Air Changes" column to
            // become a parameter bound to the OST_MEPSpaces category that closes the file name.
            File.WriteAllLines(Path.Combine(library, "SP_A_Rooms.SN_0.PN_1.PG_MECHANICAL_AIRFLOW.OST_MEPSpaces.txt"),
                new[] { "Type##other,Air Changes##Number", "Office,2" });
            var document = new Document();

            new ParameterDefinitions(Application(document), library, "Energy.xml", "Energy.txt").CreateParametersFromTxt(Application(document), false);

            Assert.True(IsBound(document, "Air Changes", BuiltInCategory.OST_MEPSpaces));
        }
    }
}
