using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// The updater that follows changes of openings while the modeless openings window is open.
    /// </summary>
    public static class OpeningModlessTrigger
    {
        private static readonly Guid UpdaterGuid = new Guid("5C3B7A1E-2F4D-4B6A-9C8E-1D2F3A4B5C6D");

        /// <summary>
        /// Unregisters the updater of the add-in, when it is registered.
        /// </summary>
        public static void UnregisterUpdater(AddInId addInId)
        {
            var updaterId = new UpdaterId(addInId, UpdaterGuid);
            if (UpdaterRegistry.IsUpdaterRegistered(updaterId))
                UpdaterRegistry.UnregisterUpdater(updaterId);
        }
    }
}
