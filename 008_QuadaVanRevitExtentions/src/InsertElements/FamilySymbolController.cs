namespace QuadaVan.Revit.Extentions.InsertElements
{
    /// <summary>
    /// Names shared by the rule-based insertion of family types.
    /// </summary>
    public static class FamilySymbolController
    {
        /// <summary>
        /// Key of the additional property of a family type that holds its chosen insertion rule.
        /// </summary>
        public static string SelectedConfigurationRule_ParameterName
        {
            get { return "SelectedConfigurationRule"; }
        }

        /// <summary>
        /// File of the rules configuration in the application data folder.
        /// </summary>
        public static string RulesConfigurationFileName
        {
            get { return "RulesConfiguration.xml"; }
        }
    }
}
