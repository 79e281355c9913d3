/*
 * Describes the cross-section of an opening as two main dimensions, a thickness and an optional
 * outer diameter, stored in fields that XML serialization writes under the names in their
 * attributes. GetDimmensions builds an instance from a cutting element. Structural framing is read
 * through BeamUtils, pipe-like elements through diameters, and ducts and cable trays through
 * height and width parameters. IFC elements go through InitDimentions. ActualDim1 then chooses
 * between Dim1 and the outer diameter depending on SizeBy, and AreEqualBySizes compares two
 * instances. Both factory methods swallow exceptions and return null instead.
 */
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Xml.Serialization;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public class DimensionsInfo
    {
        #region Public Fields
        /// <summary>
        /// Defaults to Outer, so unless it is changed, ActualDim1 prefers DimOD whenever DimOD is
        /// non-zero.
        /// </summary>
        [XmlElement("OpeningSizeBy")]
        public OpeningSizeBy SizeBy = OpeningSizeBy.Outer;
        /// <summary>
        /// For framing, ducts and cable trays this holds the height; for elements read as round it
        /// holds the first diameter found, which ActualDim1 may replace with DimOD.
        /// </summary>
        [XmlElement("HeightOrOuterDiameter")]
        public double Dim1;
        [XmlElement("WidthOrInnerDiameter")]
        public double Dim2;
        /// <summary>
        /// Has no attribute, so it is serialized under its own name. It holds the lining thickness
        /// for ducts, half the diameter difference for round elements, and zero elsewhere.
        /// </summary>
        public double Thickness;
        /// <summary>
        /// Stays zero unless GetDimmensions finds a pipe outer diameter. ActualDim1 treats zero as
        /// absent, yet AreEqualBySizes still compares it.
        /// </summary>
        [XmlElement("OuterDiameter")]
        public double DimOD;
        #endregion Public Fields

        #region Public Properties
        /// <summary>
        /// Derived from the stored fields, so it is excluded from XML. Example: Dim1 0.5, DimOD 0.6
        /// and SizeBy Outer give 0.6. With another SizeBy they give 0.5, unless Dim1 is zero, which
        /// gives 0.6 again. With DimOD zero the result is always Dim1.
        /// </summary>
        [XmlIgnore]
        public double ActualDim1
        {
            get
            {
                if (DoubleUtilities.IsDoublesEqual(Dim1, 0) || SizeBy == OpeningSizeBy.Outer)
                {
                    if (!DoubleUtilities.IsDoublesEqual(DimOD, 0))
                    { return DimOD; }
                }
                return Dim1;
            }
        }
        #endregion Public Properties

        #region Constructors
        public DimensionsInfo()
        {
        }

        /// <summary>
        /// Reads Value on every argument, so a null one throws InvalidOperationException. The
        /// factory methods below call this inside try blocks, where such a throw ends in a null
        /// result.
        /// </summary>
        public DimensionsInfo(double? dim1, double? dim2, double? thickness)
        {
            this.Dim1 = dim1.Value;
            this.Dim2 = dim2.Value;
            this.Thickness = thickness.Value;
        }

        #endregion Constructors
        #region Static Methods

        /// <summary>
        /// Round shapes keep Dimention0 as Dim1; every other shape swaps the two, so Dimention1
        /// becomes Dim1. Thickness is always zero, and any exception, including one from a null
        /// argument, yields null.
        /// </summary>
        public static DimensionsInfo InitDimentions(InsertElementData insertElementData)
        {
            try
            {
                if (insertElementData.Shape == Shape.Round)
                {
                    return new DimensionsInfo(insertElementData.Dimention0, insertElementData.Dimention1, 0);
                }
                return new DimensionsInfo(insertElementData.Dimention1, insertElementData.Dimention0, 0);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null element or null oElement, and whenever a read throws. It also
        /// returns null for an element that is neither framing nor round and lacks height, width
        /// or, unless it is a cable tray, lining thickness.
        /// </summary>
        public static DimensionsInfo GetDimmensions(CuttingElement cuttingElement)
        {
            DimensionsInfo sizes = null;
            try
            {
                if (cuttingElement != null && cuttingElement.oElement != null)
                {
                    if (!cuttingElement.IsIFCElement)
                    {
                        double? height = null, width = null;
                        double? outerDiameter = null;
                        var cId = cuttingElement.Category.Id;

                        if (cId == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            height = BeamUtils.GetH(cuttingElement.oElement);
                            width = BeamUtils.GetB(cuttingElement.oElement);
                            sizes = new DimensionsInfo(height, width, 0);
                        }
                        else
                        {
                            // Pipes take diameter and outer diameter from built-in parameters,
                            // while other categories ask CutDocumentManager for an outer diameter.
                            // Every non-framing element then asks for an inner diameter, which
                            // later decides the wall thickness.
                            if (cId == (int)BuiltInCategory.OST_PipeCurves)
                            {
                                height = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) as double?;
                                outerDiameter = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER) as double?;
                            }
                            else
                            {
                                height = CutDocumentManager.GetPipeOuterDiameter(cuttingElement.oElement, false);
                            }
                            width = CutDocumentManager.GetPipeInnerDiameter(cuttingElement.oElement);

                            // No diameter means the element is treated as rectangular, and width
                            // is read again, discarding any inner diameter found above. Cable tray
                            // parameters are tried only when both curve parameters are missing.
                            if (!height.HasValue)
                            {
                                height = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM) as double?;
                                width = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CURVE_WIDTH_PARAM) as double?;
                                if (!height.HasValue && !width.HasValue && cuttingElement.oElement is CableTray)
                                {
                                    height = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM) as double?;
                                    width = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM) as double?;
                                }
                                var liningThickness = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_LINING_THICKNESS) as double?;
                                // Non-cable-tray elements need height, width and lining thickness;
                                // cable trays are accepted with zero thickness. Anything else
                                // leaves sizes null.
                                if (height.HasValue && width.HasValue && liningThickness.HasValue)
                                {
                                    sizes = new DimensionsInfo(height, width, liningThickness);
                                }
                                else if (height.HasValue && width.HasValue && cuttingElement.oElement is CableTray)
                                {
                                    sizes = new DimensionsInfo(height, width, 0);
                                }
                            }
                            else
                            {
                                // Wall thickness is half the difference of the two diameters:
                                // height 0.5 and width 0.4 give 0.05. Without an inner diameter,
                                // both width and thickness are zero.
                                double wallThickness = 0;
                                if (width.HasValue)
                                {
                                    wallThickness = (height.Value - width.Value) / 2;
                                }
                                else
                                {
                                    width = 0;
                                }
                                sizes = new DimensionsInfo(height, width, wallThickness);
                                if (outerDiameter.HasValue)
                                {
                                    sizes.DimOD = (double)outerDiameter;
                                }
                            }
                        }
                    }
                    else
                    {
                        // IFC elements are sized from their stored insert data instead of Revit
                        // parameters.
                        sizes = InitDimentions(cuttingElement.IFCElementData);
                    }
                }
            }
            catch { }

            return sizes;
        }

        #endregion Static Methods
        /// <summary>
        /// Compares Dim1, Dim2 and DimOD within the DoubleUtilities tolerance. Thickness and SizeBy
        /// are ignored, and a null other gives false.
        /// </summary>
        public bool AreEqualBySizes(DimensionsInfo other)
        {
            if (other != null && 
                DoubleUtilities.IsDoublesEqual(this.Dim1, other.Dim1) &&
                DoubleUtilities.IsDoublesEqual(this.Dim2, other.Dim2) &&
                DoubleUtilities.IsDoublesEqual(this.DimOD, other.DimOD))
            {
                return true;
            }
            return false;
        }
    }
}
