/*
 * Reasons an item was excluded, each with a caption key and an English text. NotExcluded is 0, so
 * an unset reason means the item was kept. Several members share one caption key and so show the
 * same text: check the enum value, not the displayed caption, to tell them apart.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public enum ExcludeReason
    {
        [Localized("globalCaptionNotExluded", "Not excluded")]
        NotExcluded = 0,
        /// <summary>
        /// NotSupportedHostElement values 1, 22 and 28 all use the globalCaptionNotSupportedHost
        /// key and display "Not supported Host".
        /// </summary>
        [Localized("globalCaptionNotSupportedHost", "Not supported Host")]
        NotSupportedHost = 1,
        [Localized("globalCaptionIntersectionNotFoundForLocationLine", "Intersection not found")]
        IntersectionNotFoundForLocationLine = 2,
        [Localized("globalCaptionIntersectingCylindrical", "Not supported cylindrical face intersection")]
        IntersectingCylindrical = 3,
        [Localized("globalCaptionParallelToLocationLine", "Parallel location lines")]
        ParallelToLocationLine = 4,
        [Localized("globalCaptionHostIsFaceWall", "Not supported \"Slanted Wall\" intersection")]
        HostIsFaceWall = 5,
        [Localized("globalCaptionIntersectingRuledFace", "Not supported \"Ruled Face\" intersection")]
        IntersectingRuledFace = 6,
        [Localized("globalCaptionIntersectingHorizontalHostNotVertical", "Vertical element is required for intersection with host")]
        IntersectingHorizontalHostNotVertical = 7,
        [Localized("globalCaptionOpeningIsToSmall", "To small opening")]
        OpeningIsToSmall = 8,
        [Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
        NotSupportedCuttingElement = 9,
        [Localized("globalCaptionCutElementOffsetConfigNotFound", "Offset configuration")]
        CutElementOffsetConfigNotFound = 10,
        [Localized("globalCaptionDoesNotMeetInterferenceRequirements", "Full intersection expected")]
        DoesNotMeetInterferenceRequirements = 11,
        /// <summary>
        /// This single member covers the case where the offset, interference and join
        /// configurations are all missing together, as distinct from the individual members 10, 13
        /// and 17.
        /// </summary>
        [Localized("globalCaptionOffsetInterferenceJoinOpeningsSettingsNotFound", "Offsets, Interference check and Join configurations not found")]
        OffsetInterferenceJoinOpeningsSettingsNotFound = 12,
        [Localized("globalCaptionNoInterferenceSettings", "Intereference configuration")]
        NoInterferenceSettings = 13,
        [Localized("globalCaptionCuttingElementNotFound", "Cutting element not found")]
        CuttingElementNotFound = 14,
        [Localized("globalCaptionHostElementNotFound", "Host element not found")]
        HostElementNotFound = 15,
        [Localized("globalCaptionInsulationNotFound", "Insulation configuration")]
        InsulationNotFound = 16,
        [Localized("globalCaptionNoJoinSettings", "Join configuration")]
        NoJoinSettings = 17,
        [Localized("globalCaptionLinkedCuttingElement", "Linked cutting elements are not supported")]
        LinkedCuttingElementNotSupported = 18,
        [Localized("globalCaptionUnexpectedErrorOccured", "Unexpected error")]
        UnexpectedErrorOccured = 19,
        [Localized("globalCaptionNotMapped", "No mapping data")]
        NoMappingInfo = 20,
        /// <summary>
        /// Members 9, 21 and 26 share the globalCaptionNotSupportedCuttingElement key, so all three
        /// display "Not supported cutting element".
        /// </summary>
        [Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
        CuttingElementNotSupportedInHtmlRead = 21,
        [Localized("globalCaptionNotSupportedHost", "Not supported Host")]
        HostElementNotSupportedInHtmlRead = 22,
        /// <summary>
        /// MissingConfiguration (23) and RejectedByConfiguration (24) reuse the caption keys of
        /// ExcludeCategory members 2 and 1.
        /// </summary>
        [Localized("globalCaptionMissingConfigurations", "Missing configurations")]
        MissingConfiguration = 23,
        [Localized("globalCaptionRejectedByConfig", "Rejected by configuration")]
        RejectedByConfiguration = 24,
        [Localized("globalCaptionLinkedHostElement", "Linked host elements are not supported")]
        LinkedHostElementNotSupported = 25,
		[Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
		NotSupportedCuttingElementFree = 26,
		/// <summary>
		/// This member's key differs from the one ExcludeCategory uses for its IFC Free member, so
		/// the two show different texts.
		/// </summary>
		[Localized("globalCaptionNotSupportedIfcCuttingElement", "Not supported IFC cutting element")]
		NotSupportedIfcCuttingElementFree = 27,
		[Localized("globalCaptionNotSupportedHost", "Not supported Host")]
		NotSupportedHostFree = 28,
		[Localized("globalCaptionNotFullIntersection", "Not supported partial intersection")]
		NotFullIntersection = 29,
	}
}
