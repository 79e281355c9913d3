using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QuadaVan.ElementUtils;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// a row of the element browser: the element, its host and what is shown of them
    /// </summary>
    public class ElementInfoCS
    {
        public Element Element { get; set; }
        public Element HostElement { get; set; }
        public int Id { get; set; }
        public bool ReadOnly { get; set; }

        public string Category { get; set; }
        public string Family { get; set; }
        public string Type { get; set; }
        public string FamilyTypeName { get; set; }
        public string Document { get; set; }
        public string FullId { get; set; }
        public string Mark { get; set; }
        public string TypeMark { get; set; }
        public string Phase { get; set; }
        public string Level { get; set; }
        public string SystemName { get; set; }
        public string SystemType { get; set; }
        public string SpaceName { get; set; }
        public string SpaceNumber { get; set; }
        public string ZoneName { get; set; }

        public Space Space { get; set; }
        public ConnectorProfileType connectorProfileType { get; set; }

        /// <summary>
        /// values that a command attaches to the row by name
        /// </summary>
        public AdditionalPropertiesCollection AdditionalProperties { get; } = new AdditionalPropertiesCollection();

        /// <summary>
        /// data of the command that made the row (an element pair of the openings)
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// the command's own element of the row (host or cutting element of the openings)
        /// </summary>
        public object AdditionalElement { get; set; }

        /// <summary>
        /// Leaves every property unset: strings null, Id 0, no element.
        /// </summary>
        public ElementInfoCS()
        {
        }

        /// <param name="collectRelatedElements">also find the element's host and the space it stands in</param>
        public ElementInfoCS(Element element, bool collectRelatedElements)
        {
            // Init runs first so that Element is set even when the element is null; related
            // elements are then only looked for on a non-null element.
            Init(element);
            if (collectRelatedElements && element != null)
            {
                HostElement = element.GetHostElement();
                // GetSpace may throw; the row is still built, with empty space fields.
                try
                {
                    Space = element.GetSpace();
                }
                catch { }
                // Empty strings rather than null when there is no space or zone, so the shown
                // columns are never null.
                SpaceName = Space?.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? string.Empty;
                SpaceNumber = Space?.Number ?? string.Empty;
                ZoneName = Space?.Zone?.Name ?? string.Empty;
            }
        }

        public void Init(Element element)
        {
            Element = element;
            // On null, only Element is cleared. A row that is initialised again keeps the earlier
            // element's other values.
            if (element == null)
            {
                return;
            }
            Id = element.Id.IntegerValue;
            Category = element.Category?.Name ?? string.Empty;
            Family = element.GetFamilyName();
            // Falls back to the element's own name when it has no type element.
            Type = element.GetObjectTypeAsElement()?.Name ?? element.Name;
            FamilyTypeName = element.GetFamilyAndTypeName();
            Document = element.Document?.Title ?? string.Empty;
            // Document title, a colon, then the element's UniqueId, so rows from different
            // documents with the same UniqueId can be told apart by title.
            FullId = Document + ":" + element.UniqueId;
            Mark = element.GetParameterValueString(BuiltInParameter.ALL_MODEL_MARK);
            TypeMark = element.GetObjectTypeAsElement()?.GetParameterValueString(BuiltInParameter.ALL_MODEL_TYPE_MARK) ?? string.Empty;
            Phase = element.GetPhase()?.Name ?? string.Empty;
            Level = GetLevelByElementInfoCS(element)?.Name ?? string.Empty;
        }

        /// <summary>
        /// the element with its host
        /// </summary>
        public static ElementInfoCS GetHostData(Element element)
        {
            // Null in, null out; the host and space are always collected.
            return element == null ? null : new ElementInfoCS(element, true);
        }

        public static Level GetLevelByElementInfoCS(Element element)
        {
            return element?.Level();
        }

        public class AdditionalPropertiesCollection : Dictionary<string, object>
        {
            public object GetValue(string name)
            {
                // A null name gives null instead of the exception a null key would raise. A
                // missing name and a stored null both give null.
                return name != null && TryGetValue(name, out object value) ? value : null;
            }
        }
    }
}
