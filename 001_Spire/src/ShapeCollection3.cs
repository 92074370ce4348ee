/*
 * Keeps an ordered list of NamedItem objects, each with a name, an Index and a Value, for one
 * PresentationDocument. AddNamed adds an item with a unique name and the next free index. Rebuild
 * fills the list from AliasRecord entries found in the document's record tree. Normalize does the
 * reverse. It creates any missing containers, replaces every AliasRecord with ones built from the
 * list, and removes the named list container again when nothing is left.
 */
using System;
using System.Collections;

internal class ShapeCollection3
{
	internal readonly ArrayList Items;

	private readonly PresentationDocument _owner;

	internal ShapeCollection3(PresentationDocument owner)
	{
		_owner = owner;
		Items = new ArrayList();
	}

	public int Count
	{
		get
		{
			return Items.Count;
		}
	}

	public NamedItem this[int index]
	{
		get
		{
			return (NamedItem)Items[index];
		}
	}

	public NamedItem AddNamed(string name)
	{
		NamedItem ani;

		// The lock covers both the uniqueness check and the add. A duplicate name throws
		// ArgumentException. Rebuild and Normalize do not take this lock.
		lock (Items.SyncRoot)
		{
			if (FindByName(name).Length > 0)
			{
				throw new ArgumentException(name + " aniName must be unique");
			}

			ani = new NamedItem(_owner, name, GetMaxIndex(), 0u);
			Items.Add(ani);
		}

		return ani;
	}

	/// <summary>
	/// Returns the position of the first BinaryRecord child whose type is not one of the five
	/// listed. Non-BinaryRecord children are skipped. If no child qualifies, the result is Count,
	/// which means append.
	/// </summary>
	private static int FindInsertIndex(RecordBase container)
	{
		int i = 0;

		while (i < container.Children.Count)
		{
			BinaryRecord record = container.Children[i] as BinaryRecord;
			if (record != null)
			{
				int type = record.GetRecordType();
				if (type != 2015 && type != 4018 && type != 4020 && type != 1037 && type != 12004)
				{
					return i;
				}
			}
			i++;
		}

		return i;
	}

	/// <summary>
	/// Yields the highest Index plus one, or 0 for an empty list. For example, indexes 3 then 1
	/// give 4, because 1 is below 4 and is skipped.
	/// </summary>
	private uint GetMaxIndex()
	{
		uint retCode = 0u;
		foreach (NamedItem item in Items)
		{
			if (item.Index < retCode)
			{
				continue;
			}
			retCode = item.Index + 1u;
		}

		return retCode;
	}

	public IEnumerator GetEnumerator()
	{
		return Items.GetEnumerator();
	}

	internal PresentationDocument GetOwner()
	{
		return _owner;
	}

	public NamedItem[] ToArray()
	{
		return (NamedItem[])Items.ToArray(typeof(NamedItem));
	}

	public NamedItem[] FindByName(string name)
	{
		ArrayList retCode = new ArrayList();

		foreach (NamedItem item in Items)
		{
			if (item.GetName() == name)
			{
				retCode.Add(item);
			}
		}

		return (NamedItem[])retCode.ToArray(typeof(NamedItem));
	}

	/// <summary>
	/// Items is not cleared first, so items found here are appended to any already present. Each
	/// missing level of the tree ends the method quietly.
	/// </summary>
	internal void Rebuild()
	{
		ContainerRecord2 container = _owner.Presentation().DocumentRecord().Table().SecondaryItem();
		if (container == null)
		{
			return;
		}

		ContainerRecord3 list = container.FindChild("");
		if (list == null)
		{
			return;
		}

		ChildRecord2 child = list.Child();
		if (child == null)
		{
			return;
		}

		foreach (BinaryRecord record in child.Children)
		{
			AliasRecord alias = record as AliasRecord;
			if (alias == null)
			{
				continue;
			}

			string text = alias.Text();
			PairRecord2 pair = alias.Image();
			// Aliases with empty text or without a pair are skipped. No uniqueness check is made
			// here.
			if (text.Length <= 0 || pair == null)
			{
				continue;
			}

			NamedItem ani = new NamedItem(_owner, text, pair.First(), pair.Second());
			Items.Add(ani);
		}
	}

	internal void Normalize()
	{
		TableRecord table = _owner.Presentation().DocumentRecord().Table();
		ContainerRecord2 container = table.SecondaryItem();
		if (container == null)
		{
			container = new ContainerRecord2();
			container.Owner = _owner;
			container.IsContinued = true;
			table.Children.Add(container);
		}

		ContainerRecord3 list = container.FindChild("");
		if (list == null)
		{
			list = new ContainerRecord3();
			list.Children.Add(new AttributeItem("", 0));
			ChildRecord2 created = new ChildRecord2();
			created.Owner = _owner;
			list.IsContinued = true;
			list.Children.Add(created);
			container.AddChild(list);
		}

		ChildRecord2 child = list.Child();
		// Iterating backwards keeps RemoveAt from shifting children that have not been visited
		// yet.
		for (int i = child.Children.Count - 1; i >= 0; i--)
		{
			if (child.Children[i] is AliasRecord)
			{
				child.Children.RemoveAt(i);
			}
		}

		// The insert position is computed after the old aliases are gone. New aliases go in
		// consecutively from there, keeping list order.
		int insertAt = FindInsertIndex(child);
		for (int index = 0; index < Count; index++)
		{
			NamedItem item = this[index];

			AliasRecord alias = new AliasRecord();
			alias.Owner = _owner;
			alias.IsContinued = true;
			list.Child().Children.Insert(index + insertAt, alias);

			AttributeItem attribute = new AttributeItem(item.GetName(), 0);
			attribute.Owner = _owner;
			alias.Children.Add(attribute);

			PairRecord2 pair = new PairRecord2();
			pair.Owner = _owner;
			pair.SetFirst(item.Index);
			pair.SetSecond(item.Value);
			alias.Children.Add(pair);
		}

		// With no items and no remaining children, the named list is removed again. A newly
		// created outer container stays in the table.
		if (Count == 0 && child.Children.Count == 0)
		{
			container.RemoveChild("");
		}
	}
}
