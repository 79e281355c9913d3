namespace QuadaVan.Utilities.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (embedded as QuadaVan.Utilities.Properties.Resources).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("QuadaVan.Utilities.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Product folder under the user's application data folder.</summary>
        internal static string ApplicationData_ProductA60 => ResourceManager.GetString("ApplicationData_ProductA60", Culture);

        /// <summary>Sub-product folder inside the product folder.</summary>
        internal static string ApplicationData_SubProductA60 => ResourceManager.GetString("ApplicationData_SubProductA60", Culture);
    }
}
