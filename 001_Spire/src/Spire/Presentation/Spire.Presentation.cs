/*
 * Keeps an ArrayList of OwnedItem objects in which each item may belong to only one owner. Add and
 * Insert throw if the item already has an Owner, and otherwise give it this collection's owner.
 * Clear and RemoveAt set Owner back to null. Each of these four changes then calls
 * NotifyOwnerChanged.
 */
using Spire.Presentation;
using System.Collections;

namespace Spire.Presentation
{
	internal class ItemCollectionHost : AttributeWriterBase
	{
		internal ItemCollectionHost()
		{
		}
	}
}

namespace Spire.Presentation.Collections
{
	internal class OwnedItemCollection
	{
		internal OwnedItemCollection()
		{
			this.items = new ArrayList();
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public OwnedItem this[int A_0]
		{
			get
			{
				return (OwnedItem)this.items[A_0];
			}
		}

		public int Add(OwnedItem A_0)
		{
			if (A_0.Owner != null)
			{
				string text = Class391.string_4;
				throw new OwnershipException(text);
			}
			A_0.Owner = this.owner;
			int num = this.items.Add(A_0);
			this.NotifyOwnerChanged();
			return num;
		}

		public void Insert(int A_0, OwnedItem A_1)
		{
			if (A_1.Owner != null)
			{
				string text = Class391.string_4;
				throw new OwnershipException(text);
			}
			A_1.Owner = this.owner;
			this.items.Insert(A_0, A_1);
			this.NotifyOwnerChanged();
		}

		public void Clear()
		{
			// Owners are released before the list is emptied, because afterwards the items can no
			// longer be reached.
			foreach (OwnedItem item in this.items)
			{
				item.Owner = null;
			}
			this.items.Clear();
			this.NotifyOwnerChanged();
		}

		public void RemoveAt(int A_0)
		{
			// The item is read first so its Owner can be released; an out-of-range index throws
			// before anything changes.
			OwnedItem item = this[A_0];
			item.Owner = null;
			this.items.RemoveAt(A_0);
			this.NotifyOwnerChanged();
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		internal void NotifyOwnerChanged()
		{
			// With no owner set, changes happen silently.
			if (this.owner != null)
			{
				this.owner.OnItemsChanged();
			}
		}

		internal ArrayList items;

		internal BulletFormat4 owner;
	}
}
