/*
 * Builds marking data for each beam connected to the parsed beam, using the parsed beam's boundary
 * planes that the connected beam's LC_by_Solids crosses and that are classified neither Left nor
 * Right. For each connected beam, the first such plane cuts four edge curves of the connected
 * beam, and the four points form a closed loop of four lines. The loop's sides are split into
 * those perpendicular and those parallel to the parsed beam's LC_by_Solids. From these the code
 * derives full-width transverse lines and two centre lines. Each connected beam that passes every
 * check adds one MarkingInfo, and an exception anywhere returns an empty list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors
{
    public class MarkingInfoCollectorByBoundaryPlanes : IMarkingInfoCollector
    {
        private DocumentContainer _docH;

        public MarkingInfoCollectorByBoundaryPlanes(DocumentContainer docH)
        {
            this._docH = docH;
        }


        /// <summary>
        /// Returns at most one MarkingInfo per connected beam, in ConnectedBeams order. A connected
        /// beam is skipped silently when no plane qualifies, any of the four edge intersections is
        /// missing, or no loop side is perpendicular to LC_by_Solids.
        /// </summary>
        public List<MarkingInfo> CalculateBeamMarkings(IParsedBeam parsedBeam)
        {
            List<MarkingInfo> result = new List<MarkingInfo>();

            try
            {
                if (!parsedBeam.ConnectedBeams.IsNullOrEmptyIList())
                {
                    foreach (var connected in parsedBeam.ConnectedBeams)
                    {
                        // ищем плоскости которые пересекает КЛ
                        var planesBoundary = parsedBeam.BP.AllPlanes.FindAll(x => connected.Beam.LC_by_Solids.CurvePlaneIntersection(x, false) != null);

                        // Only planes actually crossed by the connected beam's LC_by_Solids are
                        // candidates. The first one in AllPlanes order whose position is not Left
                        // or Right becomes the marking plane, and any later qualifying planes are
                        // ignored.
                        if (!planesBoundary.IsNullOrEmptyIList())
                        {
                            //ищем плоскость для разметки (без регистра)
                            Plane boundaryPlane = planesBoundary.Find(x =>
                                                parsedBeam.BP.FindPositionByNormal(x.Normal) != CutPosition.Left &&
                                                parsedBeam.BP.FindPositionByNormal(x.Normal) != CutPosition.Right
                            );
                            
                            // boundaryPlane is null when every crossed plane is a Left or Right
                            // plane; that connected beam then yields no marking.
                            if (boundaryPlane != null)
                            {
                                // The intersection is recomputed here to keep the actual point,
                                // which is stored as MarkingInfo.Point and later decides which end
                                // of the connected beam is marked.
                                var point = connected.Beam.LC_by_Solids.CurvePlaneIntersection(boundaryPlane, false);

                                var planePosition = parsedBeam.BP.FindPositionByNormal(boundaryPlane.Normal);

                                if (point != null && planePosition != 0 && planePosition != CutPosition.Left && planePosition != CutPosition.Right)
                                {
                                    // The marking plane cuts four edge curves of the connected
                                    // beam to give the loop corners. If any of the four misses the
                                    // plane, no loop can be closed and this connected beam is
                                    // skipped.
                                    var pl = connected.Beam.BP.TableFenceL.CurvePlaneIntersection(boundaryPlane, true);
                                    var pop = connected.Beam.BP.TableFenceOpositeL.CurvePlaneIntersection(boundaryPlane, true);

                                    var bl = connected.Beam.BP.BoardTopFenceL.CurvePlaneIntersection(boundaryPlane, true);
                                    var bop = connected.Beam.BP.BoardTopOpositeFenceL.CurvePlaneIntersection(boundaryPlane, true);

                                    // The loop runs pl → bl → bop → pop and back to pl, so
                                    // consecutive corners share an edge and the fourth line closes
                                    // the contour.
                                    if (pl != null && pop != null && bl != null && bop != null)
                                    {
                                        // строим контур на разметочной плоскости
                                        List<Curve> loop = new List<Curve>()
                                        {
                                            LineUtils.NewLineBound(pl, bl),
                                            LineUtils.NewLineBound(bl, bop),
                                            LineUtils.NewLineBound(bop, pop),
                                            LineUtils.NewLineBound(pop, pl)
                                        };

                                        //ищем у контура линии перпендикулярные к КЛ основы
                                        List<Curve> perpedicularCurves = loop.FindAll(x => x.IsLinesPerpendicular(parsedBeam.LC_by_Solids));

                                        // Perpendicular sides are required for the whole
                                        // MarkingInfo. The parallel sides and both centre curves
                                        // below are optional and may end up empty or null.
                                        if (!perpedicularCurves.IsNullOrEmptyIList())
                                        {
                                            // Sorting by BP.Right.Normal makes the order of the
                                            // perpendicular sides follow the parsed beam's
                                            // orientation rather than the loop order.
                                            perpedicularCurves = perpedicularCurves.OrderCurvesByDirection(parsedBeam.BP.Right.Normal);

                                            //получаем поперечные линии по всей толщине (без скосов)
                                            List<Curve> perpedicularCurvesFullWidth = new List<Curve>();
                                            {

                                                // ищем боковые плоскости для позиции разметки
                                                Plane leftPlane = null;
                                                Plane rightPlane = null;

                                                // The side planes come back through ref parameters.
                                                // If either is still null,
                                                // perpedicularCurvesFullWidth stays empty and
                                                // CenterParallelCurve stays null.
                                                parsedBeam.BP.FindLeftRightSidePlanesForCutPossition(boundaryPlane, ref leftPlane, ref rightPlane);

                                                if (leftPlane != null && rightPlane != null)
                                                {
                                                    foreach (var line in perpedicularCurves)
                                                    {
                                                        // Each perpendicular side is extended between the
                                                        // two side planes. A side whose intersection or line
                                                        // construction throws is dropped, so the remaining
                                                        // sides are still used.
                                                        try
                                                        {
                                                            var pll = line.CurvePlaneIntersection(leftPlane, true);
                                                            var prr = line.CurvePlaneIntersection(rightPlane, true);

                                                            // The new full-width line is then turned to match
                                                            // the direction of its source loop side, so the
                                                            // full-width lines keep the same orientation as the
                                                            // sorted sides.
                                                            Curve lineCurve = LineUtils.NewLineBound(pll, prr);

                                                            // сонаправляем
                                                            lineCurve = lineCurve.MakeCurveGoDirection(line.GetVectorOfCurve());

                                                            perpedicularCurvesFullWidth.Add(lineCurve);
                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }
                                                }
                                            }

                                            //получаем ось
                                            Curve centerParallelCurve = null;

                                            // The axis is built only when exactly two full-width
                                            // lines survive, by joining their midpoints. For
                                            // example, midpoints (0,0,0) and (0,2,0) give an axis
                                            // of length 2 along Y.
                                            if (perpedicularCurvesFullWidth.Count == 2)
                                            {
                                                var cp = perpedicularCurvesFullWidth[0].GetMiddlePointOfCurve();
                                                var cpp = perpedicularCurvesFullWidth[1].GetMiddlePointOfCurve();

                                                centerParallelCurve = LineUtils.NewLineBound(cp, cpp);
                                            }

                                            //ищем у контура линии паралельные к КЛ основы
                                            List<Curve> paralellCurves = loop.FindAll(x => x.AreParallel(parsedBeam.LC_by_Solids, 0.01));

                                            // сортируем по нормали смещения она будет одинаковой у всех основ кровать
                                            paralellCurves = paralellCurves.OrderCurvesByDirection(parsedBeam.BP.FenceSide.Normal);

                                            // Stays null unless there are exactly two parallel
                                            // sides whose midpoints are at least
                                            // ShortCurveTolerance apart. Revit cannot create lines
                                            // shorter than that tolerance.
                                            Curve centerCurvePerpedicularToLC = null;

                                            if (!paralellCurves.IsNullOrEmptyIList() && paralellCurves.Count == 2)
                                            {
                                                var pc = paralellCurves[0].GetMiddlePointOfCurve();
                                                var pcc = paralellCurves[1].GetMiddlePointOfCurve();

                                                if (pc.DistanceTo(pcc).IsMoreOrEqual(parsedBeam.Beam.Document.Application.ShortCurveTolerance))
                                                {
                                                    centerCurvePerpedicularToLC = LineUtils.NewLineBound(pc, pcc);
                                                }
                                            }

                                            // The marking point's distances to the connected
                                            // beam's BP.Left and BP.Right planes decide which end
                                            // is marked. For example, 0.2 to Left and 3.5 to Right
                                            // gives Left; equal distances give Right.
                                            var pb = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(connected.Beam.BP.Left, point));
                                            var bp = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(connected.Beam.BP.Right, point));

                                            var beamEndPosition = pb < bp ? CutPosition.Left : CutPosition.Right;

                                            MarkingInfo markingInfo = new MarkingInfo()
                                            {
                                                MarkedUID = connected.Beam.Beam.UniqueId,
                                                Beam = connected.Beam,
                                                BeamEndPosition = beamEndPosition,

                                                Point = point,
                                                Position = planePosition,
                                                Loop = loop,

                                                PerpedicularCurvesToLc = perpedicularCurves,
                                                PerpedicularCurvesToLcFullWidth = perpedicularCurvesFullWidth,
                                                CenterParallelCurve = centerParallelCurve,

                                                ParallelCurvesToLc = paralellCurves,
                                                CenterCurvePerpedicularToLc = centerCurvePerpedicularToLC,
                                            };

                                            result.Add(markingInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception also discards markings already gathered for earlier connected
                // beams, so callers get either the full result or nothing.
                result = new List<MarkingInfo>();
            }

            return result;
        }
    }
}
