using System.Drawing;

using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Tag of a node of the openings tree: the grouping field, its value for the node, the caption shown and its
    /// colour, and the opening the node stands for, if any.
    /// </summary>
    public class TreeViewTag
    {
        public TreeViewTag(string fieldName, object fieldValue, string caption)
            : this(fieldName, fieldValue, caption, Color.Empty)
        {
        }

        public TreeViewTag(string fieldName, object fieldValue, string caption, Color color)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            Caption = caption;
            Color = color;
        }

        public string FieldName { get; }

        public object FieldValue { get; }

        public string Caption { get; set; }

        public Color Color { get; }

        public OpeningInfo OpeningInf { get; set; }
    }
}
