/*
 * Holds one 16-bit format index for a chart record, stored at offset 0. ParseStructure fills the
 * field from the provider, and InfillInternalData writes it back and sets the stored length to the
 * same two bytes that GetStoreSize reports, so the size the caller reserves matches what is
 * written.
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

[RecordType(TBIFFRecord.ChartIfmt)]
[CLSCompliant(false)]
internal class ChartFormatIndexRecord: BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 2;

	[FieldLayout(0, 2)]
	private ushort formatIndex;

	public  ushort FormatIndex
	{
		get
		{
			return formatIndex;
		}
		set
		{
			// Assigning the value already held leaves the field untouched; the setter does no
			// range checking.
			if (value != formatIndex)
			{
				formatIndex = value;
			}
		}
	}
	
	
	public ChartFormatIndexRecord()
	{
	}

	public ChartFormatIndexRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	
	
	public ChartFormatIndexRecord(int recordLength) : base(recordLength)
	{
	}
	
	
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		// The length and version arguments are ignored; exactly two bytes are read from the given
		// offset.
		formatIndex = provider.ReadUInt16(offset);
	}
	
	
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, formatIndex);
		// Kept equal to GetStoreSize so the recorded length matches the bytes written.
		m_iLength = 2;
	}
	
	
	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
}
