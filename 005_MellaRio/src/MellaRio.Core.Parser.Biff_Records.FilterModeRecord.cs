/*
 * A FilterMode record carried as raw data with no body: PreSerialize zeroes the length before
 * writing, and SyncLength is empty, so nothing recomputes the length from any loaded bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.FilterMode)]
internal class FilterModeRecord : RawDataRecord
{
	public override int DefaultRecordCode
	{
		get
		{
			return 0;
		}
	}
	public FilterModeRecord()
	{
	}
	public FilterModeRecord(Stream iStream, out int iLength) : base(iStream, out iLength)
	{
	}
	public FilterModeRecord(int iItems) : base(iItems)
	{
	}
	public override void SyncLength()
	{
	}
	public override void PreSerialize(ExcelVersion version)
	{
		this.m_iLength = 0;
	}
}
