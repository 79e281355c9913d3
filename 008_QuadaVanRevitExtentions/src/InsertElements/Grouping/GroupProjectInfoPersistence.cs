using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.Common.Persistence;

namespace QuadaVan.Revit.Extentions.InsertElements.Grouping
{
    /// <summary>
    /// The ids of the elements of each group, kept on the project information (group name as code, ids as value).
    /// </summary>
    public class GroupProjectInfoPersistence : ProjectInfoPersistence
    {
        public static string SchemaName = "InsertElementsGroupsSchema";
        public static string FieldName = "InsertElementsGroupsField";
        public static string Documentation = "Element ids of the groups of inserted elements";
        public static Guid SchemaGuid = new Guid("B6C7D8E9-0A1B-4C2D-8E3F-4A5B6C7D8E9F");

        public GroupProjectInfoPersistence(Document document, bool init)
        {
            if (init)
                InitData(document, SchemaName, SchemaGuid, FieldName, Documentation);
        }

        /// <summary>
        /// Ids of the group's elements; null when the group is not kept.
        /// </summary>
        public List<int> GetGroupIds(string groupName)
        {
            DataView view = GetDataView(groupName);
            if (view == null || view.Count == 0)
                return null;
            return Convert.ToString(view[0][Value_FieldName]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse).ToList();
        }

        /// <summary>
        /// Keeps the ids of the group's elements (written with Serialize).
        /// </summary>
        public void SetGroupIds(string groupName, IEnumerable<int> ids)
        {
            DataView view = GetDataView(groupName);
            if (view == null)
                return;
            string value = string.Join(";", ids);
            if (view.Count == 0)
                _dataTable.Rows.Add(groupName, value);
            else
                view[0][Value_FieldName] = value;
        }
    }
}
