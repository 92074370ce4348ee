/*
 * Keeps byte-array records in order, each tagged by its first two bytes: 0,2 marks a status record
 * with an unsigned 32-bit value at bytes 2 to 5, and a second byte of 255 ends a group. The add
 * methods append fixed record groups, and the status methods find that record and edit it in
 * place. The flag methods read and rewrite its 256 bit.
 */
using System;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class RecordList : CollectionBase
{
	internal void AddRecord(byte[] record)
	{
		base.InnerList.Add(record);
	}

	internal byte[] GetRecord(int index)
	{
		return (byte[])base.InnerList[index];
	}

	internal void AddTimestampRecords(PivotTableCache cache)
	{
		byte[] value = null;
		value = new byte[]
		{
			3,
			0,
			1,
			0,
			0,
			0,
			0,
			0
		};
		Array.Copy(BitConverter.GetBytes(cache.cacheIndex), 0, value, 2, 4);
		this.InnerList.Add(value);
		value = new byte[24];
		value[0] = 3;
		value[1] = 2;
		value[8] = (value[9] = (value[10] = (value[11] = byte.MaxValue)));
		value[12] = 2;
		// Bytes 14 to 21 receive the converted refresh time.
		Array.Copy(BitConverter.GetBytes(DateConverter.smethod_15(cache.lastRefresh, false)), 0, value, 14, 8);
		this.InnerList.Add(value);
		value = new byte[]
		{
			3,
			byte.MaxValue,
			0,
			0,
			0,
			0,
			0,
			0
		};
		this.InnerList.Add(value);
	}

	internal void AddNameRecords(NameRecord nameRecord)
	{
		byte[] value = null;
		string text = nameRecord.method_122();
		// The text length is stored as a 16-bit count at bytes 2 and 8, and the text starts at
		// byte 10.
		value = new byte[10 + StringHelper.smethod_36(text)];
		Array.Copy(BitConverter.GetBytes((short)text.Length), 0, value, 2, 2);
		Array.Copy(BitConverter.GetBytes((short)text.Length), 0, value, 8, 2);
		BlobReader.smethod_4(value, 10, text);
		this.InnerList.Add(value);
		value = new byte[]
		{
			0,
			2,
			1,
			65,
			0,
			0,
			0,
			0
		};
		this.InnerList.Add(value);
		value = new byte[]
		{
			0,
			byte.MaxValue,
			0,
			0,
			0,
			0,
			0,
			0
		};
		this.InnerList.Add(value);
	}

	internal uint ReadStatus()
	{
		foreach (object obj in this.InnerList)
		{
			byte[] array = (byte[])obj;
			if (array[0] == 0 && array[1] == 2)
			{
				return BitConverter.ToUInt32(array, 2);
			}
		}
		// This matches the default record, since bytes 1,65,0,0 read little-endian give 1 + 65*256
		// = 16641.
		return 16641U;
	}

	internal void WriteStatus(uint status)
	{
		int index = -1;
		byte[] array = null;
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			array = (byte[])this.InnerList[i];
			// index ends up on the last 0,255 terminator, and an existing status record is patched
			// in place.
			if (array[0] == 0)
			{
				if (array[1] == 2)
				{
					Array.Copy(BitConverter.GetBytes(status), 0, array, 2, 4);
					return;
				}
				if (array[1] == 255)
				{
					index = i;
				}
			}
		}
		array = new byte[]
		{
			0,
			2,
			1,
			65,
			0,
			0,
			0,
			0
		};
		Array.Copy(BitConverter.GetBytes(status), 0, array, 2, 4);
		// A new status record goes just before that terminator, or is appended with a new
		// terminator.
		if (index != -1)
		{
			this.InnerList.Insert(index, array);
			return;
		}
		this.InnerList.Add(array);
		array = new byte[]
		{
			0,
			byte.MaxValue,
			0,
			0,
			0,
			0,
			0,
			0
		};
		this.InnerList.Add(array);
	}

	internal bool IsFlagSet()
	{
		return (this.ReadStatus() & 256U) > 0U;
	}

	internal void SetFlag(bool value)
	{
		if (value)
		{
			this.WriteStatus(this.ReadStatus() | 256U);
			return;
		}
		// 4294967039 has every bit set but 256, so only that flag is cleared.
		this.WriteStatus(this.ReadStatus() & 4294967039U);
	}

	internal void CopyFrom(RecordList source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			byte[] array = source.GetRecord(i);
			// Fresh arrays keep in-place status writes on one list from changing the other.
			byte[] copy = new byte[array.Length];
			Array.Copy(array, copy, array.Length);
			this.AddRecord(copy);
		}
	}
}
