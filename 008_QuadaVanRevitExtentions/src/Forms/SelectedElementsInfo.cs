/*
 * Holds placement data for one Revit element: its id, insertion point, host element, facing and
 * hand direction vectors, and a rotation value, all freely readable and writable with no checks.
 */
using Auto = Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Forms
{
    public class SelectedElementsInfo
    {
        Auto.ElementId _id;
        Auto.XYZ _insertionPoint;
        Auto.Element _host;
        Auto.XYZ _facingOrientation;
        Auto.XYZ _handOrientation;
        /// <summary>
        /// No unit or range is enforced here; the value is whatever the caller supplies.
        /// </summary>
        double _rotation;

        public Auto.XYZ HandOrientation
        {
            get { return _handOrientation; }
            set { _handOrientation = value; }
        }

        public Auto.XYZ FacingOrientation
        {
            get { return _facingOrientation; }
            set { _facingOrientation = value; }
        }

        public double Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Auto.Element Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Leaves both orientations null and rotation at 0, so callers using this overload must set
        /// those properties before reading them.
        /// </summary>
        public SelectedElementsInfo(Auto.ElementId id, Auto.XYZ insertionPoint, Auto.Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// Fills every field at once, storing the arguments as passed, with no normalization of the
        /// vectors.
        /// </summary>
        public SelectedElementsInfo(Auto.ElementId id, Auto.XYZ insertionPoint, Auto.Element host, Auto.XYZ facing, double rotation, Auto.XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;
        }

        public Auto.XYZ InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = value; }
        }

        public Auto.ElementId Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
