/*
 * Tests the import of an air-handling-unit export. AhuMapperService.MapToAhu turns an AhuData item
 * list into an AirHandlingUnit model, converting millimetres to feet, parsing number lists and
 * sorting connections by type. The mapping methods then write that model into a family document's
 * parameters and connectors, and the tests read those values back. Export builds one AHU item
 * followed by connection items; Family builds a family document that already has the parameters
 * the mapping writes. Two tests depend on the user's Documents folder and on static state
 * (Core.Importer, ImporterFileDataService.Service.FilePath) that they set themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.VentmasterImporter.Model;
using QuadaVan.VentmasterImporter.Model.Enums;
using QuadaVan.VentmasterImporter.Service.DataService;
using QuadaVan.VentmasterImporter.Service.DialogService;
using QuadaVan.VentmasterImporter.Service.MapperService;
using Xunit;

namespace QuadaVan.Tests.VentmasterImporter
{
    // The user's Documents folder is Mono's Personal folder ($HOME as the test host starts, see test.runsettings).
    public class AhuImportTests
    {
        private const double Mm = 1 / 304.8;
        /// <summary>
        /// Read once, when the class is first used.
        /// </summary>
        private static readonly string Documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Every item sits at X 1000 and Z 304.8 facing +X; its properties are a mixed list of
        /// typed value objects.
        /// </summary>
        private static AhuObjectData Item(ObjectType type, string name, params object[] items) =>
            new AhuObjectData { ObjectType = type, Name = name, PositionX = 1000, PositionZ = 304.8, DirectionX = 1, AHUPropData = new AhuObjectPropertiesData { Items = items.ToList() } };

        /// <summary>
        /// Values are tagged as millimetres so the mapper converts them to feet.
        /// </summary>
        private static Height H(double mm) => new Height { Value = mm, u = DisplayUnitType.DUT_MILLIMETERS };
        private static Width W(double mm) => new Width { Value = mm, u = DisplayUnitType.DUT_MILLIMETERS };

        /// <summary>
        /// The item is named systemType + " duct"; a diameter of 0 marks a rectangular connection,
        /// which Family turns into a rectangular connector.
        /// </summary>
        private static AhuObjectData Air(string systemType, double diameter, double height, double width) =>
            Item(ObjectType.AirConnection, systemType + " duct", new SystemType { Value = systemType }, new Diameter { Value = diameter, u = DisplayUnitType.DUT_MILLIMETERS },
                H(height), W(width), new AirFlow { Value = 3200 }, new PressureLoss { Value = 20 }, new SoundGenerationDB { Value = "50 52" });

        private static AhuObjectData Pipe(string name, FlowDirection direction) =>
            Item(ObjectType.PipeConnection, name, new Name { Value = name }, new Direction { Value = direction },
                new Diameter { Value = 28, u = DisplayUnitType.DUT_MILLIMETERS }, new PressureLoss { Value = 12 }, new Flow { Value = 0.5 });

        /// <summary>
        /// The sound list can be overridden so the last test can pass a list that does not parse.
        /// </summary>
        private static AhuData Export(string soundGeneration = "61 64 70", params AhuObjectData[] connections)
        {
            var ahu = Item(ObjectType.AHU, "VM-1", H(2000), W(1000), new Length { Value = 3000, u = DisplayUnitType.DUT_MILLIMETERS },
                new AhuType { Value = "Compact" }, new Name { Value = "VM-1" }, new EnergyClass { Value = "A+" }, new Weight { Value = 850 }, new AhuSfp { Value = 1.6 },
                new Ecodesign2016 { Value = "True" }, new Ecodesign2018 { Value = "False" }, new SumCurrent { Value = 12.5 }, new SumPower { Value = 4.2 },
                new ExhaustAirFlow { Value = 3000 }, new ExhaustPressure { Value = 250 }, new SupplyAirFlow { Value = 3200 }, new SupplyPressure { Value = 300 },
                new OfferNumber { Value = "OF-17" }, new SoundGenerationDB { Value = soundGeneration }, new Price { Value = "15400" }, new SupportFrameHeight { Value = 100 });
            var data = new AhuData { DxfName = "vm1.dxf" };
            data.ObjectType.Add(ahu);
            data.ObjectType.AddRange(connections);
            return data;
        }

        // A family document with the AHU's parameters, the air connections' parameters and a connector per connection
        private static Document Family(AirHandlingUnit ahu)
        {
            var doc = new Document("AHU") { IsFamilyDocument = true };
            var fm = doc.FamilyManager;
            // Text parameters the AHU mapping writes.
            foreach (var name in new[] { "Product Type", "Product Name", "VentMaster File Path", "AHU Sound Generation dB", "Offer Number", "Energy Class" })
            {
                fm.AddParameter(name, BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
            }
            // Number parameters, plus the names each air connection reports with its values, so
            // its MapToFamily finds them; pipe connection parameters are not added here.
            foreach (var name in new[] { "AHU Width", "AHU Height", "AHU Length", "AHU Supply Air Flow", "AHU Exhaust Air Flow", "AHU Supply Static Pressure",
                "AHU Exhaust Static Pressure", "Total Power", "Total Current", "Cost", "Ecodesign 2016", "Ecodesign 2018", "AHU Specific Fan Power", "Product Weight" }
                .Concat(ahu.AirConnections.SelectMany(c => c.GetParameterNamesWithValues().Keys)))
            {
                fm.AddParameter(name, BuiltInParameterGroup.PG_DATA, ParameterType.Number, false);
            }
            // Round when the diameter is above 0: SupplyAir with 500 gets a round connector,
            // ExhaustAir with 0 and 400 × 600 a rectangular one.
            ahu.AirConnections.ForEach(c => c.Connector = doc.Add(new ConnectorElement(c.Diameter > 0 ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular)));
            ahu.PipeConnections.ForEach(c => c.Connector = doc.Add(new ConnectorElement(ConnectorProfileType.Round)));
            return doc;
        }

        /// <summary>
        /// Integer parameters such as system type and flow direction are read as ints so both kinds
        /// compare as numbers.
        /// </summary>
        private static double Value(Element e, BuiltInParameter p) => e.get_Parameter(p).StorageType == StorageType.Integer ? e.get_Parameter(p).AsInteger() : e.get_Parameter(p).AsDouble();

        /// <summary>
        /// Rounds to 9 decimals because mm-to-feet values are not exact binary fractions.
        /// </summary>
        private static void Near(double[] expected, IEnumerable<double> actual) => Assert.Equal(expected.Select(v => Math.Round(v, 9)), actual.Select(v => Math.Round(v, 9)));

        [Fact]
        public void MapsAnExportToTheModelAndIntoTheFamily()
        {
            var ahu = AhuMapperService.Service.MapToAhu(Export(connections: new[] { Air("SupplyAir", 500, 0, 0), Air("ExhaustAir", 0, 400, 600), Pipe("Heating", FlowDirection.In) }));

            // 1000 mm becomes about 3.2808 and 304.8 mm exactly 1, while StringPosition keeps the
            // raw 1000.
            Near(new[] { 1000 * Mm, 2000 * Mm, 3000 * Mm, 1000 * Mm, 304.8 * Mm }, new[] { ahu.Width, ahu.Height, ahu.Length, ahu.Position.X, ahu.Position.Z });
            Assert.Equal(1000, ahu.StringPosition.X);
            // "61 64 70" is parsed into three numbers.
            Assert.Equal(new[] { 61.0, 64, 70 }, ahu.SoundGeneration);
            // "True"/"False" become bools and the price text "15400" becomes 15400.
            Assert.True(ahu.EcoDesign2016 && !ahu.EcoDesign2018 && ahu.Price == 15400 && ahu.DxfFullName == "vm1.dxf");
            Assert.Equal(new[] { AirConnectionType.SupplyAir, AirConnectionType.ExhaustAir }, ahu.AirConnections.Select(c => c.SystemType).ToArray());
            Near(new[] { 28 * Mm }, ahu.PipeConnections.Select(c => c.Diameter));
            // The export has no section items, so Sections is empty.
            Assert.Empty(ahu.Sections);

            var doc = Family(ahu);
            var fm = doc.FamilyManager;
            // Set before mapping, since this path is written into "VentMaster File Path".
            ImporterFileDataService.Service.FilePath = "/exports/vm1.xml";
            AhuMapperService.Service.MapAhuInfoToFamily(fm, ahu);
            ahu.AirConnections.ForEach(c => c.MapToFamily(fm));

            // The Ecodesign bools are stored as 1 and 0 in number parameters.
            Near(new[] { 1000 * Mm, 3200, 1, 0, 850 }, new[] { "AHU Width", "AHU Supply Air Flow", "Ecodesign 2016", "Ecodesign 2018", "Product Weight" }.Select(n => fm.CurrentType.AsDouble(fm.get_Parameter(n)).Value));
            Assert.Equal(new[] { "VM-1", "/exports/vm1.xml", "61 64 70", "A+" },
                new[] { "Product Name", "VentMaster File Path", "AHU Sound Generation dB", "Energy Class" }.Select(n => fm.CurrentType.AsString(fm.get_Parameter(n))));
            var round = ahu.AirConnections[0].Connector;
            var rectangular = ahu.AirConnections[1].Connector;
            Assert.Equal("SupplyAir duct", round.get_Parameter(BuiltInParameter.RBS_CONNECTOR_DESCRIPTION).AsString());
            // The round connector gets diameter 500 mm, flow 3200, pressure drop 20 and system
            // type 4.
            Near(new[] { 500 * Mm, 3200, 20, 4 }, new[] { BuiltInParameter.CONNECTOR_DIAMETER, BuiltInParameter.CONNECTOR_FLOW, BuiltInParameter.RBS_PRESSURE_DROP, BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM }.Select(p => Value(round, p)));
            // The rectangular connector gets width 600 and height 400, with diameter 0.
            Near(new[] { 600 * Mm, 400 * Mm, 0 }, new[] { BuiltInParameter.CONNECTOR_WIDTH, BuiltInParameter.CONNECTOR_HEIGHT, BuiltInParameter.CONNECTOR_DIAMETER }.Select(p => Value(rectangular, p)));
        }

        [Fact]
        public void CreatesThePipeConnectionsSharedParametersInTheVentmasterFile()
        {
            string file = Documents + "\\VentmasterV5\\MyProjects\\VentmasterSharedParameters.txt";
            // Deleted first so MapToFamily has to create the file.
            File.Delete(file);
            var ahu = AhuMapperService.Service.MapToAhu(Export(connections: Pipe("Heating", FlowDirection.In)));
            var doc = Family(ahu);
            // Set to another file so the test can show that MapToFamily switches it.
            doc.Application.SharedParametersFilename = "other.txt";

            ahu.MapToFamily(doc);

            Assert.Equal(file, doc.Application.SharedParametersFilename);
            var groups = doc.Application.OpenSharedParameterFile().Groups;
            // Flow and pressure drop go into PG_MECHANICAL_AIRFLOW and the diameter alone into
            // PG_GEOMETRY.
            Assert.Equal(new[] { "Heating Flow", "Heating Pressure Drop" }, groups.get_Item("PG_MECHANICAL_AIRFLOW").Definitions.Select(d => d.Name));
            var diameter = (ExternalDefinition)groups.get_Item("PG_GEOMETRY").Definitions.Single();
            var fm = doc.FamilyManager;
            // The family parameter is bound to the same GUID as the shared definition.
            Assert.Equal(diameter.GUID, ((ExternalDefinition)fm.get_Parameter("Heating Diameter").Definition).GUID);
            var connector = ahu.PipeConnections[0].Connector;
            // Pipe connector values: diameter 28 mm, pressure drop 12, flow 0.5, direction 1 for
            // In, system type 4 and connection enable 0.
            Near(new[] { 28 * Mm, 12, 0.5, 1, 4, 0 }, new[] { BuiltInParameter.CONNECTOR_DIAMETER, BuiltInParameter.RBS_FLOW_CONNECTOR_PRESSURE_DROP_PARAM, BuiltInParameter.RBS_CSTY_FLOW_PARAM,
                BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, BuiltInParameter.RBS_PIPE_FLOW_CONNECTION_ENABLE_PARAM }.Select(p => Value(connector, p)));

            // A second import reuses the definitions of the file
            var again = AhuMapperService.Service.MapToAhu(Export(connections: Pipe("Heating", FlowDirection.In)));
            var otherDoc = Family(again);
            again.MapToFamily(otherDoc);
            Assert.Equal(diameter.GUID, ((ExternalDefinition)otherDoc.FamilyManager.get_Parameter("Heating Diameter").Definition).GUID);
            // Still three definitions in all, so the second import added no duplicates.
            Assert.Equal(3, otherDoc.Application.OpenSharedParameterFile().Groups.SelectMany(g => g.Definitions).Count());
            File.Delete(file);
        }

        [Fact]
        public void FileDialogStartsInTheImportersProjectFolder()
        {
            // Each importer type has its own folder under Documents.
            foreach (var (importer, folder) in new[] { (ImporterType.Ventmaster, "VentmasterV5"), (ImporterType.DrateniaVentilation, "DrateniaVentilationV5"), (ImporterType.DalveRex, "DalveRexV5") })
            {
                // Core.Importer is static; it is reset to Ventmaster after the loop so other tests
                // see the default.
                QuadaVan.VentmasterImporter.Core.Core.Importer = importer;
                var provider = new DirectoryProviderFactory().Construct();
                string projects = Documents + "\\" + folder + "\\MyProjects\\" + Environment.UserName;
                // Without the projects folder the provider falls back to Documents; once the
                // folder exists it is returned instead.
                Assert.Equal(Documents, provider.GetUserDirectory());
                Directory.CreateDirectory(projects);
                Assert.Equal(projects, provider.GetUserDirectory());
                Directory.Delete(projects);
            }
            QuadaVan.VentmasterImporter.Core.Core.Importer = ImporterType.Ventmaster;
        }

        [Fact]
        public void SkipsUnknownAirConnectionsSetsDrainsAndDropsUnparsedNumberLists()
        {
            // "61 n/a" cannot be fully parsed, so the whole list is dropped: SoundGeneration is
            // null and its string empty.
            var ahu = AhuMapperService.Service.MapToAhu(Export("61 n/a", Air("Recirculation", 500, 0, 0), Pipe("Condensate", FlowDirection.Drain)));
            Assert.Null(ahu.SoundGeneration);
            Assert.Equal(string.Empty, ahu.SoundGenerationString);

            var doc = Family(ahu);
            var fm = doc.FamilyManager;
            ahu.AirConnections[0].MapToFamily(fm);
            // The unknown system type "Recirculation" gives an empty description, and its
            // "unknown" parameters exist but get no value.
            Assert.Equal(string.Empty, ahu.AirConnections[0].Connector.get_Parameter(BuiltInParameter.RBS_CONNECTOR_DESCRIPTION).AsString());
            Assert.Null(fm.CurrentType.AsDouble(fm.get_Parameter("unknown Diameter")));

            var drain = ahu.PipeConnections[0];
            // Pipe parameters are added by hand because Family adds only air connection
            // parameters.
            foreach (var name in drain.GetParameterNamesWithValues().Keys)
            {
                fm.AddParameter(name, BuiltInParameterGroup.PG_DATA, ParameterType.Number, false);
            }
            drain.MapToFamily(fm);
            // A drain gets direction 2, system type 0 and connection enable 1, compared with 1, 4
            // and 0 for an In pipe.
            Assert.Equal(new[] { 2.0, 0, 1 }, new[] { BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, BuiltInParameter.RBS_PIPE_FLOW_CONNECTION_ENABLE_PARAM }.Select(p => Value(drain.Connector, p)));
        }
    }
}
