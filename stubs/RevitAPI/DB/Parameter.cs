// Stand-in for Autodesk.Revit.DB.Parameter, Definition and ParameterSet (Revit cannot be had here): a parameter
// keeps its storage type and value; Set records the change in the document's undo log.
using System;
using System.Collections;
using System.Collections.Generic;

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

        public bool HasValue => value != null;

        public bool IsShared => Definition is ExternalDefinition;

        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? throw new InvalidOperationException("The parameter is not shared.");

        public ElementId Id => Definition is InternalDefinition internalDefinition && internalDefinition.BuiltInParameter != BuiltInParameter.INVALID
            ? new ElementId(internalDefinition.BuiltInParameter)
            : new ElementId(Math.Abs(Definition.Name.GetHashCode() % 1000000) + 1000000);

        public double AsDouble() => value is double d ? d : value is int i ? i : 0.0;

        public int AsInteger() => value is int i ? i : 0;

        public string AsString() => StorageType == StorageType.String ? value as string : null;

        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        public bool Set(double newValue) => StorageType == StorageType.Double && SetValue(newValue);

        public bool Set(int newValue) => StorageType == StorageType.Integer && SetValue(newValue);

        public bool Set(string newValue) => StorageType == StorageType.String && SetValue(newValue);

        public bool Set(ElementId newValue) => StorageType == StorageType.ElementId && SetValue(newValue);

        internal bool SetValue(object newValue)
        {
            if (IsReadOnly)
            {
                return false;
            }
            Document.Change(Element, () => value, v => value = v, newValue);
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
    }

    public abstract partial class Definition
    {
        protected Definition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public partial class InternalDefinition : Definition
    {
        public InternalDefinition(string name, BuiltInParameter builtInParameter = BuiltInParameter.INVALID) : base(name)
        {
            BuiltInParameter = builtInParameter;
        }

        public BuiltInParameter BuiltInParameter { get; }
    }

    public partial class ExternalDefinition : Definition
    {
        public ExternalDefinition(string name, Guid guid) : base(name)
        {
            GUID = guid;
        }

        public Guid GUID { get; }
    }

    public partial class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> parameters;

        public ParameterSet(IEnumerable<Parameter> parameters)
        {
            this.parameters = new List<Parameter>(parameters);
        }

        public int Size => parameters.Count;

        public bool IsEmpty => parameters.Count == 0;

        public IEnumerator<Parameter> GetEnumerator() => parameters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
