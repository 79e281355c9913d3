/*
 * Checks whether a value's string form parses as an int. Otherwise CheckMessage is set to "Value
 * is not a number".
 */
using QuadaVan.Common.ValueChecking.Interfaces;

namespace QuadaVan.Common.ValueChecking.Implementations
{
    public class IntegerValueChecker : IValueCheckForObject
    {
        private string _checkMessage = null;
        public string CheckMessage { get { return _checkMessage; } set { _checkMessage = value; } }

        public  IntegerValueChecker()
        {
        }


        public bool CheckValue(object val)
        {
            CheckMessage = string.Empty;
            try
            {
                if (val != null)
                {
                    string vali = val.ToString();
                    int valD = 0;
                    // Example: "12" passes. "1.5" fails because it has a decimal point, and
                    // "3000000000" fails because it exceeds the int range; both set the message
                    // below.
                    if (int.TryParse(vali, out valD))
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
