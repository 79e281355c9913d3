/*
 * Maps a takeoff catalog XML document onto plain classes for
 * `System.Xml.Serialization.XmlSerializer`, in the schema namespace given by the attributes. A
 * `Takeoff` root holds a `Catalog` list of top-level item groups. Each top-level group holds
 * nested groups and `Name` and `WBS` attributes. The nested groups carry only attributes, so the
 * model stops at two levels.
 */
namespace QuadaVan.Revit.Extentions.Models {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd", IsNullable=false)]
    public class Takeoff {

        private TakeoffItemGroup[] catalogField;

        /// <summary>
        /// `XmlArrayItem` writes one `&lt;Catalog&gt;` wrapper element with one `&lt;ItemGroup&gt;`
        /// child per array entry. `IsNullable=false` means null entries are left out instead of
        /// being written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemGroup", IsNullable=false)]
        public TakeoffItemGroup[] Catalog {
            get {
                return this.catalogField;
            }
            set {
                this.catalogField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    public class TakeoffItemGroup {

        private TakeoffItemGroupItemGroup[] itemGroupField;

        private string nameField;

        private string wBSField;


        /// <summary>
        /// `XmlElement` on an array gives no wrapper, so each entry becomes a repeated
        /// `&lt;ItemGroup&gt;` child directly under its parent group. A null array writes no
        /// children.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ItemGroup")]
        public TakeoffItemGroupItemGroup[] ItemGroup {
            get {
                return this.itemGroupField;
            }
            set {
                this.itemGroupField = value;
            }
        }

        /// <summary>
        /// Attributes holding a null string are omitted from the output.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WBS {
            get {
                return this.wBSField;
            }
            set {
                this.wBSField = value;
            }
        }
    }

    /// <summary>
    /// Has no child collection, so any deeper `&lt;ItemGroup&gt;` elements are not mapped when
    /// deserializing. The serializer skips unknown elements by default.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    public class TakeoffItemGroupItemGroup {

        private string nameField;

        private string wBSField;

        private string catalogIdField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WBS {
            get {
                return this.wBSField;
            }
            set {
                this.wBSField = value;
            }
        }

        /// <summary>
        /// Only the inner level has this attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CatalogId {
            get {
                return this.catalogIdField;
            }
            set {
                this.catalogIdField = value;
            }
        }
    }
}
