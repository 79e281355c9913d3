// Stand-in for Autodesk.Revit.DB.ExtensibleStorage (Revit cannot be had here): schemas built by SchemaBuilder are
// kept in a registry by their GUID, as Revit keeps them for the session; an Entity holds the values of its schema's fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
        internal readonly List<Field> fields = new List<Field>();

        internal Schema(Guid guid)
        {
            GUID = guid;
        }

        public Guid GUID { get; }

        public string SchemaName { get; internal set; }

        public string Documentation { get; internal set; }

        public string VendorId { get; internal set; }

        public AccessLevel ReadAccessLevel { get; internal set; }

        public AccessLevel WriteAccessLevel { get; internal set; }

        public static Schema Lookup(Guid guid) => Registry.TryGetValue(guid, out Schema schema) ? schema : null;

        public static IList<Schema> ListSchemas() => Registry.Values.ToList();

        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);

        public IList<Field> ListFields() => fields.ToList();

        internal static Schema Register(Schema schema)
        {
            if (Registry.ContainsKey(schema.GUID))
            {
                throw new ArgumentException("A schema with this GUID already exists.");
            }
            Registry[schema.GUID] = schema;
            return schema;
        }
    }

    public partial class Field
    {
        internal Field(Schema schema, string fieldName, Type valueType, Type keyType)
        {
            Schema = schema;
            FieldName = fieldName;
            ValueType = valueType;
            KeyType = keyType;
        }

        public Schema Schema { get; }

        public string FieldName { get; }

        public Type ValueType { get; }

        public Type KeyType { get; }

        public string Documentation { get; internal set; }
    }

    public partial class SchemaBuilder
    {
        private readonly Schema schema;

        public SchemaBuilder(Guid guid)
        {
            schema = new Schema(guid);
        }

        public SchemaBuilder SetReadAccessLevel(AccessLevel level)
        {
            schema.ReadAccessLevel = level;
            return this;
        }

        public SchemaBuilder SetWriteAccessLevel(AccessLevel level)
        {
            schema.WriteAccessLevel = level;
            return this;
        }

        public SchemaBuilder SetVendorId(string vendorId)
        {
            schema.VendorId = vendorId;
            return this;
        }

        public SchemaBuilder SetSchemaName(string name)
        {
            schema.SchemaName = name;
            return this;
        }

        public SchemaBuilder SetDocumentation(string documentation)
        {
            schema.Documentation = documentation;
            return this;
        }

        public FieldBuilder AddSimpleField(string fieldName, Type valueType) => AddField(new Field(schema, fieldName, valueType, null));

        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => AddField(new Field(schema, fieldName, valueType, keyType));

        public Schema Finish() => Schema.Register(schema);

        private FieldBuilder AddField(Field field)
        {
            schema.fields.Add(field);
            return new FieldBuilder(field);
        }
    }

    public partial class FieldBuilder
    {
        private readonly Field field;

        internal FieldBuilder(Field field)
        {
            this.field = field;
        }

        public FieldBuilder SetDocumentation(string documentation)
        {
            field.Documentation = documentation;
            return this;
        }
    }

    public partial class Entity
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity()
        {
        }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Entity(Guid schemaGuid) : this(Schema.Lookup(schemaGuid))
        {
        }

        public Schema Schema { get; }

        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;

        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName) => Get<T>(Schema?.GetField(fieldName));

        /// <summary>
        /// Unlike Revit, whose Get without a unit argument throws for fields that carry units, such
        /// as double, this stub returns the stored value for any field type.
        /// </summary>
        public T Get<T>(Field field)
        {
            if (field == null || !IsValid())
            {
                throw new ArgumentException("The field is not of the entity's schema.");
            }
            if (values.TryGetValue(field.FieldName, out object value) || field.KeyType != null)
            {
                return (T)Detached(field, value);
            }
            // an unset field reads as its type's default, a string as an empty one
            return field.ValueType == typeof(string) ? (T)(object)string.Empty : default(T);
        }

        public void Set<T>(string fieldName, T value) => Set(Schema?.GetField(fieldName), value);

        /// <summary>
        /// Stores any T without comparing it to the field's value type, whereas Revit throws an
        /// ArgumentException when the two differ.
        /// </summary>
        public void Set<T>(Field field, T value)
        {
            if (field == null || !IsValid())
            {
                throw new ArgumentException("The field is not of the entity's schema.");
            }
            values[field.FieldName] = Detached(field, value);
        }

        /// <summary>A map field's value is copied in and out, as Revit does: changing it changes the entity only through Set.</summary>
        private static object Detached(Field field, object value)
        {
            if (field.KeyType == null)
            {
                return value;
            }
            var copy = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
            foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)value ?? copy)
            {
                copy[entry.Key] = entry.Value;
            }
            return copy;
        }

        internal Entity Copy()
        {
            Entity copy = new Entity(Schema);
            foreach (KeyValuePair<string, object> value in values)
            {
                copy.values[value.Key] = value.Value;
            }
            return copy;
        }
    }

    /// <summary>
    /// An element that only carries entities.
    /// </summary>
    public partial class DataStorage : Element
    {
        /// <summary>
        /// Adds the element even outside a transaction, whereas Revit's DataStorage.Create throws
        /// when the document is not modifiable.
        /// </summary>
        public static DataStorage Create(Document document) => document.Add(new DataStorage());
    }
}
