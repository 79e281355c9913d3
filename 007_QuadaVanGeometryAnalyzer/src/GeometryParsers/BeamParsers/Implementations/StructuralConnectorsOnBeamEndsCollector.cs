/*
 * Finds six kinds of cutting family instances near a parsed beam and assigns each to the beam's
 * start or end. SearchForStructuralConnectorsOnBeamEnds keeps only elements that at least one of
 * the six parser type tests accepts, then passes them to AddConnectorsOnEnds. That method runs one
 * pass per kind. Each pass appends a CutInfo to parsedBeam.Cuts and adds the element to a left or
 * right list, according to which LC_by_Solids end point is nearer. The two lists go to
 * StructuralConnectorsOnStart and StructuralConnectorsOnEnd only after all passes finish.
 * Exceptions are swallowed, so Cuts keeps any entries added before a failure.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.DovtailCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.ProfileCutParser;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class StructuralConnectorsOnBeamEndsCollector : IStructuralConnectorsOnBeamEndsCollector
    {
        /// <summary>
        /// Nothing happens when FindElementsByBeamBoundingBox returns no elements or when the
        /// filter removes them all. An exception anywhere, including inside AddConnectorsOnEnds,
        /// ends the work without being reported.
        /// </summary>
        public void SearchForStructuralConnectorsOnBeamEnds(IParsedBeam parsedBeam)
        {
            try
            {
                var list = parsedBeam.FindElementsByBeamBoundingBox();

                if (!list.IsNullOrEmptyIList())
                {
                    // An element is removed only when all six tests reject it, so one match is
                    // enough to keep it. Each test receives the element cast to FamilyInstance.
                    list.RemoveAll(x => !DovtailMortiseByDetailCutParser.IsDovtailMortiseElement(x as FamilyInstance)
                                            && !DovtailTenonByDovtailDetailCutParser.IsDovtailTenonsElement(x as FamilyInstance)
                                            && !TenonByDetailCutParser.IsRoundedTenon(x as FamilyInstance)
                                            && !MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(x as FamilyInstance)
                                            && !ProfileContourByDetailCutParserHundeger.IsProfileContourByDetail(x as FamilyInstance)
                                            && !DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(x as FamilyInstance)
                    );

                    if (!list.IsNullOrEmptyIList())
                    {
                        this.AddConnectorsOnEnds(parsedBeam, list);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// pointA and pointB are the LC_by_Solids end points at indices 0 and 1. An element is
        /// labelled Left when it is strictly nearer to pointA, and Right otherwise. For example,
        /// 1.0 from A and 4.0 from B gives Left, and equal distances give Right. If either end
        /// point is null, nothing is added to Cuts and neither connector method is called.
        /// </summary>
        private void AddConnectorsOnEnds(IParsedBeam parsedBeam, List<Element> elementsRange)
        {
            var pointA = CurveUtils.GetEndPoint(parsedBeam.LC_by_Solids, 0);
            var pointB = CurveUtils.GetEndPoint(parsedBeam.LC_by_Solids, 1);

            if (pointA != null && pointB != null)
            {
                // Both lists collect results from all six passes, so the start and end calls each
                // receive every kind of element in a single list.
                List<Element> left = new List<Element>();
                List<Element> right = new List<Element>();

                // First pass: dovetail mortises. Only those whose Host is not this beam are taken.
                // Their location point must lie inside BP according to IsPointInside.
                var mortises = DovtailMortiseByDetailCutParser.FindDovtailMortises(elementsRange);

                if (!mortises.IsNullOrEmptyIList())
                {
                    foreach (var mortise in mortises)
                    {
                        if (mortise.Host != null)
                        {
                            if (mortise.Host?.Id != parsedBeam.Beam.Id)
                            {
                                var location = mortise.GetLocationPointPoint();
                                {
                                    if (location != null && parsedBeam.BP.IsPointInside(location, true))
                                    {
                                        // The normal is the cross product of FacingOrientation and
                                        // HandOrientation, normalized. For example, facing (1,0,0)
                                        // and hand (0,1,0) give (0,0,1). If the cross product is
                                        // null, the element is skipped.
                                        var normal = VectorUtils.GetCrossProduct(mortise.FacingOrientation, mortise.HandOrientation)?.Normalize();

                                        if (normal != null)
                                        {
                                            // A bounded line from the location along the normal,
                                            // scaled by 100000, is intersected with BP.Left and
                                            // BP.Right. The element is kept only if the line meets
                                            // at least one of these two planes.
                                            var pl = LineUtils.NewLineBound(location, location + normal * 100000)
                                                .CurvePlaneIntersection(parsedBeam.BP.Left, false);

                                            var pr = LineUtils.NewLineBound(location, location + normal * 100000)
                                                .CurvePlaneIntersection(parsedBeam.BP.Right, false);

                                            if (pl != null || pr != null)
                                            {
                                                // The end is chosen only by distance to the
                                                // LC_by_Solids end points, not by which side plane
                                                // the normal line reached.
                                                var position = location.DistanceTo(pointA) < location.DistanceTo(pointB)
                                                    ? CutPosition.Left
                                                    : CutPosition.Right;

                                                // The CutInfo is recorded before the element goes
                                                // into the left or right list. If a later step
                                                // throws, Cuts already holds this entry while the
                                                // connector methods are never called.
                                                parsedBeam.Cuts.Add(new CutInfo()
                                                {
                                                    CuttingElement = mortise,
                                                    Position = position,
                                                    Type = CutType.DovtailMortiseTenon
                                                });

                                                if (position == CutPosition.Left)
                                                {
                                                    left.Add(mortise);
                                                }
                                                else
                                                {
                                                    right.Add(mortise);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: dovetail rectangle mortises. The mortises variable is reused. This
                // pass takes only elements whose Host is this beam and reads the location through
                // GetLocationPointByConnector. The inside check and the normal-line check match
                // the first pass, and the cut type is DovtailRectangleTenon.
                mortises = DovtailRectangleMortiseByDetailCutParser.FindDovtailRectangleMortises(elementsRange);

                if (!mortises.IsNullOrEmptyIList())
                {
                    foreach (var mortise in mortises)
                    {
                        if (mortise.Host != null)
                        {
                            if (mortise.Host?.Id == parsedBeam.Beam.Id)
                            {
                                var location = mortise.GetLocationPointByConnector();

                                if (location != null && parsedBeam.BP.IsPointInside(location, true))
                                {
                                    var normal = VectorUtils.GetCrossProduct(mortise.FacingOrientation, mortise.HandOrientation)?.Normalize();

                                    if (normal != null)
                                    {
                                        var pl = LineUtils.NewLineBound(location, location + normal * 100000)
                                            .CurvePlaneIntersection(parsedBeam.BP.Left, false);

                                        var pr = LineUtils.NewLineBound(location, location + normal * 100000)
                                            .CurvePlaneIntersection(parsedBeam.BP.Right, false);

                                        if (pl != null || pr != null)
                                        {
                                            var position = location.DistanceTo(pointA) < location.DistanceTo(pointB)
                                                ? CutPosition.Left
                                                : CutPosition.Right;

                                            parsedBeam.Cuts.Add(new CutInfo()
                                            {
                                                CuttingElement = mortise,
                                                Position = position,
                                                Type = CutType.DovtailRectangleTenon
                                            });

                                            if (position == CutPosition.Left)
                                            {
                                                left.Add(mortise);
                                            }
                                            else
                                            {
                                                right.Add(mortise);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Third pass: tenon mortises. Like the first pass, it takes only elements hosted
                // by another element. It reads the location through GetLocationPointByConnector
                // and records RoundedTenonByTenonMortise.
                mortises = MortiseByTenonMortiseDetailCutParser.FindTenonMortises(elementsRange);

                if (!mortises.IsNullOrEmptyIList())
                {
                    foreach (var mortise in mortises)
                    {
                        if (mortise.Host != null)
                        {
                            if (mortise.Host?.Id != parsedBeam.Beam.Id)
                            {
                                var location = mortise.GetLocationPointByConnector();

                                if (location != null && parsedBeam.BP.IsPointInside(location, true))
                                {
                                    var normal = VectorUtils.GetCrossProduct(mortise.FacingOrientation, mortise.HandOrientation)?.Normalize();

                                    if (normal != null)
                                    {
                                        var pl = LineUtils.NewLineBound(location, location + normal * 100000)
                                            .CurvePlaneIntersection(parsedBeam.BP.Left, false);

                                        var pr = LineUtils.NewLineBound(location, location + normal * 100000)
                                            .CurvePlaneIntersection(parsedBeam.BP.Right, false);

                                        if (pl != null || pr != null)
                                        {
                                            var position = location.DistanceTo(pointA) < location.DistanceTo(pointB) 
                                                ? CutPosition.Left 
                                                : CutPosition.Right;

                                            parsedBeam.Cuts.Add(new CutInfo()
                                            {
                                                CuttingElement = mortise,
                                                Position = position,
                                                Type = CutType.RoundedTenonByTenonMortise
                                            });

                                            if (position == CutPosition.Left)
                                            {
                                                left.Add(mortise);
                                            }
                                            else
                                            {
                                                right.Add(mortise);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Fourth pass: dovetail tenons hosted by this beam. There is no IsPointInside
                // check and no normal-line check, so any element with a non-null location point is
                // classified and recorded.
                var tenons = DovtailTenonByDovtailDetailCutParser.FindDovtailTenons(elementsRange);

                if (!tenons.IsNullOrEmptyIList())
                {
                    foreach (var tenon in tenons)
                    {
                        if (tenon.Host != null)
                        {
                            if (tenon.Host?.Id == parsedBeam.Beam.Id)
                            {
                                var location = tenon.GetLocationPointPoint();

                                if (location != null)
                                {
                                    var position = location.DistanceTo(pointA) < location.DistanceTo(pointB)
                                        ? CutPosition.Left
                                        : CutPosition.Right;

                                    parsedBeam.Cuts.Add(new CutInfo()
                                    {
                                        CuttingElement = tenon,
                                        Position = position,
                                        Type = CutType.DovtailTenon
                                    });

                                    if (position == CutPosition.Left)
                                    {
                                        left.Add(tenon);
                                    }
                                    else
                                    {
                                        right.Add(tenon);
                                    }
                                }
                            }
                        }
                    }
                }

                {
                    // Fifth pass: rounded tenons, following the same host-equals-beam,
                    // location-only pattern as the dovetail tenon pass, with type RoundedTenon.
                    var roundedTenons = TenonByDetailCutParser.FindRoundedTenons(elementsRange);

                    if (!roundedTenons.IsNullOrEmptyIList())
                    {
                        foreach (var tenon in roundedTenons)
                        {
                            if (tenon.Host != null)
                            {
                                if (tenon.Host?.Id == parsedBeam.Beam.Id)
                                {
                                    var location = tenon.GetLocationPointPoint();

                                    if (location != null)
                                    {
                                        var position = location.DistanceTo(pointA) < location.DistanceTo(pointB)
                                        ? CutPosition.Left
                                        : CutPosition.Right;

                                        parsedBeam.Cuts.Add(new CutInfo()
                                        {
                                            CuttingElement = tenon,
                                            Position = position,
                                            Type = CutType.RoundedTenon
                                        });

                                        if (position == CutPosition.Left)
                                        {
                                            left.Add(tenon);
                                        }
                                        else
                                        {
                                            right.Add(tenon);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                {
                    // Sixth pass: profile contours hosted by this beam, also classified only by
                    // the location point and recorded as ProfileCotour.
                    var profileContours = ProfileContourByDetailCutParserHundeger.FindProfileContourByDetails(elementsRange);

                    if (!profileContours.IsNullOrEmptyIList())
                    {
                        foreach (var contour in profileContours)
                        {
                            if (contour.Host != null)
                            {
                                if (contour.Host?.Id == parsedBeam.Beam.Id)
                                {
                                    var location = contour.GetLocationPointPoint();

                                    if (location != null)
                                    {
                                        var position = location.DistanceTo(pointA) < location.DistanceTo(pointB)
                                        ? CutPosition.Left
                                        : CutPosition.Right;

                                        parsedBeam.Cuts.Add(new CutInfo()
                                        {
                                            CuttingElement = contour,
                                            Position = position,
                                            Type = CutType.ProfileCotour
                                        });

                                        if (position == CutPosition.Left)
                                        {
                                            left.Add(contour);
                                        }
                                        else
                                        {
                                            right.Add(contour);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The connector methods are called only after every pass has run, and each is
                // skipped when its list is empty, so neither ever receives an empty list.
                if (!left.IsNullOrEmptyIList())
                {
                    parsedBeam.StructuralConnectorsOnStart(left);
                }

                if (!right.IsNullOrEmptyIList())
                {
                    parsedBeam.StructuralConnectorsOnEnd(right);
                }
            }
        }
    }
}
