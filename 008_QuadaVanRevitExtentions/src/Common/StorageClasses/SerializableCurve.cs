/*
 * Stores a curve as two serializable endpoints and rebuilds bound Revit lines from them, either as
 * stored, moved by a vector, or pushed along a direction by an offset. It also gives length,
 * direction-insensitive equality, a copy and a vector. Only the end points are kept, so any curve
 * comes back as the straight line between them.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class SerializableCurve
    {
        private QuadaVan.Revit.Extentions.Serialization.XYZ startPoint;
        private QuadaVan.Revit.Extentions.Serialization.XYZ endPoint;

        public QuadaVan.Revit.Extentions.Serialization.XYZ StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; }
        }

        public QuadaVan.Revit.Extentions.Serialization.XYZ EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }

        public SerializableCurve()
        {
        }


        /// <summary>
        /// Endpoint indices 0 and 1 are the start and end of the curve; if reading them fails, both
        /// points stay null and the line getters later return null.
        /// </summary>
        public SerializableCurve(Curve curve)
        {
            if (curve != null)
            {
                try
                {
                    this.startPoint = new QuadaVan.Revit.Extentions.Serialization.XYZ(CurveUtils.GetEndPoint(curve, 0));
                    this.endPoint = new QuadaVan.Revit.Extentions.Serialization.XYZ(CurveUtils.GetEndPoint(curve, 1));
                }
                catch { }
            }
        }

        public SerializableCurve(XYZ start, XYZ end)
        {
            try
            {
                this.startPoint = new QuadaVan.Revit.Extentions.Serialization.XYZ(start);
                this.endPoint = new QuadaVan.Revit.Extentions.Serialization.XYZ(end);
            }
            catch { }
        }

        /// <summary>
        /// doc is only checked for null, not otherwise used. Missing endpoints or a failed line
        /// build return null.
        /// </summary>
        public Line GetLine(Document doc)
        {
            Line line = null;
            try
            {
                if (doc != null && startPoint != null && endPoint != null)
                {
                    line = LineUtils.NewLineBound(startPoint.GetXYZ(), endPoint.GetXYZ());
                }
            }
            catch { }
            return line;
        }

        public Line GetLine(Document doc, XYZ transl)
        {
            Line line = null;
            try
            {
                if (doc != null && startPoint != null && endPoint != null)
                {
                    line = LineUtils.NewLineBound(startPoint.GetXYZ() + transl, endPoint.GetXYZ() + transl);
                }
            }
            catch { }
            return line;
        }

        /// <summary>
        /// Both points move by direction times offset; for example, direction (0,0,1) with offset 2
        /// raises the line by 2 in Z.
        /// </summary>
        public Line GetLinePushed(Document doc, XYZ direction, double offset)
        {
            Line line = null;
            try
            {
                if (doc != null && startPoint != null && endPoint != null)
                {
                    line = LineUtils.NewLineBound(startPoint.GetXYZ() + direction * offset, endPoint.GetXYZ() + direction * offset);
                }
            }
            catch { }
            return line;
        }

		public Line GetLinePushed(Document doc, XYZ transalationVec)
		{
			Line line = null;
			try
			{
				if (doc != null && startPoint != null && endPoint != null)
				{
					line = LineUtils.NewLineBound(startPoint.GetXYZ().Add(transalationVec), endPoint.GetXYZ().Add(transalationVec));
				}
			}
			catch { }
			return line;
		}

		/// <summary>
		/// Returns 0 when either endpoint is missing or the distance cannot be computed.
		/// </summary>
		public double GetLength()
		{
			try
			{
				return StartPoint.GetXYZ().DistanceTo(EndPoint.GetXYZ());
			}
			catch { }
			return 0;
		}

		/// <summary>
		/// Ignores direction, so (0,0,0)-(1,0,0) equals (1,0,0)-(0,0,0). Each end is compared with
		/// IsAlmostEqualTo, which allows Revit's small tolerance.
		/// </summary>
		internal bool IsEqual(SerializableCurve serializableCurve)
        {
            try
            {
                if (StartPoint.GetXYZ().IsAlmostEqualTo(serializableCurve.StartPoint.GetXYZ()) ||
                    StartPoint.GetXYZ().IsAlmostEqualTo(serializableCurve.EndPoint.GetXYZ()))
                {
                    if (EndPoint.GetXYZ().IsAlmostEqualTo(serializableCurve.StartPoint.GetXYZ()) ||
                        EndPoint.GetXYZ().IsAlmostEqualTo(serializableCurve.EndPoint.GetXYZ()))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Unlike the line getters, Clone and GetVector have no try, so both endpoints must be set
        /// or a NullReferenceException is raised.
        /// </summary>
        public SerializableCurve Clone()
        {
            return new SerializableCurve(startPoint.GetXYZ(), endPoint.GetXYZ());
        }

        public XYZ GetVector()
        {
            return VectorUtils.GetVector(startPoint.GetXYZ(), endPoint.GetXYZ());
        }

    }

}
