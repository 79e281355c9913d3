namespace QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>
    /// Types of customized fields.
    /// </summary>
    public enum RuleParameterConfigurationFieldType
    {
        /// <summary>
        /// Undefined is 0, the default for an unset field.
        /// </summary>
        Undefined = 0,
        Text = 1,
        ComboBox = 2,
        Boolean = 3,
        ComboBoxCell = 4
    }
}
