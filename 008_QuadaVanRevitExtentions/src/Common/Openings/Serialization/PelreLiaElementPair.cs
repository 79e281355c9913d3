/*
 * Links a Main and a Linked cut element, together with IFC data and optional sub-pairs. Each new
 * instance gets a fresh GUID string in PseudoUID, which XmlSerializer overwrites with the stored
 * value when loading.
 */
using System.Collections.Generic;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaElementPair
    {
        private string iFC_GUID;
        public ElementChangeType elementChangeType;
        public string PseudoUID;
        private bool _isIfcElement = false;
        private InsertElementData _iFCElementData = null;
        public PelreLiaCutElement Main;
        public PelreLiaCutElement Linked;
        /// <summary>
        /// Private, and persisted under the name SubOpenings through the public property.
        /// </summary>
        private List<PelreLiaElementPair> SubPairs;


        public string IFC_GUID
        {
            get { return iFC_GUID; }
            set { iFC_GUID = value; }
        }


        public InsertElementData IFCElementData
        {
            get { return _iFCElementData; }
            set { _iFCElementData = value; }
        }


        public bool IsIFCElement
        {
            get { return _isIfcElement; }
            set { _isIfcElement = value; }
        }

        public List<PelreLiaElementPair> SubOpenings
        {
            get { return SubPairs; }
            set { SubPairs = value; }
        }

        public PelreLiaElementPair()
        {
            PseudoUID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Main is built from the first element and Linked from the second, whose integer id is
        /// also kept in originalHostId. A null host leaves these at their defaults because the
        /// failure is swallowed.
        /// </summary>
        public PelreLiaElementPair(Element pipe, Element host)
        {
            PseudoUID = Guid.NewGuid().ToString();
            this.Main = new PelreLiaCutElement(pipe);
            this.Linked = new PelreLiaCutElement(host);
            try
            {
                this.Linked.originalHostId = host.Id.IntegerValue;
            }
            catch
            {

            }
        }
    }
}
