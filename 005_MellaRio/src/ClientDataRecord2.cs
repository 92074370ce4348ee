/// <summary>
/// Acts as a container that holds a list of raw records attached to a drawing record instead of
/// encoding any bytes of its own. The list is filled from a context delegate when the record is
/// read, or from Container() on Reset. Any run of ObjectTextRecord entries at the end of the list
/// is dropped. On Write, the list and its offset are handed to the caller's collections rather than
/// written to the stream.
/// </summary>
[System.CLSCompliant(false)]
[MsoRecord(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientData)]
internal class ClientDataRecord2 : BiffRecordBase2
{
	private System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> m_records;

	public ChildRecord Child
	{
		get
		{
			// Returns null for an empty list or a first record of another type. Only index 0 is
			// checked, so a ChildRecord anywhere later is not found.
			if (m_records.Count <= 0)
			{
				return null;
			}
			if (!((object)m_records[0] is ChildRecord))
			{
				return null;
			}
			return (ChildRecord)(object)m_records[0];
		}
	}

	public MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] Records
	{
		get
		{
			if (m_records == null)
			{
				return null;
			}
			// ToArray returns a new array, so callers can reorder it without changing m_records.
			// The record objects themselves are still shared.
			return m_records.ToArray();
		}
	}

	public ClientDataRecord2(BiffRecordBase2 parent)
		: base(parent)
	{
		m_records = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>();
	}

	public ClientDataRecord2(BiffRecordBase2 parent, byte[] buffer, int offset)
		: base(parent, buffer, offset)
	{
		m_records = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>();
	}

	public ClientDataRecord2(BiffRecordBase2 parent, byte[] buffer, int offset, BiffReadContext context)
		: base(parent, buffer, offset, context)
	{
		m_records = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>();
		// The context delegate supplies the records that belong to this container. A null result
		// is treated as an error.
		MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records = context();
		if (records == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0017&T$AY$35F6KNLFBQAGWK\\HTtoCKLNVMZQcbYd]j\\b[deem[p{kNsSAxQ~s\u0001~\u0007z◘qyxЄzϘęԀѺ\u0001\u0093", 10));
		}
		m_records.Clear();
		m_records.AddRange(records);
		// The loop walks back from the end and stops at the first entry that is not an
		// ObjectTextRecord. For example, [A, ObjectText, B, ObjectText, ObjectText] becomes [A,
		// ObjectText, B], and the inner ObjectTextRecord stays.
		for (int i = m_records.Count - 1; i >= 0 && (object)m_records[i] is ObjectTextRecord; i--)
		{
			m_records.RemoveAt(i);
		}
	}

	public override void Write(System.IO.Stream stream, int offset, System.Collections.Generic.List<int> recordOffsets, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> recordLists)
	{
		// The length is 0 because nothing is written to the stream. The position (offset + 0) and
		// the list are appended together, so the two caller lists stay index-aligned.
		m_iLength = 0;
		if (recordOffsets != null && recordLists != null)
		{
			recordOffsets.Add(m_iLength + offset);
			recordLists.Add(m_records);
		}
	}

	public override void Read(System.IO.Stream stream)
	{
	}

	protected override object __nef2d127de37b942baad06145()
	{
		ClientDataRecord2 record = (ClientDataRecord2)base.__nef2d127de37b942baad06145();
		// Deep-copies the list so that the clone and the original do not share one list or its
		// records.
		record.m_records = DeepCopyHelper.CloneBiffRecordList(m_records);
		return record;
	}

	public override void Reset()
	{
		// Container() returns a delegate, and the second call invokes it to fetch the current
		// records. The list is then rebuilt exactly as in the reading constructor.
		MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records = Container()();
		if (records == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u00194V&CW&13H4IPNDDSCEYI^J…Ŷ~Ƞˆ]Ӈ\u0080Ђ^TB$GLRHPXIYaMYcXb\u0002^j©\u008f«\u0005|ڌڎ", 19));
		}
		m_records.Clear();
		m_records.AddRange(records);
		for (int i = m_records.Count - 1; i >= 0 && (object)m_records[i] is ObjectTextRecord; i--)
		{
			m_records.RemoveAt(i);
		}
	}

	public void AddRecord(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		m_records.Add(record);
	}

	public void AddRecords(System.Collections.Generic.ICollection<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records)
	{
		m_records.AddRange(records);
	}

	public void AddRecordList(System.Collections.IList records)
	{
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			// The as cast turns any item that is not a BiffRecordRaw into a null entry instead of
			// throwing.
			m_records.Add(records[i] as MellaRio.Core.Parser.Biff_Records.BiffRecordRaw);
		}
	}
}
