/*
 * Configuration choices for insertion rules: the host type, the layout rule, the distribution axis
 * or plane, what the distribution follows, and the layout direction.
 */
namespace QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration
{
    public enum HostType
    {
        /// <summary>
        /// Undefined is -1 and no member has 0, so an unset HostType matches no member.
        /// </summary>
        Undefined = -1,
        Ceiling = 1,
        Floor = 2,
        Roof = 3,
        Wall = 4,
        Line = 5,
        Face = 6,
        AreaPlan = 7,
        Truss = 8,
        Rafter = 9,
        ScheduleView = 10,

        SelectedBeams = 11
    }

    public enum LayoutRule
    {
        Undefined = 0,
        FixedDistance = 1,
        FixedNumber = 2
    }

    /// <summary>
    /// The tens digit separates the axes (10 to 12) from the planes (20 to 22). For example, YZPlan
    /// is 22, so 22 / 10 gives 2, the plane group.
    /// </summary>
    public enum DistributionOn
    {
        Undefined = 0,
        XAxis = 10,
        YAxis = 11,
        ZAxis = 12,
        XYPlan = 20, 
        XZPlan = 21,
        YZPlan = 22
    }

    public enum DistributionBy
    {
        Undefined = 0,
        Line = 1, 
        Perimeter = 2, 
        Point = 3
    }

    public enum LayoutDirection
    {
        Undefined = 0,
        Clockwise = 1,
        Counterclockwise = 2
    }
}
