/*
 * Keeps a record's payload as a raw byte array: after parsing, the stream buffer is copied into
 * it, and on write it is copied back with buffer growth briefly enabled.
 */
using System;

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class PivotIndexListRecord : BiffRecordBase
{
	private byte[] dataField;

	public byte[] Data
	{
		get
		{
			return this.dataField;
		}
		set
		{
			int num = 16;
			if (value == null)
			{
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
			}
			this.dataField = value;
		}
	}

	public PivotIndexListRecord()
	{
	}

	public PivotIndexListRecord(System.IO.Stream Stream, out int Offset) : base(Stream, out Offset)
	{
	}

	public PivotIndexListRecord(int code) : base(code)
	{
	}

	public override void CopyBufferData()
	{
		// The array is a fresh copy sized to the record length.
		this.dataField = new byte[this.m_iLength];
		Array.Copy(this.dov, 0, this.dataField, 0, this.m_iLength);
	}

	public override void Write(MellaRio.ExcelVersion version)
	{
		bool autoGrowData = base.AutoGrowData;
		base.AutoGrowData = true;
		// The record length follows the array, so a longer payload fits because growth was enabled
		// above.
		this.m_iLength = this.dataField.Length;
		base.SetByteArray(0, this.dataField, 0, this.m_iLength);
		base.AutoGrowData = autoGrowData;
	}
}
