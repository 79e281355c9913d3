/*
 * Checks whether a value's string form parses as a double. Otherwise CheckMessage is set to "Value
 * is not a number".
 */
using QuadaVan.Common.ValueChecking.Interfaces;

namespace QuadaVan.Common.ValueChecking.Implementations
{
    public class DoubleValueChecker : IValueCheckForObject
    {
        private string _checkMessage = null;
        public string CheckMessage { get { return _checkMessage; } set { _checkMessage = value; } }

        public  DoubleValueChecker()
        {
        }


        public bool CheckValue(object val)
        {
            CheckMessage = string.Empty;
            try
            {
                if (val != null)
                {
                    string vald = val.ToString();
                    double valDouble = 0;
                    // double.TryParse uses the current culture. Null and text such as "abc" fall
                    // through to the failure message, while a pass returns true with CheckMessage
                    // left empty.
                    if (double.TryParse(vald, out valDouble))
                        return true;
                }
            }
            catch
            {

            }
            _checkMessage = "Value is not a number";
            return false;
        }
    }
}
