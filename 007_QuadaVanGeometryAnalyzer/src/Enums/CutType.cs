namespace QuadaVan.GeometryAnalyzer.Enums
{
    /// <summary>
    /// Types of cut.
    /// </summary>
    public enum CutType
    {
        /// <summary>
        /// Not defined.
        /// </summary>
        Undifiend                       = 0,

        /// <summary>
        /// Cut at start, defined by <see cref="CutInfo"/>, which is represented by Inplane <see cref="FaceInfo"/>.
        /// </summary>
        StartCut                        = 1,

        /// <summary>
        /// Cut at end, defined by <see cref="CutInfo"/>, which is represented by Inplane <see cref="FaceInfo"/>.
        /// </summary>
        EndCut                          = 2,

        /// <summary>
        /// Cut, defined by any <see cref="CutInfo"/>, which is represented by Inplane <see cref="FaceInfo"/>.
        /// </summary>
        Cut                             = 3,

        /// <summary>
        /// Cut, defined by <see cref="CutInfo"/>, which is represented by PlanePlanar <see cref="FaceInfo"/>.
        /// </summary>
        SlantwiseCut                    = 4,

        /// <summary>
        /// Cut, defined by <see cref="CutInfo"/>, which is represented by PlaneCylinder <see cref="FaceInfo"/>.
        /// </summary>
        ArcCut                          = 5,

        /// <summary>
        /// Represents round hole. It has intersection with 4 faces - start, end and 2 side faces.
        /// </summary>
        RoundHole                       = 6,

        /// <summary>
        /// Represents rectangular hole. It has intersction with 4 faces - start, end and 2 side faces.
        /// </summary>
        RectangularHole                 = 7,

        /// <summary>
        /// Represents round opening. It has intersction with 2 faces - start and end faces.
        /// </summary>
        RoundOpening                    = 8,

        /// <summary>
        /// Represents rectangular opening. It has intersction with 2 faces - start and end faces.
        /// </summary>
        RectangularOpening              = 9,

        /// <summary>
        /// These values have no descriptions. The numbers are explicit, so a new cut type must take
        /// an unused number rather than shift existing ones.
        /// </summary>
        SeatCut                         = 10,

        Housing                         = 11,

        BirdsMouth                      = 12,

        Mortise                         = 13,
        MortiseRadius                   = 14,

        TextMarking                     = 15,

        AlongSideCut                    = 16,
        /// <summary>
        /// The two birdsmouth variants are separate values from BirdsMouth (12), so a check for one
        /// does not match the others.
        /// </summary>
        ValleyRafterBirdsmouth          = 17,
        HipRafterBirdsmouth             = 18,

        VCut                            = 19,

        /// <summary>
        /// Values 20 to 27 are distinct tenon and mortise kinds, so a test covering all of them
        /// must list each one.
        /// </summary>
        DovtailTenon                    = 20,
        DovtailMortiseTenon             = 21,
        DovtailMortise                  = 22,
        DovtailRectangleMortise         = 23,
        DovtailRectangleTenon           = 24,
        RoundedTenon                    = 25,
        RoundedTenonByTenonMortise      = 26,
        RoundedTenonMortise             = 27,
        ProfileCotour                   = 28,
        DrillByDetail                   = 29,
        ProfileOpening                  = 30,
        RoundMortise                    = 31,
        RectangularMortise              = 32,
    }
}
