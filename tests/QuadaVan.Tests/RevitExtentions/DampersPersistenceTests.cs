/*
 * Checks the damper records kept on the project information: InitIfExists gives null until Init
 * has run, records set by UID can be overwritten, and after Serialize a fresh InitIfExists reads
 * them back, finds them by UID or by ID and removes one.
 */
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Openings;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class DampersPersistenceTests
    {
        [Fact]
        public void R5_DamperRecordsAreKeptOnTheProjectInformationAndReadBack()
        {
            var document = new Document();
            Assert.Null(DampersProjectInfoPersistence.InitIfExists(document));

            var persistence = DampersProjectInfoPersistence.Init(document, false);
            persistence.SetDamperInfo("damper-1", new DamperInfo { damperUID = "damper-1", damperID = 5 });
            persistence.SetDamperInfo("damper-2", new DamperInfo { damperUID = "damper-2", damperID = 7 });
            // Setting an existing UID again replaces its record, so two records remain and
            // damper-1 reads back with ID 6.
            persistence.SetDamperInfo("damper-1", new DamperInfo { damperUID = "damper-1", damperID = 6 });
            persistence.Serialize(true);

            var read = DampersProjectInfoPersistence.InitIfExists(document);
            Assert.Equal(2, read.GetAllDamperInfo().Count);
            Assert.Equal(6, read.GetDamperInfo("damper-1").damperID);
            Assert.Equal("damper-2", read.GetDamperInfo(7).damperUID);

            read.RemoveDamperInfo(read.GetDamperInfo("damper-2"));
            Assert.Single(read.GetAllDamperInfo());
        }
    }
}
