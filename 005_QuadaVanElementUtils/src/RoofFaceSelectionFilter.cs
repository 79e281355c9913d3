/*
 * Filters an interactive pick so only roofs, or faces of roofs, can be chosen, including roofs
 * inside linked models. The element stage admits roofs and link instances. The reference stage
 * resolves the picked reference through RoofUtilities over the given documents and checks the face
 * against the requested layer.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Lets the user pick faces of roofs only (of the layer when one is given), linked roofs too.
    /// </summary>
    public class RoofFaceSelectionFilter : ISelectionFilter
    {
        private readonly List<Document> _documents;
        private readonly LayerType _layerType;
        /// <summary>
        /// Optional callback handed to RoofUtilities so it can read a layer type persisted under a
        /// string key; null when not supplied.
        /// </summary>
        private readonly Func<Document, string, LayerType, LayerType> _extractPersistedLayerType;

        public RoofFaceSelectionFilter(List<Document> documents, LayerType layerType, Func<Document, string, LayerType, LayerType> extractPersistedLayerType = null)
        {
            _documents = documents;
            _layerType = layerType;
            _extractPersistedLayerType = extractPersistedLayerType;
        }

        public bool AllowElement(Element elem)
        {
            // Link instances are admitted here so the reference stage can inspect the roof inside
            // the link.
            return elem is RevitLinkInstance || (elem?.Category != null && elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Undifiend is looked up as Top so the face lookup gets a concrete layer.
            LayerType layer = _layerType == LayerType.Undifiend ? LayerType.Top : _layerType;
            PlanarFace face = RoofUtilities.GetFaceAndRoofByReference(_documents, reference, layer, out HostObject roof, out Transform t, _extractPersistedLayerType);
            // With Undifiend any roof reference passes, even without a matching face; with a set
            // layer the face must be found too.
            return roof != null && (_layerType == LayerType.Undifiend || face != null);
        }
    }
}
