/*
 * Tests finding IFC elements. GetIfcElements, over one document or a list, returns the pipe with a
 * non-empty IFC_GUID. It skips a pipe without the parameter, a duct with an empty GUID and a wall.
 * GetIfcElementByElement finds the IFC element sharing another element's GUID, or null.
 */
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.IFC;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class IfcFinderTests
    {
        /// <summary>
        /// Adds an element of category. The IFC_GUID parameter is added only when ifcGuid is not
        /// null, so null means no parameter and "" means an empty one.
        /// </summary>
        private static Element Add(Document document, BuiltInCategory category, string ifcGuid)
        {
            Element element = document.Add(new Element());
            element.Category = document.Settings.Categories.get_Item(category);
            if (ifcGuid != null)
                element.AddParameter(BuiltInParameter.IFC_GUID, ifcGuid);
            return element;
        }

        [Fact]
        public void R14_IfcElementsAreTheCuttingElementsWithAnIfcGuid()
        {
            var document = new Document();
            Element ifcPipe = Add(document, BuiltInCategory.OST_PipeCurves, "2XQ$n5SLP5MBLyL442paFx");
            Add(document, BuiltInCategory.OST_PipeCurves, null);
            Add(document, BuiltInCategory.OST_DuctCurves, "");
            Add(document, BuiltInCategory.OST_Walls, "0K7w7JN4X3Z9xY7Fq2mV1a");

            // Only the pipe qualifies. The second, empty document adds nothing through the list
            // overload.
            Assert.Equal(new[] { ifcPipe }, IFC_Finder.GetIfcElements(document));
            Assert.Equal(new[] { ifcPipe }, IFC_Finder.GetIfcElements(new[] { document, new Document() }.ToList()));
        }

        [Fact]
        public void R14_AnElementFindsTheIfcElementOfItsGuid()
        {
            var document = new Document();
            Element ifcDuct = Add(document, BuiltInCategory.OST_DuctCurves, "3vB2YO$MX4xv5uCqZZG05x");
            Element copy = Add(document, BuiltInCategory.OST_GenericModel, "3vB2YO$MX4xv5uCqZZG05x");

            Assert.Same(ifcDuct, IFC_Finder.GetIfcElementByElement(copy));
            // A GUID that no IFC element carries gives null.
            Assert.Null(IFC_Finder.GetIfcElementByElement(Add(document, BuiltInCategory.OST_GenericModel, "other")));
        }
    }
}
