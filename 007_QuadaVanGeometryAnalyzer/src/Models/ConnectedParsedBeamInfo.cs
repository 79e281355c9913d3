/*
 * Pairs a parsed beam with an optional cut position and center curve. The chained constructors set
 * values cumulatively, so anything not passed stays at its language default: a null curve and the
 * default enum value for Position.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace QuadaVan.GeometryAnalyzer.Models
{
	public class ConnectedParsedBeamInfo
	{
		public CutPosition Position;

		public IParsedBeam Beam { get; set; }
		public Curve CenterCurve { get; set; }

		public ConnectedParsedBeamInfo(IParsedBeam beam) 
		{
			Beam = beam;
		}

		public ConnectedParsedBeamInfo(IParsedBeam beam, CutPosition possition) : this(beam)
		{
			Position = possition;
		}

		public ConnectedParsedBeamInfo(IParsedBeam beam, CutPosition possition, Curve centerCurve) : this(beam, possition)
		{
			CenterCurve = centerCurve;
		}
	}
}
