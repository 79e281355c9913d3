/*
 * Description attribute whose text is looked up by key: the base class stores the key, and
 * Description asks Localization for that key's text, passing the default text given to the
 * constructor.
 */
using System.ComponentModel;
using Ac.Mui;

namespace QuadaVan.CommonControls.HelperClasses
{
    public class LocalizedAttribute : DescriptionAttribute
    {
        private string _defaultValue;

        public LocalizedAttribute(string displayNameKey, string defaultText)
            : base(displayNameKey)
        {
            _defaultValue = defaultText;
        }

        public override string Description
        {
            get
            {
                return Localization.GetString(DescriptionValue, _defaultValue);
            }
        }
    }
}
