/*
 * Checks bindings through a virtual grid manager and returns the list of inserted elements found.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;


namespace QuadaVan.Revit.Extentions.InsertElements
{
    public interface IVirtualGridBindingController
    {
        List<VirtualGrid.InsertedElement> CheckBinding(VirtualGrid.IVirtualGridManager vgManger);
    }
}
