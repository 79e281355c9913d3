using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Creates shared parameters in a shared-parameter file and binds them to categories of the document.
    /// The names created and those the document already had are kept until the next call.
    /// </summary>
    public static class SharedParameters
    {
        /// <summary>
        /// Shared by every caller and rebuilt by each CreateSharedParametersNew call unless
        /// keepPreviousResults is set.
        /// </summary>
        private static List<string> _createdParametersNameList = new List<string>();
        private static List<string> _existingParametersNamesList = new List<string>();

        /// <summary>
        /// The program's own shared-parameter file, in its application data folder.
        /// </summary>
        public static string tools4RevitSharedFile
        {
            get { return "T4R_SharedParameters.txt"; }
        }

        /// <summary>
        /// Returns the live list, not a copy. A later call without keepPreviousResults swaps in a
        /// new list, so a reference held from before stops seeing results.
        /// </summary>
        public static List<string> CreatedParametersNameList
        {
            get { return _createdParametersNameList; }
        }

        public static List<string> ExistingParametersNamesList
        {
            get { return _existingParametersNamesList; }
        }

        /// <summary>
        /// Names created by the last call, one a line.
        /// </summary>
        public static string CreatedParameters
        {
            // Every name is followed by "\n", so the text ends with a newline. An empty list gives
            // "".
            get { return string.Concat(_createdParametersNameList.Select(x => x + "\n")); }
        }

        /// <summary>
        /// Names the document already had bound, one a line.
        /// </summary>
        public static string ExistingParameters
        {
            get { return string.Concat(_existingParametersNamesList.Select(x => x + "\n")); }
        }

        /// <summary>
        /// A parameter to create: name, type, categories, group, and whether it is a type parameter.
        /// </summary>
        public class Definition
        {
            /// <summary>
            /// Visible and an instance parameter.
            /// </summary>
            public Definition(string name, ParameterType parameterType, CategorySet categories, BuiltInParameterGroup parameterGroup)
                : this(name, parameterType, categories, parameterGroup, true, false)
            {
            }

            public Definition(string name, ParameterType parameterType, CategorySet categories, BuiltInParameterGroup parameterGroup, bool visible, bool typeParameter)
            {
                Name = name;
                ParameterType = parameterType;
                Categories = categories;
                ParameterGroup = parameterGroup;
                Visible = visible;
                TypeParameter = typeParameter;
            }

            public string Name { get; }

            /// <summary>
            /// Settable because CreateSharedParametersNew overwrites it with the file's type when
            /// rewriteTypesIfNeeded is set, which changes the caller's object.
            /// </summary>
            public ParameterType ParameterType { get; set; }

            public CategorySet Categories { get; }

            public BuiltInParameterGroup ParameterGroup { get; }

            public bool Visible { get; }

            public bool TypeParameter { get; }
        }

        /// <summary>
        /// Creates each definition in the group of the shared-parameter file (a bare file name lies in the
        /// application data folder when fileInApplicationDataFolder) unless the file has it, and binds it to its
        /// categories. A parameter already bound in the document is counted as existing; with updateExistingBindings
        /// its binding gains the categories. A file definition of another type is taken with that type only with
        /// rewriteTypesIfNeeded. The document's shared-parameter file is restored afterwards.
        /// </summary>
        public static void CreateSharedParametersNew(Document document, string sharedParameterFile, string groupName,
            Dictionary<string, Definition> definitions, bool updateExistingBindings, bool fileInApplicationDataFolder,
            bool rewriteTypesIfNeeded = false, bool startTransactionIfNeeded = false, bool regenerateDocument = false,
            bool keepPreviousResults = false)
        {
            // Cleared before any work, so after an exception the lists hold what this call reached
            // before it failed.
            if (!keepPreviousResults)
            {
                _createdParametersNameList = new List<string>();
                _existingParametersNamesList = new List<string>();
            }

            string path = sharedParameterFile;
            // A rooted path is used as it is, even when fileInApplicationDataFolder is set.
            if (fileInApplicationDataFolder && !Path.IsPathRooted(path))
                path = ApplicationData.GetFilePath(path);
            // An empty file is created so there is a file to open and add groups to.
            if (!File.Exists(path))
            {
                // A bare file name has no directory part, so no folder is created for it.
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.WriteAllText(path, string.Empty);
            }

            var application = document.Application;
            // The shared-parameter file name belongs to the application, not the document. It is
            // saved here so that finally can put it back even after an error.
            string previousFile = application.SharedParametersFilename;
            Transaction transaction = null;
            try
            {
                application.SharedParametersFilename = path;
                DefinitionFile file = application.OpenSharedParameterFile();
                DefinitionGroup group = file.Groups.get_Item(groupName) ?? file.Groups.Create(groupName);

                // If the caller already has a transaction open, the changes go into it. If none is
                // open and this flag is false, the binding calls below modify the document outside
                // a transaction.
                if (startTransactionIfNeeded && !document.IsModifiable)
                {
                    transaction = new Transaction(document, "Create shared parameters");
                    transaction.Start();
                }

                foreach (Definition definition in definitions.Values)
                {
                    // The match is by name only. The type and the GUID of the bound parameter are
                    // not compared.
                    Autodesk.Revit.DB.Definition bound = GetBoundDefinition(document, definition.Name, out Binding boundBinding);
                    if (bound != null)
                    {
                        _existingParametersNamesList.Add(definition.Name);
                        // Only instance or type bindings are widened. ReInsert is what applies the
                        // changed category set to the document.
                        if (updateExistingBindings && boundBinding is ElementBinding binding)
                        {
                            foreach (Category category in definition.Categories)
                                binding.Categories.Insert(category);
                            document.ParameterBindings.ReInsert(bound, binding);
                        }
                        continue;
                    }

                    // Searches every group of the file, not only groupName. The first definition
                    // with that name wins, even if it sits in another group.
                    Autodesk.Revit.DB.Definition external = file.Groups.SelectMany(g => g.Definitions).FirstOrDefault(d => d.Name == definition.Name);
                    if (external != null && external.ParameterType != definition.ParameterType)
                    {
                        // Counted as existing, although it is neither bound nor created.
                        if (!rewriteTypesIfNeeded)
                        {
                            _existingParametersNamesList.Add(definition.Name);
                            continue;
                        }
                        // Changes the caller's Definition object, so a later call with the same
                        // object already has the file's type.
                        definition.ParameterType = external.ParameterType;
                    }
                    // A new definition is created only when the file has none of that name.
                    // Otherwise the file's own definition is bound.
                    if (external == null)
                        external = group.Definitions.Create(new ExternalDefinitionCreationOptions(definition.Name, definition.ParameterType) { Visible = definition.Visible });

                    Bind(document, external, definition.TypeParameter, definition.Categories, definition.ParameterGroup);
                    _createdParametersNameList.Add(definition.Name);
                }

                // Runs before the commit, inside the same transaction.
                if (regenerateDocument)
                    document.Regenerate();
                if (transaction != null)
                    transaction.Commit();
            }
            catch
            {
                // Rolls back only a transaction this method started. A caller's transaction is
                // left for the caller to handle.
                if (transaction != null && transaction.HasStarted())
                    transaction.RollBack();
                throw;
            }
            finally
            {
                application.SharedParametersFilename = previousFile;
            }
        }

        /// <summary>
        /// Binds a definition already made (e.g. in the program's shared-parameter file) to the categories, as an
        /// instance or a type parameter, unless the document has a parameter of that name bound.
        /// </summary>
        public static void CreateSharedParameter(Document document, Autodesk.Revit.DB.Definition definition, bool instance, List<Category> categories)
        {
            // A name that is already bound is skipped silently. Unlike CreateSharedParametersNew,
            // this method does not touch the result lists.
            if (definition == null || GetBoundDefinition(document, definition.Name, out _) != null)
                return;
            var categorySet = new CategorySet();
            foreach (Category category in categories)
                categorySet.Insert(category);
            // The group comes from the definition itself, so the parameter keeps the group it
            // already has.
            Bind(document, definition, !instance, categorySet, definition.ParameterGroup);
        }

        private static void Bind(Document document, Autodesk.Revit.DB.Definition definition, bool typeParameter, CategorySet categories, BuiltInParameterGroup parameterGroup)
        {
            ElementBinding binding = typeParameter ? (ElementBinding)new TypeBinding(categories) : new InstanceBinding(categories);
            // The group is set before Insert so the bound parameter appears under it.
            definition.ParameterGroup = parameterGroup;
            document.ParameterBindings.Insert(definition, binding);
        }

        private static Autodesk.Revit.DB.Definition GetBoundDefinition(Document document, string name, out Binding binding)
        {
            // A full scan of the bindings for each name, so the cost is definitions × bindings.
            DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                if (iterator.Key != null && iterator.Key.Name == name)
                {
                    binding = iterator.Current as Binding;
                    return iterator.Key;
                }
            }
            binding = null;
            return null;
        }
    }
}
