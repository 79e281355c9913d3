using System;

namespace QuadaVan.Utilities.EnumUtils
{
    public static class EnumerationExtensions
    {
        /// <summary>
        /// Enum.IsDefined that is false for a null value.
        /// </summary>
        public static bool IsEnumDefined(Type enumType, object value)
        {
            return value != null && Enum.IsDefined(enumType, value);
        }
    }
}
