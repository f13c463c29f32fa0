// Stand-in for SharePoint's LINQ provider: a DataContext whose entity lists enumerate the items of
// a list, each entity filled by its [Column] and [Association] attributes (Storage names the field).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.SharePoint.Linq
{
    public class DataContext : IDisposable
    {
        readonly string url;
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public DataContext(string requestUrl)
        {
            url = requestUrl;
        }

        // Nothing to release: each query opens its own site on the content file.
        public void Dispose() { }

        public EntityList<T> GetList<T>(string listName) where T : new()
        {
            return new EntityList<T>(this, listName);
        }

        internal IEnumerable<SPListItem> Items(string listName)
        {
            SPList list = new SPSite(url).RootWeb.Lists.TryGetList(listName) ?? throw new ArgumentException("Die Liste \"" + listName + "\" ist nicht vorhanden.");
            return list.Items.Cast<SPListItem>();
        }

        // One entity per item and context, so that lookups lead to the same object.
        internal object Entity(Type type, string listName, SPListItem item)
        {
            object entity;
            string key = listName + "/" + item.ID;
            if (loaded.TryGetValue(key, out entity))
                return entity;
            loaded[key] = entity = Activator.CreateInstance(type);
            for (Type t = type; t != null; t = t.BaseType)
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    Fill(entity, t, property, item);
            return entity;
        }

        void Fill(object entity, Type type, PropertyInfo property, SPListItem item)
        {
            ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute));
            AssociationAttribute association = (AssociationAttribute)Attribute.GetCustomAttribute(property, typeof(AssociationAttribute));
            // Only Single associations are filled here; a Backward association, unlike in
            // SharePoint, stays empty when the entity is loaded.
            string storage = column != null ? column.Storage : association != null && association.MultivalueType == AssociationType.Single ? association.Storage : null;
            if (storage == null)
                return;
            FieldInfo field = type.GetField(storage, BindingFlags.Instance | BindingFlags.NonPublic);
            string value = Convert.ToString(item[column != null ? column.Name : association.Name]);
            if (string.IsNullOrEmpty(value))
                return;
            string[] lookup = value.Split(new[] { ";#" }, StringSplitOptions.None);
            if (association != null)
            {
                SPListItem target = Items(association.List).First(i => i.ID.ToString() == lookup[0]);
                ((IEntityRef)field.GetValue(entity)).Load(Entity(property.PropertyType, association.List, target));
            }
            else if (column.IsLookupValue)
                field.SetValue(entity, lookup[lookup.Length - 1]);
            else
                field.SetValue(entity, Convert.ChangeType(value, Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType));
        }
    }

    public class EntityList<T> : IEnumerable<T> where T : new()
    {
        readonly DataContext context;
        readonly string listName;

        internal EntityList(DataContext context, string listName)
        {
            this.context = context;
            this.listName = listName;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return context.Items(listName).Select(i => (T)context.Entity(typeof(T), listName, i)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum AssociationChangedState
    {
        Added,
        Removed
    }

    public class AssociationChangedEventArgs<T> : EventArgs
    {
        public AssociationChangedEventArgs(T item, AssociationChangedState state)
        {
            Item = item;
            State = state;
        }

        public T Item { get; private set; }
        public AssociationChangedState State { get; private set; }
    }

    public class EntitySet<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();

        public event EventHandler<AssociationChangedEventArgs<T>> OnSync;
        public event EventHandler OnChanged;
        public event EventHandler OnChanging;

        public void Add(T entity)
        {
            OnChanging?.Invoke(this, EventArgs.Empty);
            items.Add(entity);
            OnSync?.Invoke(this, new AssociationChangedEventArgs<T>(entity, AssociationChangedState.Added));
            OnChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool Remove(T entity)
        {
            OnChanging?.Invoke(this, EventArgs.Empty);
            bool removed = items.Remove(entity);
            OnSync?.Invoke(this, new AssociationChangedEventArgs<T>(entity, AssociationChangedState.Removed));
            OnChanged?.Invoke(this, EventArgs.Empty);
            return removed;
        }

        public void Assign(IEnumerable<T> entities)
        {
            foreach (T entity in items.ToList())
                Remove(entity);
            foreach (T entity in entities.ToList())
                Add(entity);
        }

        public EntitySet<T> Clone()
        {
            EntitySet<T> clone = new EntitySet<T>();
            clone.items.AddRange(items);
            return clone;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    interface IEntityRef
    {
        void Load(object entity);
    }

    public class EntityRef<T> : IEntityRef where T : class
    {
        T entity;

        public event EventHandler<AssociationChangedEventArgs<T>> OnSync;
        public event EventHandler OnChanged;
        public event EventHandler OnChanging;

        public T GetEntity()
        {
            return entity;
        }

        public void SetEntity(T value)
        {
            OnChanging?.Invoke(this, EventArgs.Empty);
            if (entity != null)
                OnSync?.Invoke(this, new AssociationChangedEventArgs<T>(entity, AssociationChangedState.Removed));
            entity = value;
            if (value != null)
                OnSync?.Invoke(this, new AssociationChangedEventArgs<T>(value, AssociationChangedState.Added));
            OnChanged?.Invoke(this, EventArgs.Empty);
        }

        // Sets the entity as loaded from the list, with no change to track.
        void IEntityRef.Load(object value)
        {
            entity = (T)value;
        }

        public EntityRef<T> Clone()
        {
            return new EntityRef<T> { entity = entity };
        }
    }

    public enum EntityState
    {
        /// <summary>
        /// Only Unchanged exists in this stub, while SharePoint's EntityState also has states such
        /// as ToBeInserted, ToBeUpdated and ToBeDeleted.
        /// </summary>
        Unchanged
    }

    public interface ITrackEntityState
    {
        EntityState EntityState { get; set; }
    }

    public interface ITrackOriginalValues
    {
        IDictionary<string, object> OriginalValues { get; }
    }

    /// <summary>
    /// This stub lacks Multi, which SharePoint's AssociationType has for multi-value lookups.
    /// </summary>
    public enum AssociationType
    {
        Single,
        Backward
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ListAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ContentTypeAttribute : Attribute
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string List { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DerivedEntityClassAttribute : Attribute
    {
        public Type Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        public string FieldType { get; set; }
        public bool IsLookupValue { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AssociationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public bool ReadOnly { get; set; }
        public AssociationType MultivalueType { get; set; }
        public string List { get; set; }
    }
}
