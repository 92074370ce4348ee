/*
 * Parses a binary style stream record by record and loads the result into the workbook's fonts,
 * styles, number formats, differential formats, table styles and palette. ReadPalette runs first
 * and consumes records up to a 279 or 474 record. ReadSheet then sends each record type to a
 * parser. Font, fill, border, XF and style-name records are collected into lists, while the other
 * parsers write straight into the workbook. Record 279 ends the stream and calls WriteRows, which
 * turns the lists into workbook fonts and styles, stores index maps on the part table and
 * refreshes column width scales.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>Reads the style records of a binary workbook part and applies them to the workbook.
/// </summary>
internal class WorkbookDeserializer
{
	#region Fields

	/// <summary>
	/// Workbook context taken from the loader; it supplies the sheet context, number formats and
	/// the palette setter.
	/// </summary>
	private EvaluationContext context;
	private SheetContext3 book;
	private RecordStream3 stream;
	private PackageLoader loader;
	/// <summary>
	/// Parsed fonts in stream order; an XF record's FontIndex is a position in this list, so
	/// entries must never be reordered or removed.
	/// </summary>
	private ArrayList fonts;
	private ArrayList fills;
	private ArrayList borders;
	/// <summary>
	/// Receives XF records after a 626 record; cellFormats receives them after a 617 record.
	/// </summary>
	private ArrayList styleFormats;
	private ArrayList cellFormats;
	/// <summary>
	/// Style-name records, matched to style formats by their FormatIndex in FindDefinedName.
	/// </summary>
	private ArrayList styleNames;
	/// <summary>
	/// Scratch values for the record being read; every parser overwrites these and the data buffer,
	/// so they hold no meaning between records.
	/// </summary>
	private int recordType;
	private int recordLength;
	private byte[] data;
	/// <summary>
	/// Part table of the loader; WriteRows stores the font index cache on it.
	/// </summary>
	private RecordTable2 recordTable;

	#endregion

	#region Constructors

	/// <summary>
	/// Only captures shared objects and creates empty lists; ReadSheet must be called before
	/// WriteRows has anything to register.
	/// </summary>
	internal WorkbookDeserializer(PackageLoader packageLoader)
	{
		loader = packageLoader;
		context = packageLoader.workbookContext;
		book = context.GetSheetContext();
		fonts = new ArrayList();
		fills = new ArrayList();
		styleNames = new ArrayList();
		styleFormats = new ArrayList();
		cellFormats = new ArrayList();
		borders = new ArrayList();
		recordTable = packageLoader.partTable;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Parse the records of the style stream.
	/// </summary>
	internal void ReadSheet(RecordStream3 recordStream)
	{
		// Stored in a field so every parser and ReadPalette read from the same position in the
		// stream.
		stream = recordStream;
		ReadPalette();
		stream.Skip(0);
		ArrayList formats = null;
		bool isCellFormat = false;
		// Only a 279 record leaves this loop, so a stream without one keeps reading until the
		// stream itself fails.
		while (true)
		{
			recordType = stream.ReadRecordType();
			int type = recordType;
			if (type > 279)
			{
				switch (type)
				{
					// Types 507, 508 and 510 are parsed as whole records; every other type above
					// 279 is skipped using its length.
					case 507:
						ReadCellRecord();
						break;
					case 508:
						ReadTableStyleDefaults();
						break;
					case 510:
						ReadTableStyle();
						break;
					// The payload of 617 is skipped; the record only switches later XF records
					// (type 47) to the cell format list with isCellFormat set.
					case 617:
						recordLength = stream.ReadRecordLength();
						stream.Skip((long)recordLength);
						formats = cellFormats;
						isCellFormat = true;
						break;
					// Same as 617, but later XF records go to the style format list and use
					// inverted apply bits.
					case 626:
						recordLength = stream.ReadRecordLength();
						stream.Skip((long)recordLength);
						formats = styleFormats;
						isCellFormat = false;
						break;
					default:
						recordLength = stream.ReadRecordLength();
						stream.Skip((long)recordLength);
						break;
				}
			}
			else
			{
				switch (type)
				{
					case 43:
						ReadShapes();
						break;
					case 44:
						ReadCustomFonts();
						break;
					case 45:
						ReadPatterns();
						break;
					case 46:
						ReadConditionalFormats();
						break;
					// formats starts as null, so an XF record is only handled when a 617 or 626
					// record came before it.
					case 47:
						ReadCellFormats(formats, isCellFormat);
						break;
					case 48:
						ReadDefinedNames();
						break;
					// End of the style stream: the collected lists are registered before
					// returning, so WriteRows needs no separate call.
					case 279:
						stream.Skip(1L);
						WriteRows();
						return;
					default:
						recordLength = stream.ReadRecordLength();
						stream.Skip((long)recordLength);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Registers the fonts, the named styles and the cell formats that were read.
	/// </summary>
	internal void WriteRows()
	{
		// Maps a font's position in the parsed list to the index the workbook gives it; for
		// example, if the third parsed font becomes workbook font 5, Cache[2] is 5.
		recordTable.Cache = new Hashtable();
		for (int i = 0; i < fonts.Count; i++)
		{
			CellData3 font = (CellData3)fonts[i];
			book.AddFont(font);
			recordTable.Cache.Add(i, font.GetIndex());
		}

		RowWriter2 styles = book.GetStyles();
		// Maps each style format position to its slot in the style collection; the cell format
		// loop below uses it to resolve parent indexes.
		Hashtable styleIndexes = new Hashtable(styleFormats.Count);
		for (int i = 0; i < styleFormats.Count; i++)
		{
			CellFormat5 format = (CellFormat5)styleFormats[i];
			CellStyle5 style = new CellStyle5(book);
			// Indent is reset first because WriteCellFormat only overwrites it when the format's
			// indent is above zero.
			style.SetIndent((byte)0);
			// Passing false means only the format's apply flags decide which property groups are
			// copied into a named style.
			WriteCellFormat(format, style, false);
			style.SetIsCellFormat(false);
			// Named styles have no parent; -1 marks that.
			style.SetParentIndex(-1);
			DefinedName2 styleName = FindDefinedName(i);
			string name = null;
			// The first style format always takes the name from RecordTableEnumerator.b with
			// argument 15, whatever its style-name record says.
			if (i == 0)
			{
				name = RecordTableEnumerator.b("", 15);
			}
			else if (styleName != null)
			{
				name = styleName.Name;
				if (name.Equals(RecordTableEnumerator.b("", 15)))
				{
					name = RecordTableEnumerator.b("", 15);
				}
			}

			// A style format with no matching name record is added as an unnamed style.
			if (name == null)
			{
				styleIndexes[i] = book.AddStyle(style);
			}
			else
			{
				style.SetName(name);
				// The style with the argument-15 name is stored in slot 0 with indent 252, so its
				// map entry is 0 and it serves as the parent for cell formats whose ParentIndex is
				// not above zero.
				if (name.Equals(RecordTableEnumerator.b("", 15)))
				{
					style.SetIndent((byte)252);
					styles.SetAt(0, style);
					styleIndexes[i] = 0;
				}
				else
				{
					// Every other named style is appended, and the position returned by AddNamed
					// is kept.
					styleIndexes[i] = book.GetStyles().AddNamed(style);
				}
			}
		}

		// Maps cell format positions to their slots in the style collection.
		loader.partTable.StyleMap = new Hashtable(cellFormats.Count);
		for (int i = 0; i < cellFormats.Count; i++)
		{
			CellFormat5 format = (CellFormat5)cellFormats[i];
			int parentIndex = 0;
			// A ParentIndex of zero or below keeps parent slot 0; a larger one must match a style
			// format position, or unboxing the missing entry throws.
			if (format.ParentIndex > 0)
			{
				parentIndex = (int)styleIndexes[(int)format.ParentIndex];
			}
			CellStyle5 style = new CellStyle5(book);
			style.SetIndent((byte)0);
			style.SetIsCellFormat(true);
			style.SetParentIndex(parentIndex);
			// Passing true copies every property group regardless of the apply flags; the include
			// flags still follow them.
			WriteCellFormat(format, style, true);
			// The first cell format becomes slot 15 and the workbook default. Its parent is forced
			// to 0 after the copy, and StyleMap gets 0 to 15.
			if (i == 0)
			{
				styles.SetAt(15, style);
				book.SetDefaultStyle(style);
				style.SetParentIndex(0);
				loader.partTable.StyleMap.Add(0, 15);
			}
			else
			{
				// Each later cell format is appended, and its position is recorded under the cell
				// format's index.
				int index = styles.Add(style);
				loader.partTable.StyleMap.Add(i, index);
			}
		}
		// Runs after all fonts and styles are registered.
		UpdateColumnWidths();
	}

	/// <summary>
	/// Recalculates the default column width of every sheet.
	/// </summary>
	private void UpdateColumnWidths()
	{
		SheetContext3 sheets = context.GetSheetContext();
		sheets.UpdateFontMetrics();
		// Rounds eight digit widths plus padding up to the next multiple of 8. With digit width 7
		// and padding 5, 7*8+5 is 61, 61/8 is 7, 7+1 is 8, and 8*8 gives 64. A sum that is already
		// a multiple of 8, such as 64, still becomes 72.
		int width = ((sheets.GetMaxDigitWidth() * 8 + sheets.GetCellPadding()) / 8 + 1) * 8;
		// With the numbers above, the scale is (64-5)/7, about 8.43 digit widths.
		double scale = (double)(width - sheets.GetCellPadding()) / (double)sheets.GetMaxDigitWidth();
		for (int i = 0; i < sheets.Count; i++)
		{
			CellGrid grid = sheets.GetSheet(i).GetCellGrid();
			// Every sheet receives the same scale.
			grid.Cells.SetWidthScale(scale);
		}
	}

	/// <summary>
	/// Copies a parsed XF record into a style.
	/// </summary>
	internal void WriteCellFormat(CellFormat5 format, CellStyle5 style, bool isCellFormat)
	{
		// Cell formats copy every group; style formats copy a group only when its apply flag is
		// set. In both cases the include flag records the apply flag.
		if (isCellFormat || format.ApplyAlignment)
		{
			// An indent of zero leaves whatever indent the caller set beforehand.
			if (format.Indent > 0)
			{
				style.SetIndent(format.Indent);
			}
			style.SetHorizontalAlignment(format.HorizontalAlignment);
			style.SetVerticalAlignment(format.VerticalAlignment);
			style.SetRotation(format.Rotation);
			style.SetWrapText(format.WrapText);
			style.SetShrinkToFit(format.ShrinkToFit);
			style.SetReadingOrder(format.ReadingOrder);
		}
		style.SetIncludeAlignment(format.ApplyAlignment);

		if (isCellFormat || format.ApplyBorder)
		{
			// BorderIndex is a position in the borders list in read order; an index past its end
			// throws.
			ConditionalFormat border = (ConditionalFormat)borders[(int)format.BorderIndex];
			if (border.Left != null)
			{
				ApplyBorder(style.Borders.GetSide(BorderSide2.Left), border.Left);
			}
			if (border.Right != null)
			{
				ApplyBorder(style.Borders.GetSide(BorderSide2.Right), border.Right);
			}
			if (border.Top != null)
			{
				ApplyBorder(style.Borders.GetSide(BorderSide2.Top), border.Top);
			}
			if (border.Bottom != null)
			{
				ApplyBorder(style.Borders.GetSide(BorderSide2.Bottom), border.Bottom);
			}
			// One diagonal line is written to the down side, the up side, both or neither,
			// depending on the two flags of the border record.
			if (border.Diagonal != null)
			{
				if (border.DiagonalDown)
				{
					ApplyBorder(style.Borders.GetSide(BorderSide2.DiagonalDown), border.Diagonal);
				}
				if (border.DiagonalUp)
				{
					ApplyBorder(style.Borders.GetSide(BorderSide2.DiagonalUp), border.Diagonal);
				}
			}
		}
		style.SetIncludeBorder(format.ApplyBorder);

		if (isCellFormat || format.ApplyFill)
		{
			// FillIndex is a position in the fills list; colors are copied into the style's
			// existing color objects.
			Pattern2 fill = (Pattern2)fills[(int)format.FillIndex];
			style.SetFillPattern(fill.PatternType);
			style.ForeColor.CopyFrom(fill.ForeColor);
			style.BackColor.CopyFrom(fill.BackColor);
		}
		style.SetIncludeFill(format.ApplyFill);

		if (isCellFormat || format.ApplyFont)
		{
			// The font is copied into the style's own font object, not shared.
			style.Font.CopyFrom((CellData3)fonts[(int)format.FontIndex]);
		}
		style.SetIncludeFont(format.ApplyFont);

		if (isCellFormat || format.ApplyNumberFormat)
		{
			// Both the format looked up by index and the index itself are stored on the style.
			style.SetNumberFormat(context.GetSheetContext().GetNumberFormat((int)format.NumberFormatIndex));
			style.SetNumberFormatIndex((int)format.NumberFormatIndex);
		}
		style.SetIncludeNumberFormat(format.ApplyNumberFormat);

		if (isCellFormat || format.ApplyProtection)
		{
			style.SetFormulaHidden(format.Hidden);
			style.SetLocked(format.Locked);
		}
		style.SetIncludeProtection(format.ApplyProtection);
	}

	/// <summary>
	/// Copies a parsed border line into a border side.
	/// </summary>
	private void ApplyBorder(BorderSide side, ContextHolder border)
	{
		// Copies into the side's existing color object, while ReadValueCell assigns a new color
		// instead.
		side.Color.CopyFrom(border.Options);
		side.LineStyle = border.LineStyle;
	}

	/// <summary>
	/// Parse the default table and pivot style names.
	/// </summary>
	private void ReadTableStyleDefaults()
	{
		ItemCollection tableStyles = book.GetTableStyles();
		data = loader.ReadByteArray(stream);
		// The first four bytes are skipped; two length-prefixed strings follow, the default table
		// style and then the default pivot style.
		int offset = 4;
		tableStyles.DefaultTableStyle = PacketSerializer.ReadPrefixedString(data, offset);
		// A missing first string is taken to fill only its 4-byte prefix; otherwise the prefix is
		// followed by two bytes per character. A 17-character name therefore puts the second
		// string at 4+4+34 = 42.
		if (tableStyles.DefaultTableStyle == null)
		{
			offset += 4;
		}
		else
		{
			offset += 4 + tableStyles.DefaultTableStyle.Length * 2;
		}
		tableStyles.DefaultPivotStyle = PacketSerializer.ReadPrefixedString(data, offset);
	}

	/// <summary>
	/// Parse a table style and its elements.
	/// </summary>
	private void ReadTableStyle()
	{
		data = loader.ReadByteArray(stream);
		// The name starts at byte 6; in byte 0, bit value 2 marks a pivot style and bit value 4 a
		// table style.
		string name = PacketSerializer.ReadPrefixedString(data, 6);
		int index = book.GetTableStyles().Add(name);
		PivotTableStyle tableStyle = book.GetTableStyles().GetStyle(index);
		tableStyle.SetIsPivot((data[0] & 2) != 0);
		tableStyle.SetIsTable((data[0] & 4) != 0);
		// Reads the nested records of this style: each 512 is an element, 511 ends the style, and
		// anything else is skipped by its length.
		while (true)
		{
			recordType = stream.ReadRecordType();
			int type = recordType;
			if (type == 511)
			{
				stream.Skip(1L);
				return;
			}
			if (type == 512)
			{
				ReadTableStyleElement(tableStyle);
			}
			else
			{
				recordLength = stream.ReadRecordLength();
				stream.Skip((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Parse a table style element.
	/// </summary>
	private void ReadTableStyleElement(PivotTableStyle tableStyle)
	{
		data = loader.ReadByteArray(stream);
		// A new listener is put on the style for each element before its chunk is added.
		tableStyle.Listener = new ChunkListener(tableStyle);
		// Three 32-bit integers at offsets 0, 4 and 8 give the element type, size and format
		// index.
		int elementType = BitConverter.ToInt32(data, 0);
		int size = BitConverter.ToInt32(data, 4);
		int formatIndex = BitConverter.ToInt32(data, 8);
		// If the element type cannot be converted or the chunk cannot be built, the element is
		// dropped and parsing goes on.
		try
		{
			DataChunk chunk = new DataChunk(tableStyle.Listener, Checksum.ToElementType(elementType));
			chunk.SetSize(size);
			chunk.FormatIndex = formatIndex;
			tableStyle.Listener.Add(chunk);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Parse a differential format record.
	/// </summary>
	internal void ReadCellRecord()
	{
		ShapeHolder holder = new ShapeHolder(book);
		bool diagonalUp = false;
		bool diagonalDown = false;
		data = loader.ReadByteArray(stream);
		// The high bit of byte 1 sets Active.
		holder.Active = (data[1] & 128) != 0;
		int offset = 4;
		// A 16-bit property count sits at offset 4, and properties start at offset 6. Each
		// property has a 16-bit type and a 16-bit size, and its value starts 4 bytes in. Because
		// the offset advances by the size alone, the size must include that 4-byte header; a
		// property at 6 with size 12 puts the next one at 18.
		int count = BitConverter.ToInt16(data, offset);
		offset += 2;
		bool unknownColor = false;
		FormulaPattern gradient = new FormulaPattern();
		// Gradient stops are gathered here and only copied into the gradient after all properties
		// are read.
		ArrayList stopPositions = new ArrayList(4);
		ArrayList stopColors = new ArrayList(4);
		for (int i = 0; i < count; i++)
		{
			int propertyType = BitConverter.ToInt16(data, offset);
			int propertySize = BitConverter.ToInt16(data, offset + 2);
			switch (propertyType)
			{
				case 0:
					holder.Handler.SetFillPattern(Checksum.ToFillPattern(data[offset + 4]));
					break;
				case 1:
					holder.Handler.ForeColor = ReadCellValue(data, offset + 4, out unknownColor);
					holder.Handler.SetRecordFlag(RecordFlag.PatternColor);
					break;
				case 2:
					holder.Handler.BackColor = ReadCellValue(data, offset + 4, out unknownColor);
					holder.Handler.SetRecordFlag(RecordFlag.BackgroundColor);
					break;
				case 3:
					{
						// Five doubles follow the 32-bit gradient type at offsets 8 through 40;
						// the angle is truncated to an int.
						int gradientType = BitConverter.ToInt32(data, offset + 4);
						if (gradientType == 0)
						{
							gradient.Name = RecordTableEnumerator.b("", 5);
						}
						else if (gradientType == 1)
						{
							gradient.Name = RecordTableEnumerator.b("", 5);
						}
						gradient.Angle = (int)BitConverter.ToDouble(data, offset + 8);
						gradient.Weight = BitConverter.ToDouble(data, offset + 16);
						gradient.Offset = BitConverter.ToDouble(data, offset + 24);
						gradient.Scale = BitConverter.ToDouble(data, offset + 32);
						gradient.Factor = BitConverter.ToDouble(data, offset + 40);
						holder.Handler.SetRecordFlag(RecordFlag.BackgroundColor);
						break;
					}
				case 4:
					{
						// A stop holds its position as a double at byte 6 of the value and its
						// color structure at byte 14.
						double position = BitConverter.ToDouble(data, offset + 6);
						ThemeColor stopColor = ReadCellValue(data, offset + 14, out unknownColor);
						stopPositions.Add(position);
						stopColors.Add(stopColor);
						break;
					}
				case 5:
					holder.Content.Color = ReadCellValue(data, offset + 4, out unknownColor);
					holder.Handler.SetRecordFlag(RecordFlag.FontColor);
					break;
				case 6:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Top), data, offset + 4);
					break;
				case 7:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Bottom), data, offset + 4);
					break;
				case 8:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Left), data, offset + 4);
					break;
				case 9:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Right), data, offset + 4);
					break;
				// Uses the diagonal flags set by properties 13 and 14 earlier in the same record;
				// if neither was set before this property, the line is ignored.
				case 10:
					if (diagonalUp)
					{
						ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.DiagonalUp), data, offset + 4);
					}
					else if (diagonalDown)
					{
						ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.DiagonalDown), data, offset + 4);
					}
					break;
				case 11:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Vertical), data, offset + 4);
					break;
				case 12:
					ReadValueCell(holder.Handler.Borders.GetSide(BorderSide2.Horizontal), data, offset + 4);
					break;
				case 13:
					diagonalUp = data[offset + 4] == 1;
					break;
				case 14:
					diagonalDown = data[offset + 4] == 1;
					break;
				case 15:
					holder.Handler.SetHorizontalAlignment(Checksum.ToHorizontalAlignment(data[offset + 4]));
					break;
				case 16:
					holder.Handler.SetVerticalAlignment(Checksum.ToVerticalAlignment(data[offset + 4]));
					break;
				case 17:
					holder.Handler.SetRotation((int)data[offset + 4]);
					break;
				case 18:
					holder.Handler.SetIndent((int)BitConverter.ToInt16(data, offset + 4));
					break;
				case 19:
					// 1 and 2 select a direction; every other value means the reading order
					// follows context.
					switch (data[offset + 4])
					{
						case 1:
							holder.Handler.SetReadingOrder(ValueKind2.LeftToRight);
							break;
						case 2:
							holder.Handler.SetReadingOrder(ValueKind2.RightToLeft);
							break;
						default:
							holder.Handler.SetReadingOrder(ValueKind2.Context);
							break;
					}
					break;
				case 20:
					holder.Handler.SetWrapText(data[offset + 4] != 0);
					break;
				case 22:
					holder.Handler.SetShrinkToFit(data[offset + 4] != 0);
					break;
				case 24:
					holder.Content.SetName(PacketSerializer.ReadShortString(data, offset + 4), ValueKind8.None);
					break;
				case 25:
					holder.Content.SetWeight((int)BitConverter.ToInt16(data, offset + 4));
					break;
				case 26:
					holder.Content.SetUnderline(Checksum.ToUnderline(BitConverter.ToInt16(data, offset + 4)));
					break;
				case 27:
					// Values other than 1 or 2 set neither superscript nor subscript.
					switch (data[offset + 4])
					{
						case 1:
							holder.Content.SetSuperscript(true);
							break;
						case 2:
							holder.Content.SetSubscript(true);
							break;
					}
					break;
				case 28:
					holder.Content.SetItalic(data[offset + 4] != 0);
					break;
				case 29:
					holder.Content.SetStrikeout(data[offset + 4] != 0);
					break;
				case 34:
					holder.Content.SetCharSet(data[offset + 4]);
					break;
				case 35:
					holder.Content.SetFamily(data[offset + 4]);
					break;
				case 36:
					holder.Content.SetSize((int)BitConverter.ToInt16(data, offset + 4));
					break;
				case 37:
					holder.Content.SetFontScheme(Checksum.ToFontScheme(data[offset + 4]));
					break;
				case 38:
					holder.Handler.SetNumberFormat(PacketSerializer.ReadShortString(data, offset + 4));
					break;
				case 41:
					holder.Handler.SetNumberFormatIndex((int)BitConverter.ToInt16(data, offset + 4));
					break;
				case 43:
					holder.Handler.SetFormulaHidden(data[offset + 4] != 0);
					break;
				case 44:
					holder.Handler.SetLocked(data[offset + 4] != 0);
					break;
			}
			// Unrecognised property types are skipped by their size like any other.
			offset += propertySize;
		}

		// The gradient is written to the handler only when at least one stop was read; otherwise
		// values from property 3 are dropped.
		int stopCount = stopPositions.Count;
		if (stopCount != 0)
		{
			gradient.Weights = new double[stopCount];
			gradient.Tokens = new ThemeColor[stopCount];
			for (int i = 0; i < stopCount; i++)
			{
				gradient.Weights[i] = (double)stopPositions[i];
				gradient.Tokens[i] = (ThemeColor)stopColors[i];
			}
			FormulaPattern.WriteTo(gradient, holder.Handler);
		}
		// Every differential format is appended in stream order, so its position is its index.
		book.GetDifferentialFormats().Add(holder.Handler);
	}

	/// <summary>
	/// Parse records XF.
	/// </summary>
	internal void ReadCellFormats(ArrayList formats, bool isCellFormat)
	{
		CellFormat5 format = new CellFormat5();
		// Added to the list before its payload is read, so its position in the list is its XF
		// index even if parsing fails later.
		formats.Add(format);
		data = loader.ReadByteArray(stream);
		// Five 16-bit fields at offsets 0 to 8, then rotation at 10, indent at 11, alignment at
		// 12, flags at 13 and apply bits at 14.
		format.ParentIndex = BitConverter.ToInt16(data, 0);
		int offset = 2;
		format.NumberFormatIndex = BitConverter.ToInt16(data, offset);
		offset += 2;
		format.FontIndex = BitConverter.ToInt16(data, offset);
		offset += 2;
		format.FillIndex = BitConverter.ToInt16(data, offset);
		offset += 2;
		format.BorderIndex = BitConverter.ToInt16(data, offset);
		offset += 2;
		format.Rotation = data[offset++];
		// Rotation values above 90 are replaced by 90 minus the value.
		if (format.Rotation > 90)
		{
			format.Rotation = 90 - format.Rotation;
		}
		format.Indent = data[offset++];
		// Byte 12: bits 0-2 hold the horizontal alignment, bits 3-5 the vertical alignment and bit
		// 6 wrap. For example, 74 gives horizontal 2, vertical 1 and wrap on.
		byte value = (byte)(data[offset] & 7);
		format.HorizontalAlignment = Checksum.ToHorizontalAlignment(value);
		value = (byte)((data[offset] & 56) >> 3);
		format.VerticalAlignment = Checksum.ToVerticalAlignment(value);
		format.WrapText = (data[offset] & 64) != 0;
		offset++;
		// Byte 13: bit 0 is shrink-to-fit, bits 2-3 the reading order, and bits 4 to 7 locked,
		// hidden, pivot button and quote prefix.
		format.ShrinkToFit = (data[offset] & 1) != 0;
		value = (byte)((data[offset] & 12) >> 2);
		switch (value)
		{
			case 1:
				format.ReadingOrder = ValueKind2.LeftToRight;
				break;
			case 2:
				format.ReadingOrder = ValueKind2.RightToLeft;
				break;
			default:
				format.ReadingOrder = ValueKind2.Context;
				break;
		}
		format.Locked = (data[offset] & 16) != 0;
		format.Hidden = (data[offset] & 32) != 0;
		format.PivotButton = (data[offset] & 64) != 0;
		format.QuotePrefix = (data[offset] & 128) != 0;
		offset++;
		// For cell formats a set bit means the group applies. Style formats use the inverse, so a
		// byte of 2 on a style format turns off only ApplyFont.
		if (isCellFormat)
		{
			format.ApplyNumberFormat = (data[offset] & 1) != 0;
			format.ApplyFont = (data[offset] & 2) != 0;
			format.ApplyAlignment = (data[offset] & 4) != 0;
			format.ApplyBorder = (data[offset] & 8) != 0;
			format.ApplyFill = (data[offset] & 16) != 0;
			format.ApplyProtection = (data[offset] & 32) != 0;
		}
		else
		{
			format.ApplyNumberFormat = (data[offset] & 1) == 0;
			format.ApplyFont = (data[offset] & 2) == 0;
			format.ApplyAlignment = (data[offset] & 4) == 0;
			format.ApplyBorder = (data[offset] & 8) == 0;
			format.ApplyFill = (data[offset] & 16) == 0;
			format.ApplyProtection = (data[offset] & 32) == 0;
		}
	}

	/// <summary>
	/// Finds the style name that belongs to a style format.
	/// </summary>
	internal DefinedName2 FindDefinedName(int formatIndex)
	{
		// Linear search; with duplicate FormatIndex values the first name record read wins, and
		// null means no name record points at this format.
		for (int i = 0; i < styleNames.Count; i++)
		{
			DefinedName2 styleName = (DefinedName2)styleNames[i];
			if (styleName.FormatIndex == formatIndex)
			{
				return styleName;
			}
		}
		return null;
	}

	/// <summary>
	/// Parse records STYLE.
	/// </summary>
	internal void ReadDefinedNames()
	{
		DefinedName2 styleName = new DefinedName2();
		styleNames.Add(styleName);
		data = loader.ReadByteArray(stream);
		// A 32-bit format index is at offset 0; if bit 0 of byte 4 is set, bytes 6 and 7 select a
		// built-in name.
		styleName.FormatIndex = BitConverter.ToInt32(data, 0);
		if ((data[4] & 1) != 0)
		{
			styleName.Name = Checksum.GetBuiltInStyleName((int)data[6], (int)data[7]);
		}
		// Falls back to the prefixed string at offset 8 when no built-in name was produced or the
		// lookup gave null or empty.
		if (styleName.Name == null || styleName.Name == "")
		{
			styleName.Name = PacketSerializer.ReadPrefixedString(data, 8);
		}
	}

	/// <summary>
	/// Parse records BORDER.
	/// </summary>
	internal void ReadConditionalFormats()
	{
		data = loader.ReadByteArray(stream);
		ConditionalFormat border = new ConditionalFormat();
		// Byte 0 holds the diagonal flags, and four 10-byte lines follow at offsets 1, 11, 21 and
		// 31.
		border.DiagonalDown = (data[0] & 1) != 0;
		border.DiagonalUp = (data[0] & 2) != 0;
		int offset = 1;
		border.Top = ReadValueReference(data, offset);
		offset += 10;
		border.Bottom = ReadValueReference(data, offset);
		offset += 10;
		border.Left = ReadValueReference(data, offset);
		offset += 10;
		border.Right = ReadValueReference(data, offset);
		offset += 10;
		// A diagonal line at offset 41 is read only when a diagonal flag is set; otherwise
		// Diagonal stays null and WriteCellFormat skips it.
		if (border.DiagonalUp || border.DiagonalDown)
		{
			border.Diagonal = ReadValueReference(data, offset);
			offset += 10;
		}
		// Appended in read order, so an XF record's BorderIndex refers to this position.
		borders.Add(border);
	}

	/// <summary>
	/// Parse a border line of a BORDER record.
	/// </summary>
	internal ContextHolder ReadValueReference(byte[] buffer, int offset)
	{
		ContextHolder border = new ContextHolder();
		// A line takes 10 bytes: the style byte, one skipped byte and an 8-byte color structure,
		// which matches the 10-byte step in ReadConditionalFormats.
		border.LineStyle = Checksum.ToLineStyle(buffer[offset]);
		offset += 2;
		bool unknownColor = false;
		border.Options = ReadRichValue(buffer, offset, out unknownColor);
		return border;
	}

	/// <summary>
	/// Parse records FILL.
	/// </summary>
	internal void ReadPatterns()
	{
		data = loader.ReadByteArray(stream);
		Pattern2 fill = new Pattern2();
		fills.Add(fill);
		// Pattern byte at 0, then 8-byte color structures at 4 and 12.
		fill.PatternType = Checksum.ToFillPattern(data[0]);
		bool unknownColor = false;
		fill.ForeColor = ReadRichValue(data, 4, out unknownColor);
		fill.BackColor = ReadRichValue(data, 12, out unknownColor);
	}

	/// <summary>
	/// Parse records FONT.
	/// </summary>
	internal void ReadShapes()
	{
		data = loader.ReadByteArray(stream);
		CellData3 font = new CellData3(book, null, false);
		// Added before parsing so its list position matches the font index used by XF records.
		fonts.Add(font);
		int offset = 0;
		// Layout: size at 0, flags at 2 (bit value 2 italic, 8 strikeout), weight at 4, script at
		// 6, underline at 8, family at 9, charset at 10, byte 11 skipped, color at 12, scheme at
		// 20 and name from 21.
		font.SetSize((int)BitConverter.ToInt16(data, offset));
		offset += 2;
		font.SetItalic((data[offset] & 2) != 0);
		font.SetStrikeout((data[offset] & 8) != 0);
		offset += 2;
		font.SetWeight((int)BitConverter.ToInt16(data, offset));
		offset += 2;
		byte script = data[offset];
		// 1 sets superscript, 2 sets subscript, and any other value sets neither.
		switch (script)
		{
			case 1:
				font.SetSuperscript(true);
				break;
			case 2:
				font.SetSubscript(true);
				break;
		}
		offset += 2;
		font.SetUnderline(Checksum.ToUnderline(data[offset]));
		offset++;
		font.SetFamily(data[offset++]);
		font.SetCharSet(data[offset++]);
		offset++;
		bool unknownColor = false;
		font.Color = ReadRichValue(data, offset, out unknownColor);
		offset += 8;
		ValueKind8 scheme = Checksum.ToSchemeKind(data[offset]);
		offset++;
		font.SetName(PacketSerializer.ReadString(data, ref offset), scheme);
	}

	/// <summary>
	/// Parse records FMT.
	/// </summary>
	internal void ReadCustomFonts()
	{
		data = loader.ReadByteArray(stream);
		// A 16-bit format index followed by the format string, which ReadString reads from offset
		// 2.
		ushort formatIndex = BitConverter.ToUInt16(data, 0);
		int offset = 2;
		string formatCode = PacketSerializer.ReadString(data, ref offset);
		StringRecord record = new StringRecord();
		record.SetText(formatCode, formatIndex);
		// Storage is reserved up to the format index when the current count is below it, and only
		// then is the record added.
		if (book.GetNumberFormatCount() < formatIndex)
		{
			book.ReserveNumberFormats(formatIndex);
		}
		book.GetNumberFormats().Add(record);
	}

	/// <summary>
	/// Parse the indexed colors of the palette.
	/// </summary>
	internal void ReadPalette()
	{
		// Counts every 475 record. The first eight are skipped; from the ninth on, a color is
		// stored at index minus 8, so the ninth record fills palette slot 0.
		int index = 0;
		while (true)
		{
			recordType = stream.ReadRecordType();
			int type = recordType;
			// A 279 or 474 record ends the palette, and ReadSheet carries on reading from there.
			if (type == 279 || type == 474)
			{
				stream.Skip(1L);
				return;
			}
			if (type == 475)
			{
				data = loader.ReadByteArray(stream);
				if (index >= 8)
				{
					// Bytes 0 to 2 are red, green and blue, and byte 3 is alpha.
					context.SetPaletteColor(Color.FromArgb((int)data[3], (int)data[0], (int)data[1], (int)data[2]), index - 8);
				}
				index++;
			}
			else
			{
				recordLength = stream.ReadRecordLength();
				stream.Skip((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Parse a color structure.
	/// </summary>
	internal static ThemeColor ReadRichValue(byte[] buffer, int offset, out bool isUnknown)
	{
		isUnknown = false;
		ThemeColor color = new ThemeColor(false);
		// Bytes 2-3 hold a signed 16-bit brightness divided by 32767, giving roughly -1 to 1.
		color.Brightness = BitConverter.ToInt16(buffer, offset + 2) / 32767d;
		// Bit 0 of byte 0 is dropped and the remaining bits give the type; for example, byte 5
		// gives type 2, which is RGB.
		int colorType = (buffer[offset] & 254) >> 1;
		switch (colorType)
		{
			case 0:
				color.IsIndexed = true;
				break;
			case 1:
				// Indexed and theme values of 64 or more are not stored; the color is only marked
				// IsIndexed.
				if (buffer[offset + 1] < 64)
				{
					color.SetColor(AttributeId.Indexed, (int)buffer[offset + 1]);
				}
				else
				{
					color.IsIndexed = true;
				}
				break;
			case 2:
				offset += 4;
				// Bytes 4 to 6 are combined as red, green and blue; for example, 255, 128 and 0
				// give 16744448.
				color.SetColor(AttributeId.Rgb, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
				break;
			case 3:
				if (buffer[offset + 1] < 64)
				{
					color.SetColor(AttributeId.Theme, (int)buffer[offset + 1]);
				}
				else
				{
					color.IsIndexed = true;
				}
				break;
			default:
				color.IsIndexed = true;
				// Only types outside 0 to 3 set isUnknown.
				isUnknown = true;
				break;
		}
		return color;
	}

	/// <summary>
	/// Parse a border line of a differential format.
	/// </summary>
	internal void ReadValueCell(BorderSide side, byte[] buffer, int offset)
	{
		bool unknownColor = false;
		// The 8-byte color comes first and the line style byte follows at offset 8, the reverse of
		// the order in ReadValueReference.
		side.Color = ReadCellValue(buffer, offset, out unknownColor);
		offset += 8;
		side.LineStyle = Checksum.ToLineStyle(buffer[offset]);
	}

	/// <summary>
	/// Parse a color structure of a differential format.
	/// </summary>
	internal ThemeColor ReadCellValue(byte[] buffer, int offset, out bool isUnknown)
	{
		// Follows ReadRichValue, except that type 4 sets isUnknown without IsIndexed, while other
		// unrecognised types set IsIndexed without isUnknown.
		isUnknown = false;
		ThemeColor color = new ThemeColor(false);
		color.Brightness = BitConverter.ToInt16(buffer, offset + 2) / 32767d;
		int colorType = (buffer[offset] & 254) >> 1;
		switch (colorType)
		{
			case 0:
				color.IsIndexed = true;
				break;
			case 1:
				if (buffer[offset + 1] < 64)
				{
					color.SetColor(AttributeId.Indexed, (int)buffer[offset + 1]);
				}
				else
				{
					color.IsIndexed = true;
				}
				break;
			case 2:
				offset += 4;
				color.SetColor(AttributeId.Rgb, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
				break;
			case 3:
				if (buffer[offset + 1] < 64)
				{
					color.SetColor(AttributeId.Theme, (int)buffer[offset + 1]);
				}
				else
				{
					color.IsIndexed = true;
				}
				break;
			case 4:
				isUnknown = true;
				break;
			default:
				color.IsIndexed = true;
				break;
		}
		return color;
	}

	#endregion
}
