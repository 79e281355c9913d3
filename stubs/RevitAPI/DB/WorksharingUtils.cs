// Stand-in for Autodesk.Revit.DB.WorksharingUtils (Revit cannot be had here): who has an element of a workshared
// model checked out, read off its "Edited by" parameter, which holds the owner's user name.
namespace Autodesk.Revit.DB
{
    public static partial class WorksharingUtils
    {
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId)
        {
            var owner = document.GetElement(elementId)?.get_Parameter(BuiltInParameter.EDITED_BY)?.AsString();
            if (string.IsNullOrEmpty(owner))
            {
                return CheckoutStatus.NotOwned;
            }
            return owner == document.Application.Username ? CheckoutStatus.OwnedByCurrentUser : CheckoutStatus.OwnedByOtherUser;
        }
    }
}
