/*
 * Creates a new drafting view at scale 1 from the document's drafting view family type, returning
 * null when no such type is found or creation throws.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.Elements
{
    public class NewDraftingViewProvider : IValueProvider<Document, View>
    {
        public View Provide(Document doc)
        {
            ViewDrafting drafting= null;
            try
            {
                ViewFamilyType vft = CollectorUtils.GetViewFamilyType(doc, ViewFamily.Drafting);
                if (vft != null)
                {
                    drafting=ViewDrafting.Create(doc, vft.Id);
                    // If setting the scale throws, the view already created is still returned,
                    // with its default scale.
                    drafting.Scale = 1;
                }
            }
            catch
            {
            }

            return drafting;
        }
    }
}
