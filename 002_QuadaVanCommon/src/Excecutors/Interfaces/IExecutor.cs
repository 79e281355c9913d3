using Autodesk.Revit.UI;
using System;

namespace QuadaVan.Common.Excecutors.Interfaces
{
    /// <summary>
    /// Used to execute Revit Api related implementations
    /// </summary>
    public interface IExecutor<T> : IDisposable
    {
        /// <summary>
        /// The Revit UI application context that the executed actions run against.
        /// </summary>
        UIApplication UiApp { get; set; }

        void Execute(T action);

        void ExecuteWithExternalEvent(T action);
    }
}
