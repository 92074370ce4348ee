/*
 * Keeps a list of DirectoryEntry objects parsed from a byte array in fixed 128-byte steps. New
 * entries reuse the first slot whose bbus() is zero, and every entry is written back to a stream
 * in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

using IEnumerator = System.Collections.IEnumerator;
using Enumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class RecordTable5
{
	#region Fields

    List<DirectoryEntry> records = new List<DirectoryEntry>();

	#endregion

	#region Constructors

	public RecordTable5()
	{
	}

	public RecordTable5(byte[] data)
	{
        if (data == null)
            throw new ArgumentNullException(Enumerator.b("형赻扉护花酳", 2));

        int offset = 0;
		int length = data.Length;

        records = new List<DirectoryEntry>();

		int index = 0;
		// Entries begin every 128 bytes, so a 300-byte array yields three entries at offsets 0,
		// 128 and 256 with indexes 0, 1 and 2.
		while (offset < length)
		{
			records.Add(new DirectoryEntry(data, offset, index));
			offset += 128;
			index++;
		}
	}

	#endregion
	
	#region methods

	/// <summary>
	/// Returns the first index whose entry has bbus() equal to zero, or -1 when none does,
	/// including for an empty list.
	/// </summary>
	public int FindFreeSlot()
	{
        int found = -1;
        int index = 0;

        int count = records.Count;
        while (index < count)
        {
            DirectoryEntry record = records[index];
            if (record.bbus() == 0)
            {
                found = index;
                break;
            }

            index++;
        }


		return found;
	}

    internal void InsertRecord(DirectoryEntry rec)
    {
        int index = FindFreeSlot();
        // A free slot is overwritten and the entry gets that index through bbva; otherwise it is
        // appended without calling bbva.
        if (index >= 0)
        {
            records[index] = rec;
            rec.bbva(index);
        }
        else
            records.Add(rec);
    }

    public void WriteTo(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(Enumerator.b("扂扟放扢扖扞批扞扖扜扢打扳成扎扝打捯扖扜扳扝捯扭扞抧扜扎扜扵捯扣扞扞扳扭扳", 0));

        int index = 0, count = records.Count;

        while (index < count)
        {
            DirectoryEntry record = records[index];
            record.bbur(stream);
            index++;
        }
    }
	#endregion

	#region properties
	public List<DirectoryEntry> Records
	{
		get { return records; }
	}
	#endregion
}
