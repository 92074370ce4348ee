using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Record with a fixed length of 26 bytes, in which only the first two words are modelled as
/// fields.
/// </summary>
[RecordType(TBIFFRecord.SelectionInfo)]
[System.CLSCompliant(false)]
internal class SelectionInfoRecord : BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 26;

	[FieldLayout(0, 2)]
	private ushort _paneIndex;

	[FieldLayout(2, 2)]
	private ushort _cursorIndex;

	public SelectionInfoRecord()
	{
	}

	public SelectionInfoRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1)
	{
	}

	public SelectionInfoRecord(int A_0) : base(A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort PaneIndex()
	{
		return this._paneIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void PaneIndex(ushort A_0)
	{
		this._paneIndex = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort CursorIndex()
	{
		return this._cursorIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void CursorIndex(ushort A_0)
	{
		this._cursorIndex = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n4e07408562bedb8b60ce05c1()
	{
		return RecordSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetDataLength()
	{
		return RecordSize;
	}

	/// <summary>
	/// Reads only the pane and cursor words. The other bytes of the 26 are not kept.
	/// </summary>
	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
	{
		this._paneIndex = A_0.ReadUInt16(A_1);
		this._cursorIndex = A_0.ReadUInt16(A_1 + 2);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
	{
		A_0.WriteUInt16(A_1, this._paneIndex);
		A_0.WriteUInt16(A_1 + 2, this._cursorIndex);
		// Writes offset 25 relative to A_1.
		A_0.WriteByte(A_1 + 25, 0);
		this.m_iLength = RecordSize;
	}

	public override int atiq(ExcelVersion A_0)
	{
		return RecordSize;
	}
}
