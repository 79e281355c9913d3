using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using QuadaVan.CollectionExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils.CreateElementUtils;
using System.Drawing;
using System.Windows.Forms;
using QuadaVan.ElementUtils.GeometryUtils;
using System.Collections;
using QuadaVan.Utilities;
using QuadaVan.Utilities.Comparers;

namespace QuadaVan.ElementUtils
{
	public static class BeamUtils
	{
		public static List<string> beamHParameters = new List<string> { "h", "d", "H", "D" };
		public static List<string> beamBParameters = new List<string> { "b", "bf", "B", "BF" };
		
		public static void DisallowJoins(FamilyInstance fi)
		{
			try
			{
				DisallowJoin(fi, 0);
				DisallowJoin(fi, 1);
			}
			catch
			{

			}
		}

		public static void DisallowJoin(FamilyInstance fi, int end)
		{
			try
			{
				if (StructuralFramingUtils.IsJoinAllowedAtEnd(fi, end))
				{
					StructuralFramingUtils.DisallowJoinAtEnd(fi, end);
				}
			}
			catch
			{

			}
		}

		public static double GetBeam_b_true(Element oBeam)
		{
			try
			{
				if (oBeam != null)
				{
					Parameter prbeam = GetBeamParameter_b_true(oBeam);

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}

		public static Parameter GetBeamParameter_b_true(Element oBeam)
		{
			Parameter prbeam = null;

			try
			{
				if (oBeam != null)
				{
					prbeam = oBeam.GetParameter("b_True");

					if (prbeam == null)
					{
						ElementType oType = oBeam.GetObjectType();

						if (oType != null)
						{
							prbeam = oType.GetParameter("b_True");
						}
					}
				}
			}
			catch (Exception)
			{
				prbeam = null;
			}

			return prbeam;
		}
		


		
		/// <summary>
		/// Check the element is beam element. The check is complex and checks
		///   Location as LocationCurve
		///   Category as Beam Category
		///   StructuralType
		/// </summary>
		/// <param name="beam"></param>
		/// <returns></returns>
		public static bool isBeam(FamilyInstance beam)
		{
			if (beam.Location == null)  
			{
				return false;
			}
			//check for location as line
			if (!(beam.Location is LocationCurve))  
			{
				return false;
			}
			//check for the beam category
			if (beam.Category == null)  
			{
				return false;
			}
			if (beam.Category.Id.IntegerValue != (int)BuiltInCategory.OST_StructuralFraming)  
			{
				return false;
			}
			//check the structural type is beam, brace or column
			if (beam.StructuralType != StructuralType.Beam && beam.StructuralType != StructuralType.Brace && beam.StructuralType != StructuralType.Column)  
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Check is profile type IBeam
		/// </summary>
		/// <param name="beam">fmaily instance of possible beam</param>
		/// <returns></returns>
		public static bool IsIBeam(FamilyInstance beam)
		{
			if (beam?.Symbol.GetParameterValueString("Profile") == "IBeam")
			{
				return true;
			}
			return false;
		}
		public static double Angle(FamilyInstance oBeam1, FamilyInstance oBeam2)
		{
			Curve crv1 = oBeam1.GetLocationCurveCurve();
			Curve crv2 = oBeam2.GetLocationCurveCurve();

			return crv1.CurveAngle(crv2);
		}

		/// <summary>
		/// Request a beam height
		/// </summary>
		/// <param name="oBeam"></param>
		/// <returns></returns>
		public static double GetBeamH(Element oBeam)
		{
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					prbeam = oBeam.GetParameter("h");
					
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("d");

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("H");

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("D");

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						prbeam = oType.GetParameter("h");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("d");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("H");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("D");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}
		public static double GetBeamH(Element oBeam, out Parameter hParameter)
		{
			hParameter = null;
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					string beamhWidthParameter = "";
					try
					{
						object p = ParameterUtils.GetParameterValueInstaceOrType(oBeam, "FM SC Height Parameter Name");
						if (p != null)
						{
							beamhWidthParameter = p.ToString();
						}
					}
					catch
					{

					}
					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						if (!string.IsNullOrWhiteSpace(beamhWidthParameter))
						{
							prbeam = oType.GetParameter(beamhWidthParameter);
						}
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oBeam.GetParameter(beamhWidthParameter);
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("h");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("d");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("H");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("D");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("height");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("Height");
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}
					}

					if (!string.IsNullOrWhiteSpace(beamhWidthParameter))
					{
						prbeam = oBeam.GetParameter(beamhWidthParameter);
						if (prbeam != null)
						{
							hParameter = prbeam;
							return prbeam.AsDouble();
						}
					}
					prbeam = oBeam.GetParameter("h");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("d");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("H");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("D");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("height");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("Height");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("höhe");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("Höhe");
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}

					string sec_name = LabelUtils.GetLabelFor(BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
					prbeam = oBeam.GetParameter(sec_name);
					if (prbeam != null)
					{
						hParameter = prbeam;
						return prbeam.AsDouble();
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}

		/// <summary>
		/// dedicated for web b kinds
		/// </summary>
		/// <param name="oBeam"></param>
		/// <returns></returns>
		public static double GetBeamB(Element oBeam)
		{
			try
			{
				if (oBeam != null)
				{
					Parameter prbeam = oBeam.GetParameter("b");

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("bf");

					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
				
					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						prbeam = oType.GetParameter("b");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("bf");

						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}
		/// <summary>
		/// dedicated for web b kinds
		/// </summary>
		/// <param name="oBeam"></param>
		/// <param name="bParameter"></param>
		/// <returns></returns>
		public static double GetBeamB(Element oBeam, out Parameter bParameter)
		{
			bParameter = null;
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					string beambWidthParameter = "";
					try
					{
						beambWidthParameter = ParameterUtils.GetParameterValueInstaceOrType(oBeam, "FM SC Width Parameter Name").ToString();
					}
					catch
					{
					}
					ElementType oType = oBeam.GetObjectType();
					
					if (oType != null)
					{
						if (!string.IsNullOrWhiteSpace(beambWidthParameter))
						{
							prbeam = oType.GetParameter(beambWidthParameter);
						}
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oBeam.GetParameter(beambWidthParameter);
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("b");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("bf");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("B");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("width");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("Width");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
					}
					if (!string.IsNullOrWhiteSpace(beambWidthParameter))
					{
						prbeam = oBeam.GetParameter(beambWidthParameter);
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
					}
					prbeam = oBeam.GetParameter("b");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("bf");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("width");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("Width");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("breite");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("Breite");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}

					string sec_name = LabelUtils.GetLabelFor(BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
					prbeam = oBeam.GetParameter(sec_name);
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}
		/// <summary>
		/// dedicated for web tf kinds
		/// </summary>
		/// <param name="oBeam"></param>
		/// <returns></returns>
		public static double GetBeamTF(Element oBeam, out Parameter bParameter)
		{
			bParameter = null;
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					ElementType oType = oBeam.GetObjectType();
					
					if (oType != null)
					{
						prbeam = oType.GetParameter("tw");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("t");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("tf");
						if (prbeam != null)
						{
							bParameter = prbeam;
							return prbeam.AsDouble();
						}
					}
					prbeam = oBeam.GetParameter("tw");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("t");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("tf");
					if (prbeam != null)
					{
						bParameter = prbeam;
						return prbeam.AsDouble();
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}

		public static Parameter GetBeamHParameter(Element oBeam)
		{
			return oBeam.GetParameter(beamHParameters);
		}
		public static Parameter GetBeamBParameter(Element oBeam)
		{
			return oBeam.GetParameter(beamBParameters);
		}

		public static void SetBeamH(Element oBeam, double valueAPI)
		{
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					prbeam = oBeam.GetParameter("h");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					prbeam = oBeam.GetParameter("d");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					prbeam = oBeam.GetParameter("H");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					prbeam = oBeam.GetParameter("D");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						prbeam = oType.GetParameter("h");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}

						prbeam = oType.GetParameter("d");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}

						prbeam = oType.GetParameter("H");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}

						prbeam = oType.GetParameter("D");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}
					}
				}
			}
			catch (Exception)
			{

			}
		}
		public static void SetBeamB(Element oBeam, double valueAPI)
		{
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					prbeam = oBeam.GetParameter("b");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					prbeam = oBeam.GetParameter("bf");

					if (prbeam != null)
					{
						prbeam.Set(valueAPI);

						return;
					}

					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						prbeam = oType.GetParameter("b");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}

						prbeam = oType.GetParameter("bf");

						if (prbeam != null)
						{
							prbeam.Set(valueAPI);

							return;
						}
					}
				}
			}
			catch (Exception)
			{

			}
		}

		public static XYZ RecalculateBeamPoint(Element element, XYZ point)
		{
			try
			{
				XYZ vectorX = null;
				XYZ vectorY = null;
				VectorUtils.GetVectorsOfElementCrossSection(element, ref vectorX, ref vectorY);

				if (vectorX == null || vectorY == null)
				{
					return point;
				}

				double h = BeamUtils.GetH(element);
				double b = BeamUtils.GetB(element);

				if (h < 0.001 || b < 0.001)
				{
					return point;
				}

				double coefh = GetBeamTopZDirectionMoveCoef((Element)element);
				double coefb = GetBeamSideMoveCoef(element);
				
				return RecalculatePointForBeamLocation(element, point, vectorX, vectorY,  h,  b,  coefh,  coefb);
			}
			catch (Exception)
			{

			}

			return null;
		}
		public static XYZ RecalculateBeamPointToBottomFace(Element element, XYZ point)
		{
			try
			{
				XYZ vectorX = null;
				XYZ vectorY = null;
				VectorUtils.GetVectorsOfElementCrossSection(element, ref vectorX, ref vectorY);

				if (vectorX == null || vectorY == null)
				{
					return point;
				}

				double h = BeamUtils.GetBeamH(element);
				double b = BeamUtils.GetBeamB(element);

				if (h < 0.001 || b < 0.001)
				{
					return point;
				}

				double coefh = GetBeamBottomZDirectionMoveCoef((Element)element);
				double coefb = GetBeamSideMoveCoef(element);

				return RecalculatePointForBeamLocation(element, point, vectorX, vectorY, h, b, coefh, coefb);
			}
			catch (Exception)
			{

			}

			return null;
		}

		private static XYZ RecalculatePointForBeamLocation(Element element, XYZ point, XYZ vectorX, XYZ vectorY, double h, double b, double coeffh, double coeffb)
		{
			double angleOne = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE) * -1;

			double a = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.Y_OFFSET_VALUE);

			double b2 = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.Z_OFFSET_VALUE);

			element.GetParameterValueAsInteger(BuiltInParameter.Z_JUSTIFICATION, 0);

			double beamlayer_correct = (b * coeffb - b2) * Math.Cos(angleOne) + h * coeffh * Math.Sin(angleOne);

			double beamlayer_unit = h * coeffh * Math.Cos(angleOne) - (b * coeffb - b2) * Math.Sin(angleOne);

			if (!a.IsDoublesEqual(0))
			{
				beamlayer_correct += a * Math.Sin(angleOne);

				beamlayer_unit += a * Math.Cos(angleOne);
			}

			vectorX = vectorX.Normalize();

			vectorY = vectorY.Normalize();

			XYZ newpoint = point + (vectorX * beamlayer_correct) + (vectorY * beamlayer_unit);

			return newpoint;
		}

		public static double GetBeamTopZDirectionMoveCoef(Element e)
		{
			double resw_coef = 0;
			if (e.GetParameter(BuiltInParameter.Y_JUSTIFICATION) != null)
			{
				int resw_zjustification = e.GetParameterValueAsInteger(BuiltInParameter.Z_JUSTIFICATION, 0);
				if (resw_zjustification == 1 || resw_zjustification == 2) //центр или конец отостит на половину
				{
					resw_coef = 0.5;
				}
				else if (resw_zjustification == 0) //начало
				{
					resw_coef = 0;
				}
				else //конец
				{
					resw_coef = 1;
				}
			}
			return resw_coef;
		}
		private static double GetBeamBottomZDirectionMoveCoef(Element e)
		{
			double resw_coef = 0;
			
			int resw_zjustification = e.GetParameterValueAsInteger(BuiltInParameter.Z_JUSTIFICATION, 0);
			if (resw_zjustification == 1 || resw_zjustification == 2) //центр или конец отостит на половину
			{
				resw_coef = -0.5;
			}
			else if (resw_zjustification == 0) //начало
			{
				resw_coef = -1;
			}
			else //конец
			{
				resw_coef = 0;
			}
			return resw_coef;
		}
		public static double GetBeamSideMoveCoef(Element e)
		{
			double resw_coef = 0;
			if (e.GetParameter(BuiltInParameter.Y_JUSTIFICATION) != null)
			{
				int resw_yjustification = e.GetParameterValueAsInteger(BuiltInParameter.Y_JUSTIFICATION, 0);
				if (resw_yjustification == 1 || resw_yjustification == 2) //центр или конец отостит на половину
				{
					resw_coef = 0;
				}
				else if (resw_yjustification == 3) //конец
				{
					resw_coef = -0.5;
				}
				else //начало
				{
					resw_coef = 0.5;
				}
			}
			return resw_coef;
		}
		public static Line GetTopBoundLine(Autodesk.Revit.ApplicationServices.Application oApplication, FamilyInstance beam)
		{
			try
			{
				if (beam.Location == null)
				{
					return null;
				}

				Location oLocation = beam.Location;

				if (!(oLocation is LocationCurve))
				{
					return null;
				}

				LocationCurve crvLoc = oLocation as LocationCurve;

				if (!(crvLoc.Curve is Line))
				{
					return null;
				}

				Line oLine = crvLoc.Curve as Line;

				XYZ pnt1 = oLine.GetEndPoint(0);

				XYZ pnt2 = oLine.GetEndPoint(1);

				double zMove = 0;

				double height = GetBeamH(beam);

				int zJust = beam.GetParameter(BuiltInParameter.BEAM_V_JUSTIFICATION).AsInteger();

				switch (zJust)
				{
					case 0://BY BEAM TOP
						zMove = 0;
						break;
					case 1://Center
						zMove = (height / 2);
						break;
					case 2://BY BEAM BOTTOM
						zMove = height;
						break;
					case 3://Other offset value
						Parameter prLevelOffset = beam.GetParameter(BuiltInParameter.BEAM_V_JUSTIFICATION_OTHER_VALUE);

						if (prLevelOffset != null)
						{
							zMove = prLevelOffset.AsDouble();

							double angle = beam.GetAngleWithHorizontalPlain();

							if (Math.Abs(angle) > 0.001)
							{
								zMove = zMove / Math.Cos(angle);
							}
						}
						break;
				}
				Line Level = LineUtils.NewLineBound(new XYZ(pnt1.X, pnt1.Y, pnt1.Z + zMove), new XYZ(pnt2.X, pnt2.Y, pnt2.Z + zMove));
				if (Math.Abs(beam.GetParameterValueAsDoubleNotNullable(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE)) > 0.001)
				{
					XYZ pnt = LineUtils.GetLineMiddle(Level);
					Line line1 = LineUtils.NewLineUnbound(pnt, new XYZ(0, 0, 1));

					List<Autodesk.Revit.DB.Face> faces = null;
					var list = IntersectionUtils.GetIntersections(line1, beam, ref faces)
					 .Select(point => new { point, dist = pnt.DistanceTo(point) })
					 .OrderBy(b => b.dist)
					 .Select(b => new { dist = b.dist, point = b.point })
					.FirstOrDefault();
					XYZ Target = null;
					XYZ Target1 = null;
					if (list != null && list.point != null && pnt.Z - list.point.Z > 0)
					{
						Target = new XYZ(LineUtils.GetEndPoint(Level, 0).X, LineUtils.GetEndPoint(Level, 0).Y, LineUtils.GetEndPoint(Level, 0).Z - (list.dist + 0.001));
						Target1 = new XYZ(LineUtils.GetEndPoint(Level, 1).X, LineUtils.GetEndPoint(Level, 1).Y, LineUtils.GetEndPoint(Level, 1).Z - (list.dist + 0.001));
					}
					else if (list != null)
					{
						Target = new XYZ(LineUtils.GetEndPoint(Level, 0).X, LineUtils.GetEndPoint(Level, 0).Y, LineUtils.GetEndPoint(Level, 0).Z + (list.dist + 0.001));
						Target1 = new XYZ(LineUtils.GetEndPoint(Level, 1).X, LineUtils.GetEndPoint(Level, 1).Y, LineUtils.GetEndPoint(Level, 1).Z + (list.dist + 0.001));
					}
					else
					{
						Target = new XYZ(LineUtils.GetEndPoint(Level, 0).X, LineUtils.GetEndPoint(Level, 0).Y, LineUtils.GetEndPoint(Level, 0).Z + (0.001));
						Target1 = new XYZ(LineUtils.GetEndPoint(Level, 1).X, LineUtils.GetEndPoint(Level, 1).Y, LineUtils.GetEndPoint(Level, 1).Z + (0.001));
					}
					Level = LineUtils.NewLineBound(Target, Target1);
				}
				return Level;
			}
			catch (Exception)
			{

			}

			return null;
		}

		/// <summary>
		/// Reads width and height of a family instance from its instance or type parameters
		/// </summary>
		/// <param name="oFamilyInstance"></param>
		/// <param name="Width"></param>
		/// <param name="Height"></param>
		public static void GetWidthAndHeight(this FamilyInstance oFamilyInstance, ref double Width, ref double Height)
		{
			Parameter prWidth = oFamilyInstance.GetParameter(BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM);
			Parameter prHeight = oFamilyInstance.GetParameter(BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM);

			if (prWidth == null || (prWidth != null && prWidth.AsDouble().IsDoublesEqual(0)))
			{
				prWidth = oFamilyInstance.GetParameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
			}

			if (prHeight == null || (prHeight != null && prHeight.AsDouble().IsDoublesEqual(0)))
			{
				prHeight = oFamilyInstance.GetParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
			}

			if (prWidth != null)
			{
				if (prWidth.StorageType == StorageType.Double)
				{
					Width = prWidth.AsDouble();
				}
			}
			if (prHeight != null)
			{
				if (prHeight.StorageType == StorageType.Double)
				{
					Height = prHeight.AsDouble();
				}
			}

			if (oFamilyInstance.Symbol != null)
			{
				if (Math.Abs(Width) < 0.001)
				{
					prWidth = oFamilyInstance.Symbol.GetParameter(BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM);

					if (prWidth == null || (prWidth != null && prWidth.AsDouble().IsDoublesEqual(0)))
					{
						prWidth = oFamilyInstance.Symbol.GetParameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
					}

					if (prWidth != null)
					{
						if (prWidth.StorageType == StorageType.Double)
						{
							Width = prWidth.AsDouble();
						}
					}
				}
				if (Math.Abs(Height) < 0.001)
				{
					prHeight = oFamilyInstance.Symbol.GetParameter(BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM);

					if (prHeight == null || (prHeight != null && prHeight.AsDouble().IsDoublesEqual(0)))
					{
						prHeight = oFamilyInstance.Symbol.GetParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
					}

					if (prHeight != null)
					{
						if (prHeight.StorageType == StorageType.Double)
						{
							Height = prHeight.AsDouble();
						}
					}
				}
			}

			if (prWidth == null)
			{
				Width = GetWidthByName(oFamilyInstance);
			}

			if (prHeight == null)
			{
				Height = GetHeightByName(oFamilyInstance);
			}
		}
		public static double GetWidthByName(FamilyInstance oFamilyInstance)
		{
			string[] sHeights = Properties.Resources.mlWidth.Split(';');
			foreach (string s in sHeights)
			{
				Parameter prWidth = oFamilyInstance.GetParameter(s);
				if (prWidth != null)
				{
					if (prWidth.StorageType == StorageType.Double)
					{
						return prWidth.AsDouble();
					}
				}
			}
			foreach (string s in sHeights)
			{
				Parameter prWidth = oFamilyInstance.Symbol.GetParameter(s);
				if (prWidth != null)
				{
					if (prWidth.StorageType == StorageType.Double)
					{
						return prWidth.AsDouble();
					}
				}
			}
			return 0;
		}
		public static double GetHeightByName(FamilyInstance oFamilyInstance)
		{
			string[] sHeights = Properties.Resources.mlHeight.Split(';');
			foreach (string s in sHeights)
			{
				Parameter prHeight = oFamilyInstance.GetParameter(s);
				if (prHeight != null)
				{
					if (prHeight.StorageType == StorageType.Double)
					{
						return prHeight.AsDouble();
					}
				}
			}
			foreach (string s in sHeights)
			{
				Parameter prHeight = oFamilyInstance.Symbol.GetParameter(s);
				if (prHeight != null)
				{
					if (prHeight.StorageType == StorageType.Double)
					{
						return prHeight.AsDouble();
					}
				}
			}
			return 0;
		}
		public static double GetBeamBTransformed(Element oBeam)
		{
			double b = 0;

			bool way = GetBeamTransformedWay(oBeam);
			try
			{
				if (way)
				{
					b = GetBeamB(oBeam);
				}
				else
				{
					b = GetBeamH(oBeam);
				}
			}
			catch (Exception)
			{

			}

			return b;
		}
		public static double GetBeamHTransformed(Element oBeam)
		{
			double b = 0;

			bool way = GetBeamTransformedWay(oBeam);
			try
			{
				if (way)
				{
					b = GetBeamH(oBeam);
				}
				else
				{
					b = GetBeamB(oBeam);
				}
			}
			catch (Exception)
			{

			}

			return b;
		}
		/// <summary>
		/// Returns false when the width and height of the beam section have to be swapped
		/// </summary>
		/// <param name="oBeam"></param>
		/// <returns></returns>
		public static bool GetBeamTransformedWay(Element oBeam)
		{
			bool way = true;

			try
			{
				FamilyInstance fi_Beam = oBeam as FamilyInstance;
				if (fi_Beam != null)
				{
					if (fi_Beam.StructuralUsage == StructuralInstanceUsage.HorizontalBracing
						|| fi_Beam.StructuralUsage == StructuralInstanceUsage.VerticalBracing)//если рассчитывается горизонтальные или вертикальные связи
					{
						way = !way;
					}

					double de_bend = (double)fi_Beam.GetParameterValue(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE);

					if (!(Math.Abs(de_bend) <= 0.2617993877991495 || Math.Abs(Math.PI - de_bend) <= 0.2617993877991495))//cross-section rotated by more than 15 degrees from 0 and from 180
					{
						way = !way;
					}
				}
			}
			catch (Exception)
			{
				
			}

			return way;
		}

		/// <summary>
		/// Checks whether the line is collinear with the beam location line
		/// </summary>
		/// <param name="oLine"></param>
		/// <param name="beam"></param>
		/// <returns></returns>
		public static bool CheckLocationLineColinearityWithBeamLocationLine(this Line oLine, Element beam)
		{
			bool result = false;
			try
			{
				Line oLineLocationCurve = GetLocationCurveForBeam(beam);

				if (oLineLocationCurve != null)
				{
					result = oLine.IsCollinearCurves(oLineLocationCurve);
				}
				else
				{
					result = true;
				}

			}
			catch
			{
			}

			return result;
		}
		
		public static Line GetLocationCurveForBeam(Element beam)
		{
			Line oLine = null;
			try
			{
				if (beam.Location != null)
				{
					if (beam.Location is LocationCurve)
					{
						oLine = (beam.Location as LocationCurve).Curve as Line;
					}
					else if (beam is FamilyInstance && beam.Location is LocationPoint)
					{
						FamilyInstance fiBeam = beam as FamilyInstance;
						if (fiBeam != null)
						{
							Transform trCurFit = fiBeam.GetTransform();
							if (trCurFit != null)
							{
								XYZ vFaceOrientate = (beam.Location as LocationPoint).Point;
								XYZ vEndFaceOrientate = (trCurFit.BasisZ * 3) + vFaceOrientate;
								
								oLine = LineUtils.NewLineBound(vFaceOrientate, vEndFaceOrientate);
							}
						}
					}
				}
			}
			catch
			{
			}

			return oLine; 
		}

		public static XYZ GetBeamLocationLineVector(Element beam)
		{
			Line oBeamLine = BeamUtils.GetLocationCurveForBeam(beam);

			return oBeamLine.GetVectorOfCurve();
		}
		public static XYZ GetBeamLocationLineVectorPositive(Element beam)
		{
			Line oBeamLine = BeamUtils.GetLocationCurveForBeam(beam);

			return oBeamLine.GetVectorOfCurveByToPositiveDirection();
		}

		public static void GetOuterIntersectionDataFromBeam(UIApplication _uiApp, Element beam, Line oLine, ref List<XYZ> outerIntersectionPoints, ref List<Tuple<Face, Transform>> outerFaces)
		{
			try
			{
				Transform outerFaceRefTransform = null;
				List<Face> outerFaceRefs = null;
				List<XYZ> intersections = IntersectionUtils.FindIntersectionsMethodEPP(oLine, beam, ref outerFaceRefs, _uiApp.ActiveUIDocument.Document.Application, ref outerFaceRefTransform);
				
				if (intersections != null && intersections.Count > 1)
				{
					List<Tuple<Face, XYZ>> lItems = new List<Tuple<Face, XYZ>>();
					for (int i = 0; i < intersections.Count; i++)
					{
						lItems.Add(new Tuple<Face, XYZ>(outerFaceRefs[i], intersections[i]));
					}
					lItems = FaceUtils.FindNearestFacesToLineEndPoints(oLine, lItems);

					if (lItems != null && lItems.Count == 2)
					{
						outerFaces.Add(new Tuple<Face, Transform>(lItems[0].Item1, outerFaceRefTransform));

						outerIntersectionPoints.Add(lItems[0].Item2);

						outerFaces.Add(new Tuple<Face, Transform>(lItems[1].Item1, outerFaceRefTransform));

						outerIntersectionPoints.Add(lItems[1].Item2);

						return;
					}
				}

				List<Face> lfaces = FaceUtils.GetFacesAll(beam);

				if (lfaces != null && lfaces.Count > 1)
				{
					List<Tuple<Face, XYZ>> lItems = IntersectionUtils.GetIntersectingFaces(oLine, lfaces);
					if (lItems != null && lItems.Count > 1)
					{
						lItems = FaceUtils.FindNearestFacesToLineEndPoints(oLine, lItems);

						if (lItems != null && lItems.Count == 2)
						{
							outerFaces.Add(new Tuple<Face, Transform>(lItems[0].Item1, null));

							outerIntersectionPoints.Add(lItems[0].Item2);

							outerFaces.Add(new Tuple<Face, Transform>(lItems[1].Item1, null));

							outerIntersectionPoints.Add(lItems[1].Item2);
						}
					}
				}
				
			}
			catch
			{
				
			}
		}
		
		public static double GetTF(Element beam)
		{
			if (beam != null)
			{
				Parameter pr_tf = null;
				return GetBeamTF(beam, out pr_tf);
			}
			return 0;
		}
		public static double GetB(this Element beam)
		{
			if (beam != null)
			{
				Parameter pr_b = null;
				return GetBeamB(beam, out pr_b);
			}
			return 0;
		}
		public static double GetH(this Element beam)
		{
			if (beam != null)
			{
				Parameter pr_h = null;
				return GetBeamH(beam, out pr_h);
			}
			return 0;
		}
		public static Parameter GetBParameter(Element beam)
		{
			Parameter pr_b = null;
			if (beam != null)
			{
				GetBeamB(beam, out pr_b);
			}
			return pr_b;
		}
		public static Parameter GetHParameter(Element beam)
		{
			Parameter pr_h = null;
			if (beam != null)
			{
				GetBeamH(beam, out pr_h);
			}
			return pr_h;
		}


		/// <summary>
		/// Flips the beam facing when it is not flipped yet
		/// </summary>
		/// <param name="beam"></param>
		/// <param name="rightDir"></param>
		/// <returns></returns>
		public static bool FlipFacingIfNeeded(FamilyInstance beam, XYZ rightDir)
		{
			bool res = false;
			try
			{
				if (beam != null && beam.CanFlipFacing)
				{
					res = true;
					if (!beam.FacingFlipped)
					{
						res = beam.flipFacing();
					}
				}
			}
			catch
			{
				
			}
			return res;
		}

		public static FamilyInstance _CreateBeam(UIApplication uiApp, FamilyInstance element, FamilySymbol optimalBeam)
		{
			double width = 0;
			double height = 0;
			GetWidthAndHeight(element, ref width, ref height);

			LocationPoint pointb2 = element.Location as LocationPoint;
			Level level = element.Level();

			XYZ newpos = new XYZ(pointb2.Point.X, pointb2.Point.Y, pointb2.Point.Z + height + GetBeamH(optimalBeam) - level.Elevation);
			return CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, newpos, optimalBeam, level, StructuralType.Beam);
		}
		public static FamilyInstance CreateCurtainBeam(UIApplication uiApp, Wall curtainWall, FamilySymbol optimalCurtainBeam)
		{
			double width = 0;
			double height = 0;

			width = curtainWall.Width;

			double LengthWall = curtainWall.GetParameter("Length").AsDouble();
			height = curtainWall.GetParameter("Unconnected Height").AsDouble();
			double curtainwall_vetflip = curtainWall.GetParameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

			XYZ middlepointb2 = LineUtils.GetLineMiddle(((curtainWall.Location as LocationCurve).Curve) as Line);

			Level level = curtainWall.Level();
			XYZ newpos = new XYZ(middlepointb2.X, middlepointb2.Y, middlepointb2.Z + height + GetBeamH(optimalCurtainBeam) + curtainwall_vetflip - level.Elevation);

			return CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, newpos, optimalCurtainBeam, level, StructuralType.Beam);
		}

		public static void RotateBeamByVector(FamilyInstance fi , XYZ direction)
		{
			if(fi != null)
			{
				DocumentRefreshUtils.RegenerateDocument(fi.Document);
				Line axis;
				double angle = fi.FacingOrientation.AngleOnPlaneTo(direction, XYZ.BasisZ);
				if (angle > 0.001 && !angle.IsDoublesEqual(2*Math.PI))
				{
					axis = fi.GetLocationCurveCurve() as Line;
					ElementTransformUtils.RotateElement(fi.Document, fi.Id,
										axis, angle);
					DocumentRefreshUtils.RegenerateDocument(fi.Document);
					angle = fi.FacingOrientation.AngleOnPlaneTo(direction, XYZ.BasisZ);
					if (angle > 0.001 && !angle.IsDoublesEqual(2 * Math.PI))
					{
						axis = LineUtils.NewLineUnbound(fi.GetLocationCurveCurve().GetEndPoint(0), XYZ.BasisZ);
						ElementTransformUtils.RotateElement(fi.Document, fi.Id,
											axis, angle);
						DocumentRefreshUtils.RegenerateDocument(fi.Document);
					}
				}
			}
		}
		public static void _RotateBeam(UIApplication uiApp, FamilyInstance element, FamilyInstance beam)
		{
			LocationPoint pointb2 = element.Location as LocationPoint;

			Location location = beam.Location;

			double num = 0;
			if (element.FacingOrientation.X > 0)
			{
				num = beam.FacingOrientation.AngleTo(element.FacingOrientation);
				num += (Math.PI);
			}
			else
			{
				XYZ newDirection = new XYZ(-element.FacingOrientation.X, element.FacingOrientation.Y, 0);
				num = beam.FacingOrientation.AngleTo(-newDirection);
			}
			Line unbound = LineUtils.NewLineBound(pointb2.Point, pointb2.Point - new XYZ(0, 0, 1));

			TransformationUtils.RotateElement(uiApp.ActiveUIDocument.Document, beam.Id, unbound, num, true);
		}
		public static void _MoveBeam(UIApplication uiApp, FamilyInstance element, FamilyInstance beam, double offdist)
		{
			Wall host = element.Host as Wall;
			bool flag = false;
			if (host != null)
			{
				CompoundStructure compoundStructure = host.WallType.GetCompoundStructure();

				if (compoundStructure != null)
				{
					IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();

					if (layers != null)
					{
						foreach (CompoundStructureLayer cs in layers)
						{
							if (cs.Function == MaterialFunctionAssignment.Structure)
							{
								flag = true;
							}
						}
						if (flag)
						{
							double totalwidth = 0;
							double width = 0;
							bool flagstructure = false;
							foreach (CompoundStructureLayer cs in layers)
							{
								totalwidth = totalwidth + cs.Width;
								if (!flagstructure)
								{
									if (cs.Function == MaterialFunctionAssignment.Structure)
									{
										width = width + (cs.Width / 2);
										flagstructure = true;
									}
									else
									{
										width = width + cs.Width;
									}
								}
							}
							double smo = (totalwidth / 2) - width;

							TransformationUtils.MoveElement(beam, host.Orientation.Normalize() * (smo + offdist), true);
						}
					}
				}
			}
		}
		public static void RotateCurtainBeam(UIApplication uiApp, Wall curtainWall, FamilyInstance beam)
		{
			Location location = beam.Location;

			XYZ middlepointb2 = LineUtils.GetLineMiddle(((curtainWall.Location as LocationCurve).Curve) as Line);

			double num = 0;
			if (curtainWall.Orientation.X > 0)
			{
				num = beam.FacingOrientation.AngleTo(curtainWall.Orientation);
				num += (Math.PI);
			}
			else
			{
				XYZ newDirection = new XYZ(-curtainWall.Orientation.X, curtainWall.Orientation.Y, 0);
				num = beam.FacingOrientation.AngleTo(-newDirection);
			}
			Line unbound = LineUtils.NewLineBound(middlepointb2, middlepointb2 - new XYZ(0, 0, 1));

			TransformationUtils.RotateElement(uiApp.ActiveUIDocument.Document, beam.Id, unbound, num, true);
		}

		public static void Insert(UIApplication uiApp, HashSet<Element> relatedElements, HashSet<FamilySymbol> family, string quantity, string SortOptimization, bool fixType)
		{
			List<FamilySymbol> symbols = new List<FamilySymbol>();
			int Count = Convert.ToInt16(quantity);
			if (fixType)
			{
				foreach (FamilySymbol f in family)
				{
					symbols.Add(f);
				}
			}
			else
			{
				foreach (FamilySymbol f in family)
				{
					List<FamilySymbol> symbol = f.Family.Symbols();
					if (!CollectionUtils.IsNullOrEmptyIList(symbol))
						symbols.AddRange(symbol);
				}
			}
			

			foreach (Element element in relatedElements)
			{
				if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
				{
					if (element is FamilyInstance)
					{

						FamilyInstance fi = element as FamilyInstance;

						FamilySymbol optimalBeam = null;
						FamilySymbol[] optimalBeamArr = new FamilySymbol[2];
						if (Count == 1)
						{
							optimalBeam = _FindOptimalBeam(uiApp, fi, symbols, SortOptimization);
						}
						else if(Count == 2)
						{
							optimalBeamArr = FindOptimalBeamSet(uiApp, fi, symbols, SortOptimization);
						}

						if (Count == 1)
						{
							if (optimalBeam == null)
							{
								continue;
							}
							FamilyInstance newBeam = _CreateBeam(uiApp, fi, optimalBeam);
							int id_host = fi.Id.IntegerValue;

							Parameter pr_HostID = newBeam.GetParameter("HostID");
							if (pr_HostID != null)
							{
								pr_HostID.Set(id_host);
							}
							_RotateBeam(uiApp, fi, newBeam);
							_MoveBeam(uiApp, fi, newBeam, 0);
							continue;
						}
						else if (Count == 2)
						{
							if (optimalBeamArr[1] == null)
							{
								if (optimalBeamArr[0] == null)
								{
									continue;
								}
								FamilyInstance newBeam = _CreateBeam(uiApp, fi, optimalBeamArr[0]);
								int id_host = fi.Id.IntegerValue;
	
								Parameter pr_HostID = newBeam.GetParameter("HostID");
								if (pr_HostID != null)
								{
									pr_HostID.Set(id_host);
								}
								_RotateBeam(uiApp, fi, newBeam);
								_MoveBeam(uiApp, fi, newBeam, 0);
								continue;
							}
							Wall host = fi.Host as Wall;
							double totalwidth = 0;
							if (host == null)
							{
								continue;
							}
							CompoundStructure compoundStructure = host.WallType.GetCompoundStructure();
							if (compoundStructure == null)
							{
								continue;
							}
							IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();

							if (layers == null)
							{
								continue;
							}

							foreach (CompoundStructureLayer cs in layers)
							{
								if (cs.Function == MaterialFunctionAssignment.Structure)
								{
									totalwidth = cs.Width;
									break;
								}
							}

							FamilyInstance newBeam1 = _CreateBeam(uiApp, fi, optimalBeamArr[0]);

							FamilyInstance newBeam2 = _CreateBeam(uiApp, fi, optimalBeamArr[1]);

							int id_host2 = fi.Id.IntegerValue;

							Parameter pr_HostID1 = newBeam1.GetParameter("HostID");
							Parameter pr_HostID2 = newBeam2.GetParameter("HostID");
							if (pr_HostID1 != null)
							{
								pr_HostID1.Set(id_host2);
							}
							if (pr_HostID2 != null)
							{
								pr_HostID2.Set(id_host2);
							}
							_RotateBeam(uiApp, fi, newBeam1);
							_RotateBeam(uiApp, fi, newBeam2);
							
							double b1 = (optimalBeamArr[0].GetParameter("b")).AsDouble();
							double b2 = (optimalBeamArr[1].GetParameter("b")).AsDouble();

							double b1b2widths = b1 +b2;

							double smo = totalwidth - b1b2widths;

							if (b1 == b2)
							{
								_MoveBeam(uiApp, fi, newBeam1, b1 / 2);
								_MoveBeam(uiApp, fi, newBeam2, -b1 / 2);
							}
							else if (b1 < b2)
							{
								_MoveBeam(uiApp, fi, newBeam1, totalwidth / 2 + b1 / 2);
								_MoveBeam(uiApp, fi, newBeam2, totalwidth / 2 - b2 / 2);
							}
							else if (b1 > b2)
							{
								_MoveBeam(uiApp, fi, newBeam1, totalwidth / 2 - b1 / 2 - smo);
								_MoveBeam(uiApp, fi, newBeam2, totalwidth / 2 + b2 / 2 - smo);
							}
						}
						continue;
					}
				}

				FamilySymbol optimalCurtainBeam = null;
				{
					Wall curtainWall = element as Wall;
					if (curtainWall == null)
					{
						continue;
					}
					string kind = curtainWall.WallType.Kind.ToString();
					if (curtainWall.WallType.Kind == WallKind.Curtain)
					{
						optimalCurtainBeam = FindCurtainOptimalBeam(uiApp, curtainWall, symbols, SortOptimization);
						if (optimalCurtainBeam == null)
						{
							continue;
						}

						FamilyInstance newCurtainBeam = CreateCurtainBeam(uiApp, curtainWall, optimalCurtainBeam);

						RotateCurtainBeam(uiApp, curtainWall, newCurtainBeam);

						
					}
				}
			}
		}

		public static FamilyInstance Insert(Document doc, Curve curve, FamilySymbol beamType, bool NonStructural = false)
		{
			List<Level> LevelList = LevelUtils.GetDocumentLevels(doc);

			return Insert(doc, curve, beamType, LevelList, NonStructural);
		}
		public static FamilyInstance Insert(Document doc, Curve curve, FamilySymbol BeamType, List<Level> LevelList, bool NonStructural = false)
		{
			Level oBeamLevel = null;

			double PointHEndPosition = Math.Max(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z);

			double PointLEndPosition = Math.Min(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z);

			foreach (Level item in LevelList)
			{
				if (Math.Round(item.ProjectElevation,5) > Math.Round(PointLEndPosition,5))
				{
					if (oBeamLevel != null)
					{
						break;
					}
				}
				oBeamLevel = item;
			}
			return Insert(doc, curve, BeamType, oBeamLevel, NonStructural);
		}
		
		public static FamilyInstance Insert(Document doc, Curve curve, FamilySymbol beamSymbol, Level oBeamLevel, bool NonStructural = false)
		{
			if (oBeamLevel == null)
			{
				return null;
			}
			
			FamilyInstance oBeam = null;
			
			if (!NonStructural)
			{
				if (curve.IsCurveVertical())
				{
					oBeam = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(doc, curve.GetEndPoint(0), beamSymbol, oBeamLevel, StructuralType.Beam);

					if (oBeam == null)
					{
						return null;
					}

					Parameter prBeamLevel = oBeam.GetParameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);

					if (!prBeamLevel.IsReadOnly)
					{
						if (prBeamLevel.AsElementId().IntegerValue != oBeamLevel.Id.IntegerValue)
						{
							ParameterUtils.SetParameterValue(prBeamLevel, oBeamLevel.Id);
						}
					}

					LocationCurve lcLocation = oBeam.GetLocationCurve();

					if (lcLocation != null)
					{
						lcLocation.Curve = curve;
					}

					Parameter prStart = oBeam.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
					Parameter prEnd = oBeam.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);

					prStart.Set(curve.GetEndPoint(0).Z - oBeamLevel.ProjectElevation);
					prEnd.Set(curve.GetEndPoint(1).Z - oBeamLevel.ProjectElevation);
				}
				else
				{
					XYZ pointStart = new XYZ(curve.GetEndPoint(0).X, curve.GetEndPoint(0).Y, oBeamLevel.ProjectElevation);
					XYZ pointEnd = new XYZ(curve.GetEndPoint(1).X, curve.GetEndPoint(1).Y, oBeamLevel.ProjectElevation);
					Line oBeamLocation = LineUtils.NewLine(pointStart, pointEnd, true);

					oBeam = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(doc, curve.GetEndPoint(0), beamSymbol, oBeamLevel, StructuralType.Beam);

					if (oBeam == null)
					{
						return null;
					}

					Parameter prBeamLevel = oBeam.GetParameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);

					if (!prBeamLevel.IsReadOnly)
					{
						if (prBeamLevel.AsElementId().IntegerValue != oBeamLevel.Id.IntegerValue)
						{
							ParameterUtils.SetParameterValue(prBeamLevel, oBeamLevel.Id);
						}
					}

					LocationCurve lcLocation = oBeam.GetLocationCurve();

					if (lcLocation != null)
					{
						lcLocation.Curve = oBeamLocation;
					}

					Parameter prStart = oBeam.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
					Parameter prEnd = oBeam.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);

					prStart.Set(curve.GetEndPoint(0).Z - oBeamLevel.ProjectElevation);
					prEnd.Set(curve.GetEndPoint(1).Z - oBeamLevel.ProjectElevation);
				}
			}
			else
			{
				XYZ pointStart = new XYZ(curve.GetEndPoint(0).X, curve.GetEndPoint(0).Y, oBeamLevel.ProjectElevation);
				XYZ pointEnd = new XYZ(curve.GetEndPoint(1).X, curve.GetEndPoint(1).Y, oBeamLevel.ProjectElevation);
				Line oBeamLocation = LineUtils.NewLine(pointStart, pointEnd, true);

				oBeam = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(doc, curve, beamSymbol, oBeamLevel, StructuralType.NonStructural);

				if (oBeam == null)
				{
					return null;
				}

				Parameter prBeamLevel = oBeam.GetParameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);

				if (!prBeamLevel.IsReadOnly)
				{
					if (prBeamLevel.AsElementId().IntegerValue != oBeamLevel.Id.IntegerValue)
					{
						ParameterUtils.SetParameterValue(prBeamLevel, oBeamLevel.Id);
					}
				}

				LocationCurve lcLocation = oBeam.GetLocationCurve();

				if (lcLocation != null)
				{
					lcLocation.Curve = oBeamLocation;
				}

				Parameter prStart = oBeam.GetParameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);

				prStart.Set(curve.GetEndPoint(0).Z - oBeamLevel.ProjectElevation);
			}
			
			return oBeam;
		}

		public static FamilySymbol FindCurtainOptimalBeam(UIApplication uiApp, Wall curtainWall, List<FamilySymbol> list, string SortOptimization)
		{
			FamilySymbol optimalBeam = null;

			double width = 0;
			double height = 0;

			width = curtainWall.Width;

			double LengthWall = curtainWall.GetParameter("Length").AsDouble();
			double LengthOptimal = double.MaxValue;
			foreach (var symbol in list)
			{
				double LengthElement = symbol.GetParameter("Length").AsDouble();

				double MinSupport = symbol.GetParameter("MinSupport").AsDouble();

				double lengthdiff = LengthElement - LengthWall - (2 * MinSupport);

				if (lengthdiff >= 0 && lengthdiff < LengthOptimal)
				{
					LengthOptimal = lengthdiff;

					optimalBeam = symbol;
				}
			}
			return optimalBeam;
		}
		/// <summary>
		/// Метод поиска оптимальной балки
		/// </summary>
		/// <param name="uiApp"></param>
		/// <param name="element"></param>
		/// <param name="list"></param>
		/// <param name="SortOptimization"></param>
		/// <returns></returns>
		public static FamilySymbol _FindOptimalBeam(UIApplication uiApp, FamilyInstance element, List<FamilySymbol> list, string SortOptimization)
		{
			Wall host = element.Host as Wall;

			double totalwidth = 0;
			if (host != null)
			{
				CompoundStructure compoundStructure = host.WallType.GetCompoundStructure();
				if (compoundStructure != null)
				{
					IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();

					if (layers != null)
					{
						foreach (CompoundStructureLayer cs in layers)
						{
							if (cs.Function == MaterialFunctionAssignment.Structure)
							{
								totalwidth = cs.Width;
								break;
							}
						}
					}
				}
			}

			double width = 0;
			double height = 0;

			GetWidthAndHeight(element, ref width, ref height);

			double LengthOptimal = double.MaxValue;
			double WidthOptimal = double.MaxValue;
			FamilySymbol optimalBeam = null;

			foreach (var symbol in list)
			{
				double b = symbol.GetParameter("b").AsDouble();

				double LengthElement = symbol.GetParameter("Length").AsDouble();

				double MinSupport = symbol.GetParameter("MinSupport").AsDouble();

				double lengthdiff = LengthElement - width - (2 * MinSupport);

				double smo = totalwidth - b;
				if (SortOptimization == "W")
				{
					if (Math.Abs(smo) <= WidthOptimal)
					{
						WidthOptimal = Math.Abs(smo);
						if (lengthdiff >= 0 && lengthdiff < LengthOptimal)
						{
							LengthOptimal = lengthdiff;

							optimalBeam = symbol;
						}

					}
				}
				else if (SortOptimization == "L")
				{
					if (lengthdiff >= 0 && lengthdiff < LengthOptimal)
					{
						LengthOptimal = lengthdiff;
						if (Math.Abs(smo) <= WidthOptimal)
						{
							WidthOptimal = Math.Abs(smo);

							optimalBeam = symbol;
						}
					}
				}
			}

			return optimalBeam;
		}
		/// <summary>
		/// Метод поиска оптимальной балки
		/// </summary>
		/// <param name="uiApp"></param>
		/// <param name="element"></param>
		/// <param name="list"></param>
		/// <param name="SortOptimization"></param>
		/// <returns></returns>
		public static FamilySymbol[] FindOptimalBeamSet(UIApplication uiApp, FamilyInstance element, List<FamilySymbol> list, string SortOptimization)
		{
			Wall host = element.Host as Wall;

			double totalwidth = 0;
			FamilySymbol[] res = new FamilySymbol[2];
			if (host != null)
			{
				CompoundStructure compoundStructure = host.WallType.GetCompoundStructure();
				if (compoundStructure != null)
				{
					IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();

					if (layers != null)
					{
						foreach (CompoundStructureLayer cs in layers)
						{
							if (cs.Function == MaterialFunctionAssignment.Structure)
							{
								totalwidth = cs.Width;
								break;
							}
						}

						double width = 0;
						double height = 0;

						GetWidthAndHeight(element, ref width, ref height);

						FamilySymbol optimalBeam = null;
						FamilySymbol optimalBeamSecond = null;
						HashSet<double> optimal = new HashSet<double>();
						HashSet<double> allOptimal = new HashSet<double>();
						double LengthOptimal = double.MaxValue;
						double LengthOptimalChord = 0;
						double WidthOptimalChord = 0;
						if (SortOptimization == "L")
						{
							foreach (var symbol in list)
							{
								double LengthElement = symbol.GetParameter("Length").AsDouble();

								double MinSupport = symbol.GetParameter("MinSupport").AsDouble();

								double lengthdiff = LengthElement - width - (2 * MinSupport);

								if (lengthdiff >= 0 && lengthdiff < LengthOptimal)
								{
									LengthOptimal = lengthdiff;
									LengthOptimalChord = LengthElement;
								}
							}
						}
						else if (SortOptimization == "W")
						{
							for (int i = 0; i < list.Count(); i++)
							{
								double LengthElement = list.ElementAt(i).GetParameter("b").AsDouble();
								
								for (int j = 0; j < list.Count(); j++)
								{
									double LengthElement1 = list.ElementAt(j).GetParameter("b").AsDouble();
									double smo = totalwidth - LengthElement - LengthElement1;

									allOptimal.Add(Math.Abs(smo));
									if (allOptimal.Min() >= Math.Abs(smo))
									{
										WidthOptimalChord = (LengthElement + LengthElement1);
									}
								}
							}
						}
						if (SortOptimization == "L")
						{
							for (int i = 0; i < list.Count(); i++)
							{
								double LengthElement = list.ElementAt(i).GetParameter("b").AsDouble();
								double d_chord_this = list.ElementAt(i).GetParameter("d").AsDouble();
								double LengthElementLength = list.ElementAt(i).GetParameter("Length").AsDouble();
								double MinSupport = list.ElementAt(i).GetParameter("MinSupport").AsDouble();

								if (LengthElementLength != LengthOptimalChord)
									continue;

								for (int j = 0; j < list.Count(); j++)
								{

									double LengthElement1 = list.ElementAt(j).GetParameter("b").AsDouble();
									double d_chord_next = list.ElementAt(j).GetParameter("d").AsDouble();
									double LengthElementLength1 = list.ElementAt(j).GetParameter("Length").AsDouble();
									double MinSupport1 = list.ElementAt(j).GetParameter("MinSupport").AsDouble();
									if (LengthElementLength1 != LengthOptimalChord)
									{
										continue;
									}

									double lengthdiff = totalwidth - LengthElement - LengthElement1;

									
									if (lengthdiff >= 0)
									{
										optimal.Add(Math.Abs(lengthdiff));

										if (MinSupport == MinSupport1 && d_chord_this == d_chord_next)
										{
											if (optimal.Min() >= lengthdiff)
											{
												optimalBeam = list.ElementAt(i);

												optimalBeamSecond = list.ElementAt(j);

												res[0] = optimalBeam;

												res[1] = optimalBeamSecond;
											}
										}

									}
								}
							}
						}
						else if (SortOptimization == "W")
						{
							for (int i = 0; i < list.Count(); i++)
							{
								double LengthElement = list.ElementAt(i).GetParameter("b").AsDouble();
								double d_chord_this = list.ElementAt(i).GetParameter("d").AsDouble();
								double LengthElementLength = list.ElementAt(i).GetParameter("Length").AsDouble();
								double MinSupport = list.ElementAt(i).GetParameter("MinSupport").AsDouble();

								for (int j = 0; j < list.Count(); j++)
								{

									double LengthElement1 = list.ElementAt(j).GetParameter("b").AsDouble();
									double d_chord_next = list.ElementAt(j).GetParameter("d").AsDouble();
									double LengthElementLength1 = list.ElementAt(j).GetParameter("Length").AsDouble();
									double MinSupport1 = list.ElementAt(j).GetParameter("MinSupport").AsDouble();

									if ((LengthElement + LengthElement1) == WidthOptimalChord && LengthElementLength == LengthElementLength1 && MinSupport == MinSupport1 && d_chord_this == d_chord_next)
									{
										double lengthdiff = LengthElementLength - width - (2 * MinSupport);

										if (lengthdiff >= 0 && lengthdiff < LengthOptimal)
										{
											LengthOptimal = lengthdiff;

											optimalBeam = list.ElementAt(i);

											optimalBeamSecond = list.ElementAt(j);

											res[0] = optimalBeam;

											res[1] = optimalBeamSecond;

										}
									}
								}
							}
						}

						if (optimalBeam == null && optimalBeamSecond == null)
						{
							optimalBeam = _FindOptimalBeam(uiApp, element, list, SortOptimization);
							res[0] = optimalBeam;
						}
					}
				}
			}

			return res;
		}

		public static List<Line> GetBeamEdges(Autodesk.Revit.Creation.Application appCreate, FamilyInstance oMainBeam)
		{
			List<Line> lLeftEdges_Kind = new List<Line>();
			GeometryElement geomMainElem = oMainBeam.GetGeometryElement(appCreate, null);
			if (geomMainElem != null)
			{
				foreach (GeometryObject geomMainObj in geomMainElem)
				{
					if (geomMainObj != null && geomMainObj is Solid)
					{
						Solid solid = geomMainObj as Solid;
						if(solid != null)
						{
							if (solid.Edges != null)
							{
								EdgeArrayIterator fcIterator = solid.Edges.ForwardIterator();
								while (fcIterator.MoveNext())
								{
									if (fcIterator.Current is Edge)
									{
										IList<XYZ> xyz_ar = (fcIterator.Current as Edge).Tessellate();
										Line oLeftEdge_Kind = null;
										try
										{
											oLeftEdge_Kind = LineUtils.NewLine(xyz_ar[0], xyz_ar[1], true);
										}
										catch (Exception)
										{
											continue;
										}
										lLeftEdges_Kind.Add(oLeftEdge_Kind);
									}
								}
							}
						}
					}
					if (geomMainObj != null && geomMainObj is GeometryInstance)
					{
						GeometryElement instanceGeometryElement = geomMainObj.GetInstanceGeometryElementFromGeometryInstance();
						if (instanceGeometryElement != null)
						{
							foreach (GeometryObject instObj in instanceGeometryElement)
							{
								if (instObj != null && instObj is Solid)
								{
									Solid solid = instObj as Solid;
									if (solid != null)
									{
										if (solid.Edges != null)
										{
											EdgeArrayIterator fcIterator = solid.Edges.ForwardIterator();
											while (fcIterator.MoveNext())
											{
												if (fcIterator.Current is Edge)
												{
													IList<XYZ> xyz_ar = (fcIterator.Current as Edge).Tessellate();
													Line oLeftEdge_Kind = null;
													try
													{
														oLeftEdge_Kind = LineUtils.NewLine(xyz_ar[0], xyz_ar[1], true);
													}
													catch (Exception)
													{
														continue;
													}
													lLeftEdges_Kind.Add(oLeftEdge_Kind);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return lLeftEdges_Kind;
		}
		public static bool FindIntersection(Autodesk.Revit.Creation.Application appCreate, Line oMainLine, FamilyInstance oBeam)
		{
			if (oMainLine != null && oBeam != null && appCreate != null)
			{
				GeometryElement geomMainElem = oBeam.GetGeometryElement(appCreate, null);
				if (geomMainElem != null)
				{
					foreach (GeometryObject geomMainObj in geomMainElem)
					{
						if (geomMainObj != null && geomMainObj is Solid)
						{
							Solid solid = geomMainObj as Solid;
							if (solid != null)
							{
								if (solid.Faces != null)
								{
									FaceArrayIterator fcIterator = solid.Faces.ForwardIterator();
									while (fcIterator.MoveNext())
									{
										if (fcIterator.Current is Autodesk.Revit.DB.Face)
										{
											if ((fcIterator.Current as Autodesk.Revit.DB.Face).Intersect(oMainLine) == SetComparisonResult.Overlap)
											{
												return true;
											}
										}
									}
								}
							}
						}
						if (geomMainObj != null && geomMainObj is GeometryInstance)
						{
							GeometryElement instanceGeometryElement = geomMainObj.GetInstanceGeometryElementFromGeometryInstance();
							if (instanceGeometryElement != null)
							{
								foreach (GeometryObject instObj in instanceGeometryElement)
								{
									if (instObj != null && instObj is Solid)
									{
										Solid solid = instObj as Solid;
										if (solid != null)
										{
											if (solid.Faces != null)
											{
												FaceArrayIterator fcIterator = solid.Faces.ForwardIterator();
												while (fcIterator.MoveNext())
												{
													if (fcIterator.Current is Autodesk.Revit.DB.Face)
													{
														if ((fcIterator.Current as Autodesk.Revit.DB.Face).Intersect(oMainLine) == SetComparisonResult.Overlap)
														{
															return true;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return false;
		}

		public static List<FamilySymbol> GetValidBeamTypes(Document doc, bool allowGenericModel, bool onlyLineBased = true, bool orderByName = true)
		{
			var result = new List<FamilySymbol>();

			try
			{
				if (doc != null)
				{
					var fCollector = new FilteredElementCollector(doc);

					ElementMulticategoryFilter filter = null;
					if (onlyLineBased)
					{
						filter = new ElementMulticategoryFilter(new List<BuiltInCategory> {
							BuiltInCategory.OST_StructuralFraming
						});
					}
					else
					{   
						filter = new ElementMulticategoryFilter(new List<BuiltInCategory> {
							BuiltInCategory.OST_StructuralFraming,
							BuiltInCategory.OST_StructConnections
						});
					}

					foreach (Element e in fCollector.WherePasses(filter).WhereElementIsElementType())
					{
						var symbol = e as FamilySymbol;
						if (symbol == null)
							continue;
						var placementType = symbol.Family.FamilyPlacementType;
						if (onlyLineBased)
						{
							if (placementType == FamilyPlacementType.CurveBased || placementType == FamilyPlacementType.CurveBasedDetail
								|| placementType == FamilyPlacementType.CurveDrivenStructural)   //for beams
							{
								result.Add(symbol);
							}
						}
						else if (placementType == FamilyPlacementType.WorkPlaneBased)    //point type
						{
							result.Add(symbol);
						}
					}

					if (allowGenericModel)
					{
						var fColl = new FilteredElementCollector(doc);

						foreach (Element e in fColl.OfCategory(BuiltInCategory.OST_GenericModel).WhereElementIsElementType())
						{
							var symbol = e as FamilySymbol;
							if (symbol == null)
								continue;
							var placementType = symbol.Family.FamilyPlacementType;
							if (onlyLineBased)
							{
								if (placementType == FamilyPlacementType.CurveBased || placementType == FamilyPlacementType.CurveBasedDetail
									|| placementType == FamilyPlacementType.CurveDrivenStructural)   //for beams
								{
									result.Add(symbol);
								}
							}
							else if (placementType == FamilyPlacementType.WorkPlaneBased)    //point type
							{
								result.Add(symbol);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}

			if (!CollectionUtils.IsNullOrEmpty(result) & orderByName)
			{
				result = result.OrderBy(x => x.Family.Name, new Utilities.Comparers.AlphanumComparatorFast<string>(false))
					.ThenBy(x => x.Name, new Utilities.Comparers.AlphanumComparatorFast<string>(false)).ToList();
			}

			return result;

		}
		
		public static void SetExtended(FamilyInstance chord, int endPoint, bool extendced)
		{
			try
			{
				if (chord != null && chord.ExtensionUtility != null)
				{
#if V2019 || V2020 || V2021 || V2022
					chord.ExtensionUtility.SetOverallExtended(endPoint, extendced);
#else
					chord.ExtensionUtility.set_Extended(endPoint, extendced);
#endif

				}
			}
			catch
			{
			}
		}

		public static void LockMitter(FamilyInstance chord, int endPoint, bool lockMiter)
		{
			try
			{
				if (chord != null && chord.ExtensionUtility != null)
				{
#if V2019 || V2020 || V2021 || V2022
					chord.ExtensionUtility.SetIsMiterLocked(endPoint, lockMiter);
#else
					chord.ExtensionUtility.set_IsMiterLocked(endPoint, lockMiter);
#endif

				}
			}
			catch
			{

			}
		}

		public static void GetSideVectors(Element beam, ref XYZ sideVector0, ref XYZ sideVector1)
		{
			try
			{
				if (beam != null)
				{
					XYZ vectorBeamAxis = GetBeamLocationLineVectorPositive(beam);

					XYZ facingOrientation = beam.GetFacingOrientation();

					if (vectorBeamAxis != null && facingOrientation != null)
					{
						sideVector0 = facingOrientation;
						sideVector1 = vectorBeamAxis.GetCrossProduct(facingOrientation);
						if(sideVector1 != null)
						{
							sideVector0 = sideVector0.Normalize();
							sideVector1 = sideVector1.Normalize();
						}
					}
				}
			}
			catch
			{

			}
		}
		public static bool CantCutSolids(Element elementToBeCut, Element cuttingElement)
		{
			try
			{
				if (elementToBeCut != null && cuttingElement != null)
				{
					CutFailureReason canCutReason;

					if (SolidSolidCutUtils.CanElementCutElement(cuttingElement, elementToBeCut, out canCutReason))
					{
						if (SolidSolidCutUtils.IsAllowedForSolidCut(cuttingElement))
						{
							return true;
						}
					}
				}
			}
			catch
			{

			}
			return false;
		}
		public static bool CantCutVoids(Element elementToBeCut, Element cuttingElement)
		{
			try
			{
				if (elementToBeCut != null && cuttingElement != null)
				{
					if (InstanceVoidCutUtils.CanBeCutWithVoid(elementToBeCut))
					{
						if (InstanceVoidCutUtils.IsVoidInstanceCuttingElement(cuttingElement))
						{
							return true;
						}
					}
				}
			}
			catch
			{

			}
			return false;
		}
		#region get
		public static string GetFMSortMarkOrMark(Element element)
		{
			string sortMark = GetFMSortMark(element);
			if (string.IsNullOrWhiteSpace(sortMark))
			{
				sortMark = GetMark(element);

			}
			return sortMark;
		}
		public static string GetFMSortMark(Element element)
		{
			return element.GetParameterValueString("FM SortMark");
		}
		public static string GetMark(Element element)
		{
			return element.GetParameterValueString( BuiltInParameter.ALL_MODEL_MARK);
		}
		public static double GetBeamD(this Element oBeam)
		{
			try
			{
				Parameter prbeam = null;

				if (oBeam != null)
				{
					string beamhWidthParameter = "";
					try
					{
						beamhWidthParameter = ParameterUtils.GetParameterValueInstaceOrType(oBeam, "FM SC Height Parameter Name").ToString();
					}
					catch
					{

					}
					ElementType oType = oBeam.GetObjectType();

					if (oType != null)
					{
						prbeam = oType.GetParameter("d");
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("h");
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter(beamhWidthParameter);
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
						prbeam = oBeam.GetParameter(beamhWidthParameter);
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}

						prbeam = oType.GetParameter("height");
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
						prbeam = oType.GetParameter("Height");
						if (prbeam != null)
						{
							return prbeam.AsDouble();
						}
					}

					prbeam = oBeam.GetParameter("d");
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("h");
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter(beamhWidthParameter);
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
					prbeam = oType.GetParameter(BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}

					prbeam = oBeam.GetParameter("height");
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
					prbeam = oBeam.GetParameter("Height");
					if (prbeam != null)
					{
						return prbeam.AsDouble();
					}
				}
			}
			catch (Exception)
			{

			}

			return 0;
		}
		#endregion

		public static Curve GetCenterline(Element e, bool evaluateExtensionsParameter)
		{
			try
			{
				XYZ b_axe = e.GetVectorOfElementLocationLine();
				Curve curv = e.GetLocationCurveCurveRecalculated();

				double halfh = GetH(e) / 2;
				double l = curv.GetLength();
				XYZ curveDirection = ((curv as Line).Direction);
				XYZ curveFirstPoint = curv.GetEndPoint(0);
				XYZ normal = GetVectorByZ(e);

				
				XYZ curveStartPoint = curveFirstPoint + normal * halfh;
				XYZ curveEndPoint = curveStartPoint + curveDirection * l;
				Line curve = LineUtils.NewLineBound(curveStartPoint, curveEndPoint);
				if (evaluateExtensionsParameter)
				{
					Parameter pr_start = e.GetParameter(BuiltInParameter.START_EXTENSION);
					Parameter pr_end = e.GetParameter(BuiltInParameter.END_EXTENSION);

					if (pr_start.IsVisible() && pr_end.IsVisible())
					{
						curve = curve.LengthenLine(e.GetParameterValueAsDoubleNotNullable(BuiltInParameter.START_EXTENSION), e.GetParameterValueAsDoubleNotNullable(BuiltInParameter.END_EXTENSION));
					}
				}
				return curve;
			}
			catch
			{

			}
			return null;
		}

		public static XYZ GetVectorByZ(this Element element)
		{
			XYZ normal = null;
			if (element is FamilyInstance)
			{
				FamilyInstance fi = element as FamilyInstance;
				if (fi.FacingFlipped && fi.HandFlipped) normal = fi.FacingOrientation.CrossProduct(fi.HandOrientation);
				else if (!fi.HandFlipped && !fi.FacingFlipped) normal = fi.FacingOrientation.CrossProduct(fi.HandOrientation);
				else normal = fi.HandOrientation.CrossProduct(fi.FacingOrientation);
			}
			else normal = XYZ.BasisZ;
			return normal;
		}
	}
}
