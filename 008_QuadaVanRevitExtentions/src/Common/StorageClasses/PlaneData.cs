/*
 * PlaneData groups points by an integer index; each group keeps the plane given when the group was
 * first created. GetMidlePoints reduces each group to the midpoint between its first point and the
 * point farthest from it. PointsPair holds two points and builds distances, bound lines and a
 * vector from them.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Geometry;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    //class for plane data
    public class PlaneData
    {
        public List<PlaneDataItem> Items;

        /// <summary>
        /// For an existing index only the point is appended and the plane argument is ignored. For
        /// example, AddItem(1, p, A) followed by AddItem(1, q, B) gives one item with plane p and
        /// points A and B.
        /// </summary>
        public void AddItem(int index, Plane plane, XYZ point)
        {
            try
            {
                if (Items == null)
                {
                    Items = new List<PlaneDataItem>();
                }
                foreach (var itm in Items)
                {
                    if (itm.Index == index)
                    {
                        itm.Points.Add(point);
                        return;
                    }
                }
                Items.Add(new PlaneDataItem()
                {
                    Index = index,
                    Plane = plane,
                    Points = new List<XYZ>() { point }
                });
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Returns one point per group in Items order, or null if Items is null or any group is
        /// empty.
        /// </summary>
        public List<XYZ> GetMidlePoints()
        {
            try
            {
                List<XYZ> results = new List<XYZ>();
                foreach (var itm in Items)
                {
                    XYZ baseItemPoint = itm.Points[0];
                    // For points (0,0,0), (2,0,0) and (1,0,0), the farthest from the first is
                    // (2,0,0), so the midpoint is (1,0,0). A group with one point returns that
                    // point. On equal distances the earlier point wins, because OrderByDescending
                    // keeps input order for ties.
                    XYZ farestPoint = itm.Points.Select(item => new { itm = item, dist = baseItemPoint.DistanceTo(item) }).OrderByDescending(a => a.dist).Select(a => a.itm).First();

                    var res = PointUtils.GetMiddlePoint(baseItemPoint, farestPoint);
                    results.Add(res);
                }
                return results;
            }
            catch (Exception ex)
            {
            }
            return null;
        }
    }

    public class PlaneDataItem
    {
        public int Index;
        public Plane Plane;
        public List<XYZ> Points;
    }

    public class PointsPair
    {
        public XYZ Point0;
        public XYZ Point1;

        public PointsPair() { }

        public PointsPair(XYZ point0, XYZ point1)
        {
            Point0 = point0;
            Point1 = point1;
        }

        /// <summary>
        /// A negative round, the default, means no rounding; for example, a distance of 1.23456
        /// with round 2 gives 1.23.
        /// </summary>
        public double GetDistance(int round = -1)
        {
            double dist = Point0.DistanceTo(Point1);
            if (round >= 0)
            {
                dist = Math.Round(dist, round);
            }
            return dist;
        }

        public Line ToLine(Document document)
        {
            try
            {
                // Any exception while building the line is swallowed and gives null.
                return LineUtils.NewLineBound(Point0, Point1);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// returns line, first with positive Z coord.
        /// </summary>
        public Line ToLinePositiveZ(Document document)
        {
            try
            {
                // The point with the higher Z becomes the start; for example, (0,0,1) and (0,0,5)
                // give a line from Z 5 to Z 1. With equal Z values Point0 stays first.
                if (Point0.Z < Point1.Z)
                {
                    return LineUtils.NewLineBound(Point1, Point0);
                }
                return LineUtils.NewLineBound(Point0, Point1);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

		public XYZ GetVector()
		{
			return VectorUtils.GetVector(Point0, Point1);
		}

	}
}
