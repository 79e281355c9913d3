using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// A parameter Sort &amp; Mark can read or write: a Revit parameter (by name or built-in), or a value it
    /// calculates itself, read from the element, its type, family, host, host type or space.
    /// Two descriptions of the same parameter are equal (same source, kind and name).
    /// </summary>
    [Serializable]
    public class SMParameter : IEquatable<SMParameter>
    {
        public enum ParameterType
        {
            Parameter,
            BuildInParameter,
            Calculated
        }

        public enum ParameterSource
        {
            Instance,
            Type,
            Host,
            HostType,
            Space,
            Family,
            InstanceShared,
            TypeShared
        }

        public enum ParameterStorageType
        {
            String,
            Double,
            Integer,
            ElementId
        }

        public SMParameter()
        {
        }

        public SMParameter(UnitType unit, ParameterType type, ParameterSource source, ParameterStorageType storageType,
            ParameterStorageType displayType, string name, string displayName, bool readOnly)
        {
            Unit = unit;
            Type = type;
            Source = source;
            StorageType = storageType;
            DisplayType = displayType;
            InternalName = name;
            DisplayName = displayName;
            ReadOnly = readOnly;
        }

        public UnitType Unit { get; set; }

        public ParameterType Type { get; set; }

        public ParameterSource Source { get; set; }

        /// <summary>
        /// How the value is stored on the element.
        /// </summary>
        public ParameterStorageType StorageType { get; set; }

        /// <summary>
        /// How the value is shown and numbered.
        /// </summary>
        public ParameterStorageType DisplayType { get; set; }

        /// <summary>
        /// Parameter name, the BuiltInParameter's name, or the name of the calculated value.
        /// </summary>
        public string InternalName { get; set; }

        public string DisplayName { get; set; }

        public string DisplayNamePostfix { get; set; } = "";

        /// <summary>
        /// False when DisplayName is to be shown as given rather than the parameter's own name.
        /// </summary>
        public bool UseDefaultName { get; set; } = true;

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Reads the value instead of the parameter itself, when set.
        /// </summary>
        [XmlIgnore]
        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }

        /// <summary>
        /// Identity of the parameter: also the name of its column in the numbering table.
        /// </summary>
        public SMParameterID ID()
        {
            return new SMParameterID(Source + ":" + Type + ":" + InternalName);
        }

        /// <summary>
        /// Type of the column that shows the value.
        /// </summary>
        public System.Type DisplaySystemType()
        {
            switch (DisplayType)
            {
                case ParameterStorageType.Double:
                    return typeof(double);
                case ParameterStorageType.Integer:
                case ParameterStorageType.ElementId:
                    return typeof(int);
                default:
                    return typeof(string);
            }
        }

        public bool Equals(SMParameter other)
        {
            return !ReferenceEquals(other, null) && ID().Equals(other.ID());
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SMParameter);
        }

        public override int GetHashCode()
        {
            return ID().GetHashCode();
        }

        public static bool operator ==(SMParameter a, SMParameter b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(SMParameter a, SMParameter b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return (DisplayName ?? InternalName) + DisplayNamePostfix;
        }
    }

    /// <summary>
    /// Identity of an SMParameter.
    /// </summary>
    [Serializable]
    public struct SMParameterID : IEquatable<SMParameterID>
    {
        public SMParameterID(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public bool Equals(SMParameterID other)
        {
            return string.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is SMParameterID other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
