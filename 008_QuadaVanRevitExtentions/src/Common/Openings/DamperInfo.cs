using System;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Record of one inserted damper, kept in DampersProjectInfoPersistence.
    /// </summary>
    [Serializable]
    public class DamperInfo
    {
        /// <summary>
        /// UniqueId of the damper element.
        /// </summary>
        public string damperUID;

        /// <summary>
        /// Id of the damper element; -1 when unknown.
        /// </summary>
        public int damperID = -1;

        public DamperInfo()
        {
        }
    }
}
