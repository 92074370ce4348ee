/*
 * Holds a list of FileRecord entries plus a footer string, and moves them to and from a stream as
 * one size-prefixed block: a 4-byte size, a record count, each record in list order, then the
 * footer. The stream constructor reads that layout. Save writes it back, then fills in the size
 * once the block's end is known.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.CellParser;
using MellaRio.Core.Filtering;
using MellaRio.Core.ModelImporter;
using MellaRio.Core.OOXML_Transitional.Import;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core.Spreadsheet.Charts.Gradient;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.CustomeInterface;
using MellaRio.Core.Spreadsheet.DataValidations;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core.Spreadsheet.HtmlRender;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Charts;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Utilities;
using MellaRio.Core.Subset;
using MellaRio.Core.Subset.OpenType;
using MellaRio.Core.Subset.OpenType.Tables;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

internal class RecordList
{
	public RecordList()
	{
	}

	public RecordList(Stream stream)
	{
		byte[] buffer = new byte[4];
		// The first value is read and dropped; it is the slot where Save writes the block size.
		BinaryIO.awkz(stream, buffer);
		int count = BinaryIO.awkz(stream, buffer);
		// A zero or negative count reads no records.
		for (int i = 0; i < count; i++)
		{
			FileRecord record = new FileRecord(stream);
			this.records.Add(record);
		}
		this.footer = BinaryIO.awla(stream);
	}

	public void Save(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// Setting Position here and below needs a seekable stream.
		long start = stream.Position;
		// Reserves the 4-byte size slot, which is filled in after the block is written.
		stream.Position += 4L;
		int count = this.records.Count;
		BinaryIO.awkz(stream, count);
		for (int i = 0; i < count; i++)
		{
			FileRecord record = this.records[i];
			record.anqp(stream);
		}
		BinaryIO.awla(stream, this.footer);
		long end = stream.Position;
		// The stored size includes the size field itself: start 100 and end 148 store 48. Position
		// then goes back to the end, so later writes follow the block.
		stream.Position = start;
		BinaryIO.awkz(stream, (int)(end - start));
		stream.Position = end;
	}

	/// <summary>
	/// Returns the live list, so any change made through it is what Save writes.
	/// </summary>
	public List<FileRecord> Records
	{
		get
		{
			return this.records;
		}
	}

	public string Footer
	{
		get
		{
			return this.footer;
		}
		set
		{
			this.footer = value;
		}
	}

	private List<FileRecord> records = new List<FileRecord>();

	private string footer;
}
