namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// These are mutable static fields, so assigning one changes it for every reader in the
    /// process.
    /// </summary>
    public class DataReaderGlobalParameters
    {
        /// <summary>
        /// Параметр «Имя»
        /// </summary>
        public static string columnName_Name = "Name";
        /// <summary>
        /// Параметр «ADSK_Семейство и Типоразмер»
        /// </summary>
        public static string columnName_Type = "Type";
        /// <summary>
        /// Параметр «guid» (внутренний идентификатор, используется всегда для получения значений)
        /// </summary>
        public static string columnName_Guid = "guid";

        /// <summary>
        /// Название столбца «ID»
        /// </summary>
        public static string header_ID = "ID";
    }
}
