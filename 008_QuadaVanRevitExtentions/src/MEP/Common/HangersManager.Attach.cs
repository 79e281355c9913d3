using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using QuadaVan.Revit.Extentions.MEP.Common.Peristance;

namespace QuadaVan.Revit.Extentions.MEP.Common
{
    public partial class HangersManager
    {
        /// <summary>
        /// Connection to the deck or beam above ("V"); any other type is a connection to the wall beside.
        /// </summary>
        public const string VerticalConnectionType = "V";

        private static readonly BuiltInCategory[] DeckCategories =
        {
            BuiltInCategory.OST_Floors, BuiltInCategory.OST_Roofs, BuiltInCategory.OST_Ceilings, BuiltInCategory.OST_StructuralFraming
        };

        private static XYZ GetHangerPoint(FamilyInstance hanger)
        {
            return (hanger?.Location as LocationPoint)?.Point;
        }

        /// <summary>
        /// Elements of those categories in the hanger's document and its linked documents, with the transform of
        /// their document into the hanger's.
        /// </summary>
        private static IEnumerable<Tuple<Element, DocumentInfo>> GetCandidates(Document document, Func<Element, bool> filter)
        {
            List<Tuple<Document, DocumentInfo>> documents = new List<Tuple<Document, DocumentInfo>> { Tuple.Create(document, (DocumentInfo)null) };
            try
            {
                documents.AddRange(DocumentInfo.GetLinkedDocumentsInformation(document).Where(d => d.Doc != null).Select(d => Tuple.Create(d.Doc, d)));
            }
            catch
            {
            }
            foreach (Tuple<Document, DocumentInfo> doc in documents)
            {
                foreach (Element element in new FilteredElementCollector(doc.Item1).WhereElementIsNotElementType().ToElements())
                {
                    if (element.Category != null && filter(element))
                        yield return Tuple.Create(element, doc.Item2);
                }
            }
        }

        private static XYZ ToHost(DocumentInfo documentInfo, XYZ point)
        {
            return documentInfo == null ? point : documentInfo.OfPointInMainDocument(point);
        }

        /// <summary>
        /// The point above the hanger on the underside of the element, when the element lies above it.
        /// </summary>
        private static PointAndElement GetPointAbove(XYZ point, Element element, DocumentInfo documentInfo)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null)
                return null;
            XYZ min = ToHost(documentInfo, box.Min), max = ToHost(documentInfo, box.Max);
            if (point.X < Math.Min(min.X, max.X) || point.X > Math.Max(min.X, max.X)
                || point.Y < Math.Min(min.Y, max.Y) || point.Y > Math.Max(min.Y, max.Y))
                return null;
            double bottom = Math.Min(min.Z, max.Z);
            if (bottom < point.Z)
                return null;
            return new PointAndElement(new XYZ(point.X, point.Y, bottom), null, XYZ.BasisZ) { Element = element };
        }

        /// <summary>
        /// The point on the face of the wall nearest to the hanger, at the hanger's height.
        /// </summary>
        private static PointAndElement GetPointOnWall(XYZ point, Wall wall, DocumentInfo documentInfo)
        {
            Curve curve = (wall.Location as LocationCurve)?.Curve;
            if (curve == null)
                return null;
            XYZ local = documentInfo == null ? point : documentInfo.LinkDocInst.GetTransform().Inverse.OfPoint(point);
            XYZ onAxis = curve.Project(new XYZ(local.X, local.Y, curve.GetEndPoint(0).Z)).XYZPoint;
            XYZ direction = new XYZ(local.X - onAxis.X, local.Y - onAxis.Y, 0);
            if (direction.GetLength() < 1e-9)
                return null;
            direction = direction.Normalize();
            XYZ onFace = ToHost(documentInfo, new XYZ(onAxis.X, onAxis.Y, local.Z) + direction * (wall.Width / 2));
            return new PointAndElement(onFace, wall, direction);
        }

        /// <summary>
        /// Where the hanger meets the element it was attached to (by the attachment's unique id).
        /// </summary>
        public List<PointAndElement> GetIntersection(FamilyInstance hanger, AttachedToInfo attachedTo, Curve hostCurve, out Element connectTo)
        {
            connectTo = null;
            List<PointAndElement> places = new List<PointAndElement>();
            XYZ point = GetHangerPoint(hanger);
            if (point == null || attachedTo == null || string.IsNullOrWhiteSpace(attachedTo.UID))
                return places;
            Tuple<Element, DocumentInfo> found = GetCandidates(hanger.Document, e => e.UniqueId == attachedTo.UID).FirstOrDefault();
            if (found == null)
                return places;
            connectTo = found.Item1;
            PointAndElement place = attachedTo.ConnectionType == VerticalConnectionType
                ? GetPointAbove(point, found.Item1, found.Item2)
                : found.Item1 is Wall ? GetPointOnWall(point, (Wall)found.Item1, found.Item2) : null;
            if (place != null)
                places.Add(place);
            return places;
        }

        /// <summary>
        /// Where the hanger meets what its rule attaches it to: the nearest deck or beam above it for a vertical
        /// connection, else the nearest wall beside it. Nearest first.
        /// </summary>
        public List<PointAndElement> GetIntersectionsByRule(FamilyInstance hanger, RulesConfigurationItem rule)
        {
            XYZ point = GetHangerPoint(hanger);
            if (point == null)
                return new List<PointAndElement>();
            string connectionType = rule?.RuleParameters?.GetValueString(ConnectionType_RuleParameterName) ?? VerticalConnectionType;
            IEnumerable<PointAndElement> places = connectionType == VerticalConnectionType
                ? GetCandidates(hanger.Document, e => DeckCategories.Contains((BuiltInCategory)e.Category.Id.IntegerValue))
                    .Select(c => GetPointAbove(point, c.Item1, c.Item2))
                : GetCandidates(hanger.Document, e => e is Wall).Select(c => GetPointOnWall(point, (Wall)c.Item1, c.Item2));
            return places.Where(p => p != null).OrderBy(p => p.Point.DistanceTo(point)).ToList();
        }

        /// <summary>
        /// Attaches the hanger to the nearest place: its distance to the deck (vertical) or to the wall is written on
        /// it, and with persist the attachment is kept in its inserted-element information.
        /// </summary>
        public void AttachHanger(FamilyInstance hanger, Element host, string connectionType, List<PointAndElement> places, bool persist)
        {
            XYZ point = GetHangerPoint(hanger);
            PointAndElement place = places?.Where(p => p?.Point != null).OrderBy(p => p.Point.DistanceTo(point)).FirstOrDefault();
            if (point == null || place == null)
                return;
            bool vertical = connectionType == VerticalConnectionType;
            hanger.SetParameterValue(vertical ? DistanceToDeck_ParameterName : DistanceToWall_ParameterName, place.Point.DistanceTo(point));
            if (!persist)
                return;
            InsertedElementInfo info = InsertedElementInfo.GetPersistedOrNew(hanger, null);
            info.NewAttachment(hanger, place.Element, connectionType);
            info.PersistOn(hanger);
        }
    }
}
