/*
 * Extends a property table with special handling of entries 927, 928 and 937. The owner
 * constructor seeds entry 927 with flags 1, and HasFlag tests bit 0 of that entry. Read copies
 * entry 928's array into Indices, sets HasOnlyFlags when every key was 937 (also when the table is
 * empty), then drops entry 937. Write and ComputeSize both rebuild entry 928 from Indices first,
 * so the computed size matches what is written.
 */
using System.Collections;
using System.IO;

internal class TertiaryPropertiesRecord : PropertyTableRecord
{
	private int[] indices;
	private bool hasOnlyFlags;

	internal TertiaryPropertiesRecord()
	{
		Header.RecordType = 61730;
		Header.Version = 3;
	}

	internal TertiaryPropertiesRecord(object owner)
	{
		Header.Owner = owner;
		Header.IsContainer = false;
		Header.Instance = 2;
		Header.RecordType = 61730;
		Header.Version = 3;
		Indices = null;
		Properties[927] = new FlagsRecord2(927, false, 1u);
	}

	protected override void Read(BinaryReader reader)
	{
		base.Read(reader);
		ArrayProperty array = Properties[928] as ArrayProperty;
		if (null != array)
		{
			int count = array.Count;
			indices = new int[count];
			for (int i = 0; i < count; i++)
			{
				indices[i] = (int)array.GetElement(i);
			}
		}
		hasOnlyFlags = true;
		IDictionaryEnumerator enumerator = Properties.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if ((int)enumerator.Key != 937)
			{
				hasOnlyFlags = false;
			}
		}
		Properties.Remove(937);
	}

	private void StoreIndices()
	{
		int count = indices.Length;
		ArrayProperty array = new ArrayProperty(928, count, 4);
		for (int i = 0; i < count; i++)
		{
			array.SetElement(i, (uint)indices[i]);
		}
		Properties[928] = array;
	}

	protected override void Write(BinaryWriter writer)
	{
		if (indices != null && indices.Length > 0)
		{
			StoreIndices();
		}
		base.Write(writer);
	}

	internal override int ComputeSize()
	{
		if (indices != null && indices.Length > 0)
		{
			StoreIndices();
		}
		return base.ComputeSize();
	}

	internal int[] Indices
	{
		get
		{
			return indices;
		}
		set
		{
			if (value != null)
			{
				indices = value;
				return;
			}
			// Null becomes an empty array, which Write and ComputeSize skip, so no entry 928 is
			// rebuilt from it.
			indices = new int[0];
		}
	}

	internal bool HasOnlyFlags
	{
		get
		{
			return hasOnlyFlags;
		}
	}

	internal bool HasFlag
	{
		get
		{
			FlagsRecord2 flags = Properties[927] as FlagsRecord2;
			if (flags == null)
			{
				return false;
			}
			return (flags.Flags & 1u) != 0u;
		}
	}
}
