/*
 * Holds a property path and an error text for a view-model error. The one-argument constructor
 * leaves ErrorContent null until it is set.
 */
namespace QuadaVan.Common.Events
{
    public class ViewModelError
    {
        public string PropertyPath { get; set; }

        public string ErrorContent { get; set; }

        public ViewModelError(string propertyPath)
        {
            PropertyPath = propertyPath;
        }
        
        public ViewModelError(string propertyPath, string errorContent)
        {
            PropertyPath = propertyPath; 
            ErrorContent = errorContent;
        }
    }
}
