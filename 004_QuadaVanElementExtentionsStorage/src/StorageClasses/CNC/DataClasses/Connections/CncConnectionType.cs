namespace QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses.Connections
{
    /// <summary>
    /// how a connected member meets the member that is machined
    /// </summary>
    public enum CncConnectionType
    {
        /// <summary>
        /// no connection logic: the connected member's own command code is used
        /// </summary>
        DONT_USE,
        /// <summary>
        /// two members butt end to end on one line
        /// </summary>
        END_TO_END_ON_SAME_LINE,
        /// <summary>
        /// two members meet with their ends at an angle (corner, heel, apex)
        /// </summary>
        END_TO_END,
        /// <summary>
        /// the end of one member meets the middle of the other (stud on a plate, web on a chord)
        /// </summary>
        END_TO_MIDDLE,
        /// <summary>
        /// the members cross each other
        /// </summary>
        MIDDLE_TO_MIDDLE,
        /// <summary>
        /// the end of a stud meets the middle of another stud
        /// </summary>
        STUD_WITH_STUD,
        /// <summary>
        /// the end of a plate meets the middle of another plate; the ending plate is swaged into it
        /// </summary>
        PLATE_END_TO_MIDDLE_SWAGE,
        /// <summary>
        /// the end of a plate meets the middle of another plate; the ending plate is notched and its lips cut
        /// </summary>
        PLATE_END_TO_MIDDLE_NOTCH
    }
}
