/*
 * Models a fixed 14-byte record with a first and last row as signed 32-bit values, a first and
 * last column as 16-bit values, and a trailing 16-bit word. ParseStructure reads the fields in
 * layout order and then raises the last column above the first when needed. InfillInternalData
 * writes all five fields back at the same offsets, including the trailing word, so a parsed value
 * there survives a round trip. The setters do not enforce any ordering.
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

[RecordType(TBIFFRecord.Dimensions)]
[CLSCompliant(false)]
internal class DimensionsRecord: BiffRecordRaw
{
	private const int RecordSize = 14;

	[FieldLayout(0, 4, true)]
	private int firstRow;

	[FieldLayout(4, 4, true)]
	private int lastRow;

	[FieldLayout(8, 2)]
	private ushort firstColumn;

	[FieldLayout(10, 2)]
	private ushort lastColumn;

	[FieldLayout(12, 2)]
	private ushort unused;

	/// <summary>
	/// Read-only: this value is set only by parsing and is 0 on a newly constructed record.
	/// </summary>
	public  ushort Unused
	{
		get
		{
			return unused;
		}
	}
	
	
	public  int FirstRow
	{
		get
		{
			return firstRow;
		}
		set
		{
			firstRow = value;
		}
	}
	
	
	public  int LastRow
	{
		get
		{
			return lastRow;
		}
		set
		{
			lastRow = value;
		}
	}
	
	
	public  ushort FirstColumn
	{
		get
		{
			return firstColumn;
		}
		set
		{
			firstColumn = value;
		}
	}
	
	
	public  ushort LastColumn
	{
		get
		{
			return lastColumn;
		}
		set
		{
			lastColumn = value;
		}
	}
	
	
	public override int MinimumRecordSize
	{
		get
		{
			return 14;
		}
	}
	
	
	public override int MaximumRecordSize
	{
		get
		{
			return 14;
		}
	}
	
	
	public DimensionsRecord()
	{
	}

	public DimensionsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	
	
	public DimensionsRecord(int recordLength) : base(recordLength)
	{
	}
	
	
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		// Offsets advance 0, 4, 8, 10, 12, matching the FieldLayout attributes on the fields.
		firstRow = provider.ReadInt32(offset);
		offset += 4;
		lastRow = provider.ReadInt32(offset);
		offset += 4;
		firstColumn = provider.ReadUInt16(offset);
		offset += 2;
		lastColumn = provider.ReadUInt16(offset);
		offset += 2;
		unused = provider.ReadUInt16(offset);
		// The last column must exceed the first, for example first 5 and last 5 become last 6.
		// Rows get no such adjustment. If the first column is 65535, the sum wraps to 0 through
		// the ushort cast.
		if (lastColumn <= firstColumn)
		{
			lastColumn = (ushort)(firstColumn + 1);
		}
	}
	
	
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The write path applies no column adjustment, so values assigned through the setters are
		// written as they are.
		m_iLength = 14;
		provider.WriteInt32(offset, firstRow);
		offset += 4;
		provider.WriteInt32(offset, lastRow);
		offset += 4;
		provider.WriteUInt16(offset, firstColumn);
		offset += 2;
		provider.WriteUInt16(offset, lastColumn);
		offset += 2;
		provider.WriteUInt16(offset, unused);
	}
}
