/*
 * Keeps an ordered list of entries whose positions serve as short indexes; IndexOf returns the
 * position of an equal picture when one is already stored and otherwise appends the entry, so
 * repeated lookups of the same picture yield the same index.
 */
using System;

internal class ItemList
{
	internal ItemList()
	{
		this.entries = new global::System.Collections.ArrayList();
	}

	public int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	public ItemWrapper this[int index]
	{
		get
		{
			return (ItemWrapper)this.entries[index];
		}
	}

	public short IndexOf(ItemWrapper entry)
	{
		ImageSource source = (ImageSource)entry;
		Guid id = source.Picture.GetUniqueId();
		for (short index = global::System.Convert.ToInt16(0); index < this.entries.Count; index += 1)
		{
			ImageSource candidate = (ImageSource)this.entries[(int)index];
			Guid guid = candidate.Picture.GetUniqueId();
			// A candidate matches only when identifier, image type, the identical format object
			// and data length all agree, so the cheap checks run before any byte comparison.
			if (id.Equals(guid) && source.Picture.GetImageType() == candidate.Picture.GetImageType() && object.ReferenceEquals(source.Picture.GetFormat(), candidate.Picture.GetFormat()) && source.Picture.GetData().Length == candidate.Picture.GetData().Length)
			{
				// A non-empty identifier counts as sufficient, so bytes are compared only for
				// pictures without one.
				if (!id.Equals(global::System.Guid.Empty))
				{
					return index;
				}
				if (ErrorLogger.BytesEqual(source.Picture.GetData(), candidate.Picture.GetData()))
				{
					return index;
				}
			}
		}
		// With no match the entry is appended; a list holding 3 entries returns index 3.
		return this.Add(entry);
	}

	internal short Add(ItemWrapper entry)
	{
		return (short)this.entries.Add(entry);
	}

	internal void Clear()
	{
		this.entries.Clear();
	}

	internal void RemoveAt(int index)
	{
		this.entries.RemoveAt(index);
	}

	internal void Remove(ItemWrapper entry)
	{
		this.entries.Remove(entry);
	}

	public global::System.Collections.IEnumerator GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}

	internal global::System.Collections.ArrayList entries;
}
