// Stand-in for Autodesk.Revit.DB.Connector, ConnectorSet, ConnectorManager, MEPModel and MEPSystem (Revit cannot be had
// here): the connectors of a duct, pipe, tray or conduit stand at the ends of its line and carry its size; those of a
// family instance (a fitting, an accessory such as a damper) are placed in the instance's own coordinates and move with
// it. Connecting two connectors is recorded in the document's undo log, so a rollback disconnects them again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Connector
    {
        private readonly XYZ localOrigin;
        private readonly XYZ localDirection;
        private readonly XYZ localWidthDirection;
        private double radius;
        private double width;
        private double height;
        private List<Connector> refs = new List<Connector>();

        internal Connector(Element owner, int id, ConnectorProfileType shape, ConnectorType connectorType = ConnectorType.End)
        {
            Owner = owner;
            Id = id;
            Shape = shape;
            ConnectorType = connectorType;
        }

        /// <summary>A connector of a family instance, at the origin, pointing out along the direction, in the instance's own coordinates.</summary>
        internal Connector(FamilyInstance owner, int id, ConnectorProfileType shape, XYZ origin, XYZ direction, XYZ widthDirection,
            ConnectorType connectorType) : this(owner, id, shape, connectorType)
        {
            localOrigin = origin;
            localDirection = direction.Normalize();
            localWidthDirection = (widthDirection ?? MEPCurve.CrossDirection(localDirection)).Normalize();
        }

        public int Id { get; }

        public Element Owner { get; }

        public ConnectorType ConnectorType { get; }

        public ConnectorProfileType Shape { get; }

        private MEPCurve Curve => Owner as MEPCurve;

        public XYZ Origin => CoordinateSystem.Origin;

        /// <summary>At the origin; Z points out of the owner, X along the width, Y along the height.</summary>
        public Transform CoordinateSystem
        {
            get
            {
                XYZ origin, z, x;
                if (Curve != null)
                {
                    var line = Curve.LocationLine;
                    origin = line.GetEndPoint(Id);
                    var along = (line.GetEndPoint(1) - line.GetEndPoint(0)).Normalize();
                    z = Id == 0 ? along.Negate() : along;
                    x = Id == 0 ? MEPCurve.CrossDirection(along).Negate() : MEPCurve.CrossDirection(along);
                }
                else
                {
                    var transform = ((Instance)Owner).GetTransform();
                    origin = transform.OfPoint(localOrigin);
                    z = transform.OfVector(localDirection);
                    x = transform.OfVector(localWidthDirection);
                }
                var system = new Transform(Transform.Identity) { Origin = origin, BasisX = x, BasisY = z.CrossProduct(x), BasisZ = z };
                return system;
            }
        }

        public double Radius
        {
            get => Curve != null ? Curve.SizeOf(Curve.DiameterParameter) / 2 : radius;
            set => SetSize(Curve?.DiameterParameter, () => radius, v => radius = v, value, 2);
        }

        public double Width
        {
            get => Curve != null ? Curve.SizeOf(Curve.WidthParameter) : width;
            set => SetSize(Curve?.WidthParameter, () => width, v => width = v, value, 1);
        }

        public double Height
        {
            get => Curve != null ? Curve.SizeOf(Curve.HeightParameter) : height;
            set => SetSize(Curve?.HeightParameter, () => height, v => height = v, value, 1);
        }

        /// <summary>A curve's connector sets the curve's size parameter; an instance's keeps its own size.</summary>
        private void SetSize(BuiltInParameter? parameter, Func<double> get, Action<double> set, double value, double factor)
        {
            if (parameter == null)
            {
                Document.Change(Owner, get, set, value);
            }
            else if (Curve.get_Parameter(parameter.Value)?.Set(value * factor) != true)
            {
                throw new InvalidOperationException("The connector has no such size.");
            }
        }

        /// <summary>The connectors joined to this one, of elements still in the model.</summary>
        public ConnectorSet AllRefs => new ConnectorSet(refs.Where(c => c.Owner.IsValidObject));

        /// <summary>Joins the two connectors (what the host does when the user connects the elements).</summary>
        public void ConnectTo(Connector connector)
        {
            if (connector == null || connector == this || refs.Contains(connector))
            {
                throw new ArgumentException("The connectors cannot be connected.");
            }
            ChangeRefs(r => r.Add(connector));
            connector.ChangeRefs(r => r.Add(this));
        }

        private void ChangeRefs(Action<List<Connector>> change)
        {
            var changed = refs.ToList();
            change(changed);
            Document.Change(Owner, () => refs, v => refs = v, changed);
        }
    }

    public partial class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> connectors;

        internal ConnectorSet(IEnumerable<Connector> connectors)
        {
            this.connectors = connectors.ToList();
        }

        public IEnumerator GetEnumerator() => connectors.GetEnumerator();
    }

    public partial class ConnectorManager
    {
        internal readonly List<Connector> connectors;

        internal ConnectorManager(IEnumerable<Connector> connectors)
        {
            this.connectors = connectors.ToList();
        }

        public ConnectorSet Connectors => new ConnectorSet(connectors);
    }

    /// <summary>The MEP side of a family instance that has connectors.</summary>
    public partial class MEPModel
    {
        internal MEPModel(FamilyInstance owner)
        {
            ConnectorManager = new ConnectorManager(new Connector[0]);
        }

        public ConnectorManager ConnectorManager { get; }
    }

    public partial class FamilyInstance
    {
        private MEPModel mepModel;

        /// <summary>The instance's connectors; null when its family has none.</summary>
        public MEPModel MEPModel => mepModel;

        /// <summary>Stand-in only: gives the instance a connector, as its family defines one: at the origin, pointing out along
        /// the direction, its width along the width direction (all in the instance's own coordinates), of that size.</summary>
        public Connector AddConnector(ConnectorProfileType shape, XYZ origin, XYZ direction, double widthOrDiameter, double height = 0,
            XYZ widthDirection = null, ConnectorType connectorType = ConnectorType.End)
        {
            mepModel = mepModel ?? new MEPModel(this);
            var connector = new Connector(this, mepModel.ConnectorManager.connectors.Count, shape, origin, direction, widthDirection, connectorType);
            if (shape == ConnectorProfileType.Round)
            {
                connector.Radius = widthOrDiameter / 2;
            }
            else
            {
                connector.Width = widthOrDiameter;
                connector.Height = height;
            }
            mepModel.ConnectorManager.connectors.Add(connector);
            return connector;
        }
    }

    /// <summary>A duct, piping or electrical system: the elements connected into it.</summary>
    public partial class MEPSystem : Element
    {
        /// <summary>Stand-in only: a system of that name and classification (supply air, domestic cold water...).</summary>
        public MEPSystem(string name, string classification = "")
        {
            Name = name;
            AddParameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, classification).IsReadOnly = true;
        }
    }
}
