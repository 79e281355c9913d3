/*
 * Assembles the cut-parsing pipeline for Hundegger output as a singly linked chain of
 * ChainedParser rules. Each rule pairs a predicate over the beam model and the cut info with the
 * parser for that kind of cut. All rules are first created without links, then joined through Next
 * in a fixed order and closed by a VoidParser. The ChainedCutsParser holds only the head. The
 * chain runs in this order: start and end cuts, then checks tied to a cutting detail element, then
 * rules matched on cut type, then face-shape recognizers, then catch-all seat rules. Rules nearer
 * the head are reached before those after them.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsRecognizer;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.DovtailCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.ProfileCutParser;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Repository.Data.Factory.Interfaces;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser
{
    public static class HundeggerCutsParser
    {
        /// <summary>
        /// Every call builds a fresh set of rule and parser objects, so two chains returned by
        /// separate calls share no instances.
        /// </summary>
        public static IChainedCutsParser CreateHundeggerCutsParser()
        {
            var cutsParserByCuts = new ChainedCutsParser();


            #region Cuts Parsing

            // This rule matches on cut type alone, StartCut or EndCut. Because it is the head of
            // the chain, start and end cuts are tested before any detail or face recognition.
            var cleanCutParserRule = new ChainedParser
            {
                Predicate = (x, y) => y.Type == Enums.CutType.StartCut || y.Type == Enums.CutType.EndCut,
                CutParser = new CleanCutParserHundegger()
            };


            // The cutting element is passed on with an `as FamilyInstance` cast. An element that
            // is not a family instance therefore reaches IsProfileContourByDetail as null, even
            // though the null check just before it passed.
            var profileCutParserByDetailRule = new ChainedParser
            {
                Predicate = (beamM, cutInfo) =>
                    cutInfo?.CuttingElement != null
                    && ProfileContourByDetailCutParserHundeger.IsProfileContourByDetail(
                        cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new ProfileContourByDetailCutParserHundeger()
            };


            // POSSIBLE COMPLEX CLEAN CUTS
            // ARC CUT BY DETAIL
            var arcCutByDetailRule = new ChainedParser
            {
                Predicate = ArcCutByDetailParser.IsPossibleArcCutByDetail,
                CutParser = new ArcCutByDetailParser()
            };


            // ROUND CUT BY DETAIL RULE
            var drillCutByDetailRule = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo?.Type == Enums.CutType.DrillByDetail &&
                                                DrillCutByDetailParser.IsDrillElement(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new DrillCutByDetailParser()
            };


            // ROUND TENON MORITISE BY TENON
            var roundedTenonMortiseByTenonDetailCutParser = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo?.Type == Enums.CutType.RoundedTenonMortise &&
                                                TenonByDetailCutParser.IsRoundedTenon(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new MortiseByTenonDetailCutParser(new DrillCutByDetailParser())
            };

            // ROUND TENON MORITISE BY TENON MORTISE
            var roundedTenonMortiseByTenonMortiseDetailCutParser = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo?.Type == Enums.CutType.RoundedTenonMortise &&
                                                MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new MortiseByTenonMortiseDetailCutParser(new DrillCutByDetailParser())
            };


            // DOVTAIL  MORTISE
            var dovtailMortiseRuleByDetailRule = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo?.Type == Enums.CutType.DovtailRectangleMortise &&
                                                DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new DovtailRectangleMortiseByDetailCutParser()
            };

            // DOVTAIL TENON
            var dovtailTenonRuleByDetailRule = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo.Type == Enums.CutType.DovtailRectangleTenon
                                                && DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new DovtailRectangleTenonByDetailCutParser()
            };

            // ROUNDED TENON ON TENON MORITER
            var roundedTenonMortiseRuleByDetailRule = new ChainedParser
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CuttingElement != null
                                                && cutInfo?.Type == Enums.CutType.RoundedTenonByTenonMortise
                                                && MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(cutInfo?.CuttingElement as FamilyInstance),
                CutParser = new TenonByTenonMortiseDetailCutParser(new DrillCutByDetailParser())
            };

            // ROUNDED TENON BY TENON 
            var tenonDetailCutByFacesRule = new ChainedParser
            {
                Predicate = TenonByDetailCutParser.IsPossibleRoundedTenonCuts,
                CutParser = new TenonByDetailCutParser(new DrillCutByDetailParser())
            };

            // DOVTAIL TENON BY DOVTAIL
            var dovtailTenonByDetailCutByFacesRule = new ChainedParser
            {
                Predicate = DovtailTenonByDovtailDetailCutParser.IsPossibleDovtailTenonCuts,
                CutParser = new DovtailTenonByDovtailDetailCutParser()
            };

            // DOVTAIL MORTISE TENON
            var dovtailMortiseTenonByFacesRule = new ChainedParser
            {
                Predicate = DovtailMortiseTenonCutParser.IsPossibleDovtailMortiseTenonCuts,
                CutParser = new DovtailMortiseTenonCutParser()
            };

            // DOVTAIL MORTISE BY DETAIL
            var dovtailMortiseByFacesRule = new ChainedParser
            {
                Predicate = DovtailMortiseByDetailCutParser.IsPossibleDovtailMortiseCuts,
                CutParser = new DovtailMortiseByDetailCutParser()
            };


            // ----- POSSIBLE SIMPLE COMPLEX CUTS.
            // ALONG SIDE CUTS
            var alongSideCutParserByFacesRule = new ChainedParser
            {
                Predicate = (x, y) => y.Type == Enums.CutType.AlongSideCut,
                CutParser = new AlongSideCutParser()
            };


            // Round holes are picked out by their cut type and then parsed from cylindrical faces.
            // This rule sits in front of roundCutParserRule, which recognises round openings from
            // the face shape.
            var cutByHoleFacesParser = new ChainedParser
            {
                Predicate = (x, y) => y.Type == Enums.CutType.RoundHole,
                CutParser = new DrillCutByCylindricalFacesInfoParser()
            };



            // ROUND  - RecognizeRoundCut RULE
            var roundCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRoundOpening,
                CutParser = new RoundCutParserHundeggerWithLeftRight()
            };


            // RECT - RecognizeRectangularCut RULE  
            var rectCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRectangularOpening,
                CutParser = new RectHoleCutParserHundeggerWithAngle()
            };


            // HOUSE  - RecognizeHousingCut RULE  

            var housingCutParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleHousingCutTypeByFaces,
                CutParser = new HousingCutParserHundegger()
            };


            // RECT  - RecognizeRectangularCut RULE  
            var housingOnEndParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRotatedHousingOnEndCutTypeByFaces,
                CutParser = new RectRotatedHoleCutParserHundeggerWithAngle()
            };


            // RecognizeMortiseCut  RULE
            var mortiseCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleMortise,
                CutParser = new MortiseCutParserHundegger()
            };




            // VCUBT BY FACES RULE
            var vCutByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleVEndCut,
                CutParser = new VCutParserFrontBackHundegger()
            };


            // The one-sided bird mouth hip-valley check is linked in front of the two-sided
            // hip-valley rule that follows it.
            var birdMouthSideCutRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleOneSidedBirdMouthHipValleyCut,
                CutParser = new HipValleyOneSideBirdMouthCutHundegger()
            };


            // hip valley bird mouth cut parsing
            var hipValleyBirdMouthCutParserRule = new ChainedParser()
            {
                Predicate = HipValleyBirdMouthCutHundegger.BirdMouthHipValleyPossible,
                CutParser = new HipValleyBirdMouthCutHundegger()
            };

            // RecognizeRotatedSeatCut RULE
            var rotatedSeatCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRotatedSeatCut,
                CutParser = new RotatedSeatCutParserHundegger()
            };

            // RecognizeSeat (LAP OR BIRD mooth) CUT BY FACES RULE
            var birdMouthCutParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                CutParser = new BirdMouthCutHundegger()
            };

            // RecognizeSeat (LAP OR BIRD mooth) CUT BY FACES RULE
            var lapCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                CutParser = new RotatedSeatCutParserHundegger()
            };


            // SIMPLE BIRD MOUTH CALCULATOR
            var birdMouthCutOnEndOrBeginningRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleBirdMouthOnEdge,
                CutParser = new BirdMouthCutHundegger() { CorrectPosition = false },
            };

            // DOUBLE BIRD MOUTH CUT
            var doubleBirdMouthCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleTwoBirdCuts,
                CutParser = new BirdMouthCutHundegger()
            };

            // MORE BIRD MOUTH CUTS
            var moreBirdMouthCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleSeveralBirdCuts,
                CutParser = new BirdMouthCutHundegger()
            };




            // If CutFaces is null, `?.Count > 2` compares a null int? and gives false, so the cut
            // moves on to the next rule. With 3 faces the rule matches and the several-seat parser
            // handles them. With 2 faces it falls through to seatCutParserByFacesRule.
            var severalSeatCutParserByFacesRule = new ChainedParser()
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CutFaces?.Count > 2,
                CutParser = new GeneralSeatCutHundeggerParser(new GeneralSeveralSimpleSeatCutsParser())
            };


            // `== true` turns a null CutFaces (a null bool?) into false. An empty face list makes
            // TrueForAll return true, so an empty list matches this rule. Any face that is not a
            // PlanarFace makes the rule fail and passes the cut on toward the profile-opening
            // rule.
            var seatCutParserByFacesRule = new ChainedParser()
            {
                Predicate = (beamM, cutInfo) => cutInfo?.CutFaces?.TrueForAll(x => x.F is PlanarFace) == true,
                CutParser = new GeneralSeatCutHundeggerParser(new GeneralSeatCutByOneFaceParser())
            };


            // THick FACES
            var profileOpeningCutParserFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleProfileOpening,
                CutParser = new ProfileOpeningCutParserHundeger()
            };


            // TERMINATOR
            var voidCutParser = new VoidParser();
            #endregion


            // Only the head rule is handed to the wrapper. The Next links set below still take
            // effect, because they change the same rule objects the wrapper already refers to.
            cutsParserByCuts.ParserRules =
                cleanCutParserRule;

            #region ChainingRules

            // COMPLEX CUTS CHAINING
            cleanCutParserRule.Next = profileCutParserByDetailRule;
            // Detail-element block: each rule from here to dovtailMortiseByFacesRule ties a cut to
            // a specific detail or joint family. These are linked ahead of the generic type and
            // face rules.
            profileCutParserByDetailRule.Next = arcCutByDetailRule;
            arcCutByDetailRule.Next = drillCutByDetailRule;
            drillCutByDetailRule.Next = roundedTenonMortiseByTenonDetailCutParser;
            roundedTenonMortiseByTenonDetailCutParser.Next = roundedTenonMortiseByTenonMortiseDetailCutParser;
            roundedTenonMortiseByTenonMortiseDetailCutParser.Next = dovtailMortiseRuleByDetailRule;
            dovtailMortiseRuleByDetailRule.Next = dovtailTenonRuleByDetailRule;
            dovtailTenonRuleByDetailRule.Next = roundedTenonMortiseRuleByDetailRule;
            // From here the detail rules stop checking the cut type together with the element.
            // Instead they call the parsers' own IsPossible… predicates.
            roundedTenonMortiseRuleByDetailRule.Next = tenonDetailCutByFacesRule;
            tenonDetailCutByFacesRule.Next = dovtailTenonByDetailCutByFacesRule;
            dovtailTenonByDetailCutByFacesRule.Next = dovtailMortiseTenonByFacesRule;
            dovtailMortiseTenonByFacesRule.Next = dovtailMortiseByFacesRule;


            // Bridge from the detail-based block to the rules that match only on CutType
            // (AlongSideCut, then RoundHole).
            dovtailMortiseByFacesRule.Next = alongSideCutParserByFacesRule;
            alongSideCutParserByFacesRule.Next = cutByHoleFacesParser;


            #endregion


            // Bridge into the block of face-shape recognizers from CutsRecognizeUtils. Round
            // openings come first, then rectangular openings, housings and mortises.
            cutByHoleFacesParser.Next = roundCutParserRule;
            // SIMPLE COMPLEX CUTS CHAINING
            roundCutParserRule.Next = rectCutParserRule;
            rectCutParserRule.Next = housingCutParserByFacesRule;
            housingCutParserByFacesRule.Next = housingOnEndParserByFacesRule;
            housingOnEndParserByFacesRule.Next = mortiseCutParserRule;
            mortiseCutParserRule.Next = vCutByFacesRule;
            // V end cuts are tested before any bird mouth or seat rule, so a cut that passes
            // IsPossibleVEndCut is reached by the V-cut rule first.
            vCutByFacesRule.Next = birdMouthSideCutRule;
            birdMouthSideCutRule.Next = hipValleyBirdMouthCutParserRule;
            hipValleyBirdMouthCutParserRule.Next = rotatedSeatCutParserRule;

            // The rotated seat rule comes before the lap/bird face rule. A cut that passes
            // IsPosibleRotatedSeatCut is therefore reached before the broader lap or bird test.
            rotatedSeatCutParserRule.Next = birdMouthCutParserByFacesRule;
            // Two rules later in the chain test the same IsPosibleLapOrBirdCutTypeByFaces
            // predicate. birdMouthCutParserByFacesRule, with BirdMouthCutHundegger, is linked
            // first, and lapCutParserRule, with RotatedSeatCutParserHundegger, comes two steps
            // after it.
            birdMouthCutParserByFacesRule.Next = birdMouthCutOnEndOrBeginningRule;
            // The edge bird mouth rule uses a BirdMouthCutHundegger with CorrectPosition set to
            // false. This is the only bird mouth parser in the chain built that way.
            birdMouthCutOnEndOrBeginningRule.Next = lapCutParserRule;
            lapCutParserRule.Next = doubleBirdMouthCutParserRule;
            doubleBirdMouthCutParserRule.Next = moreBirdMouthCutParserRule;
            // The several-seat rule (more than two faces) is placed before the all-planar seat
            // rule. A cut with three or more faces therefore reaches the several-seat parser
            // before the one-face seat parser.
            moreBirdMouthCutParserRule.Next = severalSeatCutParserByFacesRule;
            severalSeatCutParserByFacesRule.Next = seatCutParserByFacesRule;
            seatCutParserByFacesRule.Next = profileOpeningCutParserFacesRule;
            // The VoidParser ends the chain. A cut that no rule above matched ends here.
            profileOpeningCutParserFacesRule.Next = voidCutParser;


            // The rule objects are reachable only through the returned wrapper's head rule.
            return cutsParserByCuts;
        }


    }
}
