/// <summary>
/// Holds a record body as a raw byte array. CloneData copies m_iLength bytes from due into data,
/// and WriteBuffer writes the whole of data back with AutoGrowData forced on, then restores the
/// caller's setting.
/// </summary>
[System.CLSCompliant(false)]
[BiffRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
internal class RawDataRecord : BiffRecordBase2 {
    private byte[] data;

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			// Null is rejected so WriteBuffer can always take data.Length.
			if (value == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			}
			data = value;
		}
	}

public RawDataRecord()
    {
    }
public RawDataRecord(System.IO.Stream stream, out int itemsRead)
        : base(stream, out itemsRead)
    {
    }
    public RawDataRecord(int length)
        : base(length)
    {
    }

    public override void CloneData()
	{
		data = new byte[m_iLength];
		System.Array.Copy(due, 0, data, 0, m_iLength);
	}

    public override void WriteBuffer(MellaRio.ExcelVersion version)
	{
		bool autoGrow = AutoGrowData;
		AutoGrowData = true;
		// The length is taken from the array, so assigning a larger or smaller Data changes how
		// many bytes are written.
		m_iLength = data.Length;
		__n5feceb66ffc86f38d952786c(0, data, 0, m_iLength);
		AutoGrowData = autoGrow;
	}
}
