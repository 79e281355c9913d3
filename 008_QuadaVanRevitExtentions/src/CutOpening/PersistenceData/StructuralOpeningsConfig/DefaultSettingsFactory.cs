/*
 * Builds the default StructuralOpeningsSettings given to the XML repository in
 * StructuralOpeningsSettings.ConstructRepository.
 */
using QuadaVan.Repository.Data.Factory.Interfaces;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig
{
	public class DefaultSettingsFactory : IFactory<StructuralOpeningsSettings>
	{
		public StructuralOpeningsSettings Construct()
		{
			StructuralOpeningsSettings structuralOpeningsSettings = new StructuralOpeningsSettings();
			InsertOpeningsSettings insertionSettings = new InsertOpeningsSettings
			{
				MaximumDistanceBetweenArchAndStruct = 1.3123359580052494
			};
			// The extend and join settings keep their class defaults, so every flag is false and
			// the join distance is zero except door and window joining, which starts true.
			ExtendOpeningSettings expansionSettings = new ExtendOpeningSettings();
			JoinOpeningSettings joinerySettings = new JoinOpeningSettings();
			structuralOpeningsSettings.InsertionSettings = insertionSettings;
			structuralOpeningsSettings.ExpansionSettings = expansionSettings;
			structuralOpeningsSettings.JoinerySettings = joinerySettings;
			return structuralOpeningsSettings;
		}
	}
}
