/*
 * Reads a binary styles section into lists of fonts, fills, borders, style formats, cell formats
 * and cell styles, then turns those lists into the workbook's fonts, named styles and cell
 * formats. ReadSection checks the header and hands each root node to ReadRootNode, which routes it
 * to a node reader and a chain of tag callbacks; any tag a callback does not recognize returns
 * StatusCodes.Continue. Number formats, differential formats and table styles go straight into the
 * workbook while they are read. The other lists wait for BuildFormats, which runs after the whole
 * section and records index maps in the shared ContextWrapper. Several fields are scratch state
 * that a node reader shares with its child callbacks, so these reads cannot overlap.
 */
using System.Collections;

internal class LayoutReader : RecordParserBase
{
	/// <summary>
	/// Font entries in file order; a record's FontId is a position in this list. Filled by
	/// ReadFontNode and read by RegisterFonts and ApplyRecord.
	/// </summary>
	private ArrayList fonts;

	private ArrayList fills;

	private ArrayList borders;

	/// <summary>
	/// Style-format records; a cell format's or cell style's FormatId is a position in this list.
	/// </summary>
	private ArrayList styleFormats;

	private ArrayList cellFormats;

	/// <summary>
	/// Cell style records, each pairing a name with a FormatId. BuildFormats attaches them to
	/// styleFormats.
	/// </summary>
	private ArrayList cellStyles;

	/// <summary>
	/// Gradient stop positions and colors for the gradient being read; ReadFill resets them and
	/// pairs them by index once the gradient is read.
	/// </summary>
	private ArrayList stopPositions;

	private ArrayList stopColors;

	/// <summary>
	/// Set by the name tag in ReadTableStyle and used by the later tags of the same table-style
	/// node.
	/// </summary>
	private PivotTableStyle currentTableStyle;

	/// <summary>
	/// Holds FontIndexMap, FormatIndexMap and DuplicateFormats, which this reader fills for later
	/// lookups.
	/// </summary>
	private ContextWrapper context;

	/// <summary>
	/// Scratch values filled by ReadNumberFormatValue; each caller resets them before reading a
	/// number-format entry.
	/// </summary>
	private string formatCode;

	private int formatId;

	internal int ReadSection()
	{
		// The wrapper must exist before parsing, because BuildFormats writes font and format maps
		// into it.
		context = ServiceRegistry.GetOrCreateContextWrapper(get_Context());
		// If the header is not read, the section is not parsed and no formats are built.
		int status = get_Reader().ReadHeader(4);
		if (status != StatusCodes.Success)
		{
			return status;
		}
		long streamPosition = get_Reader().ReadLength();
		status = get_Parser().ReadNodesInto(streamPosition, ReadRootNode, get_Context());
		// Runs only after every root node has been read, so cell formats can refer to fonts, fills
		// and borders whatever order the section lists them in.
		BuildFormats();
		return status;
	}

