// Stand-in for Autodesk.Revit.DB.Parameter, Definition and ParameterSet (Revit cannot be had here): a parameter
// keeps its storage type and value; Set records the change in the document's undo log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public partial class Parameter
    {
        private object value;

        public Parameter(Element element, Definition definition, StorageType storageType)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
        }

        public Element Element { get; }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        public bool IsReadOnly { get; set; }

        public bool UserModifiable { get; set; } = true;

        public bool HasValue => Current != null;

        internal object Value => Current;

        /// <summary>Where the host derives the value from the element (a duct's length from its curve); such a parameter is read-only.</summary>
        internal Func<object> Computed { get; set; }

        private object Current => Computed != null ? Computed() : value;

        /// <summary>What the host does when the value is set (a beam's end elevation moves the end).</summary>
        internal Action<object> Changed { get; set; }

        public bool IsShared => Definition is ExternalDefinition;

        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? throw new InvalidOperationException("The parameter is not shared.");

        /// <summary>
        /// Revit gives a built-in parameter the negative id of its BuiltInParameter value, and any
        /// other parameter the id of its parameter element. This stub instead turns the name's hash
        /// into an id from 1000000 to 1999999: the remainder is taken, its sign dropped, and
        /// 1000000 added.
        /// </summary>
        public ElementId Id => Definition is InternalDefinition internalDefinition && internalDefinition.BuiltInParameter != BuiltInParameter.INVALID
            ? new ElementId(internalDefinition.BuiltInParameter)
            : new ElementId(Math.Abs(Definition.Name.GetHashCode() % 1000000) + 1000000);

        public double AsDouble() => Current is double d ? d : Current is int i ? i : 0.0;

        public int AsInteger() => Current is int i ? i : 0;

        public string AsString() => StorageType == StorageType.String ? Current as string : null;

        public ElementId AsElementId() => Current as ElementId ?? ElementId.InvalidElementId;

        /// <summary>The display unit of the value, from the document's units; a value without units has none.</summary>
        public DisplayUnitType DisplayUnitType => Definition.UnitType == UnitType.UT_Undefined
            ? throw new InvalidOperationException("The parameter does not represent a value with units.")
            : UnitsOf(Element).GetFormatOptions(Definition.UnitType).DisplayUnits;

        internal static Units UnitsOf(Element element) => element?.Document?.GetUnits() ?? new Units(UnitSystem.Metric);

        /// <summary>The value as the user sees it: in the document's display units, or the name of the element it refers to.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    return Definition.UnitType == UnitType.UT_Undefined ? AsDouble().ToString(CultureInfo.InvariantCulture) : UnitsOf(Element).GetFormatOptions(Definition.UnitType).Format(AsDouble());
                case StorageType.Integer:
                    return Definition.ParameterType == ParameterType.YesNo ? (AsInteger() == 0 ? "No" : "Yes") : AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId:
                    return Element?.Document?.GetElement(AsElementId())?.Name;
                default:
                    return AsString();
            }
        }

        /// <summary>Sets a number from the text a user types, in the document's display units or with a unit symbol.</summary>
        public bool SetValueString(string valueString)
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    if (Definition.UnitType == UnitType.UT_Undefined)
                    {
                        return double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) && Set(number);
                    }
                    return UnitFormatUtils.TryParse(UnitsOf(Element), Definition.UnitType, valueString, out var value) && Set(value);
                case StorageType.Integer:
                    return int.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer) && Set(integer);
                default:
                    return false;
            }
        }

        public bool Set(double newValue) => StorageType == StorageType.Double && SetValue(newValue);

        public bool Set(int newValue) => StorageType == StorageType.Integer && SetValue(newValue);

        public bool Set(string newValue) => StorageType == StorageType.String && SetValue(newValue);

        public bool Set(ElementId newValue) => StorageType == StorageType.ElementId && SetValue(newValue);

        internal bool SetValue(object newValue)
        {
            // This stub returns false for a read-only parameter. Revit throws
            // InvalidOperationException when such a parameter is set.
            if (IsReadOnly)
            {
                return false;
            }
            Document.Change(Element, () => value, v => value = v, newValue);
            Changed?.Invoke(newValue);
            return true;
        }

        internal static StorageType StorageTypeOf(object value)
        {
            switch (value)
            {
                case double _: return StorageType.Double;
                case int _: return StorageType.Integer;
                case ElementId _: return StorageType.ElementId;
                case null: return StorageType.String;
                default: return StorageType.String;
            }
        }

        internal static ParameterType ParameterTypeOf(object value)
        {
            switch (value)
            {
                case double _: return ParameterType.Length;
                case int _: return ParameterType.Integer;
                case ElementId _: return ParameterType.Invalid;
                default: return ParameterType.Text;
            }
        }
    }

    public abstract partial class Definition
    {
        protected Definition(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Stand-in only: set where the host loads the definition.</summary>
        public ParameterType ParameterType { get; set; } = ParameterType.Invalid;

        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;

        public UnitType UnitType
        {
            get
            {
                switch (ParameterType)
                {
                    case ParameterType.Length: return UnitType.UT_Length;
                    case ParameterType.Angle: return UnitType.UT_Angle;
                    case ParameterType.Area: return UnitType.UT_Area;
                    case ParameterType.Volume: return UnitType.UT_Volume;
                    case ParameterType.Number: return UnitType.UT_Number;
                    case ParameterType.HVACTemperature: return UnitType.UT_HVAC_Temperature;
                    default: return UnitType.UT_Undefined;
                }
            }
        }
    }

    public partial class InternalDefinition : Definition
    {
        public InternalDefinition(string name, BuiltInParameter builtInParameter = BuiltInParameter.INVALID) : base(name)
        {
            BuiltInParameter = builtInParameter;
        }

        public BuiltInParameter BuiltInParameter { get; }

        /// <summary>The id of the parameter's element in the document; invalid for a built-in parameter.</summary>
        public ElementId Id { get; set; } = ElementId.InvalidElementId;

        public bool Visible { get; set; } = true;

        public bool VariesAcrossGroups { get; private set; }

        /// <summary>Lets the values of this parameter vary between group instances; returns the ids of the elements that changed.</summary>
        public ICollection<ElementId> SetAllowVaryBetweenGroups(Document document, bool allowVaryBetweenGroups)
        {
            // This stub always returns an empty list. Revit returns the ids of the elements whose
            // values the change affected.
            Document.Change(document, () => VariesAcrossGroups, v => VariesAcrossGroups = v, allowVaryBetweenGroups);
            return new List<ElementId>();
        }
    }

    /// <summary>The element of a shared parameter in a document, with the shared parameter's GUID.</summary>
    public partial class SharedParameterElement : Element
    {
        public SharedParameterElement(Guid guid)
        {
            GuidValue = guid;
        }

        public Guid GuidValue { get; }
    }

    public partial class ExternalDefinition : Definition
    {
        public ExternalDefinition(string name, Guid guid) : base(name)
        {
            GUID = guid;
        }

        public Guid GUID { get; }

        public bool Visible { get; set; } = true;
    }

    public partial class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> parameters;

        public ParameterSet()
        {
            parameters = new List<Parameter>();
        }

        public ParameterSet(IEnumerable<Parameter> parameters)
        {
            this.parameters = new List<Parameter>(parameters);
        }

        public bool Insert(Parameter item)
        {
            if (parameters.Contains(item))
            {
                return false;
            }
            parameters.Add(item);
            return true;
        }

        public int Size => parameters.Count;

        public bool IsEmpty => parameters.Count == 0;

        public IEnumerator<Parameter> GetEnumerator() => parameters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
