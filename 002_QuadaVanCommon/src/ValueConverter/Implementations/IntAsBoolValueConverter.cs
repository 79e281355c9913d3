/*
 * Maps a value to a bool that is true only when its text parses as the integer 1.
 */
using QuadaVan.Common.ValueConverter.Interfaces;

namespace QuadaVan.Common.ValueConverter.Implementations
{
    /// <summary>
    /// Int 1 Is True, everything else is False. 
    /// </summary>
    public class IntAsBoolValueConverter : IValueConverter<object, object>
    {
        public object Convert(object val)
        {
            try
            {
                if(!string.IsNullOrWhiteSpace(val?.ToString()))
                {
                    int i = 0;
                    // Example: 1, "1" and "01" all parse to 1 and give true. "2", "1.0", null and
                    // blank text give false.
                    if(int.TryParse(val.ToString(),out i))
                    {
                        return i == 1;
                    }
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
