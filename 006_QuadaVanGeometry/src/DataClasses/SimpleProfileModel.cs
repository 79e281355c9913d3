using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.DataClasses
{
    /// <summary>
    /// A closed loop of curves, with the item it was taken from
    /// </summary>
    public class SimpleProfileModel
    {
        public List<Curve> Loop { get; set; }
        public object Item { get; set; }

        public SimpleProfileModel(List<Curve> loop, object item = null)
        {
            Loop = loop;
            Item = item;
        }
    }
}
