// Stand-in for Autodesk.Revit.UI.UIControlledApplication (Revit cannot be had here): the application handed to an
// add-in at start-up, giving access to its ControlledApplication.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        public UIControlledApplication() : this(new ControlledApplication())
        {
        }

        public UIControlledApplication(ControlledApplication controlledApplication)
        {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; }
    }
}
