namespace QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// machine configuration of one CNC command
    /// </summary>
    public class CncCommandInfo
    {
        public CncCommand Command { get; set; }

        /// <summary>
        /// code of the command written to the machine file
        /// </summary>
        public string CommandCode { get; set; } = string.Empty;

        /// <summary>
        /// length along the member that the tool cuts at once
        /// </summary>
        public double CommandLength { get; set; }

        public double CommandTolerance { get; set; }

        /// <summary>
        /// position of the command measured from the member's end, when it is set at an end
        /// </summary>
        public double DimensionFromStartEnd { get; set; }
    }
}
