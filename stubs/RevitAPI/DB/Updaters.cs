// Stand-in for Autodesk.Revit.DB.UpdaterId and UpdaterRegistry (Revit cannot be had here): the registry of the
// session's updaters, by the id of the add-in and the updater's GUID.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class UpdaterId : IEquatable<UpdaterId>
    {
        private readonly Guid addInGuid;
        private readonly Guid updaterGuid;

        public UpdaterId(AddInId addInId, Guid guid)
        {
            addInGuid = addInId.GetGUID();
            updaterGuid = guid;
        }

        public bool Equals(UpdaterId other) => other != null && other.addInGuid == addInGuid && other.updaterGuid == updaterGuid;

        public override bool Equals(object obj) => Equals(obj as UpdaterId);

        public override int GetHashCode() => addInGuid.GetHashCode() ^ updaterGuid.GetHashCode();
    }

    public static partial class UpdaterRegistry
    {
        private static readonly HashSet<UpdaterId> registered = new HashSet<UpdaterId>();

        /// <summary>Stand-in only: the add-in has registered the updater with the session.</summary>
        public static void Register(UpdaterId id) => registered.Add(id);

        public static bool IsUpdaterRegistered(UpdaterId id) => registered.Contains(id);

        public static void UnregisterUpdater(UpdaterId id)
        {
            if (!registered.Remove(id))
            {
                throw new ArgumentException("The updater is not registered.", nameof(id));
            }
        }
    }
}
