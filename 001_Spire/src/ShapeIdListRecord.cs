/*
 * Keeps an array of integer ids inside a record list of type 0xF122, version 3. Read rebuilds the
 * array from the GridRecord under key 928. Write and GetSize rebuild that grid from the array, so
 * the reported size matches what is written. Key 927 holds a FlagRecord whose lowest bit drives
 * IsHidden.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections;

internal partial class ShapeIdListRecord : RecordList
{
	/// <summary>
	/// Sets only the record type and version, with no owner, instance, ids or flag record, unlike
	/// the owner constructor.
	/// </summary>
	internal ShapeIdListRecord()
	{
		GetHeader().SetRecordType(0xF122);
		GetHeader().SetVersion(3);
	}

	internal ShapeIdListRecord(object owner)
	{
		GetHeader().Owner = owner;
		GetHeader().SetContainer(false);
		GetHeader().SetInstance(2);
		GetHeader().SetRecordType(0xF122);
		GetHeader().SetVersion(3);
		SetIds(null);
		GetRecords()[927] = new FlagRecord(927, false, 1u);
	}

	protected override void Read(BinaryReader reader)
	{
		base.Read(reader);
		// The ids are replaced only when key 928 holds a GridRecord; otherwise the current array
		// is kept.
		GridRecord grid = GetRecords()[928] as GridRecord;
		if (grid != null)
		{
			int count;
			count = grid.RowCount();
			ids = new int[count];
			for (int index = 0; index < count; index++)
			{
				ids[index] = (int)grid.GetElement(index);
			}
		}

		// Stays true only if every key is 937 or there are no keys. For example, keys {937} leave
		// true, while {927, 937} give false. Key 937 is then dropped from the list.
		modified = true;
		IDictionaryEnumerator enumerator = GetRecords().GetEnumerator();
		while (enumerator.MoveNext())
		{
			int key = (int)enumerator.Key;
			if (key != 937)
			{
				modified = false;
			}
		}

		GetRecords().Remove(937);
	}

	private void StoreIds()
	{
		int length = ids.Length;
		GridRecord grid = new GridRecord(928, length, 4);
		for (int index = 0; index < length; index++)
		{
			grid.SetElement(index, (uint)ids[index]);
		}

		GetRecords()[928] = grid;
	}

	protected override void Write(BinaryWriter writer)
	{
		if (ids != null)
		{
			// An empty or null array stores no grid, so any existing 928 entry is left as it was.
			if (ids.Length > 0)
			{
				StoreIds();
			}
		}

		base.Write(writer);
	}

	internal override int GetSize()
	{
		if (ids != null)
		{
			if (ids.Length > 0)
			{
				StoreIds();
			}
		}

		return base.GetSize();
	}

	internal int[] GetIds()
	{
		return ids;
	}

	internal void SetIds(int[] value)
	{
		if (value != null)
		{
			ids = value;
		}
		else
		{
			// Null is stored as an empty array, so GetIds does not return null after this call.
			ids = new int[0];
		}
	}

	internal bool IsModified()
	{
		return modified;
	}

	internal bool IsHidden()
	{
		FlagRecord flags = GetRecords()[927] as FlagRecord;
		if (flags != null)
		{
			return !((flags.Flags() & 0x00000001u) == 0u);
		}

		return false;
	}
}
