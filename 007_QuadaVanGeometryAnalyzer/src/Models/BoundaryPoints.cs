using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Each of the six points has a global form (BLP, BCP, ...) and a frame-relative form
    /// (*byFrameBP). BottomLeft, TopCenter and the other long names are only aliases of the
    /// frame-relative properties, so setting one sets the other. The global forms are stored
    /// separately and are never synced with the frame-relative ones here. Every point is null until
    /// assigned.
    /// </summary>
    public class BoundaryPoints
	{
		#region Properties
		/// <summary>
		/// Bottom - Left corner coordinates (global coordinates)
		/// </summary>
		public XYZ BLP { get; set; }
        /// <summary>
        /// Bottom - Left corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ BLPbyFrameBP { get; set; }
        /// <summary>
		/// Bottom - Left corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ BottomLeft { get { return BLPbyFrameBP; } set { BLPbyFrameBP = value; } }
		/// <summary>
		/// Bottom - Center corner coordinates (global coordinates)
		/// </summary>
		public XYZ BCP { get; set; }
        /// <summary>
        /// Bottom - Center corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ BCPbyFrameBP { get; set; }
        /// <summary>
		/// Bottom - Center corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ BottomCenter { get { return BCPbyFrameBP; } set { BCPbyFrameBP = value; } }
		/// <summary>
		/// Bottom - Right corner coordinates (global coordinates)
		/// </summary>
		public XYZ BRP { get; set; }
        /// <summary>
        /// Bottom - Right corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ BRPbyFrameBP { get; set; }
        /// <summary>
		/// Bottom - Right corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ BottomRight { get { return BRPbyFrameBP; } set { BRPbyFrameBP = value; } }
		/// <summary>
		/// Top - Left corner coordinates (global coordinates)
		/// </summary>
		public XYZ TLP { get; set; }
        /// <summary>
        /// Top - Left corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ TLPbyFrameBP { get; set; }
        /// <summary>
		/// Top - Left corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ TopLeft { get { return TLPbyFrameBP; } set { TLPbyFrameBP = value; } }
		/// <summary>
		/// Top - Center corner coordinates (global coordinates)
		/// </summary>
		public XYZ TCP { get; set; }
        /// <summary>
        /// Top - Center corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ TCPbyFrameBP { get; set; }
        /// <summary>
		/// Top - Center corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ TopCenter { get { return TCPbyFrameBP; } set { TCPbyFrameBP = value; } }
		/// <summary>
		/// Top - Right corner coordinates (global coordinates)
		/// </summary>
		public XYZ TRP { get; set; }
        /// <summary>
        /// Top - Right corner coordinates (relative to reference frame)
        /// </summary>
        public XYZ TRPbyFrameBP { get; set; }
        /// <summary>
		/// Top - Right corner coordinates (relative to reference frame) (use this when working with points projected to reference frame)
		/// </summary>
		public XYZ TopRight { get { return TRPbyFrameBP; } set { TRPbyFrameBP = value; } }
		#endregion
	}
}
