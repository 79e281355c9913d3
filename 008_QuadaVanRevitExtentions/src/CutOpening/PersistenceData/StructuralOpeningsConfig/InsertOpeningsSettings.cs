/*
 * Holds the insertion options for structural openings; both values default to false and zero
 * unless the settings factory sets them.
 */
namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig
{
	public class InsertOpeningsSettings
	{
		private bool _insertToAllFound;

		private double _maximumDistanceBetweenArchAndStruct;

		public bool InsertToAllFound
		{
			get
			{
				return _insertToAllFound;
			}
			set
			{
				_insertToAllFound = value;
			}
		}

		public double MaximumDistanceBetweenArchAndStruct
		{
			get
			{
				return _maximumDistanceBetweenArchAndStruct;
			}
			set
			{
				_maximumDistanceBetweenArchAndStruct = value;
			}
		}
	}
}
