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
                elements.AddRange(parsedBeam.Beam.GetInstanceVoidCuttingElements().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));
                elements.AddRange(parsedBeam.Beam.GetHostedElements().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));
                elements.AddRange(parsedBeam.FindElementsByLocationPointInsideBoundary().FindAll(x => !elements.Any(e => e.UniqueId == x.UniqueId)));

                parsedBeam.StructuralConnectorsOnBeam(elements.FindAll(x =>
                {
                    if (((x as FamilyInstance).IsDovtailMortiseElement() && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)) { return true; }

                    if ((x as FamilyInstance).IsTenonMortiseElement() && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if ((x as FamilyInstance).IsArcCutByDetail() && (x as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if ((x as FamilyInstance).IsRoundedTenon() && (x as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue) { return true; }
                    if ((x as FamilyInstance).IsDovtailRectangleMortiseElement() && (x as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue) { return true; }
                    return (x as FamilyInstance).IsDrillElement();
                }));
                if (!parsedBeam.StructuralConnectorsOnBeam().IsNullOrEmptyIList())
                {
                    foreach (var element in parsedBeam.StructuralConnectorsOnBeam())
                    {
                        if ((element as FamilyInstance).IsDovtailMortiseElement() && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.DovtailMortise
                            });
                        }
                        if ((element as FamilyInstance).IsDovtailRectangleMortiseElement() && (element as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.DovtailRectangleMortise
                            });
                        }
                        if ((element as FamilyInstance).IsTenonMortiseElement() && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.RoundedTenonMortise
                            });
                        }
                        if ((element as FamilyInstance).IsArcCutByDetail() && (element as FamilyInstance).Host.Id.IntegerValue == parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.ArcCut
                            });
                        }
                        if ((element as FamilyInstance).IsRoundedTenon() && (element as FamilyInstance).Host.Id.IntegerValue != parsedBeam.Beam.Id.IntegerValue)
                        {
                            parsedBeam.Cuts.Add(new CutInfo
                            {
                                CuttingElement = element,
                                Type = QuadaVan.GeometryAnalyzer.Enums.CutType.RoundedTenonMortise
                            });
                        }
                        if ((element as FamilyInstance).IsDrillElement())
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
