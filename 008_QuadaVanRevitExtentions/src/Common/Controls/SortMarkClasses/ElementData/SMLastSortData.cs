using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData
{
    /// <summary>
    /// What the last numbering of a category into a mark parameter gave an element (its group, number values and
    /// numbers), kept on the element so that the next numbering can keep the numbers (non-compact sorting).
    /// </summary>
    [Serializable]
    public class SMLastSortData
    {
        public SMLastSortData()
        {
        }

        public SMLastSortData(string categoryName, string parameterName)
        {
            CategoryName = categoryName;
            ParameterName = parameterName;
        }

        public string CategoryName { get; set; }

        public string ParameterName { get; set; }

        public SMLastSortDataItems DataItems { get; set; } = new SMLastSortDataItems();

        /// <summary>
        /// Key under which the data of a category and mark parameter is kept in SMElementData.
        /// </summary>
        public static string GetName(string categoryName, string parameterName)
        {
            return "SMLastSortData:" + categoryName + ":" + parameterName;
        }

        public string GetName()
        {
            return GetName(CategoryName, ParameterName);
        }

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(SMLastSortData)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The data read back, null when the text is not such data.
        /// </summary>
        public static SMLastSortData DeSerialize(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    return new XmlSerializer(typeof(SMLastSortData)).Deserialize(reader) as SMLastSortData;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    [Serializable]
    public class SMLastSortDataItems : List<SMLastSortDataItem>
    {
        public bool ContainsKey(string key)
        {
            return Exists(x => x.Key == key);
        }

        /// <summary>
        /// Value of the item with that key, null when there is none.
        /// </summary>
        public string GetValue(string key)
        {
            return Find(x => x.Key == key)?.Value;
        }
    }

    [Serializable]
    public class SMLastSortDataItem
    {
        public SMLastSortDataItem()
        {
        }

        public SMLastSortDataItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
