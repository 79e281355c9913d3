/*
 * Wraps the general mortise parser and adds an angle to each MortiseCut it returns. The angle is
 * measured by GetAngleOnPlane from the length curve's direction, using the left side normal and
 * the side plane normal. Other cut kinds are dropped, and failures give an empty list.
 */
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;


namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	public class MortiseCutParserHundegger : ICutParser
	{
		public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
		{
			try
			{
				GeneralMortiseCutParser parser = new GeneralMortiseCutParser();
				var cuts = parser.Calculate(beamM, cut);
				if (!cuts.IsNullOrEmptyIList())
				{
					List<ICut> modifiedCut = new List<ICut>();

					foreach (ICut c in cuts)
					{
						MortiseCut mc = c as MortiseCut;
						if (mc != null)
						{
							var vector = mc.LengthCurve.GetVectorOfCurve();
							mc.Angle = vector.GetAngleOnPlane(mc.LeftSidePlane.Normal, mc.CutPositionPlane.Normal);
							modifiedCut.Add(mc);
						}
					}
					return modifiedCut;
				}
			}
			catch
			{
			}
			return new List<ICut>();
		}
	}
}
