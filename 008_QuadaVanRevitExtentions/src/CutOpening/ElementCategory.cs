using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Categories of element that can cut an opening, each with a caption key and an English text.
    /// None is 0, the default. The duct members 1 to 3 share their numbers with Shape's
    /// Rectangular, Round and Oval.
    /// </summary>
    public enum ElementCategory
    {
        [Localized("globalCaptptionNone", "None")]
        None = 0,
        [Localized("globalCaptionRectangularDuct", "Rectangular Duct")]
        RectangularDuct = 1,
        [Localized("globalCaptionRoundDuct", "Round Duct")]
        RoundDuct = 2,
        [Localized("globalCaptionOvalDuct", "Oval Duct")]
        OvalDuct = 3,
        /// <summary>
        /// The pipe categories are not contiguous: 4 to 7 are here, but PipesOther is 11. A check
        /// such as value &gt;= 4 &amp;&amp; value &lt;= 7 therefore misses PipesOther.
        /// </summary>
        [Localized("globalCaptionPipesFireProtection", "Pipes: Fire Protection")]
        PipesFireProtection = 4,
        [Localized("globalCaptionPipesPlumbing", "Pipes: Plumbing")]
        PipesPlumbing = 5,
        [Localized("globalCaptionPipesSanitary", "Pipes: Sanitary")]
        PipesSanitary = 6,
        [Localized("globalCaptionPipesHydronic", "Pipes: Hydronic")]
        PipesHydronic = 7,
        [Localized("globalCaptionCableTrays", "Cable Trays")]
        CableTrays = 8,
        [Localized("globalCaptionConduits", "Conduits")]
        Conduits = 9,
        /// <summary>
        /// IfcElement (10), PipesOther (11) and Beams (12) follow Conduits (9) in numbering.
        /// </summary>
        [Localized("globalCaptionIFCElement", "IFC Element")]
        IfcElement = 10,
        [Localized("globalCaptionPipesOther", "Pipes: Other")]
        PipesOther = 11,
        [Localized("globalCaptionBeams", "Beams")]
        Beams = 12,
    }
}
