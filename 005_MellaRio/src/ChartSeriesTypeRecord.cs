/*
 * Wraps a chart record whose body is a single unsigned 16-bit value at offset 0. The minimum and
 * maximum sizes are both 2, so the record length is fixed, and ParseStructure reads just those two
 * bytes. InfillInternalData takes its length from GetStoreSize before writing, which keeps the
 * stored length and the reported size from drifting apart.
 */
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

[RecordType(TBIFFRecord.ChartSertocrt)]
[CLSCompliant(false)]
internal class ChartSeriesTypeRecord: BiffRecordRaw, IRecordStorage
{
	public const int DefaultRecordSize = 2;

	[FieldLayout(0, 2)]
	private ushort seriesType;

	public  ushort SeriesType
	{
		get
		{
			return seriesType;
		}
		set
		{
			// Any ushort is accepted; there is no validation against particular values.
			seriesType = value;
		}
	}
	
	
	/// <summary>
	/// The minimum and maximum are equal, so only a two-byte body fits the declared bounds.
	/// </summary>
	public override int MinimumRecordSize
	{
		get
		{
			return 2;
		}
	}
	
	
	public override int MaximumRecordSize
	{
		get
		{
			return 2;
		}
	}
	
	
	public ChartSeriesTypeRecord()
	{
	}

	public ChartSeriesTypeRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	
	
	public ChartSeriesTypeRecord(int recordLength) : base(recordLength)
	{
	}
	
	
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		seriesType = provider.ReadUInt16(offset);
	}
	
	
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The length comes from GetStoreSize rather than a literal, so changing the size in one
		// place updates both.
		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, seriesType);
	}
	
	
	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
}
