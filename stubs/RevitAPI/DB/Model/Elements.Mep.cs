// Stand-in for the members of Autodesk.Revit.DB beside its MEP elements (Revit cannot be had here):
// references to the geometry of a linked document, the room of a space, worksharing, 3D views and their orientation.
using System;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public partial class Reference
    {
        /// <summary>This reference to an element of a linked document, seen from the host document through the link instance.</summary>
        public Reference CreateLinkReference(RevitLinkInstance linkInstance)
        {
            if (linkInstance == null)
            {
                throw new ArgumentNullException(nameof(linkInstance));
            }
            return new Reference(linkInstance, GeometryObject, GlobalPoint == null ? null : linkInstance.GetTransform().OfPoint(GlobalPoint))
            {
                LinkedElementId = ElementId,
            };
        }
    }

    public partial class Document
    {
        /// <summary>Stand-in only: set for a workshared (central or local) model.</summary>
        public bool IsWorkshared { get; set; }
    }

    public partial class View3D
    {
        /// <summary>A new isometric 3D view of the 3D view family type; the document must be in a transaction.</summary>
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.ThreeDimensional)
            {
                throw new ArgumentException("The view family type is not of the 3D view family.", nameof(viewFamilyTypeId));
            }
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }
            // The type is checked but never kept on the new view, unlike Revit, where the view
            // takes that type.
            return document.Add(new View3D());
        }

        /// <summary>Looks from the eye along the forward direction; the view direction points back to the viewer.</summary>
        public void SetOrientation(ViewOrientation3D newViewOrientation3D)
        {
            var toViewer = newViewOrientation3D.ForwardDirection.Negate();
            var up = newViewOrientation3D.UpDirection;
            Document.Change(this, () => Origin, v => Origin = v, newViewOrientation3D.EyePosition);
            Document.Change(this, () => ViewDirection, v => ViewDirection = v, toViewer);
            Document.Change(this, () => UpDirection, v => UpDirection = v, up);
            Document.Change(this, () => RightDirection, v => RightDirection = v, up.CrossProduct(toViewer));
        }
    }

    public partial class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition;
            UpDirection = upDirection;
            ForwardDirection = forwardDirection;
        }

        internal XYZ EyePosition { get; }

        internal XYZ UpDirection { get; }

        internal XYZ ForwardDirection { get; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        /// <summary>The room at the space's location point (or the middle of its extent).</summary>
        public Room Room
        {
            get
            {
                var box = get_BoundingBox(null);
                var point = (Location as LocationPoint)?.Point ?? (box == null ? null : box.Transform.OfPoint((box.Min + box.Max) / 2));
                return point == null ? null : Document.GetRoomAtPoint(point);
            }
        }
    }
}
