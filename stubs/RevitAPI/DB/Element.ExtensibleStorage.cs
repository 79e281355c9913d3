// Stand-in for Autodesk.Revit.DB.Element (Revit cannot be had here): the extensible storage entities an element carries,
// by schema; setting or deleting one is undone by a rollback.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        public Entity GetEntity(Schema schema) => schema != null && entities.TryGetValue(schema.GUID, out Entity entity) ? entity.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid())
            {
                throw new ArgumentException("The entity is not valid.");
            }
            ChangeEntities(e => e[entity.SchemaGUID] = entity.Copy());
        }

        public bool DeleteEntity(Schema schema)
        {
            if (schema == null || !entities.ContainsKey(schema.GUID))
            {
                return false;
            }
            ChangeEntities(e => e.Remove(schema.GUID));
            return true;
        }

        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();

        /// <summary>
        /// Unlike Revit, which throws when an entity is set or deleted outside a transaction, this
        /// stub makes the change with or without one.
        /// </summary>
        private void ChangeEntities(Action<Dictionary<Guid, Entity>> change)
        {
            Dictionary<Guid, Entity> changed = new Dictionary<Guid, Entity>(entities);
            change(changed);
            Document.Change(this, () => entities, v => entities = v, changed);
        }
    }
}
