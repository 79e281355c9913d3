/*
 * Converts a Revit Element to its Name. Any other value, null, or a failed name read gives an
 * empty string.
 */
using QuadaVan.Common.ValueConverter.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueConverter.Implementations
{
    public class ElementAsNameValueConverter : IValueConverter<object, object>
    {
        public object Convert(object val)
        {
            try
            {
                if (val != null)
                {
                    Element el = val as Element;
                    if (el != null)
                        return el.Name;
                }
            }
            catch
            {
            }
            return "";
        }
    }
}
