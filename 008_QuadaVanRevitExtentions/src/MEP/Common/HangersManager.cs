namespace QuadaVan.Revit.Extentions.MEP.Common
{
    /// <summary>
    /// Hangers of ducts and pipes: the parameters a hanger family carries and reads.
    /// </summary>
    public partial class HangersManager
    {
        /// <summary>
        /// Angle parameter of a connection rotated to its MEP curve.
        /// </summary>
        public static string ConnectionRotated_ParameterName
        {
            get { return "Connection Rotated"; }
        }

        /// <summary>
        /// Rule parameter naming how a hanger is attached (to the deck or to a wall).
        /// </summary>
        public static string ConnectionType_RuleParameterName
        {
            get { return "Connection Type"; }
        }

        /// <summary>
        /// Length parameter of a smart hanger: distance to the deck above.
        /// </summary>
        public static string DistanceToDeck_ParameterName
        {
            get { return "Distance To Deck"; }
        }

        /// <summary>
        /// Length parameter of a smart hanger: distance to the wall beside.
        /// </summary>
        public static string DistanceToWall_ParameterName
        {
            get { return "Distance To Wall"; }
        }
    }
}
