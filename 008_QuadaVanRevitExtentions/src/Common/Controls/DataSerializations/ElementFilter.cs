using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.DataSerializations
{
    /// <summary>
    /// Columns and groups a browser offers. The user's choice among them is kept in the application data folder
    /// under SerializationName.
    /// </summary>
    [Serializable]
    public class ElementFilter
    {
        public List<Field> Fields { get; set; } = new List<Field>();

        public List<Group> Groups { get; set; } = new List<Group>();

        /// <summary>
        /// File name of the saved choice.
        /// </summary>
        public string SerializationName { get; set; }

        public void SerializeSelected(ElementFilterSelected filterSelected)
        {
            AppDomainUtils.ApplicationData.SerializeXml(filterSelected, SerializationName);
        }

        /// <summary>
        /// The saved choice, null when none was saved.
        /// </summary>
        public ElementFilterSelected DeserializeSelected()
        {
            return AppDomainUtils.ApplicationData.DeserializeXml(typeof(ElementFilterSelected), SerializationName, true) as ElementFilterSelected;
        }
    }

    /// <summary>
    /// Chosen columns and groups, by name.
    /// </summary>
    [Serializable]
    public class ElementFilterSelected
    {
        public List<string> Fields { get; set; } = new List<string>();

        public List<string> Groups { get; set; } = new List<string>();
    }

    /// <summary>
    /// One column: parameter name and the code of its caption.
    /// </summary>
    [Serializable]
    public class Field
    {
        public string Name { get; set; }

        public string mlCode { get; set; }
    }

    /// <summary>
    /// One grouping entry.
    /// </summary>
    [Serializable]
    public class Group
    {
        public string Name { get; set; }
    }
}
