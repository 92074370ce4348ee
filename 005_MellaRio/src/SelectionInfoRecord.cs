/*
 * Reads and writes a fixed 26-byte record holding two 16-bit indexes: the pane index at offset 0
 * and the cursor index at offset 2. Parsing fills only those two fields. Writing puts both back,
 * zeroes the final byte and sets the stored length to 26. All three size methods report 26 for
 * every version.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SelectionInfo)]
[System.CLSCompliant(false)]
internal class SelectionInfoRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// The same constant feeds all three size methods and the length set on write, so changing it
	/// changes the declared size and the written length together.
	/// </summary>
	private const int RecordSize = 26;

	[FieldLayout(0, 2)]
	private ushort _paneIndex;

	[FieldLayout(2, 2)]
	private ushort _cursorIndex;

	public SelectionInfoRecord()
	{
	}

	public SelectionInfoRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public SelectionInfoRecord(int length) : base(length)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort PaneIndex()
	{
		return this._paneIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void PaneIndex(ushort value)
	{
		this._paneIndex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort CursorIndex()
	{
		return this._cursorIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void CursorIndex(ushort value)
	{
		this._cursorIndex = value;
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

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		// Length and version are ignored, and bytes 4 to 25 of the incoming record are not kept in
		// this object.
		this._paneIndex = provider.ReadUInt16(offset);
		this._cursorIndex = provider.ReadUInt16(offset + 2);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, this._paneIndex);
		provider.WriteUInt16(offset + 2, this._cursorIndex);
		// Writes the record's last byte, at offset 25.
		provider.WriteByte(offset + 25, 0);
		// The full 26-byte length is recorded even though this method writes only bytes 0 to 3 and
		// byte 25. Bytes 4 to 24 are not written here.
		this.m_iLength = RecordSize;
	}

	public override int atiq(ExcelVersion version)
	{
		return RecordSize;
	}
}
