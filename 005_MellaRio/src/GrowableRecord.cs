/*
 * Keeps the record payload in its own byte array. SyncLength copies the first m_iLength bytes of
 * RecordBytes into that array, and WriteWithAutoGrow writes the array back.
 */
using System;
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
[System.CLSCompliant(false)]
internal class GrowableRecord:RawDataRecord {
	private byte[] data;
	public GrowableRecord()
	{
	}
	public GrowableRecord(System.IO.Stream stream, out int itemsRead)
	:base(stream, out  itemsRead)
	{
	}
	public GrowableRecord(int length)
	:base(length)
	{
	}
	public byte[] Data
	{
		get
		{
			return this.data;
		}
		set
		{
			if (value==null) {
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("É곺퇧떮", 10));
			}
			this.data=value;
		}
	}
	public override void SyncLength()
	{
		this.data=new byte[this.m_iLength];
		System.Array.Copy(this.RecordBytes, 0, this.data, 0, this.m_iLength);
	}
	public override void WriteWithAutoGrow(MellaRio.ExcelVersion version)
	{
		// Auto-grow is forced on only around the SetBytes call, and the caller's earlier setting
		// is put back afterwards.
		bool autoGrow=this.AutoGrowData;
		this.AutoGrowData=true;
		// The written length follows the array, so assigning Data a longer or shorter array
		// changes the record length on the next write.
		this.m_iLength=data.Length;
		this.SetBytes(0, this.data, 0, this.m_iLength);
		this.AutoGrowData=autoGrow;
	}
}
