using System.Collections.Generic;

namespace QuadaVan.Revit.WPFStyles.Base
{
    /// <summary>
    /// View model that keeps one validation message per property name, for IDataErrorInfo.
    /// </summary>
    public class ViewModelBaseWithUIValidation : BindableBase
    {
        protected IDictionary<string, string> _uiErrors = new Dictionary<string, string>();

        protected void AddUIValidationError(string propertyName, string message)
        {
            _uiErrors[propertyName] = message;
        }

        protected void RemoveUIValidationError(string propertyName)
        {
            _uiErrors.Remove(propertyName);
        }
    }
}
