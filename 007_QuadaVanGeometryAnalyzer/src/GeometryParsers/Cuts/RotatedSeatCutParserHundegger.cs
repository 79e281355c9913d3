/*
 * Builds seat cuts through GeneralSeatCutParser with center faces found by grouping, then reworks
 * each SeatCut. It derives the cut angle and scales the cut length by that angle's sine. It then
 * measures depth and a signed rotation angle. When the rotation comes out zero although the cut
 * plane is not parallel to the center face, a helper recomputes the rotation and may set the
 * bevel. Any exception yields an empty list.
 */
using System;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	public class RotatedSeatCutParserHundegger : ICutParser {

		public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
		{
			try
			{
				var seatCutParser = new GeneralSeatCutParser(GeneralSeatCutParser.CenterFaceByGrouping);
				var cuts = seatCutParser.Calculate(beam, cut);

				if (cuts.IsNullOrEmptyIList() == false)
				{
					List<ICut> result = new List<ICut>();

					foreach (var item in cuts)
					{
						var c = item as SeatCut;
						if (c != null)
						{
							XYZ vectorOfCenterFace = c.LeftSideCenterFaceCurve.GetVectorOfCurve();

							// The angle is measured in the center face's plane, from the left side
							// edge direction to the left plane normal.
							c.Angle = vectorOfCenterFace.GetAngleOnPlane(beam.BP.Left.Normal, c.CenterFace.N);

							// The length is projected by the sine, so an angle of π/6 halves it.
							c.CutLenght = c.CutLenght*Math.Sin(c.Angle);

							c.CutDepth = c.InsertionPoint.DistanceTo(c.CutPositionPlane.PointProjectionOnPlane(c.InsertionPoint));

							///ищем угл между обрезью и плоскостью
							double rotationAngle = beam.BP.Right.Normal.GetAngleOnPlane(c.TopSideCenterFaceCurve.GetVectorOfCurve(), c.LeftSidePlane.Normal);
							if (rotationAngle > Math.PI / 2)
							{
								rotationAngle -= 2 * Math.PI;
							}

							///Вычислим вращение и срезаной плоскости, если угл равен нулю и угл ректсрезки не равен 0
							if (rotationAngle.IsDoublesEqual(0) && !c.CutPositionPlane.Normal.IsAlmostEqualTo(c.CenterFace.N) && c.LeftFace != null)
							{
								rotationAngle = RecalculateRotationAndBeverAngles(beam, c);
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

		///При означении плоскости LP, которая параллельна плоскости среза, при анализе поворота
		///истпользуем RP и получаем не верный результат, так как плоскости фактически параллельны.
		///Получаем вектор и его нормализуем. Вычисляем угл между
		///плоскостью под 90 градусов к плоскости среза и вектором на плоскости среза
		private static double RecalculateRotationAndBeverAngles(IParsedBeam beam, SeatCut seatCut)
		{
			// Stays 0 if any step below throws, so the caller then keeps a zero rotation.
			double result = 0;

			try
			{
				var vectorOnRight = seatCut.CenterFace.N.GetVectorOnPlane(beam.BP.Left).Normalize();

				var bevel = seatCut.CutPositionPlane.Normal.AngleOnPlaneTo(vectorOnRight, beam.BP.Left.Normal);

				// Bevel is written only below π/2, or between 3π/2 and 2π after a shift down by
				// 2π; 7π/4 becomes −π/4. Values from π/2 up to 3π/2 leave Bevel untouched.
				if ((bevel < Math.PI/2))
				{
					seatCut.Bevel = bevel;
				}
				else if (bevel.IsMoreOrEqual(Math.PI*1.5) && bevel.IsLessOrEqual(2*Math.PI))
				{
					bevel = bevel - 2*Math.PI;
					seatCut.Bevel = bevel;
				}

				var rightMinus90Plane = beam.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(seatCut.CutPositionPlane);

				// The left face normal is projected first onto the plane at 90 degrees to the cut
				// plane, then onto the cut plane itself. The angle between the two projections is
				// the rotation.
				var vectorInRightPlane = seatCut.LeftFace.N.GetVectorOnPlane(rightMinus90Plane).Normalize();
				var vectorResult = vectorInRightPlane.GetVectorOnPlane(seatCut.CutPositionPlane).Normalize();

				result = vectorInRightPlane.AngleOnPlaneTo(vectorResult, rightMinus90Plane.Normal);
				// This uses the same folding as the bevel, except that values from π/2 up to 3π/2
				// are returned unchanged.
				if (!(result < (Math.PI/2)))
				{
					if (result.IsMoreOrEqual(Math.PI*1.5) && result.IsLessOrEqual(2*Math.PI))
					{
						result = result - 2*Math.PI;
					}
				}

			} catch{}

			return result;
		}
	}
}
