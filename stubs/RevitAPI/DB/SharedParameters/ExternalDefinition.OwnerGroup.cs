// Stand-in for Autodesk.Revit.DB.ExternalDefinition (Revit cannot be had here): a shared parameter's definition
// knows the group of the shared-parameter file it was read from or created in.
namespace Autodesk.Revit.DB
{
    public partial class ExternalDefinition
    {
        public DefinitionGroup OwnerGroup { get; internal set; }
    }
}
