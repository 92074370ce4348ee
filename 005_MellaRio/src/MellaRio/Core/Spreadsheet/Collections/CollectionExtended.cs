using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Written from its ~90 subclasses (the format, name, style and record collections): a list of
	/// the model's items that knows the application and the parent object it belongs to. Inserting,
	/// removing and clearing go through the On...Complete steps, and the Inserted and Removed events
	/// report the item and its index. Clone copies the collection onto another parent.
	/// </summary>
	public class CollectionExtended<T> : IList<T>, IList, ICloneParent
	{
		public delegate void al(object sender, CollectionChangeEventArgs<T> args);

		private List<T> items = new List<T>();
		private object application;
		private object parent;

		internal event al Inserted;
		internal event al Removed;

		internal CollectionExtended(object parent)
		{
			this.parent = parent;
		}

		internal CollectionExtended(object application, object parent)
		{
			this.application = application;
			this.parent = parent;
		}

		protected List<T> InnerList
		{
			get { return items; }
		}

		protected IList<T> List
		{
			get { return this; }
		}

		public object Parent
		{
			get { return parent; }
		}

		public object AppImplementation
		{
			get { return application; }
		}

		public object Application
		{
			get { return application; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public T this[int index]
		{
			get { return items[index]; }
			set
			{
				T old = items[index];
				items[index] = value;
				OnRemoveComplete(index, old);
				OnInsertComplete(index, value);
			}
		}

		/// <summary>The nearest object of the given type among the parent, its parent and so on (each
		/// object's Parent property leads to the next), or null.</summary>
		public object FindParent(Type type)
		{
			object current = parent;
			while (current != null)
			{
				if (type.IsInstanceOfType(current))
					return current;
				PropertyInfo property = current.GetType().GetProperty("Parent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (property == null || property.GetIndexParameters().Length != 0)
					return null;
				object next = property.GetValue(current, null);
				if (next == current)
					return null;
				current = next;
			}
			return null;
		}

		public void Add(T item)
		{
			items.Add(item);
			OnInsertComplete(items.Count - 1, item);
		}

		public void Insert(int index, T item)
		{
			items.Insert(index, item);
			OnInsertComplete(index, item);
		}

		public bool Remove(T item)
		{
			int index = items.IndexOf(item);
			if (index < 0)
				return false;
			RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			T item = items[index];
			items.RemoveAt(index);
			OnRemoveComplete(index, item);
		}

		public void Clear()
		{
			items.Clear();
			OnClearComplete();
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		protected virtual void OnInsertComplete(int index, T value)
		{
			if (Inserted != null)
				Inserted(this, new CollectionChangeEventArgs<T>(index, value));
		}

		protected virtual void OnRemoveComplete(int index, T value)
		{
			if (Removed != null)
				Removed(this, new CollectionChangeEventArgs<T>(index, value));
		}

		protected virtual void OnClearComplete()
		{
		}

		/// <summary>A copy of this collection (same type, own list of the same items) whose parent is
		/// the given object. The subclasses override it under the other names they give it; each name
		/// hands on to the next, so the override is the one that runs.</summary>
		public virtual object Clone(object parent)
		{
			return CloneCollection(parent);
		}

		public virtual object CloneCollection(object parent) { return CloneParented(parent); }
		public virtual object CloneParented(object parent) { return CloneWithParent(parent); }
		public virtual object CloneWithParent(object parent) { return ayec(parent); }
		public virtual object ayec(object parent) { return a(parent); }
		public virtual object a(object parent) { return __n5feceb66ffc86f38d952786c(parent); }

		public virtual object __n5feceb66ffc86f38d952786c(object parent)
		{
			CollectionExtended<T> copy = (CollectionExtended<T>)MemberwiseClone();
			copy.items = new List<T>(items);
			copy.parent = parent;
			copy.Inserted = null;
			copy.Removed = null;
			return copy;
		}

		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
		bool ICollection<T>.IsReadOnly { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return false; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		object IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }
		int IList.Add(object value) { Add((T)value); return items.Count - 1; }
		bool IList.Contains(object value) { return value is T && Contains((T)value); }
		int IList.IndexOf(object value) { return value is T ? IndexOf((T)value) : -1; }
		void IList.Insert(int index, object value) { Insert(index, (T)value); }
		void IList.Remove(object value) { if (value is T) Remove((T)value); }
		void ICollection.CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
	}

	/// <summary>The item and index of an insert into or removal from a CollectionExtended.</summary>
	public class CollectionChangeEventArgs<T> : EventArgs
	{
		private int index;
		private T value;

		internal CollectionChangeEventArgs(int index, T value)
		{
			this.index = index;
			this.value = value;
		}

		public int Index
		{
			get { return index; }
		}

		public T Value
		{
			get { return value; }
		}
	}
}
