using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    /// <summary>
    /// Cut entity.
    /// </summary>
    public interface ICut
    {
        /// <summary>
        /// Cut data.
        /// </summary>
        CutInfo CutData { get; set; }

        /// <summary>
        /// Type of the cut.
        /// </summary>
        CutType Type { get; set; }

        double DistanceFromStart { get; set; }
        double DistanceFromEnd { get; set; }

        /// <summary>
        /// This is a separate comparison from Equals and GetHashCode, so collections using default
        /// equality do not call it.
        /// </summary>
        bool AreEqual(ICut other);

    }

}
