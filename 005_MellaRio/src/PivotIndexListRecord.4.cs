/// <summary>
/// Keeps the record body as raw bytes: CopyFromBuffer copies m_iLength bytes from the base buffer
/// dsx into data, and UpdateForVersion writes data back through a base method with AutoGrowData
/// forced on, then restores the caller's setting. SetData rejects null.
/// </summary>
[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
internal class PivotIndexListRecord : RecordBase2 {
	private byte[] data;

	public PivotIndexListRecord() {
	}
	
	public PivotIndexListRecord(System.IO.Stream iStream, out int iRecordSize) : base(iStream, out iRecordSize) {
	}
	
	public PivotIndexListRecord(int beginRecordCode) : base(beginRecordCode) {
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetData() {
		return data;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetData(byte[] value) {
		int keyIndex = 2;
		if (value == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
		}
		data = value;
	}

	public override void CopyFromBuffer() {
		data = new byte[m_iLength];
		System.Array.Copy(dsx, 0, data, 0, m_iLength);
	}

	public override void UpdateForVersion(MellaRio.ExcelVersion version) {
		bool autoGrow = AutoGrowData;
		AutoGrowData = true;
		// Data must already be set by SetData or CopyFromBuffer, or data.Length throws here.
		m_iLength = data.Length;
		this.__n5feceb66ffc86f38d952786c(0, data, 0, m_iLength);
		AutoGrowData = autoGrow;
	}
}
