/*
 * Holds an ordered list of child records and acts as the body of a container record. Reading fills
 * the list within the length given in the header. Writing and sizing hand off to the list, with 8
 * bytes added for the header. Lookups scan only the direct children, by header record type or by
 * exact runtime type, while counting also descends into nested containers. Visitors are passed to
 * each child in list order.
 */
using System;
using System.IO;
using System.Text;

internal partial class ComponentContainer : RecordBase2
{
	internal ComponentContainer()
	{
		items = new SerializedArrayList();
	}

	/// <summary>
	/// The header is marked as a container and given the record type, so this record is written as
	/// a container of that type.
	/// </summary>
	internal ComponentContainer(int recordType)
	{
		items = new SerializedArrayList();
		GetHeader().SetIsContainer(true);
		GetHeader().SetRecordType(recordType);
	}

	/// <summary>
	/// The owner is not stored on this record; it is only passed on to the item list.
	/// </summary>
	internal override void SetOwner(object owner)
	{
		items.ApplyToItems(owner);
	}

	/// <summary>
	/// The type name opens and closes the text, with the base description and then each item in
	/// between.
	/// </summary>
	public override string Describe()
	{
		int key = 4;
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("黚䅜킜皾̠ꤢ", key), GetType().Name);
		builder.AppendFormat(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("瘔井흖从噚府", key), base.Describe());
		for (int index = 0; index < items.Count; index++)
		{
			builder.AppendFormat(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("瘔井흖从噚府", key), items[index]);
		}

		builder.AppendFormat(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("黚䅜킜皾̠ꤢ", key), GetType().Name);
		return builder.ToString();
	}

	/// <summary>
	/// Returns the first direct child whose header record type equals the code, or null; nested
	/// containers are not searched.
	/// </summary>
	internal RecordBase2 FindByCode(ElementCode code)
	{
		for (int index = 0; index < items.Count; index++)
		{
			RecordBase2 record = items[index] as RecordBase2;
			if (record.GetHeader().GetRecordType() == (int)code)
			{
				return record;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches the exact runtime type only, so a subclass does not match its base type.
	/// </summary>
	internal RecordBase2 FindByType(Type type)
	{
		for (int index = 0; index < items.Count; index++)
		{
			if (items[index].GetType() == type)
			{
				return items[index] as RecordBase2;
			}
		}

		return null;
	}

	/// <summary>
	/// Counts recursively. A matching container counts itself and its matching descendants: a child
	/// of the type, plus a nested container holding one more, gives 2.
	/// </summary>
	internal int CountByType(Type type)
	{
		int count = 0;
		for (int index = 0; index < items.Count; index++)
		{
			RecordBase2 record = items[index] as RecordBase2;
			if (record.GetType() == type)
			{
				count++;
			}

			if (record is ComponentContainer)
			{
				count += ((ComponentContainer)record).CountByType(type);
			}
		}

		return count;
	}

	/// <summary>
	/// Returns the live list, so edits here change what is serialized and sized.
	/// </summary>
	internal SerializedArrayList GetItems()
	{
		return items;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		items.ReadItems(GetHeader().Owner, reader, GetHeader().GetLength());
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		items.Serialize(writer);
	}

	internal override int GetSize()
	{
		return 8 + items.GetSerializedSize();
	}

	/// <summary>
	/// A null visitor visits nothing, and this record itself is never passed to the visitor here.
	/// </summary>
	internal override void AcceptChildren(RecordVisitor visitor)
	{
		if (visitor != null)
		{
			foreach (RecordBase2 record in items)
			{
				record.Accept(visitor);
			}
		}
	}
}
