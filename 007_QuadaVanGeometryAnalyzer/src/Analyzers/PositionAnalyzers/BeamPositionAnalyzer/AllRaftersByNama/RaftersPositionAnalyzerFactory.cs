/*
 * Builds a BeamsPositionAnalyzer set up for rafters. Its beams come from a
 * StructuralFramingBeamsProvider and are kept only if they pass both a material check and a
 * name-start check. Each kept beam is parsed for position vectors only, its connected beams and
 * line-based marking points are collected, and the result is written as text to the "CNC Part
 * Position" parameter. Each call creates fresh parts, so analyzers built by separate calls share
 * no state. Construct only assembles the analyzer; the caller must still call CalculatePositions
 * on it.
 */
using QuadaVan.Common.Filtering.Implementations;
using QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.ElementValues;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.BeamPositionAnalyzer;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;



namespace QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.BeamPositionAnalyzer.AllRaftersByNama
{

    /// <summary>
    /// Creates positions analyzer for rafters.
    /// </summary>
    public class RaftersPositionAnalyzerFactory
    {
        /// <summary>
        /// Constructs positions analyzer for rafters.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <param name="beamsMaterialType">Material type of beams.</param>
        /// <returns>Analyzer.</returns>
        public static IBeamsPositionAnalyzer Construct(Document doc, StructuralMaterialType beamsMaterialType = StructuralMaterialType.Wood)
        {
            // Every property that CalculatePositions reads is set here; one left null would throw
            // inside its try block and make it return false. The calculators list has a single
            // entry whose predicate accepts any element, so BeamPositionVectorsCalculator handles
            // every beam.
            var analyzer = new BeamsPositionAnalyzer(doc)
            {
                BeamsProvider = ConstructStructuralFramingInstancesProvider(doc),
                MultiFilter = ConstructRaftersFilter(beamsMaterialType),
                BeamsParser = new BeamParserOnlyPositionVectors()
                {
                    PositionVectorsCalculatorProvider =
                        new PositionVectorsCalculatorsProvider(new List<System.Tuple<System.Func<Element, bool>, IPositionVectorsCalculator>>()
                        {
                            new System.Tuple<System.Func<Element, bool>, IPositionVectorsCalculator>(
                                (element)=> true,
                                new BeamPositionVectorsCalculator())

                        }),
                    MarkingCollector= new MarkingInfoPointCollectorLineBased()
                },
                ConnectedBeamsCollector = new ConnectedParsedBeamsCollectorByLocationLineIntersectionsAtEndsAndProjectionOnHorizontalPlane(),
                PostionParameterProvider = ConstructParameterProvider()                               
            };

            return analyzer;
        }

        /// <summary>
        /// Constructs structural framing instances provider.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <returns>Structural framing instances provider.</returns>
        private static IValueProvider<Document, List<Element>> ConstructStructuralFramingInstancesProvider(Document doc)
        {
            // The document is not used here; the provider gets it later, when the analyzer calls
            // Provide with its own Doc.
            return new StructuralFramingBeamsProvider();
        }

        /// <summary>
        /// Constructs filter.
        /// </summary>
        /// <param name="materialType">Material type of beams.</param>
        /// <returns>Filter.</returns>
        public static IMultiCompositionFilter<Element> ConstructRaftersFilter(StructuralMaterialType materialType)
        {
            IFilter<Element> filterRafter = new IsRafterByNameStart();
            IFilter<Element> filterMaterial = new IsNonEmptyBeam(materialType);

            // An element must pass both filters added below to belong to this AND group.
            ICompositionFilter<Element> childFilter = new CompositeElementAndFilter{ Name = "Project Rafters", Guid = "D6CC88F0-4793-4C70-A6BD-3FE40F5EF32F" };
            
            childFilter.Filters.Add(filterMaterial);
            childFilter.Filters.Add(filterRafter);

            // The outer multi-composite holds just the one AND group. BeamsPositionAnalyzer stores
            // it as an IFilter and calls Belongs on it. The Name and Guid are constants, so every
            // call yields filters with the same identity.
            IMultiCompositionFilter<Element> filter = new MultiCompositeElementFilter() { Name = "Project Rafters", Guid = "09938FE1-B393-4A53-8B66-8AEFDE92AF24" };

            filter.Filters.Add(childFilter);
            return filter;
        }

        private static IValueGeterAndSetter<Element, object> ConstructParameterProvider()
        {
            // Finds the parameter named "CNC Part Position" on an element and reads or writes it
            // as a string. WritePositions stores the joined marking text through it.
            return new StringByParamValueProvider(
                    new ParameterByParameterNameProvider("CNC Part Position"));
        }
        
    }
}
