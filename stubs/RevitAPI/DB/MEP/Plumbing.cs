// Stand-in for the pipes of Autodesk.Revit.DB.Plumbing (Revit cannot be had here): a pipe holds its nominal, outer and
// inner diameters and its system type; insulation is an element on the pipe; a piping system has its kind.
namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : MEPCurve
    {
        /// <summary>Stand-in only: a pipe of that nominal diameter along the curve; its outer and inner diameters default to it.</summary>
        public Pipe(Curve curve, double diameter, double outerDiameter = 0, double innerDiameter = 0) : this(BuiltInCategory.OST_PipeCurves, curve, diameter)
        {
            AddParameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER, outerDiameter > 0 ? outerDiameter : diameter);
            AddParameter(BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM, innerDiameter > 0 ? innerDiameter : diameter);
        }

        protected Pipe(BuiltInCategory category, Curve curve, double diameter) : base(category, curve, ConnectorProfileType.Round)
        {
            AddDiameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, diameter);
            AddParameter(BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, ElementId.InvalidElementId);
        }
    }

    public partial class FlexPipe : Pipe
    {
        /// <summary>Stand-in only: a flexible pipe of that diameter along the curve.</summary>
        public FlexPipe(Curve curve, double diameter) : base(BuiltInCategory.OST_FlexPipeCurves, curve, diameter)
        {
        }
    }

    public partial class PipeInsulation : InsulationLiningBase
    {
        /// <summary>Stand-in only: an insulation of that thickness on the pipe.</summary>
        public PipeInsulation(ElementId pipeId, double thickness) : base(BuiltInCategory.OST_PipeInsulations, pipeId, thickness)
        {
        }
    }

    public partial class PipingSystem : MEPSystem
    {
        /// <summary>Stand-in only: a piping system of that name and kind.</summary>
        public PipingSystem(string name, PipeSystemType systemType) : base(name, systemType.ToString())
        {
            SystemType = systemType;
        }

        public PipeSystemType SystemType { get; }
    }
}
