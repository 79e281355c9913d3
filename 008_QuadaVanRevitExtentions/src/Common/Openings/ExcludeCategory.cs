using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Categories of excluded items, each with a caption key and an English text. None is 0, the
    /// default. RejectedByConfiguration is 1 and MissingConfiguration is 2, while the same-named
    /// members of ExcludeReason are 24 and 23. Casting an ExcludeReason to ExcludeCategory by
    /// number therefore lands on a different member: for example, 24 matches nothing here.
    /// </summary>
    public enum ExcludeCategory
    {
        [Localized("globalCaptptionNone", "None")]
        None = 0,
        [Localized("globalCaptionRejectedByConfig", "Rejected by configuration")]
        RejectedByConfiguration = 1,
        [Localized("globalCaptionMissingConfigurations", "Missing configurations")]
        MissingConfiguration = 2,
        [Localized("globalCaptionNotFoundInModel", "Not found elements")]
        NotFoundInModel = 3,
        [Localized("globalCaptionInvalidIntersection", "Invalid intersections")]
        NotSupportedIntersection = 4,
        [Localized("globalCaptionNotSupportedElements", "Not supported elements")]
        NotSupportedElement = 5,
        [Localized("globalCaptionInvalidReport", "Pairs with errors")]
        Invalid = 6,
        /// <summary>
        /// Members 7 to 12 parallel earlier categories under a Free suffix, and their captions add
        /// a note pointing to the standard version. For example, NotSupportedIntersectionFree (12)
        /// parallels NotSupportedIntersection (4).
        /// </summary>
        [Localized("globalCaptionNotSupportedLinkedCuttingElementsFree", "Linked cutting elements are not supported. Please consider purchasing standard version of this software.")]
        NotSupportedLinkedCuttingElementFree = 7,
        [Localized("globalCaptionNotSupportedLinkedHostElementsFree", "Linked host elements are not supported. Please consider purchasing standard version of this software.")]
        NotSupportedLinkedHostElementFree = 8,
        [Localized("globalCaptionNotSupportedCuttingElementsFree", "Not supported cutting elements. Please consider purchasing standard version of this software.")]
        NotSupportedCuttingElementFree = 9,
        [Localized("globalCaptionNotSupportedIfcCuttingElementsFree", "Not supported IFC cutting elements. Please consider purchasing standard version of this software.")]
        NotSupportedIfcCuttingElementFree = 10,
        [Localized("globalCaptionNotSupportedHostElementsFree", "Not supported host elements. Please consider purchasing standard version of this software.")]
        NotSupportedHostElementFree = 11,
        [Localized("globalCaptionInvalidIntersectionFree", "Invalid intersections. Please consider purchasing standard version of this software.")]
        NotSupportedIntersectionFree = 12,
    }
}
