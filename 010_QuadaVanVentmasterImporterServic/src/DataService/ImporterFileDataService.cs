/*
 * Holds the path of the imported file in one instance shared by the whole process and reached
 * through Service.
 */
namespace QuadaVan.VentmasterImporter.Service.DataService
{
    /// <summary>
    /// Data of the imported Ventmaster file
    /// </summary>
    public class ImporterFileDataService
    {
        private static ImporterFileDataService _service;

        private ImporterFileDataService() { }

        /// <summary>
        /// The static constructor makes the single instance before first use; the private
        /// constructor prevents others.
        /// </summary>
        static ImporterFileDataService()
        {
            _service = new ImporterFileDataService();
        }

        public static ImporterFileDataService Service
        {
            get
            {
                return _service;
            }
        }

        public string FilePath { get; set; }
    }
}
