/*
 * Holds a slide's OLE objects in an ArrayList and moves them between XML and memory. On load,
 * ReadObjects hands the element returned by dcg to ParseChildObjects, which wraps each child
 * element in a new OleObject. On save, ApplyToAll has each item write itself through csm into one
 * element obtained from dch.
 */
using System;
using System.Collections;
using System.Xml;
namespace Spire.Presentation.Collections
{
	public class OleObjectCollection : ICollection
	{
		internal ActiveSlide owningSlide;
		private ArrayList items = new ArrayList();
		public int Count
		{
			get
			{
				return items.Count;
			}
		}
		public OleObject this[int index]
		{
			get
			{
				return (OleObject)items[index];
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		public object SyncRoot
		{
			get
			{
				return this;
			}
		}
		internal OleObjectCollection(ActiveSlide slide)
		{
			owningSlide = slide;
		}
		internal void ReadObjects(ElementNode element, LoadContext context)
		{
			ElementNode node = element.dcg(TextLineFormatCollection.b("", 19), TextLineFormatCollection.b("", 19));
			ParseChildObjects(node, context);
		}
		internal void ParseChildObjects(ElementNode element, LoadContext context)
		{
			// A null element means nothing is added and the collection is left as it was.
			if (element == null)
			{
				return;
			}
			foreach (XmlNode current in element.ChildNodes)
			{
				// Text, comment and other non-element nodes are skipped.
				if (current is ElementNode)
				{
					Add(new OleObject(this, (ElementNode)current, context));
				}
			}
		}
		internal void ApplyToAll(ElementNode element, SaveContext context)
		{
			// With no items, no container element is written.
			if (Count <= 0)
			{
				return;
			}
			ElementNode node = element.dch(TextLineFormatCollection.b("", 19), TextLineFormatCollection.b("", 19));
			for (int i = 0; i < Count; i++)
			{
				((OleObject)items[i]).csm(node, context);
			}
		}
		internal int Add(OleObject item)
		{
			// Returns the zero-based index where the item was placed.
			return items.Add(item);
		}
		internal void InsertItem(int index, object item)
		{
			items.Insert(index, item);
		}
		public void Remove(OleObject item)
		{
			items.Remove(item);
		}
		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}
		public void Clear()
		{
			items.Clear();
		}
		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
		public void CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}
	}
}
