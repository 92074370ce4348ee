/*
 * Holds one run of raw BIFF records that begins at a StreamId record and stops before the next
 * StreamId. This lets a flat record list be cut into such runs, added back into a RecordArrayList
 * and deep-cloned. The first record, read as a UInt16Record, exposes its Flags as an index.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

internal class RawRecordList : ICloneable
{
	private List<BiffRecordRaw> m_records;

	private UInt16Record FirstRecord
	{
		get
		{
			if (m_records == null)
			{
				return null;
			}
			// This throws on an empty list and yields null when the first record is not a
			// UInt16Record.
			return m_records[0] as UInt16Record;
		}
	}

	public int GetFirstIndex()
	{
		UInt16Record record = FirstRecord;
		if (record == null)
		{
			return -1;
		}
		return record.Flags;
	}

	public void SetFirstIndex(int value)
	{
		// The cast keeps the low 16 bits, so 65537 is stored as 1.
		FirstRecord.Flags = (ushort)value;
	}

	public RawRecordList()
	{
	}

	public RawRecordList(IList<BiffRecordRaw> records, int index)
	{
		ReadRecords(records, index);
	}

	/// <summary>
	/// Returns the index of the next StreamId or records.Count, so callers can loop. For example,
	/// with StreamIds at 0 and 5 in 8 records, the calls return 5 and then 8.
	/// </summary>
	public int ReadRecords(IList<BiffRecordRaw> records, int index)
	{
		// Any earlier run is replaced, not extended.
		m_records = new List<BiffRecordRaw>();
		BiffRecordRaw record = records[index];
		if (record.TypeCode != TBIFFRecord.StreamId)
		{
			// The run must start exactly at a StreamId record.
			throw new ArgumentOutOfRangeException();
		}
		int count = records.Count;
		m_records.Add(record);
		index++;
		while (index < count)
		{
			record = records[index];
			if (record.TypeCode == TBIFFRecord.StreamId)
			{
				break;
			}
			m_records.Add(record);
			index++;
		}
		return index;
	}

	public void AddRecordsTo(RecordArrayList list)
	{
		if (m_records != null && m_records.Count > 0)
		{
			list.AddList(m_records);
		}
	}

	public object Clone()
	{
		RawRecordList clone = (RawRecordList)MemberwiseClone();
		clone.m_records = CloneHelper.CloneBiffRecords(m_records);
		return clone;
	}
}
