/*
 * Converts any object to a double by parsing its ToString text and rounding it to the number of
 * decimal places given to the constructor, with the result boxed as object.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using System;

namespace QuadaVan.Common.ValueProviders.Implementations
{
    public class DoubleRoundingValueProvider : IValueProvider<object, object>
    {
        private int _roundOff = 4;

        public DoubleRoundingValueProvider(int roundOff)
        {
            _roundOff = roundOff;
        }

        public object Provide(object item)
        {
            string value = item?.ToString() ?? "0";

            double doubleValue = 0;
            // A null item becomes "0", and text that fails to parse leaves 0, which is returned
            // unrounded; Math.Round rounds midpoints to even, so 2.5 at 0 places gives 2.
            if (double.TryParse(value, out doubleValue))
            {
                doubleValue = Math.Round(doubleValue, _roundOff);
            }

            return doubleValue;
        }
    }
}
