using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Summary;
using MellaRio.Core.Parser.Biff_Records.Shared;
using MellaRio.Core.Parser.Biff_Records.ChartSheetRecords;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Serialization;
using MellaRio.Core.Spreadsheet.PivotTables.Serialization;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.NamedAreas;
using MellaRio.Core.Spreadsheet.PivotTables.Fields;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.PivotTables.Cache;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts.TextFormat;

[RecordType(TBIFFRecord.ChartFormatLink)]
[CLSCompliant(false)]
internal class ChartFormatLinkRecord: BiffRecordRaw, IRecordStorage
{
	public const int DefaultRecordSize = 10;

	/// <summary>
	/// Shared by every instance and written unchanged on each save.
	/// </summary>
	public static readonly byte[] DefaultData;
	
	public ChartFormatLinkRecord()
	{
	}

	public ChartFormatLinkRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	
	
	public ChartFormatLinkRecord(int recordLength) : base(recordLength)
	{
	}
	
	
	/// <summary>
	/// The body is empty, so nothing from the stream survives into a later write.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
	}
	
	
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The length is set first because it is passed to WriteBytes as the number of bytes to
		// copy, which must not exceed DefaultData's 10 entries.
		m_iLength = 10;
		provider.WriteBytes(offset, DefaultData, 0, m_iLength);
	}
	
	
	public override int GetStoreSize(ExcelVersion version)
	{
		return 10;
	}
	
	
	/// <summary>
	/// Runs once, before the type is first used, so DefaultData is ready before any
	/// InfillInternalData call.
	/// </summary>
	static ChartFormatLinkRecord()
	{
		byte[] data = new byte[10];
		data[8] = 15;
		DefaultData = data;
	}
}
