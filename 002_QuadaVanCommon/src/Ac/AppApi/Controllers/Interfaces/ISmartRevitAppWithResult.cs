namespace Ac.AppApi.Controllers.Interfaces
{
    /// <summary>
    /// Contract of a Revit command that gives a result. Nothing calls a member of it.
    /// </summary>
    public interface ISmartRevitAppWithResult
    {
    }
}
