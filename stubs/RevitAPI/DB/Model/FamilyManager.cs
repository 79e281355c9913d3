// Stand-in for Autodesk.Revit.DB.FamilyManager, FamilyParameter and FamilyType (Revit cannot be had here): the
// parameters of a family document and their values in each of its types; element parameters associated with a
// family parameter follow its value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyManager
    {
        private readonly Document document;
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        /// <summary>
        /// This stub holds a single, fixed current type whose name is an empty string, unlike
        /// Revit, where a family document can hold many types, made with NewType and listed by
        /// Types, and the current type can be changed.
        /// </summary>
        private readonly FamilyType currentType;

        internal FamilyManager(Document document)
        {
            this.document = document;
            currentType = new FamilyType(document, string.Empty);
        }

        /// <summary>The type whose values Set changes (the stand-in's family holds one type).</summary>
        public FamilyType CurrentType => currentType;

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        public FamilyParameter get_Parameter(BuiltInParameter parameterId) =>
            parameters.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            var definition = new InternalDefinition(parameterName) { ParameterType = parameterType, ParameterGroup = parameterGroup };
            return Add(new FamilyParameter(this, definition, StorageTypeOf(parameterType), isInstance));
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            familyDefinition.ParameterGroup = parameterGroup;
            return Add(new FamilyParameter(this, familyDefinition, StorageTypeOf(familyDefinition.ParameterType), isInstance));
        }

        private FamilyParameter Add(FamilyParameter parameter)
        {
            if (get_Parameter(parameter.Definition.Name) != null)
            {
                throw new ArgumentException("A family parameter of that name already exists: " + parameter.Definition.Name);
            }
            parameters.Add(parameter);
            document.undoLog.Add(() => parameters.Remove(parameter));
            return parameter;
        }

        internal static StorageType StorageTypeOf(ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Text:
                case ParameterType.URL:
                    return StorageType.String;
                case ParameterType.Integer:
                case ParameterType.YesNo:
                case ParameterType.NumberOfPoles:
                    return StorageType.Integer;
                case ParameterType.Material:
                case ParameterType.FamilyType:
                case ParameterType.Image:
                case ParameterType.LoadClassification:
                    return StorageType.ElementId;
                default:
                    return StorageType.Double;
            }
        }

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);

        public void Set(FamilyParameter familyParameter, int value) => SetValue(familyParameter, StorageType.Integer, value);

        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value);

        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, StorageType.ElementId, value);

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            var units = document.GetUnits();
            switch (familyParameter.StorageType)
            {
                case StorageType.Double when familyParameter.Definition.UnitType != UnitType.UT_Undefined
                                             && UnitFormatUtils.TryParse(units, familyParameter.Definition.UnitType, value, out var internalValue):
                    Set(familyParameter, internalValue);
                    return;
                case StorageType.Double when double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number):
                    Set(familyParameter, number);
                    return;
                case StorageType.Integer when int.TryParse(value, out var integer):
                    Set(familyParameter, integer);
                    return;
                default:
                    throw new ArgumentException("The value string cannot be parsed for the parameter: " + value);
            }
        }

        private void SetValue(FamilyParameter familyParameter, StorageType storageType, object value)
        {
            if (familyParameter.StorageType != storageType)
            {
                throw new ArgumentException("The value does not have the storage type of the parameter " + familyParameter.Definition.Name);
            }
            var values = currentType.values;
            Document.Change(document, () => values.TryGetValue(familyParameter, out var old) ? old : null, v => values[familyParameter] = v, value);
            foreach (var associated in familyParameter.associatedParameters)
            {
                associated.SetValue(value);
            }
        }

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            if (familyParameter == null)
            {
                foreach (var parameter in parameters)
                {
                    parameter.associatedParameters.Remove(elementParameter);
                }
                return;
            }
            familyParameter.associatedParameters.Add(elementParameter);
            document.undoLog.Add(() => familyParameter.associatedParameters.Remove(elementParameter));
            if (currentType.values.TryGetValue(familyParameter, out var value) && value != null)
            {
                elementParameter.SetValue(value);
            }
        }
    }

    public partial class FamilyParameter
    {
        internal readonly List<Parameter> associatedParameters = new List<Parameter>();
        private readonly FamilyManager familyManager;

        internal FamilyParameter(FamilyManager familyManager, Definition definition, StorageType storageType, bool isInstance)
        {
            this.familyManager = familyManager;
            Definition = definition;
            StorageType = storageType;
            IsInstance = isInstance;
        }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        /// <summary>
        /// IsInstance is internal in this stub, unlike Revit, where FamilyParameter.IsInstance is a
        /// public property telling an instance parameter from a type parameter.
        /// </summary>
        internal bool IsInstance { get; }

        public DisplayUnitType DisplayUnitType => Definition.UnitType == UnitType.UT_Undefined
            ? throw new InvalidOperationException("The parameter does not represent a value with units.")
            : familyManager.CurrentType.document.GetUnits().GetFormatOptions(Definition.UnitType).DisplayUnits;
    }

    public partial class FamilyType
    {
        internal readonly Document document;
        internal readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();

        internal FamilyType(Document document, string name)
        {
            this.document = document;
            Name = name;
        }

        /// <summary>
        /// The name is set once when the type is made and cannot be changed here; in Revit,
        /// FamilyManager.RenameCurrentType renames the current type.
        /// </summary>
        public string Name { get; }

        public double? AsDouble(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var value) && value is double d ? d : (double?)null;

        public int? AsInteger(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var value) && value is int i ? i : (int?)null;

        public string AsString(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var value) ? value as string : null;

        public ElementId AsElementId(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var value) ? value as ElementId : null;

        public string AsValueString(FamilyParameter familyParameter)
        {
            if (!values.TryGetValue(familyParameter, out var value) || value == null)
            {
                return null;
            }
            switch (value)
            {
                case double d when familyParameter.Definition.UnitType != UnitType.UT_Undefined:
                    return document.GetUnits().GetFormatOptions(familyParameter.Definition.UnitType).Format(d);
                case int i when familyParameter.Definition.ParameterType == ParameterType.YesNo:
                    return i == 0 ? "No" : "Yes";
                case ElementId id:
                    return document.GetElement(id)?.Name;
                case IFormattable formattable:
                    return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
