/*
 * Runs BirdMouthCutGeneral on the beam and cut, keeps only the BirdMouthSimple results, and fills
 * in their two inclinations before returning them. Each inclination is measured from the beam's
 * left side normal to one face's vector from the cut plane, about the right side plane normal. An
 * empty general result, or any exception, gives an empty list.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.Enums;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class BirdMouthCutBTLx : ICutParser
    {
        public bool CorrectPosition = true;
        public List<CutTypes.ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                BirdMouthCutGeneral bmg = new BirdMouthCutGeneral();
                List<CutTypes.ICut> birdMouthCuts = bmg.Calculate(beamM, cut);
                if (!CollectionUtils.IsNullOrEmptyIList(birdMouthCuts))
                {
                    List<CutTypes.ICut> birdMouthBTLx = new List<CutTypes.ICut>();
                    foreach (CutTypes.ICut bm in birdMouthCuts)
                    {
                        CutTypes.BirdMouthSimple birdCut = bm as CutTypes.BirdMouthSimple;

                        if (birdCut != null)
                        {
                            // Inclination1 is taken from the end face's cut-plane vector and
                            // Inclination2 from the start face's. Both are measured from the left
                            // normal, so their sign follows the right side plane normal used as
                            // the axis.
                            birdCut.Inclination1 = beamM.BP.Left.Normal.AngleOnPlaneTo(
                                birdCut.EndFaceVectorFromCutPlane,
                                birdCut.RightSidePlane.Normal);

                            birdCut.Inclination2 = beamM.BP.Left.Normal.AngleOnPlaneTo(
                                birdCut.StartFaceVectorFromCutPlane,
                                birdCut.RightSidePlane.Normal);

                            birdCut.Type = CutType.BirdsMouth;

                            birdMouthBTLx.Add(birdCut);
                        }
                    }
                    return birdMouthBTLx;
                }
            }
            catch 
            {
            }
            // Reached when the general parser found nothing or something threw inside the try
            // block.
            return new List<CutTypes.ICut>();
        }
    }
}
