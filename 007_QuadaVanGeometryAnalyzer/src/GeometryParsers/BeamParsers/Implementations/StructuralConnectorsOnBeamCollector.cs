/*
 * Finds the detail elements that act as structural connectors on one parsed beam and records them
 * as cuts. Candidates come from four sources in turn: the beam's solid cutting elements, its
 * instance void cutting elements, its hosted elements, and the elements returned by
 * FindElementsByLocationPointInsideBoundary, skipping any UniqueId already gathered. The
 * candidates are filtered by the cut parsers' recognizers, stored through
 * StructuralConnectorsOnBeam(list) and read back with StructuralConnectorsOnBeam(), and each
 * recognized kind appends a CutInfo to parsedBeam.Cuts. Any exception ends the work silently,
 * keeping cuts already appended.
 */
using QuadaVan.ElementExtentions; 
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.Enums;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class StructuralConnectorsOnBeamCollector : IStructuralConnectorsOnBeamCollector
    {
        public void SearchForStructuralConnectorsOnBeam(IParsedBeam parsedBeam)
        {
            try
            {
                var elements = new List<Element>();
                elements.AddRange(parsedBeam.Beam.GetSolidCuttingElements());
                // Each batch's FindAll runs before its AddRange, so the UniqueId check sees only
                // earlier sources; duplicates inside one batch are still kept.
                elements.AddRange(parsedBeam.Beam.GetInstanceVoidCuttingElements().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));
                elements.AddRange(parsedBeam.Beam.GetHostedElements().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));
                elements.AddRange(parsedBeam.FindElementsByLocationPointInsideBoundary().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));

                // Host rules differ by kind: dovetail mortises, tenon mortises and arc cuts must
                // be hosted by this beam, rounded tenons and dovetail rectangle mortises must be
                // hosted by another beam, and drill elements pass whatever their host.
                parsedBeam.StructuralConnectorsOnBeam(elements.FindAll(x =>
                {
                    if ((DovtailMortiseByDetailCutParser.IsDovtailMortiseElement(x as FamilyInstance) && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)) { return true; }

                    if (MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(x as FamilyInstance) && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if (ArcCutByDetailParser.IsArcCutByDetail(x as FamilyInstance) && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if (TenonByDetailCutParser.IsRoundedTenon(x as FamilyInstance) && (x as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if (DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(x as FamilyInstance) && (x as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue) { return true; }
                    return DrillCutByDetailParser.IsDrillElement(x as FamilyInstance);
                }));
                // The list is read back from the beam rather than reused from the filter above,
                // and no cut is added when it is null or empty.
                if (!parsedBeam.StructuralConnectorsOnBeam().IsNullOrEmptyIList())
                {
                    // These checks repeat the filter's conditions, so an element that passed it
                    // matches at least one; an element matching several yields one CutInfo per
                    // match.
                    foreach (var element in parsedBeam.StructuralConnectorsOnBeam())
                    {
                        if (DovtailMortiseByDetailCutParser.IsDovtailMortiseElement(element as FamilyInstance) && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.DovtailMortise
                            });
                        }
                        // Checked second here though fifth in the filter; the order only decides
                        // the order of cuts appended for one element.
                        if (DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(element as FamilyInstance) && (element as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.DovtailRectangleMortise
                            });
                        }
                        if (MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(element as FamilyInstance) && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.RoundedTenonMortise
                            });
                        }
                        if (ArcCutByDetailParser.IsArcCutByDetail(element as FamilyInstance) && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.ArcCut
                            });
                        }
                        // Rounded tenons hosted elsewhere and tenon mortises hosted here both map
                        // to CutType.RoundedTenonMortise, so the cut type alone does not tell them
                        // apart.
                        if (TenonByDetailCutParser.IsRoundedTenon(element as FamilyInstance) && (element as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.RoundedTenonMortise
                            });
                        }
                        // Drill elements get a DrillByDetail cut with no host check, as in the
                        // filter.
                        if (DrillCutByDetailParser.IsDrillElement(element as FamilyInstance))
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.DrillByDetail
                            });
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
