using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.RafterBeamsHostLookup
{
    /// <summary>
    /// Provides link between roofs and beams.
    /// </summary>
    public interface IRafterBeamsRoofLookup
    {
        /// <summary>
        /// Beams provider.
        /// </summary>
        IValueProvider<Document, List<Element>> BeamsProvider { get; set; }

        /// <summary>
        /// Rafter beams filter.
        /// </summary>
        IMultiCompositionFilter<Element> MultiRafterBeamsFilter { get; set; }

        /// <summary>
        /// Parser for beams.
        /// </summary>
        IBeamParser BeamsParser { get; set; }

        /// <summary>
        /// Roof provider.
        /// </summary>
        IValueProvider<Document, List<Element>> RoofProvider { get; set; }

        /// <summary>
        /// Roof filter.
        /// </summary>
        IMultiCompositionFilter<Element> MultiRoofsFilter { get; set; }

        /// <summary>
        /// Roof host mark parameter provider.
        /// </summary>
        IValueGeterAndSetter<Element, object> BeamRoofHostMarkParameterProvider { get; set; }

        /// <summary>
        /// Beam host mark parameter provider.
        /// </summary>
        IValueGeterAndSetter<Element, object> HostMarkParameterProvider { get; set; }

        /// <summary>
        /// Filter factory for cuts. Cuts are used for constructing roofs objects for comparation.
        /// </summary>
        IFactory<ICompositionFilter<Element>, IParsedBeam> RoofBelongsToBeamFilterFactory { get; set; }

        /// <summary>
        /// Searches and writes hosts.
        /// </summary>
        /// <returns>True - done successfully, flase - otherwise.</returns>
        bool SearchAndWriteHostId();
    }
}
