/*
 * Holds the options for joining structural openings: an auto-join switch, its distance and whether
 * door and window openings may be joined.
 */
namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig
{
	public class JoinOpeningSettings
	{
		private bool _autoJoinStructuralOpenings;

		private double _autoJoinDistance;

		/// <summary>
		/// Starts true, unlike the other two options, so a freshly built settings object allows
		/// this kind of join.
		/// </summary>
		private bool _allowJoinDoorAndWindowOpenings = true;

		public bool AllowJoinBetweenDoorAndWindowOpenings
		{
			get
			{
				return _allowJoinDoorAndWindowOpenings;
			}
			set
			{
				_allowJoinDoorAndWindowOpenings = value;
			}
		}

		public bool AutoJoinStructuralOpenings
		{
			get
			{
				return _autoJoinStructuralOpenings;
			}
			set
			{
				_autoJoinStructuralOpenings = value;
			}
		}

		public double AutoJoinDistance
		{
			get
			{
				return _autoJoinDistance;
			}
			set
			{
				_autoJoinDistance = value;
			}
		}
	}
}
