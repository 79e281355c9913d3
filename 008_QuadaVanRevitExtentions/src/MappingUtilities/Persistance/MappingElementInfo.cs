/*
 * Serializable record that describes one element for type mapping: its ids, document title,
 * category, family, type and an integer connector profile type, plus the list of records it is
 * mapped to. The static factories copy these values from ElementInfoCS wrappers. They skip null
 * entries and return null for null or empty input. Equals compares ids and name fields, while
 * hashing uses only FamilyTypeName and sorting uses the "Family : Type" text. The class also
 * implements IEqualityComparer for its own type, so an instance can be passed where a comparer is
 * required.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Persistance
{
    /// <summary>
    /// Mapping element info
    /// </summary>
    public class MappingElementInfo : IComparable, IEqualityComparer<MappingElementInfo>
    {
        /// <summary>
        /// id
        /// </summary>
        public Int32 Id;
        /// <summary>
        /// unique id
        /// </summary>
        public String UniqueId;
        /// <summary>
        /// document title
        /// </summary>
        public String Document;
        /// <summary>
        /// full id
        /// </summary>
        public String FullId;
        /// <summary>
        /// family and type name
        /// </summary>
        public String FamilyTypeName;
        /// <summary>
        /// category
        /// </summary>
        public String Category;
        /// <summary>
        /// family
        /// </summary>
        public String Family;
        /// <summary>
        /// type
        /// </summary>
        public String Type;
        /// <summary>
        /// connector profile type
        /// </summary>
        public Int32 connectorProfileType;
        /// <summary>
        /// name of the table column to store current mapping info in
        /// </summary>
        public String MappingColumnName;
        /// <summary>
        /// its mapping info
        /// </summary>
        public List<MappingElementInfo> mappedTo;
        /// <summary>
        /// family and type name
        /// </summary>
        public String FamilyAndType
        {
            get
            {
                // The text is built when either part is non-blank. Example: Family "F" with a null
                // Type gives "F : ". If both parts are blank, the result is an empty string, which
                // ToString and CompareTo then use.
                if (!String.IsNullOrWhiteSpace(Family) || !String.IsNullOrWhiteSpace(Type))
                {
                    return (Family + " : " + Type);
                }
                return "";
            }
        }
        /// <summary>
        /// another name of this class
        /// </summary>
        [XmlIgnore()]
        public MappingElementInfo MappingElementInfoObject
        {
            get
            {
                // Returns the instance itself; XmlIgnore keeps this self-reference out of the XML
                // output.
                return this;
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public MappingElementInfo()
        { }

        /// <summary>
        /// override equals
        /// </summary>
        /// <param name="obj">object to compare with</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool equals = false;

            MappingElementInfo compareTo = obj as MappingElementInfo;
            // Document, FullId, connectorProfileType, MappingColumnName and mappedTo are not
            // compared, so two records that differ only in these count as equal.
            if (compareTo != null && Id == compareTo.Id && UniqueId == compareTo.UniqueId && FamilyTypeName == compareTo.FamilyTypeName && Category == compareTo.Category && Family == compareTo.Family && Type == compareTo.Type)
            {
                equals = true;
            }
            return equals;
        }

        /// <summary>
        /// override equals
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash uses only FamilyTypeName, one of the fields Equals compares, so records
            // that are equal also have equal hashes.
            return FamilyTypeName.GetHashCode();
        }

        /// <summary>
        /// override tostring
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return FamilyAndType;
        }

        /// <summary>
        /// is element equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Boolean isEquals(ElementInfoCS other)
        {
            bool equals = false;

            // Unlike Equals, this comparison leaves out UniqueId, so a match depends on Id and the
            // name fields. MappingInfo.GetInfoForElement uses it to find the record for an element
            // wrapper.
            if ( other != null && 
                 Id == other.Id && 
                 FamilyTypeName == other.FamilyTypeName &&
                 Category == other.Category && 
                 Family == other.Family && 
                 Type == other.Type)
            {
                equals = true;
            }
            return equals;
        }

        /// <summary>
        /// create mapping info
        /// </summary>
        /// <param name="elementInfoCS"></param>
        /// <returns></returns>
        static public MappingElementInfo CreateMappingElementInfo(ElementInfoCS elementInfoCS)
        {
            MappingElementInfo mElInfo = null;
            // Returns null for a null wrapper or a wrapper without an Element. UniqueId is read
            // from the Revit element itself; the other fields are copied from the wrapper, and the
            // profile type is stored as its integer value.
            if (elementInfoCS != null && elementInfoCS.Element != null)
            {
                mElInfo = new MappingElementInfo();
                mElInfo.Id = elementInfoCS.Id;
                mElInfo.UniqueId = elementInfoCS.Element.UniqueId;
                mElInfo.Document = elementInfoCS.Document;
                mElInfo.FullId = elementInfoCS.FullId;
                mElInfo.FamilyTypeName = elementInfoCS.FamilyTypeName;
                mElInfo.Category = elementInfoCS.Category;
                mElInfo.Family = elementInfoCS.Family;
                mElInfo.Type = elementInfoCS.Type;
                mElInfo.connectorProfileType = (Int32)elementInfoCS.connectorProfileType;
            }
            return mElInfo;
        }

        /// <summary>
        /// create mapping info
        /// </summary>
        /// <param name="elementsInfoCS"></param>
        /// <returns></returns>
        static public List<MappingElementInfo> CreateMappingElementsInfo(List<ElementInfoCS> elementsInfoCS)
        {
            List<MappingElementInfo> mElsInfo = null;
            // Returns null, not an empty list, for null or empty input; if every entry is skipped,
            // the result is an empty list.
            if (elementsInfoCS != null && elementsInfoCS.Count > 0)
            {
                mElsInfo = new List<MappingElementInfo>();
                foreach (var elementInfoCS in elementsInfoCS)
                {
                    if (elementInfoCS!= null && elementInfoCS.Element != null)
                    {
                        MappingElementInfo mappingElementInfo = CreateMappingElementInfo(elementInfoCS);
                        if (mappingElementInfo != null)
                        {
                            mElsInfo.Add(mappingElementInfo);
                        }
                    }
                }
            }
            return mElsInfo;
        }
        /// <summary>
        /// create mapping info
        /// </summary>
        /// <param name="connectorProfileType"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        static public List<MappingElementInfo> CreateMappingElementsInfo(ConnectorProfileType connectorProfileType, List<Autodesk.Revit.DB.Element> elements)
        {
            List<MappingElementInfo> mElsInfo = null;
            // This overload builds a wrapper for each element and gives all of them the same
            // profile type. An element whose wrapper throws is skipped without stopping the loop.
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                mElsInfo = new List<MappingElementInfo>();
                foreach (var oElement in elements)
                {
                    try
                    {
                        if (oElement != null)
                        {
                            ElementInfoCS elementInfoCS = new ElementInfoCS(oElement,true);
                            if (elementInfoCS != null && elementInfoCS.Element != null)
                            {
                                elementInfoCS.connectorProfileType = connectorProfileType;
                                MappingElementInfo mappingElementInfo = CreateMappingElementInfo(elementInfoCS);
                                if (mappingElementInfo != null)
                                {
                                    mElsInfo.Add(mappingElementInfo);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            return mElsInfo;
        }

        /// <summary>
        /// icomparable
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            // Sorting uses the "Family : Type" text, so records that have the same family and type
            // sort together.
            return FamilyAndType.CompareTo((obj as MappingElementInfo).FamilyAndType);
        }

        /// <summary>
        /// iequalitycomparer
        /// </summary>
        /// <param name="x">one</param>
        /// <param name="y">another</param>
        /// <returns></returns>
        public bool Equals(MappingElementInfo x, MappingElementInfo y)
        {
            // Two nulls count as equal. One null against a non-null record is unequal, because
            // Equals returns false for a null argument.
            if (x != null)
                return x.Equals(y);
            else if (y != null)
                return y.Equals(x);
            else
                return true;
        }

        /// <summary>
        /// iequalitycomparer
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(MappingElementInfo obj)
        {
            // Delegates to the instance hash, which is the hash of FamilyTypeName.
            return obj.GetHashCode();
        }//GetHashCode

    }
}
