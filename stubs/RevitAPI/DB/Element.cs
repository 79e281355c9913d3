// Stand-in for Autodesk.Revit.DB.Element (Revit cannot be had here): an element of the in-memory model,
// with its category, its parameters and its location.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        internal readonly List<Parameter> parameterList = new List<Parameter>();
        internal readonly List<ElementId> dependents = new List<ElementId>();
        private string name = string.Empty;
        private Location location;

        public Document Document { get; internal set; }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;

        public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();

        public virtual string Name
        {
            get => name;
            set => Document.Change(this, () => name, v => name = v, value);
        }

        public Category Category { get; set; }

        public Location Location
        {
            get => location;
            set
            {
                Document.Change(this, () => location, v => location = v, value);
                if (value != null)
                {
                    value.Owner = this;
                }
                LocationChanged();
            }
        }

        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;

        public ParameterSet Parameters => new ParameterSet(parameterList);

        public Parameter LookupParameter(string name) => parameterList.FirstOrDefault(p => p.Definition.Name == name);

        public IList<Parameter> GetParameters(string name) => parameterList.Where(p => p.Definition.Name == name).ToList();

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterList.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);

        public Parameter get_Parameter(Definition definition) => parameterList.FirstOrDefault(p => p.Definition == definition);

        public Parameter get_Parameter(Guid guid) => parameterList.FirstOrDefault(p => p.IsShared && p.GUID == guid);

        /// <summary>The element type's id (set by the stand-in's model for instances of a type).</summary>
        public virtual ElementId GetTypeId() => ElementId.InvalidElementId;

        /// <summary>Stand-in only: gives the element a parameter, as a host does when it loads a model.</summary>
        public Parameter AddParameter(Definition definition, StorageType storageType, object value = null)
        {
            var parameter = new Parameter(this, definition, storageType);
            parameterList.Add(parameter);
            if (value != null)
            {
                parameter.SetValue(value);
            }
            return parameter;
        }

        /// <summary>Stand-in only: gives the element a parameter of that name, its storage type read off the value.</summary>
        public Parameter AddParameter(string name, object value) =>
            AddParameter(new InternalDefinition(name) { ParameterType = Parameter.ParameterTypeOf(value) }, Parameter.StorageTypeOf(value), value);

        /// <summary>Stand-in only: gives the element a built-in parameter.</summary>
        public Parameter AddParameter(BuiltInParameter builtInParameter, object value, string name = null) =>
            AddParameter(new InternalDefinition(name ?? LabelUtils.GetLabelFor(builtInParameter), builtInParameter) { ParameterType = Parameter.ParameterTypeOf(value) },
                Parameter.StorageTypeOf(value), value);

        public void Dispose()
        {
        }
    }
}
