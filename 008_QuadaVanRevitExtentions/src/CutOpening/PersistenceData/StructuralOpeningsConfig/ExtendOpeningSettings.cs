/*
 * Holds the single switch for extending openings to the base of structural walls.
 */
namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig
{
	public class ExtendOpeningSettings
	{
		private bool _extendOpeningToStructuralWallsBase;

		public bool ExtendOpeningToStructuralWallsBase
		{
			get
			{
				return _extendOpeningToStructuralWallsBase;
			}
			set
			{
				_extendOpeningToStructuralWallsBase = value;
			}
		}
	}
}
