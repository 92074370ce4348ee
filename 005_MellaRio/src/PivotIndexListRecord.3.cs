/// <summary>
/// Keeps a pivot index list record's payload as raw bytes. CopyData copies m_iLength bytes from
/// fax. UpdateLength takes the length from data and writes the bytes back.
/// </summary>
[BiffRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
[System.CLSCompliant(false)]
internal class PivotIndexListRecord : BiffRecord2 {
	private byte[] data;

	public PivotIndexListRecord() {
	}

	public PivotIndexListRecord(System.IO.Stream stream, out int length) : base(stream, out length) {
	}

	public PivotIndexListRecord(int capacity) : base(capacity) {
	}

	public byte[] Data {
		get { return data; }
		set {
			if (value == null) {
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
			}
			data = value;
		}
	}

	public override void CopyData() {
		data = new byte[m_iLength];
		System.Array.Copy(fax, 0, data, 0, m_iLength);
	}

	public override void UpdateLength(MellaRio.ExcelVersion version) {
		bool autoGrowData = AutoGrowData;
		// Turns on growth so the write fits data of any size, then restores the previous setting.
		AutoGrowData = true;
		m_iLength = data.Length;
		this.__n5feceb66ffc86f38d952786c(0, data, 0, m_iLength);
		AutoGrowData = autoGrowData;
	}
}
