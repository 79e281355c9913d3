/*
 * Checks that the PRO flag decides how a duct ending inside a wall is reported. With PRO, the pair
 * stays NotExcluded. Without PRO, the pair is excluded as NotFullIntersection and listed as not
 * supported. PRO is global, so the saved value is put back in finally.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions.Openings
{
    [Collection("Openings")]
    public class EditionTests
    {
        [Fact]
        public void ADuctEndingInsideTheWallIsKeptByTheReportWithProAndExcludedWithout()
        {
            bool pro = GlobalParametersOpenings.PRO;
            try
            {
                var analyzer = ElementPairTests.Model(out Document doc, out Wall wall);
                // The duct runs from y -3 and stops at y 0.1 instead of passing through the wall,
                // so FullIntersect is false in both runs.
                var duct = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 0.1, 4)), 1, 0.5));

                foreach (bool edition in new[] { true, false })
                {
                    GlobalParametersOpenings.PRO = edition;
                    var pairs = new List<ElementPair> { new ElementPair(duct, wall) };
                    List<ElementPair> notFound = new List<ElementPair>(), notSupported = new List<ElementPair>(), notSupportedIntersection = new List<ElementPair>(), intersectionNotFound = new List<ElementPair>();
                    analyzer.GetModelDataForReport(ref pairs, ref notFound, ref notSupported, ref notSupportedIntersection, ref intersectionNotFound);
                    Assert.False(pairs[0].FullIntersect);
                    Assert.Equal(edition ? ExcludeReason.NotExcluded : ExcludeReason.NotFullIntersection, pairs[0].ExcludeReason);
                    Assert.Equal(edition ? 0 : 1, notSupported.Count);
                }
            }
            finally
            {
                GlobalParametersOpenings.PRO = pro;
            }
        }
    }
}
