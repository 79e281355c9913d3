/*
 * Records a snapshot of a host's geometry (location-curve length, connector profile shape and
 * width) and compares it with the host's current state to decide whether an element inserted on it
 * must be placed again. The constructor that takes a host fills the snapshot. The parameterless
 * one leaves Length at -1, and IsReinsertNeeded treats that as "no snapshot" and returns false.
 * Errors while reading are swallowed, so a snapshot can be only partly filled.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils.GeometryUtils;
using System;
using System.Linq;

namespace QuadaVan.Revit.Extentions.MEP.Common.Peristance
{
    /// <summary>
    /// Geometry info of the host of an inserted element
    /// </summary>
    public class InsertedElementHostInfo
    {
        /// <summary>
        /// host width
        /// </summary>
        private Double _width;
        /// <summary>
        /// get/set host width
        /// </summary>
        public Double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// get/set host profile shape
        /// </summary>
        public ConnectorProfileType Shape
        {
            get { return _shape; }
            set { _shape = value; }
        }

        /// <summary>
        /// host length, -1 when unknown
        /// </summary>
        private Double _length = -1d;
        /// <summary>
        /// host profile shape
        /// </summary>
        private ConnectorProfileType _shape = ConnectorProfileType.Invalid;

        /// <summary>
        /// ctor
        /// </summary>
        public InsertedElementHostInfo()
        { }

        /// <summary>
        /// ctor from host
        /// </summary>
        /// <param name="host"></param>
        public InsertedElementHostInfo(Element host)
        {
            try
            {
                // Length is read first, so if reading the shape or width throws, Length is already
                // set while Shape stays Invalid and Width stays 0.
                Length = LocationExtensionUtils.GetLocationCurveCurveRecalculated(host).Length;
                Shape = HangersManager.GetShape(host, false);
                Width = GetWidth(host);
            }
            catch
            { }
        }

        /// <summary>
        /// get width of the host
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private Double GetWidth(Element host)
        {
            Double width = 0d;
            try
            {
                // Tries the parameter under the localized label of the built-in curve width
                // parameter first, then one named "Width". A failed TryParse writes 0, so if
                // neither value parses, the result is 0.
                Object value = ParameterUtils.GetParameterValueInstaceOrType(host, LabelUtils.GetLabelFor(BuiltInParameter.RBS_CURVE_WIDTH_PARAM));
                if (value == null || !Double.TryParse(value.ToString(), out width))
                {
                    value = ParameterUtils.GetParameterValueInstaceOrType(host, "Width");
                    if (value != null)
                    {
                        Double.TryParse(value.ToString(), out width);
                    }
                }
            }
            catch
            { }
            return width;
        }

        /// <summary>
        /// get/set host length
        /// </summary>
        public Double Length
        {
            get { return _length; }
            set { _length = value; }
        }

        internal Boolean IsReinsertNeeded(Element host)
        {
            Boolean shapeChanged = false;
            return IsReinsertNeeded(host, out shapeChanged);
        }

        internal Boolean IsReinsertNeeded(Element host, out Boolean shapeChanged)
        {
            shapeChanged = false;
            try
            {
                // A length of -1 means nothing was recorded, so no comparison is made and false is
                // returned.
                if (host != null && Length != -1d)
                {
                    // When the shape differs, length and width are not compared: shapeChanged is
                    // set, but the method still returns false, so callers must read shapeChanged
                    // to see this case.
                    if (IsShapeUnChanged(host))
                    {
                        // Length is checked before width, and the first difference found returns
                        // true. Both use DoubleUtilities.IsDoublesEqual rather than ==, so a
                        // stored 10.0 against a recalculated 10.5 counts as changed only if that
                        // helper judges them unequal.
                        if (!DoubleUtilities.IsDoublesEqual(Length, LocationExtensionUtils.GetLocationCurveCurveRecalculated(host).Length))
                        {
                            return true;
                        }
                        if (!DoubleUtilities.IsDoublesEqual(Width, GetWidth(host)))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        shapeChanged = true;
                    }
                }
            }
            catch
            { }
            return false;
        }

        private Boolean IsShapeUnChanged(Element host)
        {
            // A stored Invalid shape matches any current shape, so an unrecorded shape never
            // blocks the length and width checks.
            return Shape == HangersManager.GetShape(host, false) || Shape == ConnectorProfileType.Invalid;
        }
    }
}