	private void BuildFormats()
	{
		// Fonts are registered first so that each font entry holds its workbook font index before
		// ApplyRecord copies fonts by that index.
		RegisterFonts();
		ItemCollection3 formats = get_Context().Sheets().CellFormats();
		// The names are taken before any style is added, so they hold only the styles the
		// collection had before this section.
		string[] styleNames = GetStyleNames();
		int cellStyleCount = ((cellStyles != null) ? cellStyles.Count : 0);
		int styleFormatCount = ((styleFormats != null) ? styleFormats.Count : 0);
		// Each cell style is attached to the style format at its FormatId. Ids out of range are
		// skipped. If two styles name the same FormatId, the later one wins.
		if (cellStyles != null)
		{
			for (int i = 0; i < cellStyleCount; i++)
			{
				ConditionalRule cellStyle = (ConditionalRule)cellStyles[i];
				if (styleFormats != null && cellStyle.FormatId >= 0 && cellStyle.FormatId < styleFormatCount)
				{
					((ItemRecord2)styleFormats[cellStyle.FormatId]).CellStyle = cellStyle;
				}
			}
		}
		// Maps each style-format position to the index it gets in the workbook. Every branch below
		// sets an entry, so it has one entry per style format.
		Hashtable styleIndexes = new Hashtable(styleFormatCount);
		if (styleFormats != null)
		{
			for (int i = 0; i < styleFormatCount; i++)
			{
				ItemRecord2 record = (ItemRecord2)styleFormats[i];
				CellFormat5 format = new CellFormat5(get_Context().Sheets());
				ApplyRecord(record, format, false);
				format.SetIsCellFormat(false);
				format.SetParentIndex(-1);
				string text = null;
				// Position 0 always becomes "Normal", whatever cell style points at it.
				if (i == 0)
				{
					text = "Normal";
				}
				else if (record.CellStyle != null)
				{
					text = record.CellStyle.Name;
					// A cell style named "Default" is treated as "Normal".
					if (text.Equals("Default"))
					{
						text = "Normal";
					}
				}
				if (text != null)
				{
					format.SetName(text);
					if (text.Equals("Normal"))
					{
						// The Normal style replaces slot 0. If its record applied no font, it
						// takes workbook font 0, which RegisterFonts set from the first font
						// entry.
						formats.SetFormat(0, format);
						styleIndexes[i] = 0;
						if (!format.IsFontApplied())
						{
							format.Font().CopyFrom((FontRecord)get_Context().Sheets().Fonts()[0]);
							format.SetApplyFont(true);
						}
					}
					else
					{
						// A name already in the collection updates that named style. A new name is
						// added and also registered in NamedStyles.
						bool flag = false;
						for (int j = 0; j < styleNames.Length; j++)
						{
							if (text == styleNames[j])
							{
								flag = true;
								break;
							}
						}
						if (flag)
						{
							styleIndexes[i] = get_Context().Sheets().CellFormats().UpdateNamedStyle(format);
						}
						else
						{
							styleIndexes[i] = get_Context().Sheets().CellFormats().AddNamedStyle(format);
							get_Context().Sheets().NamedStyles().Register(format);
						}
					}
				}
				else
				{
					// A style format with no name is stored as a plain style format.
					styleIndexes[i] = get_Context().Sheets().AddStyleFormat(format);
				}
			}
		}
		// With no cell styles, slot 15 gets a blank cell format parented to slot 0. The slot-15
		// branch in the loop below needs cellStyleCount > 0, so only one of the two ever fills
		// slot 15.
		if (cellStyleCount == 0)
		{
			CellFormat5 defaultFormat = new CellFormat5(get_Context().Sheets());
			defaultFormat.SetIsCellFormat(true);
			defaultFormat.SetParentIndex(0);
			formats.SetFormat(15, defaultFormat);
		}
		// FormatIndexMap maps a cell format's position in the file to its workbook index.
		// DuplicateFormats marks positions whose record equals the first one.
		context.FormatIndexMap = new Hashtable(cellFormats.Count);
		context.DuplicateFormats = new Hashtable(cellFormats.Count);
		int firstIndex = -1;
		for (int k = 0; k < cellFormats.Count; k++)
		{
			ItemRecord2 cellRecord = (ItemRecord2)cellFormats[k];
			// Parent rule: a FormatId of 0 or below keeps parent 0. An id in range uses
			// styleIndexes. An id past the range falls back to styleIndexes[0], which is always 0
			// because position 0 became Normal. Example: with styleIndexes {0:0, 1:21, 2:22},
			// FormatId 2 gives 22 and FormatId 7 gives 0.
			int parentIndex = 0;
			if (cellRecord.FormatId > 0)
			{
				if (cellRecord.FormatId < styleIndexes.Count)
				{
					parentIndex = (int)styleIndexes[cellRecord.FormatId];
				}
				else if (styleIndexes.Count > 0)
				{
					parentIndex = (int)styleIndexes[0];
				}
			}
			CellFormat5 cellFormat = new CellFormat5(get_Context().Sheets());
			cellFormat.SetIsCellFormat(true);
			cellFormat.SetParentIndex(parentIndex);
			ApplyRecord(cellRecord, cellFormat, true);
			// When both style formats and cell styles exist, the first cell format replaces slot
			// 15 and is reparented to 0 after ApplyRecord. File position 0 maps to 15. Only this
			// case sets firstIndex, so duplicate checks run only then.
			if (k == 0 && styleFormatCount > 0 && cellStyleCount > 0)
			{
				firstIndex = 0;
				formats.SetFormat(15, cellFormat);
				cellFormat.SetParentIndex(0);
				context.FormatIndexMap.Add(0, 15);
			}
			else
			{
				int index = formats.AddFormat(cellFormat);
				context.FormatIndexMap.Add(k, index);
				// A record equal to the first one, as IsSameAs judges, is still added but is also
				// flagged in DuplicateFormats.
				if (firstIndex != -1 && cellRecord.IsSameAs((ItemRecord2)cellFormats[firstIndex]))
				{
					context.DuplicateFormats.Add(k, true);
				}
			}
		}
	}

