using System.Collections.Generic;

using Autodesk.Revit.DB;

using DBG = QuadaVan.Utilities.Debug;

namespace QuadaVan.Revit.Extentions.InsertElements
{
    public interface IVirtualGridBindingController
    {
        List<VirtualGrid.InsertedElement> CheckBinding(VirtualGrid.IVirtualGridManager vgManger);
    }
}
