// Stand-in for the element utilities of Autodesk.Revit.DB (Revit cannot be had here): the faces of host objects,
// moving and turning elements, and which elements may cut which.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class HostObjectUtils
    {
        private static IList<Reference> References(HostObject host, Func<XYZ, bool> normal) =>
            host.PlanarFaces(normal).Select(f => new Reference(host, f)).ToList();

        /// <summary>The faces of the host that look up.</summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject) => References(hostObject, n => n.Z > 1e-6);

        /// <summary>The faces of the host that look down.</summary>
        public static IList<Reference> GetBottomFaces(HostObject hostObject) => References(hostObject, n => n.Z < -1e-6);

        /// <summary>The faces of a wall that look to its exterior or interior side.</summary>
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType side)
        {
            var orientation = (hostObject as Wall)?.Orientation ?? throw new ArgumentException("The host is not a wall.");
            return References(hostObject, n => n.DotProduct(orientation) * (side == ShellLayerType.Exterior ? 1 : -1) > 1 - 1e-6);
        }
    }

    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            document.GetElement(elementToMove).TransformBy(Transform.CreateTranslation(translation), 0);

        /// <summary>Turns the element about the axis; a point location turns by the angle about a vertical axis.</summary>
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
        {
            var direction = axis.Direction;
            var turn = direction.Z > 0 ? angle : direction.Z < 0 ? -angle : 0;
            document.GetElement(elementToRotate).TransformBy(Transform.CreateRotationAtPoint(direction, angle, axis.Origin), Math.Abs(direction.Z) > 1 - 1e-9 ? turn : 0);
        }
    }

    public static partial class SolidSolidCutUtils
    {
        private static bool HasSolid(Element element) => element.GeometryObjects.OfType<Solid>().Any(s => s.Volume > 0);

        /// <summary>Family instances and host objects with solid geometry can cut and be cut by solids.</summary>
        public static bool IsAllowedForSolidCut(Element element) => (element is FamilyInstance || element is HostObject) && HasSolid(element);

        public static bool CanElementCutElement(Element cuttingElement, Element cutElement, out CutFailureReason reason)
        {
            reason = cuttingElement.Id == cutElement.Id ? CutFailureReason.SameElement
                : !IsAllowedForSolidCut(cuttingElement) || !IsAllowedForSolidCut(cutElement) ? CutFailureReason.ElementNotSolid
                : CutFailureReason.CutAllowed;
            return reason == CutFailureReason.CutAllowed;
        }
    }

    public static partial class InstanceVoidCutUtils
    {
        /// <summary>Host objects and family instances with solid geometry can be cut by the voids of an instance.</summary>
        public static bool CanBeCutWithVoid(Element element) => SolidSolidCutUtils.IsAllowedForSolidCut(element);

        /// <summary>An instance of a family with unattached voids cuts the elements it meets.</summary>
        public static bool IsVoidInstanceCuttingElement(Element element) => (element as FamilyInstance)?.Symbol?.Family?.HasUnattachedVoids ?? false;
    }
}