	/// <summary>
	/// Copies the parts a parsed record refers to into format and sets its apply flags. When
	/// isCellFormat is true, the number format and alignment are copied even if their apply flags
	/// are false.
	/// </summary>
	private CellFormat5 ApplyRecord(ItemRecord2 record, CellFormat5 format, bool isCellFormat)
	{
		// The font is copied from the workbook font list at the index RegisterFonts stored in the
		// entry, not at the entry's position in fonts.
		if (record.FontId != -1 && fonts != null && record.FontId >= 0 && record.FontId < fonts.Count)
		{
			EntryRecord2 font = (EntryRecord2)fonts[record.FontId];
			format.Font().CopyFrom((FontRecord)get_Context().Sheets().Fonts()[font.FontIndex()]);
		}
		if (record.NumberFormatId != -1 && (record.ApplyNumberFormat || isCellFormat))
		{
			NameRecord2 numberFormat = get_Context().Sheets().GetNumberFormat(record.NumberFormatId);
			if (numberFormat != null)
			{
				// A number format id the workbook does not know still sets the id, with an empty
				// format string and not a date.
				format.SetNumberFormat(record.NumberFormatId, numberFormat.FormatString(), numberFormat.IsDate);
			}
			else
			{
				format.SetNumberFormat(record.NumberFormatId, "", false);
			}
		}
		if (record.BorderId != -1)
		{
			ApplyBorder(record, format);
		}
		if (record.FillId != -1)
		{
			ApplyFill(record, format);
		}
		// Alignment is set to General first, so a format whose record has no alignment ends up
		// General.
		format.SetAlignment(CellAlignment.General);
		if (record.Alignment != null && (record.ApplyAlignment || isCellFormat))
		{
			record.Alignment.ApplyTo(format, false);
		}
		if (record.Protection != null)
		{
			record.Protection.ApplyTo(format);
		}
		// The alignment and protection flags are also set when those sub-records are present. The
		// other flags come straight from the record.
		format.SetApplyAlignment(record.ApplyAlignment || record.Alignment != null);
		format.SetApplyBorder(record.ApplyBorder);
		format.SetApplyFont(record.ApplyFont);
		format.SetApplyNumberFormat(record.ApplyNumberFormat);
		format.SetApplyFill(record.ApplyFill);
		format.SetApplyProtection(record.ApplyProtection || record.Protection != null);
		format.SetQuotePrefix(record.QuotePrefix);
		return format;
	}

	private void ApplyFill(ItemRecord2 record, CellFormat5 format)
	{
		// An id out of range or a null entry leaves the fill unset. A gradient takes precedence
		// over a pattern when both are present.
		if (record.FillId >= 0 && fills != null && fills.Count > record.FillId)
		{
			ItemData fill = (ItemData)fills[record.FillId];
			if (fill != null)
			{
				if (fill.Gradient != null)
				{
					DoubleArrayRecord.ApplyTo(fill.Gradient, format);
				}
				else if (fill.Pattern != null)
				{
					fill.Pattern.ApplyTo(format);
				}
			}
		}
	}

	private void ApplyBorder(ItemRecord2 record, CellFormat5 format)
	{
		// A border id out of range leaves the borders unchanged.
		if (record.BorderId >= 0 && borders != null && borders.Count != 0 && borders.Count > record.BorderId)
		{
			((Entry)borders[record.BorderId]).ApplyTo(format);
		}
	}

