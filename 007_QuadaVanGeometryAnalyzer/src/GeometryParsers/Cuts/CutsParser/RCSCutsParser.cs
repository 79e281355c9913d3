/*
 * Builds the cut-recognition pipeline for RCS output as a ChainedCutsParser. Its ParserRules is a
 * singly linked chain of ChainedParser nodes, each pairing a predicate on the beam and one cut's
 * info with a parser and a link to the next node, and a VoidParser ends the chain.
 * AnalyzeBeamForCuts feeds each cut of the beam to the head node through Calculate and
 * concatenates the returned cuts into a fresh Cuts list. The factory holds no state, and each call
 * creates all parser objects anew.
 */
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsRecognizer;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.DovtailCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser
{
    /// <summary>
    /// Static factory with no fields. Compared with the BTLx factory, start and end cuts go to
    /// CleanCutParserRCS. There are no nodes for the DrillByDetail or RoundHole cut types. The
    /// chain also ends straight after the always-true several-simple-seat-cuts node, with no
    /// planar-face node. Apart from these points the nodes and their order match, so a change to a
    /// shared node has to be repeated in the BTLx factory to keep the two pipelines alike.
    /// </summary>
    public static class RCSCutsParser
    {
        /// <summary>
        /// Создает начальный парсер для анализа вырезов RCS
        /// </summary>
        /// <returns>Начальный парсер</returns>
        public static IChainedCutsParser CreateRCSCutsParser()
        {
            // AnalyzeBeamForCuts dereferences ParserRules once per cut, so the chain must be
            // assigned, as it is just below, before any beam with cuts is analysed. A null beam,
            // or one with no cuts, returns an empty list without touching ParserRules.
            var initialCutParser = new ChainedCutsParser();
            // Node order, outermost first: start and end cuts by CutType; the two dovetail
            // recognizers; AlongSideCut by CutType. Next come geometric tests for round,
            // rectangular, housing and mortise openings, V end cuts, and hip/valley bird mouths,
            // with the one-sided test before the general one. Last is the seat-cut and bird-mouth
            // family. There, the rotated seat cut finds its centre face by grouping.
            // IsPosibleLapOrBirdCutTypeByFaces is paired first with BirdMouthCutBTLx and later
            // with a perpendicular-face seat-cut parser. The edge case reuses BirdMouthCutBTLx
            // with CorrectPosition off.
            initialCutParser.ParserRules = new ChainedParser()
            {
                Predicate = (beamM, cutInfo) => cutInfo.Type == CutType.StartCut || cutInfo.Type == CutType.EndCut,
                CutParser = new CleanCutParserRCS(),
                Next = new ChainedParser()
                {
                    Predicate = DovtailMortiseTenonCutParser.IsPossibleDovtailMortiseTenonCuts,
                    CutParser = new DovtailMortiseTenonCutParser(),
                    Next = new ChainedParser()
                    {
                        Predicate = DovtailMortiseByDetailCutParser.IsPossibleDovtailMortiseCuts,
                        CutParser = new DovtailMortiseByDetailCutParser(),
                        Next = new ChainedParser()
                        {
                            Predicate = (beamM, cutInfo) => cutInfo.Type == CutType.AlongSideCut,
                            CutParser = new AlongSideCutParser(),
                            Next = new ChainedParser()
                            {
                                Predicate = CutsRecognizeUtils.IsPosibleRoundOpening,
                                CutParser = new RoundCutParserHundegger(),
                                Next = new ChainedParser()
                                {
                                    Predicate = CutsRecognizeUtils.IsPosibleRectangularOpening,
                                    CutParser = new RectHoleCutParserBTL(),
                                    Next = new ChainedParser()
                                    {
                                        Predicate = CutsRecognizeUtils.IsPosibleHousingCutTypeByFaces,
                                        CutParser = new HousingCutParserBTL(),
                                        Next = new ChainedParser()
                                        {
                                            Predicate = CutsRecognizeUtils.IsPosibleMortise,
                                            CutParser = new MortiseCutParserBTL(),
                                            Next = new ChainedParser()
                                            {
                                                Predicate = CutsRecognizeUtils.IsPossibleVEndCut,
                                                CutParser = new VCutParserFrontBackBTLX(),
                                                Next = new ChainedParser()
                                                {
                                                    Predicate = CutsRecognizeUtils.IsPossibleOneSidedBirdMouthHipValleyCut,
                                                    CutParser = new HipValleyOneSideBirdMouthCutHundegger(),
                                                    Next = new ChainedParser()
                                                    {
                                                        Predicate = HipValleyBirdMouthCutHundegger.BirdMouthHipValleyPossible,
                                                        CutParser = new HipValleyBirdMouthCutHundegger(),
                                                        Next = new ChainedParser()
                                                        {
                                                            Predicate = CutsRecognizeUtils.IsPosibleRotatedSeatCut,
                                                            CutParser = new SeatCutParserBTL(new GeneralSeatCutParser(centerFaceExtractor: GeneralSeatCutParser.CenterFaceByGrouping)),
                                                            Next = new ChainedParser()
                                                            {
                                                                Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                                                                CutParser = new BirdMouthCutBTLx(),
                                                                Next = new ChainedParser()
                                                                {
                                                                    Predicate = CutsRecognizeUtils.IsPossibleBirdMouthOnEdge,
                                                                    CutParser = new BirdMouthCutBTLx() { CorrectPosition = false },
                                                                    Next = new ChainedParser()
                                                                    {
                                                                        Predicate = CutsRecognizeUtils.IsPosibleLapOrBirdCutTypeByFaces,
                                                                        CutParser = new SeatCutParserBTL(new GeneralSeatCutParser(centerFaceExtractor: GeneralSeatCutParser.CenterFaceByPerpendcularFace)),
                                                                        Next = new ChainedParser()
                                                                        {
                                                                            Predicate = CutsRecognizeUtils.IsPossibleTwoBirdCuts,
                                                                            CutParser = new BirdMouthCutBTLx(),
                                                                            Next = new ChainedParser()
                                                                            {
                                                                                Predicate = CutsRecognizeUtils.IsPossibleSeveralBirdCuts,
                                                                                CutParser = new BirdMouthCutBTLx(),
                                                                                Next = new ChainedParser()
                                                                                {
                                                                                    Predicate = (beamM, cutInfo) => true,
                                                                                    CutParser = new SeatCutParserBTL(new GeneralSeveralSimpleSeatCutsParser()),
                                                                                    Next = new VoidParser()
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            // Handed back as IChainedCutsParser. No other object keeps this tree, so every factory
            // call yields its own pipeline and its own Cuts list.
            return initialCutParser;
        }
    }
}
