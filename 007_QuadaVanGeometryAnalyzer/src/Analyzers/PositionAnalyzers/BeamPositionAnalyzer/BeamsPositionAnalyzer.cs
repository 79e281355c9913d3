/*
 * Computes marking positions for beams in a Revit document and writes them as text onto each beam.
 * CalculatePositions gets elements, filters them and parses them. It then sets ConnectedBeams on
 * every beam before computing any markings, and caches the markings under "Markings".
 * WritePositions reads that cache back, groups the distances by reference side, and writes one
 * string per beam. Every property must be set before calling, and any exception yields false.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Revit.UnitUtilities;
using System;

namespace QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.BeamPositionAnalyzer
{
    /// <summary>
    /// Calculates marking positions of beams and writes them into a parameter.
    /// </summary>
    public class BeamsPositionAnalyzer : IBeamsPositionAnalyzer
    {
        /// <summary>
        /// Beams provider.
        /// </summary>
        public IValueProvider<Document, List<Element>> BeamsProvider { get; set; }

        /// <summary>
        /// Multy filter.
        /// </summary>
        public IFilter<Element> MultiFilter { get; set; }

        /// <summary>
        /// Its result for each beam is assigned to ConnectedBeams before any markings are computed.
        /// </summary>
        public IConnectedParsedBeamsCollector ConnectedBeamsCollector { get; set; }

        /// <summary>
        /// Beam parser.
        /// </summary>
        public IBeamParser BeamsParser { get; set; }

        /// <summary>
        /// WritePositions passes the formatted string to SetValue, and the boolean it returns
        /// becomes the result.
        /// </summary>
        public IValueGeterAndSetter<Element, object> PostionParameterProvider { get; set; }
        /// <summary>
        /// Document.
        /// </summary>
        public Document Doc { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc">Document.</param>
        public BeamsPositionAnalyzer(Document doc)
        {
            // Only the document is set here; the other parts are assigned afterwards through
            // properties.
            Doc = doc;
        }


        /// <summary>
        /// Calculates marking positions of filtered beams and writes them into the position parameter.
        /// </summary>
        /// <returns>True if the last written position value was set successfully.</returns>
        public bool CalculatePositions()
        {
            // Any exception below, such as a null property or a null cache dictionary, is
            // swallowed and the method returns false.
            try
            {               
                var collectedelements = BeamsProvider.Provide(this.Doc);
                if (!collectedelements.IsNullOrEmptyIList())
                {
                    // Removes rejected elements in place from the list the provider returned.
                    collectedelements.RemoveAll(x => !MultiFilter.Belongs(x));
                    if (!collectedelements.IsNullOrEmptyIList())
                    {
                        var parsedBeams = ParseElements(collectedelements);                        
                        if (!parsedBeams.IsNullOrEmptyIList())
                        {
                            // Each beam is checked against the whole parsed list, itself included.
                            parsedBeams.ForEach(x => x.
                                ConnectedBeams = ConnectedBeamsCollector.CollectConnectedBeams(x, parsedBeams));
                            // A missing AdditionalCachedProperties dictionary throws here, which
                            // leads to false. An earlier "Markings" entry is overwritten.
                            parsedBeams.ForEach(x=> x.AdditionalCachedProperties["Markings"] = BeamsParser.MarkingCollector.CalculateBeamMarkings(x));

                            return WritePositions(parsedBeams);
                        }
                    }
                }
            }
            catch
            {
                ;
            }
            return false;
        }

        /// <summary>
        /// Each element is passed to Parse with Transform.Identity; one that is not a
        /// FamilyInstance is passed as null. A null result is dropped, so the list can be shorter
        /// than the input or empty.
        /// </summary>
        private List<IParsedBeam> ParseElements(List<Element> beams)
        {
            List<IParsedBeam> parsedBeams = new List<IParsedBeam>();
            foreach (var beam in beams)
            {
                var parsedBeam = BeamsParser.Parse(beam as FamilyInstance, Transform.Identity);
                if (parsedBeam != null)
                {
                    parsedBeams.Add(parsedBeam);
                }
            }
            return parsedBeams;
        }
        /// <summary>
        /// res holds only the outcome of the last SetValue. A beam without markings leaves res
        /// unchanged, so if no beam has markings the method returns false.
        /// </summary>
        bool WritePositions(List<IParsedBeam> parsedBeams)
        {
            bool res = false;
            foreach (IParsedBeam beam in parsedBeams)
            {                
                {
                    if (beam.AdditionalCachedProperties?.ContainsKey("Markings")==true)
                    {
                        // A cached value that is not a List<MarkingInfo> becomes null and the beam
                        // is skipped.
                        var markings = beam.AdditionalCachedProperties["Markings"] as List<MarkingInfo>;
                        if (!(markings.IsNullOrEmptyIList()))
                        {
                            List<Tuple<int, double>> markDistTuple = new List<Tuple<int, double>>();
                            foreach (var marking in markings)
                            {
                                // Pairs the marking's reference side with its distance from the
                                // beam's Left bounding plane.
                                markDistTuple.Add(Tuple.Create(
                                    CutParsingHelperUtils.GetRederenceSide(marking.Position),
                                    PlaneUtils.GetDistanceToPlaneWithRegardOfPlaneNormal(marking.Point, beam.BP.Left)));
                            }
                            // Groups the pairs by side, in ascending order of side.
                            var res1 = markDistTuple.GroupBy(x => x.Item1).OrderBy(x => x.Key);
                            List<string> posOfMarkings = new List<string>();
                            foreach (var ordered in res1)
                            {
                                // Distances within one side are sorted ascending.
                                var distences =
                                    ordered.ToList().Select(x => x.Item2).ToList().OrderBy(x => x).ToList();
                                List<object> subresult = new List<object>();
                                subresult.Add(ordered.Key);
                                distences.ForEach(x =>
                                {subresult.Add(
                                        MyUnit.ConvertFromApiToVisibleStringValue(x,beam.Beam.Document));
                                });
                                // A side is written as "side;d1;d2", and sides are joined with ";
                                // ". For example, side 1 with d1 and d2 and side 3 with d3 gives
                                // "1;d1;d2; 3;d3". Each distance is shown in the document's
                                // display units.
                                posOfMarkings.Add(String.Join(";",subresult));
                            }

                            var resul = String.Join("; ", posOfMarkings);

                            res=PostionParameterProvider.SetValue(beam.Beam, resul);
                        }
                    }
                }
            }

            return res;
        }

    }
}
