using System.Drawing;

namespace QuadaVan.Revit.Extentions.BIDGUI
{
    /// <summary>
    /// One legend entry: a colour and its caption.
    /// </summary>
    public class ColorValue
    {
        public ColorValue(Color color, string caption)
        {
            Color = color;
            Caption = caption;
        }

        public Color Color { get; }

        public string Caption { get; }
    }
}
