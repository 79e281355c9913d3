/*
 * Groups the insertion, extension and joining settings for structural openings and builds the
 * repository that loads and saves them as an XML file.
 */
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Repository.Data.Xml.Implemantations;
using QuadaVan.Repository.Data.Xml.Interfaces;
using QuadaVan.Repository.Repositories.Implementations;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Utilities;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig
{
	public class StructuralOpeningsSettings
	{
		public InsertOpeningsSettings InsertionSettings { get; set; }

		public ExtendOpeningSettings ExpansionSettings { get; set; }

		public JoinOpeningSettings JoinerySettings { get; set; }

		/// <summary>
		/// Resolves StructuralOpeningsSettings.xml in the application data folder and joins a full
		/// XML reader with DefaultSettingsFactory, so the repository has a factory to build default
		/// settings from.
		/// </summary>
		public static IRepository<StructuralOpeningsSettings> ConstructRepository()
		{
			string fileName = AppDomainUtils.ApplicationData.GetFileName("StructuralOpeningsSettings.xml", false);
			IXmlReader<StructuralOpeningsSettings> reader = new XmlFullReader<StructuralOpeningsSettings>(fileName);
			IFactory<StructuralOpeningsSettings> factory = new DefaultSettingsFactory();
			return new XmlFileRepository<StructuralOpeningsSettings>(fileName, reader, factory);
		}
	}
}
