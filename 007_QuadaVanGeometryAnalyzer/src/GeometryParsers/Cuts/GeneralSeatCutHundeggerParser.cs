/*
 * Wraps another cut parser and adjusts each SeatCut it returns: the angle is fixed at a right
 * angle, the depth and a signed rotation angle are measured, and the distance from the beam's
 * start plane is set. Results that are not SeatCut are dropped. An empty inner result or any
 * exception yields an empty list.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	public class GeneralSeatCutHundeggerParser : ICutParser
	{
		private ICutParser _generalSeatCutParser;
		
		public GeneralSeatCutHundeggerParser(ICutParser seatCutParser)
		{
			_generalSeatCutParser = seatCutParser;
		}

		public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
		{
			try
			{
				var cuts = _generalSeatCutParser.Calculate(beam, cut);
				if (cuts.IsNullOrEmptyIList() == false)
				{
					var result = new List<ICut>();

					foreach (var item in cuts)
					{
						var c = item as SeatCut;
						if (c != null)
						{
							c.Angle = Math.PI / 2;
							// Depth is the perpendicular distance from the insertion point to the
							// cut plane, taken as the gap between the point and its own projection
							// onto that plane.
							c.CutDepth = c.InsertionPoint.DistanceTo(c.CutPositionPlane.PointProjectionOnPlane(c.InsertionPoint));

							///ищем угл между обрезью и плоскостью
							double rotationAngle = beam.BP.Right.Normal.GetAngleOnPlane(c.TopSideCenterFaceCurve.GetVectorOfCurve(), c.LeftSidePlane.Normal);
							// Angles above π/2 are shifted down by a full turn, so 3π/2 becomes
							// −π/2.
							if (rotationAngle > Math.PI / 2)
							{
								rotationAngle -= 2 * Math.PI;
							}

							c.RotationAngle = rotationAngle;

							c.DistanceFromStart = c.InsertionPoint.DistanceFromStart(beam.BP.StartPlaneForDistance);

							result.Add(c);
						}
					}
					return result;
				}
			} catch {}

			return new List<ICut>();
		}
	}
}
