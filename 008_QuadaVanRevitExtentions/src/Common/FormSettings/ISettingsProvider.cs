/*
 * Exposes form settings as a settable, string-keyed SerializableDictionary of object values.
 */
using QuadaVan.Utilities.SerializationUtils;

namespace QuadaVan.Revit.Extentions.Common.FormSettings
{
    public interface ISettingsProvider
    {
        SerializableDictionary<string, object> Settings { get; set; }
    }
}
