/*
 * Serializes the workbook-level record stream, writing each section to the RecordWriter5 in a
 * fixed order: header, protection and password, code page, fonts, number formats, styles and their
 * extensions, range lists, palette, per-sheet entries, external books, names, drawing group,
 * string table, then an end record. The constructor caches the context and its sheet count, and
 * every private helper reads that shared context. Some steps pass data forward: the font loop
 * fills a table that EncodeStyle merges into style extensions, and WriteWorkbookSettings may
 * change the context's book options before writing them. The per-sheet loop also stores stream
 * positions into the caller's offset array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter3
{
	/// <summary>
	/// Supplies settings, encryption mode and compatibility state; WriteObjectRecords and
	/// WriteRangeLists get the context from it again rather than using the cached field.
	/// </summary>
	private Workbook3 workbook;

	private SheetContext3 context;

	private PathBuilder pathBuilder;

	/// <summary>
	/// Fixed at construction, so later changes to the context's count are not reflected; the
	/// caller's offset array must hold at least this many entries.
	/// </summary>
	private readonly int sheetCount;

	/// <summary>
	/// Constructor
	/// </summary>
	public SheetWriter3(Workbook3 workbook, PathBuilder pathBuilder)
	{

		this.workbook = workbook;
		// The context has to be fetched before sheetCount is read from it.
		context = workbook.GetContext();
		sheetCount = context.Count;
		this.pathBuilder = pathBuilder;
	}

	/// <summary>
	/// Writes every workbook-level record and fills sheetOffsets[i] for each sheet as it goes.
	/// </summary>
	internal void WriteSheet(RecordWriter5 writer, int[] sheetOffsets)
	{

		HeaderRecord2 header = new HeaderRecord2(context.GetFileInfo());

		header.Serialize(writer);

		// A write-protected workbook gets this extra value here and a document properties block
		// after the password section.
		if (workbook.GetSettings().IsWriteProtected())
		{

			writer.Write(134);
		}

		// When write access is present it wins: the password branch is skipped even if a password
		// is set.
		if (context.GetWriteAccess() != null)
		{

			ReferenceRecord writeAccess = new ReferenceRecord();

			writeAccess.Load(context.GetWriteAccess());

			writeAccess.Serialize(writer);
		}
		else if (workbook.GetSettings().GetPassword() != null && workbook.GetSettings().GetPassword() != "")
		{

			// With an encryption mode, an encryptor built from the password is written and kept on
			// the context; otherwise the plain password string is loaded into the record.
			if (workbook.GetEncryptionType() != EncryptionMode.None)
			{

				PasswordEncryptor encryptor = PasswordEncryptor.Create(workbook.GetSettings().GetPassword(), workbook.GetEncryptionType(), workbook.GetEncryptionOption());

				ReferenceRecord filePass = new ReferenceRecord();

				filePass.Load(encryptor);

				filePass.Serialize(writer);

				context.SetEncryptor(encryptor);
			}
			else
			{

				ReferenceRecord password = new ReferenceRecord();

				password.Load(workbook.GetSettings().GetPassword());

				password.Serialize(writer);
			}
		}

		if (workbook.GetSettings().IsWriteProtected())
		{

			DocumentPropertiesWriter properties = new DocumentPropertiesWriter(workbook);

			properties.Serialize(writer);
		}

		// Prefix records are raw byte arrays written verbatim; a null or empty list writes
		// nothing.
		if (context.GetMacroData() != null && context.GetMacroData().GetPrefixRecords() != null && context.GetMacroData().GetPrefixRecords().Count != 0)
		{

			for (int i = 0; i < context.GetMacroData().GetPrefixRecords().Count; i++)
			{

				byte[] record = (byte[])context.GetMacroData().GetPrefixRecords()[i];

				writer.Write(record);
			}
		}

		// The last two bytes are replaced by the first two bytes of the code page's BitConverter
		// output; on a little-endian machine a code page of 1252 gives bytes 228, 4.
		byte[] codePage = new byte[6] { 66, 0, 2, 0, 176, 4 };

		Array.Copy(BitConverter.GetBytes(workbook.GetSettings().CodePage), 0, codePage, 4, 2);

		writer.Write(codePage);

		if (context.HasObjectProject())
		{

			writer.Write(211);

			// This second value is written only when there is an object project and no macros.
			if (context.HasNoMacros())
			{

				writer.Write(445);
			}
		}

		if (context.GetPageSetup() != null)
		{

			PageSetupWriter pageSetup = new PageSetupWriter();

			pageSetup.Load(context.GetPageSetup());

			pageSetup.Serialize(writer);
		}

		// Writes 317, twice the sheet count, then the numbers 1 to sheetCount; with 3 sheets that
		// is 317, 6, 1, 2, 3. At 4113 sheets or more the whole block is left out.
		if (sheetCount < 4113)
		{

			writer.WriteUInt16(317);

			writer.WriteUInt16(2 * sheetCount);

			for (int i = 1; i <= sheetCount; i++)
			{

				writer.WriteUInt16(i);
			}
		}

		if (context.GetCharts() != null)
		{

			ChartWriter charts = new ChartWriter((CellRange4)context.GetCharts());

			charts.Serialize(writer);
		}

		// Three blocks follow, each shaped as code, the count 2, then a value: the window flag,
		// the structure flag, then the password hash or 0.
		if (context.IsProtected())
		{

			writer.WriteUInt16(25);

			writer.WriteUInt16(2);

			if (context.IsWindowProtected())
			{

				writer.WriteUInt16(1);
			}
			else
			{

				writer.WriteUInt16(0);
			}

			writer.WriteUInt16(18);

			writer.WriteUInt16(2);

			if (context.IsStructureProtected())
			{

				writer.WriteUInt16(1);
			}
			else
			{

				writer.WriteUInt16(0);
			}

			writer.WriteUInt16(19);

			if (context.GetPasswordHash() != 0)
			{

				writer.WriteUInt16(2);

				// Written through Write rather than WriteUInt16, so its width follows the hash's
				// type.
				writer.Write(context.GetPasswordHash());
			}
			else
			{

				writer.WriteUInt16(2);

				writer.WriteUInt16(0);
			}
		}

		if (context.GetMacroData() != null)
		{

			context.GetMacroData().WriteRecords(writer);
		}

		// May lower the context's book options before they are written.
		WriteWorkbookSettings(writer);

		FormatCollector collector = new FormatCollector();

		// Font extensions keyed by font position, with positions from 4 on shifted up by one (font
		// 4 goes under key 5), so key 4 is never filled; EncodeStyle looks them up by the style
		// font's index.
		Hashtable fonts = new Hashtable();

		for (int x = 0; x < context.GetFonts().Count; x++)
		{

			CellInfo3 font = (CellInfo3)context.GetFonts()[x];

			CellFormat format = collector.Convert(font, CellPosition.Excel97);

			if (format != null && format.Count != 0)
			{

				int key = x;

				if (x >= 4)
				{

					key = x + 1;
				}

				fonts[key] = format;
			}

			// The collector is serialized for every font, including those whose converted format
			// was null or empty.
			collector.Serialize(writer);
		}

		for (int i = 0; i < context.GetFormats().Count; i++)
		{

			StringRecord numberFormat = (StringRecord)context.GetFormats()[i];

			numberFormat.Serialize(writer);
		}

		// One encoder is reused for all styles and reset inside EncodeStyle; the tracker sums each
		// encoded size for the index header below.
		FormatRecordEncoder encoder = new FormatRecordEncoder();

		Hashtable extensions = new Hashtable();

		IndexTracker tracker = new IndexTracker();

		for (int i = 0; i < context.GetStyles().Count; i++)
		{

			CellStyle4 style = context.GetStyles().GetStyle(i);

			EncodeStyle(style, i, encoder, tracker, fonts, extensions);

			encoder.Serialize(writer);
		}

		// The extension block is written only if at least one style produced a non-empty
		// extension, and then only for those indices.
		if (extensions.Count != 0)
		{

			IndexWriter indexWriter = new IndexWriter();

			indexWriter.Initialize(context.GetStyles().Count, tracker.GetTotal());

			indexWriter.Serialize(writer);

			for (int i = 0; i < context.GetStyles().Count; i++)
			{

				CellFormat extension = (CellFormat)extensions[i];

				if (extension != null)
				{

					ItemListPacket packet = new ItemListPacket();

					packet.WriteListHeader(i, extension);

					packet.Serialize(writer);
				}
			}
		}

		WriteObjectRecords(writer);

		for (int i = 0; i < context.GetStyles().Count; i++)
		{

			CellStyle4 style = context.GetStyles().GetStyle(i);

			// Styles with a null or empty number format get no type record.
			if (style.GetNumberFormat() == null || !(style.GetNumberFormat() != ""))
			{

				continue;
			}

			CellTypeWriter typeWriter = new CellTypeWriter();

			string numberFormat = style.GetNumberFormat();

			int formatType;

			if (numberFormat != null)
			{

				// The six-entry lookup is built lazily on first use and kept in a shared static
				// for later calls.
				if (LookupTables.NumberFormatTypes == null)
				{

					Dictionary<string, int> dictionary = new Dictionary<string, int>(6);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 0);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 1);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 2);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 3);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 4);

					dictionary.Add(RecordTableEnumerator.GetString("", 16), 5);

					LookupTables.NumberFormatTypes = dictionary;
				}

				if (LookupTables.NumberFormatTypes.TryGetValue(numberFormat, out formatType))
				{

					// Known formats map to a type byte: type 0 writes 0, types 1 to 5 write 3 to
					// 7, so a format found with type 2 writes 4; unknown formats write the format
					// string itself.
					switch (formatType)
					{

						case 0:

							typeWriter.Initialize((ushort)i, (byte)0);

							break;

						case 1:

							typeWriter.Initialize((ushort)i, (byte)3);

							break;

						case 2:

							typeWriter.Initialize((ushort)i, (byte)4);

							break;

						case 3:

							typeWriter.Initialize((ushort)i, (byte)5);

							break;

						case 4:

							typeWriter.Initialize((ushort)i, (byte)6);

							break;

						case 5:

							typeWriter.Initialize((ushort)i, (byte)7);

							break;

						default:

							typeWriter.Initialize((ushort)i, style.GetNumberFormat());

							break;
					}
				}
				else
				{

					typeWriter.Initialize((ushort)i, style.GetNumberFormat());
				}
			}
			else
			{

				typeWriter.Initialize((ushort)i, style.GetNumberFormat());
			}

			typeWriter.Serialize(writer);
		}

		WriteRangeLists(writer);

		// The palette is always written, even when no other optional section was.
		FormulaWriter2 palette = new FormulaWriter2();

		palette.Load(context.GetPalette());

		palette.Serialize(writer);

		if (context.GetUserViews() != null)
		{

			ArrayList userViews = context.GetUserViews();

			// Each view is written as 425, its length as a short, then its bytes; after the last
			// view a flag block with the UsesSelfs value follows.
			if (userViews.Count > 0)
			{

				for (int i = 0; i < userViews.Count; i++)
				{

					byte[] view = (byte[])userViews[i];

					writer.WriteUInt16(425);

					writer.Write((short)view.Length);

					writer.Write(view);
				}

				writer.WriteUInt16(352);

				writer.WriteUInt16(2);

				if (context.UsesSelfs())
				{

					writer.WriteUInt16(1);
				}
				else
				{

					writer.WriteUInt16(0);
				}
			}
		}

		if (context.GetColumnTables() != null && context.GetColumnTables().Count != 0)
		{

			foreach (ColumnTable table in context.GetColumnTables())
			{

				table.WriteTo(writer);
			}
		}

		// When user views were written and UsesSelfs is true, this block appears a second time.
		if (context.UsesSelfs())
		{

			writer.WriteUInt16(352);

			writer.WriteUInt16(2);

			writer.WriteUInt16(1);
		}

		for (int i = 0; i < sheetCount; i++)
		{

			// Records the position four bytes past the current one, before the sheet record is
			// written; at position 1000 the stored offset is 1004.
			sheetOffsets[i] = (int)(writer.GetPosition() + 4L);

			Workbook2 sheet = context.GetSheet(i);

			string name = sheet.GetName();

			short options = sheet.GetOptions();

			// The sheet type is added to the options value: module adds 1536, chart 512, macro
			// sheet 256, so a chart with options 0 writes 512.
			if (sheet.GetSheetType() == ReadMode.Module)
			{

				options += 1536;
			}
			else if (sheet.GetSheetType() == ReadMode.Chart)
			{

				options += 512;
			}
			else if (sheet.GetSheetType() == ReadMode.MacroSheet)
			{

				options += 256;
			}

			LocaleWriter sheetRecord = new LocaleWriter(options, name, CellPosition.Excel97);

			sheetRecord.Serialize(writer);
		}

		LanguageCountryRecord country = new LanguageCountryRecord(workbook.GetSettings().GetLanguage(), workbook.GetSettings().GetCountry());

		country.Serialize(writer);

		// Starts at -1 and is passed unchanged to WriteExternSheet and WriteNames.
		int externIndex = -1;

		if (context.GetExternalBooks() != null && context.GetExternalBooks().Count != 0)
		{

			for (int i = 0; i < context.GetExternalBooks().Count; i++)
			{

				SheetEntry entry = context.GetExternalBooks().GetEntry(i);

				SharedStringTableRecord book = new SharedStringTableRecord();

				// Each external book is written with the sheet count, followed by its external
				// names and then any cached sheets that have cells, each tagged with its position
				// in the cache list.
				book.WriteCellRecord(entry, sheetCount);

				book.WriteRecordsTo(writer);

				for (int j = 0; j < entry.GetExternalNames().Count; j++)
				{

					LogWriter externalName = new LogWriter();

					externalName.Load((CellFormat6)entry.GetExternalNames()[j]);

					externalName.Serialize(writer);
				}

				if (entry.GetCachedSheets() != null)
				{

					ArrayList cachedSheets = entry.GetCachedSheets();

					for (int k = 0; k < cachedSheets.Count; k++)
					{

						RichTextRecord cachedSheet = (RichTextRecord)cachedSheets[k];

						if (cachedSheet != null && cachedSheet.HasCells())
						{

							WriteCachedSheet(writer, cachedSheet, k);
						}
					}
				}
			}
		}

		WriteExternSheet(writer, externIndex);

		WriteNames(writer, externIndex);

		ObjectStorageWriter storage = new ObjectStorageWriter(CellPosition.Excel97);

		storage.Serialize(writer);

		if (context.GetDrawingGroup() != null && context.GetDrawingGroup().GetEntries().Count != 0)
		{

			DataTableWriter drawingGroup = new DataTableWriter();

			drawingGroup.Initialize(context, context.GetDrawingGroup());

			drawingGroup.Write(writer);
		}

		if (context.GetStringTable() != null)
		{

			PageWriter strings = new PageWriter(context, 0);

			strings.WriteSource(context.GetStringTable());

			strings.Serialize(writer);
		}

		// The string index is written even when there is no string table.
		StreamHeaderWriter stringIndex = new StreamHeaderWriter();

		stringIndex.Setup(context.StringTableInfo);

		stringIndex.Write(writer, context);

		if (context.GetMacroData() != null)
		{

			context.GetMacroData().WriteProjectRecords(writer);

			context.GetMacroData().WriteSignatureRecords(writer);
		}

		if (workbook.Compatibility.IsEnabled())
		{

			CompatibilityWriter compatibility = new CompatibilityWriter();

			compatibility.Initialize(workbook);

			compatibility.Write(writer);
		}

		// Options and then the end record close the stream.
		OptionsWriter optionsWriter = new OptionsWriter(0, context.GetWorkbook().GetSettings().GetOptions());

		optionsWriter.Serialize(writer);

		EndRecordWriter end = new EndRecordWriter();

		end.Serialize(writer);
	}

	private void WriteObjectRecords(RecordWriter5 writer)
	{

		// Object records are written only when the range list exists and is non-empty and there is
		// at least one object.
		CellRangeList ranges = workbook.GetContext().GetRangeLists();

		if (ranges == null)
		{

			return;
		}

		if (ranges.Count == 0)
		{

			return;
		}

		ObjectList objects = workbook.GetContext().GetObjects();

		int count = objects.Count;

		if (count == 0)
		{

			return;
		}

		for (int i = 0; i < objects.Count; i++)
		{

			CellStyle4 item = objects.GetItem(i);

			ObjectRecordWriter objectWriter = new ObjectRecordWriter();

			objectWriter.Initialize(item, false, workbook);

			objectWriter.Serialize(writer);
		}
	}

	private void WriteRangeLists(RecordWriter5 writer)
	{

		CellRangeList ranges = workbook.GetContext().GetRangeLists();

		if (ranges == null)
		{

			return;
		}

		int count = ranges.Count;

		if (count == 0)
		{

			return;
		}

		// The header is built from the whole list before each row set and its columns are written.
		NameRecord header = new NameRecord(ranges);

		header.Serialize(writer);

		for (int i = 0; i < count; i++)
		{

			RowSet rows = ranges.GetItem(i);

			WriteRowSet(rows, writer);
		}
	}

	private void WriteRowSet(RowSet rows, RecordWriter5 writer)
	{

		RowSetWriter rowWriter = new RowSetWriter(rows);

		rowWriter.Serialize(writer);

		int count = rows.GetColumns().Count;

		for (int i = 0; i < count; i++)
		{

			ColumnRecord column = rows.GetColumns().GetItem(i);

			ColumnRecordWriter columnWriter = new ColumnRecordWriter(column);

			columnWriter.Serialize(writer);
		}
	}

	private void WriteWorkbookSettings(RecordWriter5 writer)
	{

		CounterSource settings = workbook.GetSettings();

		// Clamps book options when the span exceeds 10: total 25 and start 5 give 20, so options
		// become 15.
		if (context.GetTotal() - context.GetStart() > 10)
		{

			context.SetBookOptions(context.GetTotal() - 10);
		}

		ViewWriter view = new ViewWriter(context);

		view.Serialize(writer);

		writer.WriteUInt16(64);

		writer.WriteUInt16(2);

		writer.WriteUInt16(0);

		writer.WriteUInt16(141);

		writer.WriteUInt16(2);

		// Any mode other than the three listed writes 0, the same as ShowAll.
		switch (settings.GetHideObjectsMode())
		{

			case PaneMode.ShowAll:

				writer.WriteUInt16(0);

				break;

			case PaneMode.ShowPlaceholders:

				writer.WriteUInt16(1);

				break;

			case PaneMode.HideAll:

				writer.WriteUInt16(2);

				break;

			default:

				writer.WriteUInt16(0);

				break;
		}

		writer.WriteUInt16(34);

		writer.WriteUInt16(2);

		if (settings.Is1904DateSystem())
		{

			writer.WriteUInt16(1);
		}
		else
		{

			writer.WriteUInt16(0);
		}

		writer.WriteUInt16(14);

		writer.WriteUInt16(2);

		// The flag is inverted: precision-as-displayed writes 0, otherwise 1.
		if (settings.IsPrecisionAsDisplayed())
		{

			writer.WriteUInt16(0);
		}
		else
		{

			writer.WriteUInt16(1);
		}

		writer.WriteUInt16(439);

		writer.WriteUInt16(2);

		writer.WriteUInt16(0);

		writer.WriteUInt16(218);

		writer.WriteUInt16(2);

		writer.Write(context.GetBookOptions());
	}

	private void WriteCachedSheet(RecordWriter5 writer, RichTextRecord sheet, int index)
	{

		// Bytes 0 and 2 are set, bytes 1 and 3 stay zero, bytes 4 to 5 take the cell count and 6
		// to 7 the sheet index; both are cast to ushort.
		byte[] header = new byte[8];

		header[0] = 89;
		header[2] = 4;

		Array.Copy(BitConverter.GetBytes((ushort)sheet.Cells.Count), 0, header, 4, 2);

		Array.Copy(BitConverter.GetBytes((ushort)index), 0, header, 6, 2);

		writer.Write(header);

		// The header count covers every cell, but only cells reporting IsValid are written.
		for (int i = 0; i < sheet.Cells.Count; i++)
		{

			CellNode cell = (CellNode)sheet.Cells[i];

			if (cell.IsValid())
			{

				ConditionalWriter cellWriter = new ConditionalWriter();

				cellWriter.Load(cell);

				cellWriter.Serialize(writer);
			}
		}
	}

	private void WriteNames(RecordWriter5 writer, int externIndex)
	{

		RecordTable3 names = context.GetNames();

		for (int i = 0; i < names.Count; i++)
		{

			AreaReference name = names.GetItem(i);

			ShapeWriter2 nameWriter = new ShapeWriter2(name);

			nameWriter.Serialize(writer);

			// A comment record follows a name only when its comment is non-null and non-empty.
			if (name.GetComment() != null)
			{

				if (name.GetComment() != "")
				{

					ShapeAnchorWriter commentWriter = new ShapeAnchorWriter();

					commentWriter.Load(name);

					commentWriter.Serialize(writer);
				}
			}
		}
	}

	private void WriteExternSheet(RecordWriter5 writer, int externIndex)
	{

		ItemWriter itemWriter = new ItemWriter(context.GetFileInfo());

		// The items are registered with the context's reference table before the record is
		// serialized.
		context.GetReferenceTable().Register(itemWriter.Items);

		itemWriter.Serialize(writer);
	}

	private void EncodeStyle(CellStyle4 style, int index, FormatRecordEncoder encoder, IndexTracker tracker, Hashtable fonts, Hashtable extensions)
	{

		// Reset clears state left by the previous style because the same encoder is shared across
		// the loop.
		encoder.Reset();

		encoder.SetFontIndex((ushort)style.GetFont().GetIndex());

		CellFormat format = encoder.Encode(style, index);

		// Adds this style's encoded size to the running total that IndexWriter receives.
		tracker.Add(encoder.GetSize());

		// Looks up the font extension stored during the font loop; when one exists it is merged
		// into this style's format.
		CellFormat font = (CellFormat)fonts[style.GetFont().GetIndex()];

		if (font != null)
		{

			format.Merge(font);
		}

		// Only non-empty results are kept, so extensions holds just the styles that need an
		// extension record.
		if (format.Count != 0)
		{

			extensions[index] = format;
		}
	}
}
