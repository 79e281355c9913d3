namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Информация для создания параметра элемента
    /// </summary>
    public class DataReaderParameterInfo
    {
        public object parameterType;                       // Тип параметра (текст, число, истина/ложь)
        public object unitType;                            // Тип единиц измерения, которые необходимо присвоить параметру (длина, площадь, объём и т.д.) 
        public object displayUnitType;                     // Тип единиц отображения параметра

        /// <summary>
        /// Leaves all three fields null.
        /// </summary>
        public DataReaderParameterInfo() { }
        /// <summary>
        /// The values are stored as object, so nothing here checks their actual types.
        /// </summary>
        public DataReaderParameterInfo(object parameterType, object unitType, object displayUnitType)
        {
            this.parameterType = parameterType;
            this.unitType = unitType;
            this.displayUnitType = displayUnitType;
        }
    }
}
