/*
 * Tests reading normative text tables and the stored wall-decomposition setting. The table's file
 * name carries its settings in dot-separated parts: the PN_ part gives the parameter count and the
 * OST_ part the category. Each header cell is a column name followed by ## and a type, with a unit
 * for lengths. The reader turns the rows into typed DataTable columns. Those columns are then
 * bound as shared parameters to the category, and a second run must find them as existing rather
 * than create them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.DataReader.DataReaderForRooms;
using QuadaVan.Revit.Extentions.ExplodeWall;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Tests.Utilities;
using QuadaVan.Utilities.AppDomainUtils;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    [Collection("Utilities")]
    public class DataReaderTests
    {
        /// <summary>
        /// Per-test library folder under the temporary application-data root that the Utilities
        /// collection fixture supplies.
        /// </summary>
        private readonly string folder;

        public DataReaderTests(TempAppData temp)
        {
            folder = Path.Combine(temp.Root, "library");
            Directory.CreateDirectory(folder);
        }

        [Fact]
        public void R10_ANormativeTableIsReadIntoADataTableAndItsColumnsBecomeSharedParameters()
        {
            string file = Path.Combine(folder, "SP_A_Rooms.SN_0.PN_2.PG_MECHANICAL_AIRFLOW.OST_MEPSpaces.txt");
            // Three columns: Type as text, Height as a length in millimetres and Persons as an
            // integer. The assertions expect Height 2700 to read back as the double 2700 and
            // Persons as an int.
            File.WriteAllLines(file, new[] { "Type##other,Height##Length##DUT_MILLIMETERS,Persons##Integer", "Office,2700,4", "Lab,3000,2" });
            var document = new Document();

            var reader = new DataReaderData(file, true);
            DataTable table = reader.ToDataTable(document);

            Assert.True(reader.goodFormat);
            Assert.Equal(BuiltInCategory.OST_MEPSpaces, reader.FileNameInfo.Category);
            Assert.Equal(2, reader.FileNameInfo.ParameterCount);
            // The count comes from the PN_ part alone: PN_3 gives 3, just as PN_2 above gave 2.
            Assert.Equal(3, DataReaderData.FileNameInfoData.Init("SP_B_Rooms.SN_0.PN_3.PG_DATA.OST_Rooms.txt").ParameterCount);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Lab", table.Rows[1]["Type"]);
            Assert.Equal(2700d, (double)table.Rows[0]["Height"], 6);
            Assert.Equal(2, table.Rows[1]["Persons"]);

            var categories = new CategorySet();
            categories.Insert(document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces));
            var definitions = new Dictionary<string, SharedParameters.Definition>
            {
                ["Height"] = new SharedParameters.Definition("Height", ParameterType.Length, categories, reader.FileNameInfo.ParameterGroup),
                ["Persons"] = new SharedParameters.Definition("Persons", ParameterType.Integer, categories, reader.FileNameInfo.ParameterGroup)
            };
            // Both definitions are bound to the spaces category, and CreatedParametersNameList
            // holds the names this call added.
            DataReaderSharedParametersManager.CreateSharedParametersFromColumns(document, BuiltInCategory.OST_MEPSpaces, "Rooms.txt", "Rooms", definitions, false);

            Assert.Equal(new[] { "Height", "Persons" }, SharedParameters.CreatedParametersNameList);
            CategorySet bound = null;
            Assert.NotNull(document.ParameterBindings.GetParametersDefinition("Persons", ref bound));
            Assert.True(bound.Contains(document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces)));

            // A second run with the same definitions adds nothing: the created list comes back
            // empty and both names appear as existing, so the lists describe only the latest call.
            DataReaderSharedParametersManager.CreateSharedParametersFromColumns(document, BuiltInCategory.OST_MEPSpaces, "Rooms.txt", "Rooms", definitions, false);
            Assert.Empty(SharedParameters.CreatedParametersNameList);
            Assert.Equal(new[] { "Height", "Persons" }, SharedParameters.ExistingParametersNamesList);
        }

        [Fact]
        public void R10_ANumberColumnWithoutUnitsIsReadUnderADecimalCommaCulture()
        {
            string file = Path.Combine(folder, "SP_A_Ratios.SN_0.PN_1.PG_DATA.OST_MEPSpaces.txt");
            File.WriteAllLines(file, new[] { "Type##other,Ratio##Number", "Office,2.5" });
            // Culture is per thread and later tests on the thread would see a change, so the saved
            // culture is put back in finally even when an assertion fails.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, yet "2.5" must still read as 2.5.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                DataTable table = new DataReaderData(file, true).ToDataTable(new Document());

                Assert.Equal(2.5, (double)table.Rows[0]["Ratio"], 6);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void R13_TheDecomposeWallConfigurationIsSavedAndReadBack()
        {
            // With no saved file, GetConfiguration falls back to PutOpeningsToExternalLayer.
            // Deleting the file first keeps earlier runs from affecting the result.
            ApplicationData.DeleteFile("DecomposeWallsConfiguration.xml");
            Assert.Equal(DecomposeWallConfigurationType.PutOpeningsToExternalLayer, DecomposeWallsConfiguration.GetConfiguration().ConfigurationType);

            // Writing the XML under the same file name is enough for the next GetConfiguration
            // call to return the new type.
            ApplicationData.SerializeXml(new DecomposeWallsConfiguration { ConfigurationType = DecomposeWallConfigurationType.PutOpeningsToStructuralLayer }, "DecomposeWallsConfiguration.xml");

            Assert.Equal(DecomposeWallConfigurationType.PutOpeningsToStructuralLayer, DecomposeWallsConfiguration.GetConfiguration().ConfigurationType);
        }
    }
}
