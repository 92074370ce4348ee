/// <summary>
/// Stores a rectangle as four 32-bit integers: left, top, right and bottom. Read and Write move
/// them through the stream in that same order, so both methods must change together, and
/// GetStoreSize and the length set in Write must match their total of 16 bytes.
/// </summary>
[MsoRecord(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtAnchor)]
[System.CLSCompliant(false)]
internal class AnchorRecord : BiffRecordBase2
{
	private int m_left;

	private int m_top;

	private int m_right;

	private int m_bottom;

	public int Left
	{
		get
		{
			return m_left;
		}
		set
		{
			m_left = value;
		}
	}

	public int Top
	{
		get
		{
			return m_top;
		}
		set
		{
			m_top = value;
		}
	}

	public int Right
	{
		get
		{
			return m_right;
		}
		set
		{
			m_right = value;
		}
	}

	public int Bottom
	{
		get
		{
			return m_bottom;
		}
		set
		{
			m_bottom = value;
		}
	}

	public AnchorRecord(BiffRecordBase2 parent)
		: base(parent)
	{
	}

	public AnchorRecord(BiffRecordBase2 parent, byte[] buffer, int offset)
		: base(parent, buffer, offset)
	{
	}

	public override void Write(System.IO.Stream stream, int offset, System.Collections.Generic.List<int> recordOffsets, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> recordLists)
	{
		// Four Int32 values at 4 bytes each give 16, the same figure GetStoreSize returns. The
		// offset and record-list arguments are not used, because this record has no child records.
		m_iLength = 16;
		BiffRecordBase2.WriteInt32(stream, m_left);
		BiffRecordBase2.WriteInt32(stream, m_top);
		BiffRecordBase2.WriteInt32(stream, m_right);
		BiffRecordBase2.WriteInt32(stream, m_bottom);
	}

	public override void Read(System.IO.Stream stream)
	{
		m_left = BiffRecordBase2.ReadInt32(stream);
		m_top = BiffRecordBase2.ReadInt32(stream);
		m_right = BiffRecordBase2.ReadInt32(stream);
		m_bottom = BiffRecordBase2.ReadInt32(stream);
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return 16;
	}
}