	/// <summary>
	/// Collects the non-null names of the current cell formats, in collection order.
	/// </summary>
	private string[] GetStyleNames()
	{
		ItemCollection3 formats = get_Context().Sheets().CellFormats();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < formats.Count; i++)
		{
			CellFormat5 format = formats.GetFormat(i);
			if (format.Name() != null)
			{
				arrayList.Add(format.Name());
			}
		}
		string[] array = new string[arrayList.Count];
		for (int j = 0; j < array.Length; j++)
		{
			array[j] = (string)arrayList[j];
		}
		return array;
	}

	private void RegisterFonts()
	{
		// Every entry creates a workbook font, and the first one replaces workbook font 0. A key
		// already in FontIndexMap keeps its earlier value.
		for (int i = 0; i < fonts.Count; i++)
		{
			EntryRecord2 font = (EntryRecord2)fonts[i];
			CreateFont(get_Context().Sheets(), font, i == 0);
			if (!context.FontIndexMap().ContainsKey(i))
			{
				context.FontIndexMap().Add(i, font.FontIndex());
			}
		}
	}

	private static FontRecord CreateFont(Workbook3 workbook, EntryRecord2 entry, bool isDefault)
	{
		FontRecord font = new FontRecord(workbook, null, false);
		// When an entry has neither a name nor a size (-1), the application's standard font and
		// size are set before the entry is copied on top.
		if (entry.Name() == null && entry.Size() == -1.0)
		{
			font.SetFontName(workbook.Application().Defaults().StandardFont());
			font.SetFontSize(workbook.Application().Defaults().StandardFontSize());
		}
		entry.CopyTo(font);
		if (isDefault)
		{
			font.SetIndex(0);
			entry.SetFontIndex(0);
			workbook.Fonts()[0] = font;
		}
		else
		{
			// Once the workbook has more than 3 fonts, the font's own index skips one value, while
			// the entry keeps the list position. Example: with Count 3, both get 3; with Count 4,
			// the font gets 5 and the entry gets 4.
			if (workbook.Fonts().Count > 3)
			{
				font.SetIndex(workbook.Fonts().Count + 1);
			}
			else
			{
				font.SetIndex(workbook.Fonts().Count);
			}
			entry.SetFontIndex(workbook.Fonts().Count);
			workbook.Fonts().Add(font);
		}
		return font;
	}

	private int ReadRootNode(byte tag, long size, Workbook2 workbook)
	{
		int result = StatusCodes.Success;
		// Each list is created anew when its tag appears, so a repeated tag replaces what was read
		// before.
		switch ((RootTag)tag)
		{
		case RootTag.Borders:
			borders = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadBorderNode);
			break;
		case RootTag.CellFormats:
			cellFormats = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadCellFormatNode);
			break;
		case RootTag.Fills:
			fills = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadFillNode);
			break;
		case RootTag.Fonts:
			fonts = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadFontNode);
			break;
		case RootTag.NumberFormats:
			result = get_Parser().ReadNodes(size, ReadNumberFormatNode);
			break;
		case RootTag.DifferentialFormats:
			result = get_Parser().ReadNodes(size, ReadDifferentialFormatNode);
			break;
		case RootTag.TableStyles:
		{
			GroupCollection tableStyles = workbook.Sheets().TableStyles();
			// Table styles are read into the workbook's own TableStyles collection.
			result = get_Parser().ReadNodesInto(size, ReadTableStyles, tableStyles);
			break;
		}
		case RootTag.CellStyleFormats:
			styleFormats = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadStyleFormatNode);
			break;
		case RootTag.CellStyles:
			cellStyles = new ArrayList();
			result = get_Parser().ReadNodes(size, ReadCellStyleNode);
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadBorderNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Only tag 1 children are borders. The border is added whatever status its parts return.
		if (tag == 1)
		{
			Entry border = new Entry();
			result = get_Parser().ReadNodesInto(size, ReadBorderPart, border);
			borders.Add(border);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadBorderPart(byte tag, long size, Entry border)
	{
		int result = StatusCodes.Success;
		ValueRecord line = new ValueRecord();
		// Each side tag reads its attributes into a fresh line. The two diagonal flags are plain
		// booleans.
		switch ((EntryFieldTag)tag)
		{
		default:
			result = StatusCodes.Continue;
			break;
		case EntryFieldTag.Bottom:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Bottom = line;
			break;
		case EntryFieldTag.Diagonal:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Diagonal = line;
			break;
		case EntryFieldTag.End:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.End = line;
			break;
		case EntryFieldTag.Horizontal:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Horizontal = line;
			break;
		case EntryFieldTag.Start:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Start = line;
			break;
		case EntryFieldTag.Top:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Top = line;
			break;
		case EntryFieldTag.Vertical:
			result = get_Parser().ReadAttributesInto(size, ReadBorderLine, line);
			border.Vertical = line;
			break;
		case EntryFieldTag.DiagonalDown:
			border.DiagonalDown = get_Reader().ReadBoolean();
			break;
		case EntryFieldTag.DiagonalUp:
			border.DiagonalUp = get_Reader().ReadBoolean();
			break;
		}
		return result;
	}

	private int ReadBorderLine(byte tag, long size, ValueRecord line)
	{
		int result = StatusCodes.Success;
		// Tag Off carries the line color and tag On carries the line style byte.
		switch ((ToggleState7)tag)
		{
		case ToggleState7.Off:
			line.Color = get_Parser().ReadColor(size);
			break;
		case ToggleState7.On:
		{
			ModifierKey kind = OfficeValueConverters.ToColorTransformKind(get_Reader().ReadByte());
			line.Style = TextUtil.GetLineStyleName(kind);
			break;
		}
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadFillNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Only tag 5 children are fills.
		if (tag == 5)
		{
			ItemData fill = new ItemData();
			result = get_Parser().ReadNodesInto(size, ReadFill, fill);
			fills.Add(fill);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadFill(byte tag, long size, ItemData fill)
	{
		int result = StatusCodes.Success;
		switch ((PropertyTag)tag)
		{
		case PropertyTag.GradientFill:
		{
			DoubleArrayRecord gradient = new DoubleArrayRecord();
			// The stop lists are reset for every gradient. ReadGradientStop appends to them while
			// the nested stops are read.
			stopPositions = new ArrayList(4);
			stopColors = new ArrayList(4);
			result = get_Parser().ReadNodesInto(size, ReadGradient, gradient);
			// The count comes from the positions, so stopColors needs at least as many entries.
			// Position i is paired with color i.
			int count = stopPositions.Count;
			gradient.Positions = new double[count];
			gradient.Colors = new ColorChoice[count];
			for (int i = 0; i < count; i++)
			{
				gradient.Positions[i] = (double)stopPositions[i];
				gradient.Colors[i] = (ColorChoice)stopColors[i];
			}
			fill.Gradient = gradient;
			break;
		}
		case PropertyTag.PatternFill:
		{
			BindingRecord pattern = new BindingRecord();
			result = get_Parser().ReadNodesInto(size, ReadPattern, pattern);
			fill.Pattern = pattern;
			break;
		}
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadGradient(byte tag, long size, DoubleArrayRecord gradient)
	{
		int result = StatusCodes.Success;
		switch ((PropertyTag)tag)
		{
		case PropertyTag.GradientType:
			// Only the byte 2 sets Type to "path". Any other value leaves Type unchanged.
			if (get_Reader().ReadByte() == 2)
			{
				gradient.Type = "path";
			}
			break;
		case PropertyTag.Bottom:
			gradient.Bottom = get_Reader().ReadDouble();
			break;
		case PropertyTag.Left:
			gradient.Left = get_Reader().ReadDouble();
			break;
		case PropertyTag.Right:
			gradient.Right = get_Reader().ReadDouble();
			break;
		case PropertyTag.Top:
			gradient.Top = get_Reader().ReadDouble();
			break;
		case PropertyTag.Degree:
			// The angle is truncated, so 45.9 becomes 45.
			gradient.Degree = (int)get_Reader().ReadDouble();
			break;
		case PropertyTag.Stops:
			result = get_Parser().ReadNodes(size, ReadGradientStop);
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadGradientStop(byte tag, long size)
	{
		int result = StatusCodes.Success;
		switch ((PropertyTag)tag)
		{
		case PropertyTag.StopPosition:
			stopPositions.Add(get_Reader().ReadDouble());
			break;
		case PropertyTag.StopColor:
			stopColors.Add(get_Parser().ReadColor(size));
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadPattern(byte tag, long size, BindingRecord pattern)
	{
		int result = StatusCodes.Success;
		switch ((PropertyTag)tag)
		{
		default:
			result = StatusCodes.Continue;
			break;
		case PropertyTag.ReservedColor:
			// This color is read and dropped so the reader moves past it.
			get_Parser().ReadColor(size);
			break;
		case PropertyTag.PatternType:
			pattern.PatternType = OfficeValueConverters.FormatSpecialPattern(get_Reader().ReadByte());
			break;
		case PropertyTag.ForegroundColor:
			pattern.ForegroundColor = get_Parser().ReadColor(size);
			break;
		case PropertyTag.BackgroundColor:
			pattern.BackgroundColor = get_Parser().ReadColor(size);
			break;
		}
		return result;
	}

	private int ReadFontNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Only tag 7 children are fonts, and their fields are read as attributes.
		if (tag == 7)
		{
			EntryRecord2 font = new EntryRecord2();
			result = get_Parser().ReadAttributesInto(size, ReadFont, font);
			fonts.Add(font);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadFont(byte tag, long size, EntryRecord2 font)
	{
		int result = StatusCodes.Success;
		RetryLevel fontTag = (RetryLevel)tag;
		switch (fontTag)
		{
		case RetryLevel.Level0:
			font.SetBold(get_Reader().ReadBoolean());
			break;
		case RetryLevel.Level1:
			font.SetColor(get_Parser().ReadColor(size));
			break;
		default:
			result = StatusCodes.Continue;
			break;
		case RetryLevel.Level3:
			font.SetItalic(get_Reader().ReadBoolean());
			break;
		case RetryLevel.Level4:
			font.SetName(get_Reader().ReadString((int)size));
			break;
		case RetryLevel.Level5:
			font.SetStrikeout(get_Reader().ReadBoolean());
			break;
		case RetryLevel.Level6:
			font.SetSize(get_Reader().ReadDouble());
			break;
		case RetryLevel.Level7:
			font.SetUnderline(OfficeValueConverters.ToEmphasisKind(get_Reader().ReadByte()));
			break;
		case RetryLevel.Level8:
		{
			// The value 1 sets superscript and 2 sets subscript. Any other value sets neither.
			byte verticalAlign = get_Reader().ReadByte();
			if (verticalAlign == 1)
			{
				font.SetSuperscript(true);
			}
			else if (verticalAlign == 2)
			{
				font.SetSubscript(true);
			}
			break;
		}
		case RetryLevel.Level9:
			font.SetScheme(OfficeValueConverters.FormatEmphasisLevel(get_Reader().ReadByte()));
			break;
		}
		return result;
	}

	private int ReadNumberFormatNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		if (tag == 9)
		{
			NameRecord2 numberFormat = new NameRecord2();
			// Reset before reading, so a missing attribute gives id 0 or a null code instead of
			// the previous entry's value.
			formatId = 0;
			formatCode = null;
			result = get_Parser().ReadAttributes(size, ReadNumberFormatEntry);
			// The id is cast to ushort, so 164 stays 164 while 65536 wraps to 0.
			numberFormat.SetFormat(formatCode, (ushort)formatId);
			numberFormat.IsDate = FormatService.IsDateFormat(formatCode);
			get_Context().Sheets().NumberFormats().Add(numberFormat);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadNumberFormatValue(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Shared by the number-format and differential-format readers through the two wrappers at
		// the end.
		switch ((ConnectionState4)tag)
		{
		case ConnectionState4.Disconnected:
			formatCode = get_Reader().ReadString((int)size);
			break;
		case ConnectionState4.Connected:
			formatId = get_Reader().ReadInt32();
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadStyleFormatNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		if (tag == 3)
		{
			ItemRecord2 record = new ItemRecord2();
			result = get_Parser().ReadAttributesInto<ItemRecord2>(size, ReadFormatRecord, record);
			// IsDirty is cleared after the attributes are read.
			record.IsDirty = false;
			styleFormats.Add(record);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadFormatRecord(byte tag, long size, ItemRecord2 record)
	{
		int result = StatusCodes.Success;
		switch ((ItemTag)tag)
		{
		case ItemTag.ApplyAlignment:
			record.ApplyAlignment = get_Reader().ReadBoolean();
			break;
		case ItemTag.ApplyBorder:
			record.ApplyBorder = get_Reader().ReadBoolean();
			break;
		case ItemTag.ApplyFill:
			record.ApplyFill = get_Reader().ReadBoolean();
			break;
		case ItemTag.ApplyFont:
			record.ApplyFont = get_Reader().ReadBoolean();
			break;
		case ItemTag.ApplyNumberFormat:
			record.ApplyNumberFormat = get_Reader().ReadBoolean();
			break;
		default:
			result = StatusCodes.Continue;
			break;
		case ItemTag.BorderId:
			record.BorderId = get_Reader().ReadInt32();
			break;
		case ItemTag.FillId:
			record.FillId = get_Reader().ReadInt32();
			break;
		case ItemTag.FontId:
			record.FontId = get_Reader().ReadInt32();
			break;
		case ItemTag.NumberFormatId:
			record.NumberFormatId = get_Reader().ReadInt32();
			break;
		case ItemTag.PivotButton:
			// The pivot-button flag is read and dropped.
			get_Reader().ReadBoolean();
			break;
		case ItemTag.QuotePrefix:
			record.QuotePrefix = get_Reader().ReadBoolean();
			break;
		case ItemTag.FormatId:
			record.FormatId = get_Reader().ReadInt32();
			break;
		case ItemTag.Alignment:
		{
			// A fresh alignment sub-record is created only when this tag appears, so a null
			// Alignment means the record had none.
			record.Alignment = new ItemSubRecord();
			result = get_Parser().ReadAttributesInto<ItemSubRecord>(size, ReadAlignment, record.Alignment);
			break;
		}
		}
		return result;
	}

	private int ReadAlignment(byte tag, long size, ItemSubRecord alignment)
	{
		int result = StatusCodes.Success;
		switch ((ItemSubTag)tag)
		{
		case ItemSubTag.Horizontal:
			alignment.Horizontal = OfficeValueConverters.FormatParagraphAlignment(get_Reader().ReadByte());
			break;
		case ItemSubTag.Indent:
			alignment.Indent = get_Reader().ReadInt32();
			break;
		default:
			result = StatusCodes.Continue;
			break;
		case ItemSubTag.RelativeIndent:
			// The relative indent is read and dropped.
			get_Reader().ReadInt32();
			break;
		case ItemSubTag.ShrinkToFit:
			alignment.ShrinkToFit = get_Reader().ReadBoolean();
			break;
		case ItemSubTag.TextRotation:
			alignment.TextRotation = get_Reader().ReadInt32();
			break;
		case ItemSubTag.Vertical:
			alignment.Vertical = OfficeValueConverters.FormatVerticalAnchor(get_Reader().ReadByte());
			break;
		case ItemSubTag.WrapText:
			alignment.WrapText = get_Reader().ReadBoolean();
			break;
		}
		return result;
	}

	private int ReadCellFormatNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Same layout as a style-format record, but it goes into cellFormats.
		if (tag == 3)
		{
			ItemRecord2 record = new ItemRecord2();
			result = get_Parser().ReadAttributesInto(size, ReadFormatRecord, record);
			record.IsDirty = false;
			cellFormats.Add(record);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadCellStyleNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		// Only tag 16 children are cell styles.
		if (tag == 16)
		{
			ConditionalRule cellStyle = new ConditionalRule();
			result = get_Parser().ReadNodesInto(size, ReadCellStyle, cellStyle);
			cellStyles.Add(cellStyle);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadCellStyle(byte tag, long size, ConditionalRule cellStyle)
	{
		int result = StatusCodes.Success;
		switch ((ConversionPhase)tag)
		{
		case ConversionPhase.Zero:
			cellStyle.BuiltinId = get_Reader().ReadInt32();
			break;
		case ConversionPhase.One:
			// Tags One, Two and Three are read and dropped so the reader moves past them.
			get_Reader().ReadBoolean();
			break;
		case ConversionPhase.Two:
			get_Reader().ReadBoolean();
			break;
		case ConversionPhase.Three:
			get_Reader().ReadInt32();
			break;
		case ConversionPhase.Four:
			cellStyle.Name = get_Reader().ReadString((int)size);
			break;
		case ConversionPhase.Five:
			cellStyle.FormatId = get_Reader().ReadInt32();
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadDifferentialFormatNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		if (tag == 11)
		{
			CommandRecord differentialFormat = new CommandRecord();
			result = get_Parser().ReadNodesInto(size, ReadDifferentialFormat, differentialFormat);
			// Builds a workbook format from the parsed parts and appends it, so its index in
			// DifferentialFormats follows reading order.
			CellFormat5 format = new CellFormat5(get_Context().Sheets());
			FormatApplier.ApplyDifferential(format, differentialFormat);
			MarkBorders(format, differentialFormat);
			get_Context().Sheets().DifferentialFormats().AddFormat(format);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private void MarkBorders(CellFormat5 format, CommandRecord differentialFormat)
	{
		// Only top, bottom, end and start borders are marked as specified. Diagonal, horizontal
		// and vertical are not.
		if (differentialFormat.Border != null)
		{
			if (differentialFormat.Border.Top != null)
			{
				format.Borders().GetBorder(PermissionFlags2.Code4).IsSpecified = true;
			}
			if (differentialFormat.Border.Bottom != null)
			{
				format.Borders().GetBorder(PermissionFlags2.Code8).IsSpecified = true;
			}
			if (differentialFormat.Border.End != null)
			{
				format.Borders().GetBorder(PermissionFlags2.Code2).IsSpecified = true;
			}
			if (differentialFormat.Border.Start != null)
			{
				format.Borders().GetBorder(PermissionFlags2.Code1).IsSpecified = true;
			}
		}
	}

	private int ReadDifferentialFormat(byte tag, long size, CommandRecord differentialFormat)
	{
		int result = StatusCodes.Success;
		switch ((NodeKind)tag)
		{
		default:
			result = StatusCodes.Continue;
			break;
		case NodeKind.Zero:
		{
			ItemSubRecord alignment = new ItemSubRecord();
			result = get_Parser().ReadAttributesInto(size, ReadAlignment, alignment);
			differentialFormat.Alignment = alignment;
			break;
		}
		case NodeKind.One:
		{
			Entry border = new Entry();
			result = get_Parser().ReadNodesInto(size, ReadBorderPart, border);
			differentialFormat.Border = border;
			break;
		}
		case NodeKind.Two:
		{
			ItemData fill = new ItemData();
			result = get_Parser().ReadNodesInto(size, ReadFill, fill);
			differentialFormat.Fill = fill;
			break;
		}
		case NodeKind.Three:
		{
			EntryRecord2 font = new EntryRecord2();
			result = get_Parser().ReadAttributesInto(size, ReadFont, font);
			differentialFormat.Font = font;
			break;
		}
		case NodeKind.Four:
		{
			NameRecord2 numberFormat = new NameRecord2();
			// Only the code is reset here. formatId is neither reset nor used, and the number
			// format always gets id 0.
			formatCode = null;
			result = get_Parser().ReadAttributes(size, ReadDifferentialNumberFormat);
			numberFormat.SetFormat(formatCode, 0);
			numberFormat.IsDate = FormatService.IsDateFormat(formatCode);
			differentialFormat.NumberFormat = numberFormat;
			break;
		}
		}
		return result;
	}

	private int ReadTableStyles(byte tag, long size, GroupCollection tableStyles)
	{
		int result = StatusCodes.Success;
		switch ((BoundaryKind)tag)
		{
		case BoundaryKind.Zero:
			// Tags Zero and One set the default table and pivot style names. Tag Two holds the
			// style list.
			tableStyles.SetDefaultTableStyle(get_Reader().ReadString((int)size));
			break;
		case BoundaryKind.One:
			tableStyles.SetDefaultPivotStyle(get_Reader().ReadString((int)size));
			break;
		case BoundaryKind.Two:
			result = get_Parser().ReadNodes(size, ReadTableStyleNode);
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadTableStyleNode(byte tag, long size)
	{
		int result = StatusCodes.Success;
		if (tag == 3)
		{
			// Cleared for every style node, so the name tag must come before the tags that use
			// currentTableStyle.
			currentTableStyle = null;
			result = get_Parser().ReadNodes(size, ReadTableStyle);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadTableStyle(byte tag, long size)
	{
		int result = StatusCodes.Success;
		switch ((LexemeKind)tag)
		{
		case LexemeKind.Zero:
		{
			string styleName = get_Reader().ReadString((int)size);
			// The style is looked up by name among the styles the collection already has. This
			// reader never creates one.
			int styleIndex = get_Context().Sheets().TableStyles().IndexOf(styleName);
			currentTableStyle = get_Context().Sheets().TableStyles().GetItem(styleIndex);
			break;
		}
		case LexemeKind.One:
			currentTableStyle.SetIsPivot(get_Reader().ReadBoolean());
			break;
		case LexemeKind.Two:
			currentTableStyle.SetIsTable(get_Reader().ReadBoolean());
			break;
		case LexemeKind.Three:
			currentTableStyle.SetElements(new SettingCollection(currentTableStyle));
			result = get_Parser().ReadNodesInto(size, ReadTableStyleElement, currentTableStyle);
			break;
		case LexemeKind.Five:
			// This string is read and dropped.
			get_Reader().ReadString((int)size);
			break;
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	private int ReadTableStyleElement(byte tag, long size, PivotTableStyle style)
	{
		int result = StatusCodes.Success;
		if (tag == 4)
		{
			BlockInfo info = new BlockInfo();
			result = get_Parser().ReadAttributesInto(size, ReadElementInfo, info);
			TableStyleElement element = null;
			// In a pivot style, or in one not marked as a table, Option13 becomes Option9 and
			// Option28 becomes Option10 before the element is made.
			if (style.IsPivot() || !style.IsTable())
			{
				if (info.Kind() == ColorIndex.Option13)
				{
					info.Kind(ColorIndex.Option9);
				}
				else if (info.Kind() == ColorIndex.Option28)
				{
					info.Kind(ColorIndex.Option10);
				}
			}
			element = new TableStyleElement(style.Elements(), info.Kind());
			element.Size = (int)info.Length();
			// The element's size comes from Length and its differential format id from Offset.
			element.SetDxfId((int)info.Offset());
			style.Elements().AddElement(element);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	private int ReadElementInfo(byte tag, long size, BlockInfo info)
	{
		int result = StatusCodes.Success;
		switch ((SpacingMode)tag)
		{
		default:
			result = StatusCodes.Continue;
			break;
		case SpacingMode.Zero:
			info.Length(get_Reader().ReadInt32());
			break;
		case SpacingMode.One:
			info.Offset(get_Reader().ReadInt32());
			break;
		case SpacingMode.Two:
			info.Kind(OfficeValueConverters.ToTextEffectKind(get_Reader().ReadByte()));
			break;
		}
		return result;
	}

	private int ReadNumberFormatEntry(byte tag, long size)
	{
		// Delegates to the shared value reader, which fills formatCode and formatId.
		return ReadNumberFormatValue(tag, size);
	}

	private int ReadDifferentialNumberFormat(byte tag, long size)
	{
		return ReadNumberFormatValue(tag, size);
	}
}
