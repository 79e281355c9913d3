using Autodesk.Revit.DB;
using System;

namespace QuadaVan.Revit.Extentions.MEP.Common.Peristance
{
    /// <summary>
    /// Keeps persistence Info of the element
    /// </summary>
    public class AttachedToInfo
    {
        /// <summary>
        /// column builtincategory of the host
        /// </summary>
        private BuiltInCategory _bic = BuiltInCategory.INVALID;
        /// <summary>
        /// get/set bic of the host
        /// </summary>
        public BuiltInCategory Bic
        {
            // Stays INVALID unless NewAttachment is given a non-null host. In that case it is
            // filled by casting the host's category id.
            get { return _bic; }
            set { _bic = value; }
        }

        /// <summary>
        /// connection type
        /// </summary>
        public String ConnectionType { get; set; }

        /// <summary>
        /// uid of the host to attach to
        /// </summary>
        public String UID { get; set; }

        /// <summary>
        /// host is in the linked model?
        /// </summary>
        public Boolean InLinkedDocuments { get; set; }
    }
}
