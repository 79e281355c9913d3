// Stand-in for Autodesk.Revit.ApplicationServices.Application and Autodesk.Revit.Creation.Application, Document,
// FamilyItemFactory (Revit cannot be had here): the geometry tolerance and the factories of planes and options.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private Creation.Application create;

        public Creation.Application Create => create ?? (create = new Creation.Application());

        public double ShortCurveTolerance => Line.ShortCurveTolerance;
    }
}

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        public Options NewGeometryOptions() => new Options();
    }

    public abstract partial class ItemFactoryBase
    {
        internal DB.Document Owner { get; set; }

        /// <summary>A reference plane through the two ends and along the cut vector; the document must be in a transaction.</summary>
        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            if (!Owner.IsModifiable)
            {
                // Revit throws ModificationOutsideTransactionException here, not a plain
                // InvalidOperationException.
                throw new InvalidOperationException("The document is not in a transaction.");
            }
            return Owner.Add(new ReferencePlane(bubbleEnd, freeEnd, cutVec));
        }
    }

    public partial class Document : ItemFactoryBase
    {
    }

    public partial class FamilyItemFactory : ItemFactoryBase
    {
    }
}
