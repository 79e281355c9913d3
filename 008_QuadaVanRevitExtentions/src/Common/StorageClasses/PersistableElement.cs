/*
 * Holds a plain snapshot of an element's UniqueId, integer id and name that does not keep the
 * Revit element itself. PersistableItem pairs an optional live element with such a snapshot. It
 * resolves the element again from the stored UniqueId when no live element is held.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class PersistableElement
    {
        private string _uid;
        private int _id;
        private string _name;
        public PersistableElement()
        {
        }
        /// <summary>
        /// A null element leaves Uid and Name null and Id at 0.
        /// </summary>
        public PersistableElement(Element el)
        {
            if (el != null)
            {
                Uid = el.UniqueId;
                Id = el.Id.IntegerValue;
                Name = el.Name;
            }
        }

        public string Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

    }

    public class PersistableItem<T> where T : Element
    {
        T _item;
        PersistableElement _persitedElement;
        public PersistableElement PersitedElement
        {
            get { return _persitedElement; }
            set { _persitedElement = value; }
        }

        public PersistableItem()
        {
        }

        public PersistableItem(T item)
        {
            _item = item;
            _persitedElement = new PersistableElement(_item);
        }
            
        /// <summary>
        /// Returns the held element; otherwise it looks it up by Uid in doc. A missing element, one
        /// that is not a T, or a null snapshot (from the parameterless constructor) gives null.
        /// Null is not cached, so the next call tries again.
        /// </summary>
        public T GeItem(Document doc)
        {
            try
            {
                if (_item == null)
                {
                    _item = CollectorUtils.GetElement(doc, _persitedElement.Uid) as T;
                    
                }
            }
            catch { }
            return _item;
        }
    }

}
