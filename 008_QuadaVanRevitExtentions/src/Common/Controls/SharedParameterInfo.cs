using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// A shared parameter known to the document: bound in it, or (when asked) defined in its shared-parameter file.
    /// </summary>
    public class SharedParameterInfo
    {
        public string Name { get; set; }

        public Guid Guid { get; set; }

        public ParameterType ParameterType { get; set; }

        /// <summary>
        /// Group of the shared-parameter file; empty for one only bound in the document.
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

        public bool IsBound { get; set; }

        /// <summary>
        /// The shared parameters by name: those bound in the document, then, with includeFile, those of the
        /// application's shared-parameter file.
        /// </summary>
        public static Dictionary<string, SharedParameterInfo> GetExistingSharedParameters(Document document, bool includeFile)
        {
            var result = new Dictionary<string, SharedParameterInfo>();
            // Bound definitions are read before the file, so a bound entry wins over a file entry
            // with the same name. Only bound entries have IsBound set.
            DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                // Only the first definition seen for a name is kept; later definitions with the
                // same name are ignored.
                if (iterator.Key is ExternalDefinition external && !result.ContainsKey(external.Name))
                    result[external.Name] = new SharedParameterInfo { Name = external.Name, Guid = external.GUID, ParameterType = external.ParameterType, IsBound = true };
                else if (iterator.Key is InternalDefinition definition && document.GetElement(definition.Id) is SharedParameterElement shared && !result.ContainsKey(definition.Name))
                    result[definition.Name] = new SharedParameterInfo { Name = definition.Name, Guid = shared.GuidValue, ParameterType = definition.ParameterType, IsBound = true };
            }
            if (!includeFile)
                return result;

            // OpenSharedParameterFile returns null when no file is set; in that case only the
            // bound parameters are returned.
            DefinitionFile file = document.Application.OpenSharedParameterFile();
            if (file == null)
                return result;
            foreach (DefinitionGroup group in file.Groups)
            {
                foreach (Definition definition in group.Definitions)
                {
                    // File entries keep their group name and stay unbound.
                    if (definition is ExternalDefinition external && !result.ContainsKey(external.Name))
                        result[external.Name] = new SharedParameterInfo { Name = external.Name, Guid = external.GUID, ParameterType = external.ParameterType, GroupName = group.Name };
                }
            }
            return result;
        }
    }
}
