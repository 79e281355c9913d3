/*
 * Reads an enum member's DescriptionAttribute text by reflection, so members marked with
 * LocalizedAttribute give their localized text.
 */
using Ac.Mui;
using System;
using System.ComponentModel;

namespace QuadaVan.CommonControls.HelperClasses
{
    public static class EnumLocalizationExt
    {        
        public static string GetDescription(this Enum value)
        {
            try
            {
                Type type = value.GetType();
                string name = Enum.GetName(type, value);
                if (name != null)
                {
                    var field = type.GetField(name);
                    if (field != null)
                    {
                            // LocalizedAttribute derives from DescriptionAttribute, so it matches
                            // here too and its overridden Description is returned.
                            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                            {
                                return attr.Description;
                            }
                        }
                }
                // Values with no named field or no description attribute, such as a combination of
                // flags, return null here rather than the enum name.
                return null;
            }
            catch { }
            // Reached only when the lookup above throws.
            return value.ToString();
        }
    }
}
