/*
 * Pairs a point with a list of elements and an untyped extra value. The first constructor leaves
 * Elements null unless initElements is true and leaves Point null when none is given. The second
 * constructor always creates the list holding the one element.
 */
using System.Collections.Generic;

using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class PointAndElements
    {
        public XYZ Point;
        public List<Element> Elements;
        public object AdditionalData;

        public PointAndElements(XYZ point = null, bool initElements = false)
        {
            if (initElements)
            {
                Elements = new List<Element>();
            }
            if (point != null)
            {
                Point = point;
            }
        }

        public PointAndElements(XYZ point, Element element)
        {
            Point = point;
            // Elements is always null at this point in construction, so a new list is always
            // created.
            if (Elements == null)
            {
                Elements = new List<Element>();
            }
            Elements.Add(element);
        }
    }
}
