// Stand-in for Autodesk.Revit.ApplicationServices.Application (Revit cannot be had here): the name of the user signed
// in to the session, which part 008 writes on the openings it inserts.
using System;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string Username { get; set; } = Environment.UserName;
    }
}
