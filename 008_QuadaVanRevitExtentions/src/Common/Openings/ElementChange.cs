/*
 * Enumerates the kinds of change found for an element and the kinds of result applied to it. Both
 * enums use explicit numbers, so reordering members keeps their values.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// INVALID sits at 0, so an unset change type reads as INVALID rather than None, which is 1.
    /// </summary>
    public enum ElementChangeType
    {
        INVALID = 0,
        None = 1,
        Delete = 2,
        Add = 3,
        ChangePosition = 4,
        ChangeDimension = 5,
        NotFound = 6,
        ChangeForm = 7,
        ChangeHost = 8,
        ChangeCutOffset = 9,
        ChangeInsulationThickness = 10,
        Unjoin = 11,
        ChangedType = 12,
        ChangePositionType = 13,
        ChangePositionSize = 14,
        Deleted = 15,
        NotConnected = 16,
        InvalidChangeType = 17,
        NotFoundStructuralHost = 18,
        NotFoundInReadFile = 19,
        DeletedLinkedWindow = 20,
        DeletedLinkedFileInstance = 21,
        ChangedConnectedElements = 22,
        CuttingElementChangedPosition = 23,
        CuttingElementChangedDimensions = 24,
        ChangedOpeningType = 25,
        ChangedSystemType = 26,
        ChangedSystemName = 27,
        ChangedSystemClassification = 28,
    }

    /// <summary>
    /// None is 0, so an unset result means that nothing was inserted, updated or unjoined.
    /// </summary>
    public enum ElementChangeTypeResult
    {
        None = 0,
        Inserted = 1,
        Updated = 2,
        Unjoined = 3,
    }
}
