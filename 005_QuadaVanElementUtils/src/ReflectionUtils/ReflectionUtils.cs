/*
 * Copies public instance values by name from an object onto another object through reflection. The
 * members are taken from TBase but looked up on the target's runtime type, so the target can be
 * any type with matching names. Only members the target can write, and whose type accepts the
 * source member's type, are copied.
 */
using System.Linq;
using System.Reflection;

namespace QuadaVan.ElementUtils.ReflectionUtils
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Copies the values of the base class's public properties and fields from the source onto the target's members of the same name.
        /// </summary>
        public static void CopyBaseClassValuesToDerivedClass<TBase, TDerived>(TBase source, TDerived target)
        {
            // A null source or target makes the call a no-op.
            if (source == null || target == null)
            {
                return;
            }
            // Indexers are skipped because GetValue without index arguments cannot read them, and
            // write-only properties are skipped too.
            foreach (PropertyInfo property in typeof(TBase).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                PropertyInfo targetProperty = target.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                // The target type must accept the source type. A List<int> source copies onto an
                // IEnumerable<int> target, but the reverse is skipped.
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    // Reference-type values are assigned, not cloned, so source and target share
                    // those objects afterwards.
                    targetProperty.SetValue(target, property.GetValue(source));
                }
            }
            foreach (FieldInfo field in typeof(TBase).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo targetField = target.GetType().GetField(field.Name, BindingFlags.Public | BindingFlags.Instance);
                // Readonly fields cannot be set after construction, so they are skipped.
                if (targetField != null && !targetField.IsInitOnly && targetField.FieldType.IsAssignableFrom(field.FieldType))
                {
                    targetField.SetValue(target, field.GetValue(source));
                }
            }
        }
    }
}
