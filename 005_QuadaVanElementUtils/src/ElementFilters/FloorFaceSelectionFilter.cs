/*
 * The element test admits floors and link instances, so the pointer can reach floors inside links.
 * The reference test hands each reference and the given documents to
 * FloorUtils.GetFaceAndFloorByReference and accepts it once a floor is found.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.ElementUtils.ElementFilters
{
    /// <summary>
    /// Lets the user pick faces of floors only (of the layer when one is given), linked floors too.
    /// </summary>
    public class FloorFaceSelectionFilter : ISelectionFilter
    {
        private readonly List<Document> _documents;
        private readonly LayerType _layerType;

        public FloorFaceSelectionFilter(List<Document> documents, LayerType layerType)
        {
            _documents = documents;
            _layerType = layerType;
        }

        public bool AllowElement(Element elem)
        {
            return elem is RevitLinkInstance || (elem?.Category != null && elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // With no layer set, the top layer is asked for but only the floor must be found. With
            // a layer set, its face must be found too.
            LayerType layer = _layerType == LayerType.Undifiend ? LayerType.Top : _layerType;
            PlanarFace face = FloorUtils.GetFaceAndFloorByReference(_documents, reference, layer, out HostObject floor, out Transform t);
            return floor != null && (_layerType == LayerType.Undifiend || face != null);
        }
    }
}
