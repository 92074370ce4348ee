/*
 * Stores CellAddress2 records in a hashtable keyed by each record's jvq() value and looks them up
 * by integer key, falling back to a default record and throwing when neither exists.
 */
using System;
using System.Collections;

internal class CellRecordSet : Hashtable
{
	public CellAddress2 this[int index]
	{
		get
		{
			return (CellAddress2)base[index];
		}
		set
		{
			base[index] = value;
		}
	}

	public CellAddress2 DefaultRecord
	{
		get
		{
			return defaultRecord;
		}
		set
		{
			defaultRecord = value;
		}
	}

	public void Add(CellAddress2 record)
	{
		// A record whose key is already present replaces the earlier one instead of throwing.
		base[record.jvq()] = record;
	}

	private CellAddress2 defaultRecord;

	public CellRecordSet()
	{
	}

	public CellAddress2 FindRecord(int key)
	{
		// A missing key yields null here, so the default record is tried next.
		CellAddress2 record = this[key];
		if (record == null)
		{
			record = defaultRecord;
		}
		if (record == null)
		{
			throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		return record;
	}
}
