/*
 * Passes values through unchanged in both directions. Convert and ConvertBack return their
 * argument as is, null included.
 */
using QuadaVan.Common.ValueConverter.Interfaces;
using System;

namespace QuadaVan.Common.ValueConverter.Implementations
{
    /// <summary>
    /// Just Returns val.
    /// </summary>
    public class EmptyValueConverter : IValueConverter<object, object>
    {
        public object Convert(object val)
        {
            return val;
        }

        public object ConvertBack(object val)
        {
            return val;
        }
    }
}
