/*
 * Builds the WUP cut-parsing chain of ChainedParser rules. It is built back to front: each rule is
 * created with Next already set to the rule made before it, so the creation order is the reverse
 * of the chain order. The chain runs from clean cut through along-side, round, rectangular,
 * housing and mortise, then the bird mouth and seat rules, and finally a catch-all seat rule and a
 * VoidParser.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsRecognizer;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.Repository.Data.Factory.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser
{
    public static class WupCutsParser
    {


        public static IChainedCutsParser CreateWupCutsParser()
        {
            var cutsParserByCuts = new ChainedCutsParser();


            #region Cuts Parsing
            // The predicate is always true, so this is the last rule that can take a cut. Any cut
            // that reaches it goes to SeatCutParserBTL, and the VoidParser after it is only
            // reached through this rule's own handling.
            var seatCutParserByFacesRule = new ChainedParser()
            {
                Predicate = (beamM, cutInfo) => true,
                CutParser = new SeatCutParserBTL(new GeneralSeveralSimpleSeatCutsParser()),
                Next = new VoidParser()
            };


            


            // DOUBLE BIRD MOUTH CUT
            var doubleBirdMouthCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPossibleTwoBirdCuts,
                CutParser = new BirdMouthCutWUP(),
                Next = seatCutParserByFacesRule
            };


            // This rule uses the same lap/bird predicate as birdMouthWUPCutParserByFacesRule.
            // Because that rule is linked in front of it, BirdMouthCutWUP is reached before
            // SeatCutParserWup.
            var birdMouthCutParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                CutParser = new SeatCutParserWup(),
                Next = doubleBirdMouthCutParserRule
            };

            var birdMouthWUPCutParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                CutParser = new BirdMouthCutWUP(),
                Next = birdMouthCutParserByFacesRule
            };

            // Mortises are tested after housings and rectangular or round openings, and before any
            // bird mouth rule.
            var mortiseCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleMortise,
                CutParser = new MortiseCutParserBTL(),
                Next = birdMouthWUPCutParserByFacesRule
            };



            // HOUSE  - RecognizeHousingCut RULE  

            var housingCutParserByFacesRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleHousingCutTypeByFaces,
                CutParser = new HousingCutParserBTL(),
                Next = mortiseCutParserRule
            };


            // RECT - RecognizeRectangularCut RULE  
            var rectCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRectangularOpening,
                CutParser = new RectHoleCutParserBTL(),
                Next = housingCutParserByFacesRule
            };


            // ROUND  - RecognizeRoundCut RULE
            var roundCutParserRule = new ChainedParser()
            {
                Predicate = CutsRecognizeUtils.IsPosibleRoundOpening,
                CutParser = new RoundCutParserHundegger(),
                Next = rectCutParserRule
            };
            
            // Along-side cuts are picked out by CutType alone, right after the clean-cut rule.
            var alongSideCutParserByFacesRule = new ChainedParser
            {
                Predicate = (x, y) => y.Type == Enums.CutType.AlongSideCut,
                CutParser = new AlongSideCutParserWUP(),
                Next = roundCutParserRule
            };
            
            #endregion
            // This is the head rule, created last because every earlier rule needed its Next
            // target to exist first. It matches StartCut and EndCut types.
            var cleanCutParserRule2 = new ChainedParser
            {
                Predicate = (x, y) => y.Type == Enums.CutType.StartCut || y.Type == Enums.CutType.EndCut,
                CutParser = new CleanCutParserWUP(),
                Next = alongSideCutParserByFacesRule
            };

            // Only the head is assigned, since the rest of the chain was already linked when each
            // rule was created.
            cutsParserByCuts.ParserRules =
                cleanCutParserRule2;


            return cutsParserByCuts;
        }


    }
}
