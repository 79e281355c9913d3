using System.ComponentModel;
using Ac.Mui;

namespace QuadaVan.CommonControls.HelperClasses
{
    public class LocalizedAttribute : DescriptionAttribute
    {
        private string _defaultValue;

        public LocalizedAttribute(string displayNameKey, string defaultValue)
            : base(displayNameKey)
        {
            _defaultValue = defaultValue;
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
