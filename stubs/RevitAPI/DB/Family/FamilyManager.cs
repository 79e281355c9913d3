// Stand-in for Autodesk.Revit.DB.FamilyManager and FamilyType (Revit cannot be had here): the parameters of a
// family document and their values in its current type. Setting a value also sets the element parameters
// associated with it; each change is recorded in the document's undo log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyManager
    {
        private readonly Document document;
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();

        internal FamilyManager(Document document)
        {
            this.document = document;
            CurrentType = new FamilyType(document.Title);
        }

        public FamilyType CurrentType { get; }

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        public FamilyParameter get_Parameter(BuiltInParameter builtInParameter) =>
            parameters.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == builtInParameter && builtInParameter != BuiltInParameter.INVALID);

        public FamilyParameter AddParameter(ExternalDefinition definition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            if (parameters.Any(p => (p.Definition as ExternalDefinition)?.GUID == definition.GUID))
            {
                throw new InvalidOperationException("The shared parameter " + definition.Name + " is already in the family.");
            }
            return Add(new FamilyParameter(definition, definition.dataType, isInstance));
        }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance) =>
            Add(new FamilyParameter(new InternalDefinition(parameterName), parameterType, isInstance));

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);

        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value);

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            switch (familyParameter.StorageType)
            {
                case StorageType.Double:
                    Set(familyParameter, double.Parse(value.Trim().Split(' ')[0], CultureInfo.InvariantCulture));
                    break;
                case StorageType.Integer:
                    SetValue(familyParameter, StorageType.Integer, int.Parse(value.Trim(), CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new InvalidOperationException("The parameter has no value string.");
            }
        }

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            if (familyParameter != null && familyParameter.StorageType != elementParameter.StorageType)
            {
                throw new ArgumentException("The parameters have different storage types.");
            }
            foreach (var p in parameters.Where(p => p.associated.Remove(elementParameter)).ToList())
            {
                document.undoLog.Add(() => p.associated.Add(elementParameter));
            }
            if (familyParameter != null)
            {
                familyParameter.associated.Add(elementParameter);
                document.undoLog.Add(() => familyParameter.associated.Remove(elementParameter));
                if (CurrentType.values.TryGetValue(familyParameter, out var value))
                {
                    elementParameter.SetValue(value);
                }
            }
        }

        private FamilyParameter Add(FamilyParameter familyParameter)
        {
            if (get_Parameter(familyParameter.Definition.Name) != null)
            {
                throw new ArgumentException("The name " + familyParameter.Definition.Name + " is already in use.");
            }
            parameters.Add(familyParameter);
            document.undoLog.Add(() => parameters.Remove(familyParameter));
            return familyParameter;
        }

        private void SetValue(FamilyParameter familyParameter, StorageType storageType, object value)
        {
            if (familyParameter == null || !parameters.Contains(familyParameter))
            {
                throw new ArgumentException("The parameter is not a parameter of this family.");
            }
            if (familyParameter.StorageType != storageType)
            {
                throw new ArgumentException("The parameter's storage type is not " + storageType + ".");
            }
            var values = CurrentType.values;
            bool had = values.TryGetValue(familyParameter, out var old);
            values[familyParameter] = value;
            document.undoLog.Add(() => { if (had) { values[familyParameter] = old; } else { values.Remove(familyParameter); } });
            familyParameter.associated.ForEach(p => p.SetValue(value));
        }
    }

    public partial class FamilyType
    {
        internal readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();

        internal FamilyType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public double? AsDouble(FamilyParameter familyParameter) => Value(familyParameter) as double?;

        public int? AsInteger(FamilyParameter familyParameter) => Value(familyParameter) as int?;

        public string AsString(FamilyParameter familyParameter) => Value(familyParameter) as string;

        public ElementId AsElementId(FamilyParameter familyParameter) => Value(familyParameter) as ElementId;

        public string AsValueString(FamilyParameter familyParameter) => Convert.ToString(Value(familyParameter), CultureInfo.InvariantCulture);

        private object Value(FamilyParameter familyParameter) => familyParameter != null && values.TryGetValue(familyParameter, out var value) ? value : null;
    }
}
