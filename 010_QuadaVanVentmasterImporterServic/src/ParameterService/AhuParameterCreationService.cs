/*
 * Makes sure a shared parameter file exists and adds per-pipe shared parameters to a family. The
 * Document overload resolves the shared parameter file once. For each pipe connection it then
 * creates or reuses three definitions named after the pipe, for flow, pressure drop and diameter,
 * and adds them to the family as type parameters. The Service setter lets the shared instance be
 * replaced.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using QuadaVan.VentmasterImporter.Model;
using System.Collections.Generic;
using QuadaVan.VentmasterImporter.Utilities;
using System.IO;
using System;
using System.Windows.Forms;
using System.Linq;

namespace QuadaVan.VentmasterImporter.Service.ParameterService
{
    class AhuParameterCreationService : IAhuParameterCreationService
    {
        private static AhuParameterCreationService _service;

        private const string SharedParamsFile = "VentmasterSharedParameters.txt";

        private AhuParameterCreationService() { }

        static AhuParameterCreationService()
        {
            _service = new AhuParameterCreationService();
        }

        public static AhuParameterCreationService Service
        {
            get
            {
                return _service;
            }
            set
            {
                _service = value;
            }
        }

        /// <summary>
        /// Uses Revit's open shared parameter file only when it is the fixed file under
        /// VentmasterV5\MyProjects, whatever importer is active. Otherwise it creates that file and
        /// points the application at it, which changes the application's shared parameter file
        /// setting.
        /// </summary>
        private DefinitionFile GetSharedParametersFile(Autodesk.Revit.ApplicationServices.Application app)
        {
            DefinitionFile sharedParametersFile = app.OpenSharedParameterFile();
            string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\VentmasterV5\\MyProjects\\" + SharedParamsFile;
            if (sharedParametersFile == null || sharedParametersFile.Filename != filePath)
            {
                sharedParametersFile = CreateSharedParamsFile(app, filePath);
            }
            return sharedParametersFile;
        }

        /// <summary>
        /// Returns an existing definition with the same name in the group, so repeated imports of a
        /// pipe reuse its parameters instead of failing on a duplicate name.
        /// </summary>
        private ExternalDefinition CreateSharedParameter(DefinitionGroup group, ExternalDefinitionCreationOptions option)
        {
            if (group.Definitions.Any(d => d.Name == option.Name))
            {
                return group.Definitions.First(d => d.Name == option.Name) as ExternalDefinition;
            }
            return group.Definitions.Create(option) as ExternalDefinition;
        }

        private DefinitionFile CreateSharedParamsFile(Autodesk.Revit.ApplicationServices.Application app, String fileName)
        {
            DefinitionFile sharedParamsFile = null;
            // The folder is created first so that writing the new file does not fail on a missing
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            SharedParameterUtils.CreateNewSharedParametersFile(fileName);
            app.SharedParametersFilename = fileName;
            try
            {
                sharedParamsFile = app.OpenSharedParameterFile();
            }
            catch { }

            return sharedParamsFile;
        }

        public void CreatePipeConnectionParameters(DefinitionFile definitionFile, FamilyManager familyManager, PipeConnection pipeConnection)
        {
            // Groups are named after BuiltInParameterGroup members through ToString, so the group
            // names can be parsed back to the enum when parameters are added at the end. Flow and
            // pressure drop go to the airflow group, and diameter goes to the geometry group.
            DefinitionGroup flowGroup = SharedParameterUtils.GetOrCreateGroupDefinition(definitionFile, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW.ToString());
            DefinitionGroup diameterGroup = SharedParameterUtils.GetOrCreateGroupDefinition(definitionFile, BuiltInParameterGroup.PG_GEOMETRY.ToString());

            // Parameter names are the pipe name plus a suffix, so two pipe connections with the
            // same name share one set of definitions.
            ExternalDefinitionCreationOptions flowOption = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Flow", Autodesk.Revit.DB.ParameterType.HVACAirflow);
            ExternalDefinitionCreationOptions pressureDropOption = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Pressure Drop", Autodesk.Revit.DB.ParameterType.HVACPressure);
            ExternalDefinitionCreationOptions diameterOption = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Diameter", Autodesk.Revit.DB.ParameterType.PipeSize);

            var parameters = new List<ExternalDefinition>() {
                CreateSharedParameter(flowGroup, flowOption),
                CreateSharedParameter(flowGroup, pressureDropOption),
                CreateSharedParameter(diameterGroup, diameterOption)
            };
            // The false argument adds each parameter as a type parameter. Its family group comes
            // from parsing the definition's group name back to BuiltInParameterGroup.
            parameters.ForEach(d => familyManager.AddParameter(d, (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), d.OwnerGroup.Name), false));
        }

        public void CreatePipeConnectionParameters(Document familyDoc, IEnumerable<PipeConnection> pipeConnections)
        {
            // The shared parameter file is resolved once and reused for every connection in the
            // loop.
            DefinitionFile sharedParamsFile = GetSharedParametersFile(familyDoc.Application);
            foreach (var conn in pipeConnections)
            {
                CreatePipeConnectionParameters(sharedParamsFile, familyDoc.FamilyManager, conn);
            }
        }
    }
}
