// Stand-in for Autodesk.Revit.Exceptions.OperationCanceledException (Revit cannot be had here): thrown when the user cancels.
namespace Autodesk.Revit.Exceptions
{
    public partial class OperationCanceledException : System.ApplicationException
    {
        public OperationCanceledException(string message) : base(message)
        {
        }
    }
}
