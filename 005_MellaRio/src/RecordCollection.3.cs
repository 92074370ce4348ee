/*
 * Keeps an owner's list of FormatRecord objects and avoids duplicates by comparing the first 16
 * bytes of each record's key. IndexOfOrAppend and ReadFrom both scan the list for a matching key
 * and call rco on any match. When there is no match, IndexOfOrAppend appends a copy and ReadFrom
 * appends the record it read. IndexOfOrAppend returns 1-based positions, while ReadFrom returns
 * 0-based ones.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordCollection : CollectionBase
{
	private DrawingGroup2 owner;

	internal RecordCollection(DrawingGroup2 A_0)
	{
		owner = A_0;
	}

	internal void AddCopiesFrom(RecordCollection A_0)
	{
		foreach (FormatRecord source in A_0)
		{
			FormatRecord copy = new FormatRecord();
			copy.rci(source);
			InnerList.Add(copy);
		}
	}

	internal uint ByteSize()
	{
		uint num = 0u;
		foreach (FormatRecord record in this)
		{
			// Each record costs 8 bytes on top of rci(); records reporting 10 and 20 give 46.
			num += 8u + record.rci();
		}
		return num;
	}

	internal DrawingGroup2 Owner()
	{
		return owner;
	}

	public FormatRecord this[int A_0]
	{
		get
		{
			return (FormatRecord)InnerList[A_0];
		}
	}

	internal int IndexOfOrAppend(FormatRecord A_0, int A_1, bool A_2)
	{
		// With A_2 set there is no search or insert: the record is only marked through rco and A_1
		// comes back as given.
		if (A_2)
		{
			A_0.rco();
			return A_1;
		}
		for (int i = 0; i < Count; i++)
		{
			FormatRecord existing = this[i];
			bool same = true;
			for (int j = 0; j < 16; j++)
			{
				if (A_0.rck().tqd[j] != existing.rck().tqd[j])
				{
					same = false;
					break;
				}
			}
			if (same)
			{
				existing.rco();
				// The match at index 0 returns 1.
				return i + 1;
			}
		}
		FormatRecord copy = new FormatRecord();
		copy.rci(A_0);
		copy.rco();
		InnerList.Add(copy);
		// After the add, Count is the new record's 1-based position.
		return Count;
	}

	internal void Append(FormatRecord A_0)
	{
		InnerList.Add(A_0);
	}

	internal int ReadFrom(Stream A_0)
	{
		try
		{
			byte[] array = RecordReader.aihz(A_0, false);
			FormatRecord record = new FormatRecord(array, owner.ogo().huh());
			byte[] key = record.rcn();
			for (int i = 0; i < Count; i++)
			{
				FormatRecord existing = this[i];
				bool same = true;
				for (int j = 0; j < 16; j++)
				{
					if (key[j] != existing.rck().tqd[j])
					{
						same = false;
						break;
					}
				}
				if (same)
				{
					existing.rco();
					return i;
				}
			}
			InnerList.Add(record);
			return Count - 1;
		}
		catch (Exception ex)
		{
			// Any failure while reading or matching is rethrown as InvalidFormat with the original
			// message appended.
			throw new FormulaException(ErrorCode.InvalidFormat, "Could not find pivot style." + ex.Message);
		}
	}
}
