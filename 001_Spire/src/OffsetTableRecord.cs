/*
 * Maps keys to offsets in two sorted lists filled from packed runs, and can rebuild and write the
 * key-to-offset list from a record sequence. Parsing fills both lists, while BuildOffsetTable,
 * writing and the length report use only OffsetByKey.
 */
using System.Collections;

internal class OffsetTableRecord : BinaryRecord
{
	internal const int TypeId = 6002;

	internal SortedList IndexByValue = new SortedList();

	internal SortedList OffsetByKey = new SortedList();

	internal OffsetTableRecord()
	{
		RecordType = 6002;
	}

	internal OffsetTableRecord(object parent, int recordType, int version, int instance, byte[] data)
		: base(parent, recordType, version, instance, data)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		int position = 0;
		while (position < length)
		{
			long header = EndianBinaryCodec.ReadUInt32At(data, offset + position);
			// The low 20 bits give the first key and the high 12 bits the run count; e.g. header
			// 0x00300005 yields keys 5, 6 and 7.
			int key = (int)(header & 0xFFFFF);
			int count = (int)(header >> 20);
			position += 4;
			for (int index = 0; index < count && position < length; index++)
			{
				int value = EndianBinaryCodec.ReadInt32At(data, offset + position);
				// SortedList.Add throws on a repeated key, so a body that repeats a key or a value
				// stops the parse.
				IndexByValue.Add(value, key);
				OffsetByKey.Add(key, value);
				position += 4;
				key++;
			}
		}
	}

	internal int BuildOffsetTable(ArrayList records)
	{
		int offset = 0;
		OffsetByKey.Clear();
		for (int index = 0; index < records.Count; index++)
		{
			BinaryRecord record = (BinaryRecord)records[index];
			if (record.__n5feceb66ffc86f38d952786c() == 6002 || record.__n5feceb66ffc86f38d952786c() == 4085)
			{
				continue;
			}
			OffsetByKey.Add(record.Level, offset);
			// Each record takes its body length plus 8 header bytes; bodies of 4 and 0 bytes give
			// offsets 0 and 12. A repeated Level makes Add throw.
			offset += record.__n4e07408562bedb8b60ce05c1() + 8;
		}
		int result = 0;
		IDictionaryEnumerator enumerator = OffsetByKey.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// The walk is in key order, so it ends on the largest key, or stays 0 when no record
			// got an entry.
			result = (int)enumerator.Key;
		}
		return result;
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		IDictionaryEnumerator enumerator = OffsetByKey.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// OR-ing 0x100000 puts a count of 1 in the header's high bits, so each key becomes a
			// one-entry run that parsing reads back.
			EndianBinaryCodec.WriteUInt32At(buffer, offset, (uint)(0x100000 | (int)enumerator.Key));
			EndianBinaryCodec.WriteInt32At(buffer, offset + 4, (int)enumerator.Value);
			offset += 8;
		}
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return OffsetByKey.Count * 8;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 6002;
	}
}
