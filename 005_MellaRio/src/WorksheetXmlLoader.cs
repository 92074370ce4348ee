/*
 * Loads one worksheet's XML element with a forward-only XmlTextReader, writing column widths, row
 * heights, outline levels, visibility, styles, values, formulas, merges and text runs into the
 * worksheet taken from the sheet context. LoadSheet must run first because it binds the reader,
 * context, book and worksheet that every other instance method uses. The row, column and level
 * fields are the shared cursor: row and column start at -1 and are advanced by each column, row or
 * cell read, while level counts open group elements and becomes the outline level.
 * ConvertFormulaReferences rewrites bracketed references into sheet!cell form, changes ';' to ','
 * and copies quoted strings unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

class WorksheetXmlLoader
{
	private XmlTextReader reader;

	private ReferenceTables tables;

	private SheetContext context;

	/// <summary>
	/// Number of group elements currently open; ReadColumnGroup and ReadRowGroup raise it on entry
	/// and lower it on exit, and it becomes the outline level of everything read inside them.
	/// </summary>
	private int level;

	/// <summary>
	/// Index of the last row consumed, -1 before the first row; a row with a span of n advances it
	/// by n.
	/// </summary>
	private int row;

	/// <summary>
	/// Index of the last column position consumed, -1 at the start of the sheet and of each row;
	/// ReadCell increments it before reading, so inside a cell it is that cell's own index.
	/// </summary>
	private int column;

	private Workbook2 book;

	private Worksheet2 worksheet;

	private XmlRecordReader2 recordReader;

	private CellValueReader cellValueReader;

	/// <summary>
	/// The record reader and cell value reader are built over the same tables instance, so all
	/// three resolve styles and names from one set of lookups.
	/// </summary>
	internal WorksheetXmlLoader(ReferenceTables tables)
	{
		this.tables = tables;
		recordReader = new XmlRecordReader2(tables);
		cellValueReader = new CellValueReader(tables);
	}

	private void ResetPosition()
	{
		// Both cursors start at -1 because every reader adds one before using a position, so the
		// first column and row land on index 0.
		row = (column = -1);
		level = 0;
	}

	/// <summary>
	/// Sets up the shared state and walks the direct children of the sheet element, sending each
	/// known child to its reader.
	/// </summary>
	internal void LoadSheet(XmlTextReader xmlReader, SheetContext sheetContext)
	{
		reader = xmlReader;
		context = sheetContext;
		book = sheetContext.bbmz;
		worksheet = sheetContext.bbmz.lmx();
		ResetPosition();
		// An empty sheet element has no children; skipping it leaves the reader past the element
		// for the caller.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		// Moves from the sheet start tag onto its first child, so the loop sees children only.
		xmlReader.Read();
		while (XmlHelper.CheckReader(xmlReader))
		{
			// Names are lower-cased before lookup, so the element name casing in the input does
			// not matter.
			string name = xmlReader.LocalName.ToLower();
			// The name table is built once and kept in a static field shared by every loader
			// instance.
			if (LookupTables.bcow == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(6);
				elements.Add(RecordTableEnumerator.b("", 13), 0);
				elements.Add(RecordTableEnumerator.b("", 13), 1);
				elements.Add(RecordTableEnumerator.b("", 13), 2);
				elements.Add(RecordTableEnumerator.b("", 13), 3);
				elements.Add(RecordTableEnumerator.b("", 13), 4);
				elements.Add(RecordTableEnumerator.b("", 13), 5);
				LookupTables.bcow = elements;
			}
			int elementIndex;
			// Unknown children are skipped with their whole subtree; every branch must move the
			// reader forward or the loop would not progress.
			if (!LookupTables.bcow.TryGetValue(name, out elementIndex))
			{
				xmlReader.Skip();
				continue;
			}
			switch (elementIndex)
			{
			case 0:
				ReadColumn();
				break;
			case 1:
				ReadRow();
				break;
			case 2:
				ReadRowContainer();
				break;
			case 3:
				ReadColumnContainer();
				break;
			case 4:
				ReadColumnGroup();
				break;
			case 5:
				ReadRowGroup();
				break;
			default:
				xmlReader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Containers recurse into the same readers as the sheet but leave level unchanged, so they do
	/// not add an outline level.
	/// </summary>
	private void ReadColumnContainer()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == RecordTableEnumerator.b("", 16))
			{
				ReadColumn();
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				ReadColumnContainer();
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				ReadColumnGroup();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadColumnGroup()
	{
		// An empty group is skipped before level is raised, so it adds no outline level.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Raised before the children are read and restored after them, so nested groups produce
		// levels 1, 2 and so on.
		level++;
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == RecordTableEnumerator.b("", 19))
			{
				ReadColumn();
			}
			else if (name == RecordTableEnumerator.b("", 19))
			{
				ReadColumnContainer();
			}
			else if (name == RecordTableEnumerator.b("", 19))
			{
				ReadColumnGroup();
			}
			else
			{
				reader.Skip();
			}
		}
		level--;
	}

	/// <summary>
	/// Converts a width in points to character units: points times tables.ayro over 72 gives
	/// pixels, truncated to an int.
	/// </summary>
	private double ConvertWidth(double points)
	{
		// With tables.ayro at 96, the default 64.8 gives 86.4, truncated to 86 pixels.
		int pixels = (int)(points * tables.ayro / 72d);
		SheetContext3 metrics = tables.Workbook.afnh();
		int characterWidth = metrics.tbb();
		metrics.tbz();
		int padding = metrics.tdu();
		// Wide columns subtract 5 pixels and divide by the character width, rounded to hundredths:
		// with tbb() at 7 and tdu() at 5, 86 pixels gives (81 * 100 / 7 + 0.5) truncated to 1157,
		// so 11.57.
		if (pixels >= characterWidth + padding)
		{
			return (int)((pixels - 5) * 100d / characterWidth + 0.5) / 100d;
		}
		// Columns narrower than one character plus padding get a plain fraction: 6 pixels over 7 +
		// 5 gives 0.5.
		return 1d * pixels / (characterWidth + padding);
	}

	/// <summary>
	/// Reads one column definition, which can cover span consecutive columns, and advances column
	/// by span.
	/// </summary>
	private void ReadColumn()
	{
		string styleId = null;
		int span = 1;
		bool visible = true;
		bool collapsed = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 0))
				{
					styleId = reader.Value.ToLower();
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					// int.Parse has no catch here, so a non-numeric span throws out of the whole
					// sheet load.
					span = int.Parse(reader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					// recognised, but its value is not used
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					string value = reader.Value;
					if (value == RecordTableEnumerator.b("", 0))
					{
						visible = true;
					}
					else if (value == RecordTableEnumerator.b("", 0))
					{
						visible = false;
						collapsed = true;
					}
					else if (value == RecordTableEnumerator.b("", 0))
					{
						visible = false;
						collapsed = false;
					}
				}
			}
		}
		// Consumes the column element, so the caller's loop goes on to the next sibling.
		reader.Skip();
		// Width in points used when no style id is given.
		double width = 64.8;
		if (styleId != null)
		{
			CharacterWidths widths = (CharacterWidths)tables.ayrt[(object)styleId];
			width = widths.afbq();
		}
		// Raises the worksheet's stored column outline level when this group is deeper than any
		// seen so far.
		if (level > worksheet.agpv())
		{
			worksheet.agpa((byte)level);
		}
		for (int offset = 0; offset < span; offset++)
		{
			// column + offset + 1 is the position being defined, since column still holds the last
			// position consumed before this element.
			RecordInfo2 info = context.bbni(column + offset + 1);
			int style = info.pjf;
			// A visible, ungrouped column with the context's default width and style 15 is not
			// written, so it keeps the worksheet defaults; 15 is the default style index
			// throughout.
			if (visible && level == 0 && Math.Abs(width - context.bbne) <= 0.0001 && style == 15)
			{
				continue;
			}
			ColumnInfo3 columnInfo = worksheet.agqj().arci(column + offset + 1);
			columnInfo.xun(ConvertWidth(width));
			columnInfo.xun(style);
			columnInfo.xun((byte)level);
			columnInfo.xul(!visible);
			columnInfo.xun(collapsed);
		}
		// Advanced by the full span even when every column was skipped, so later columns keep
		// their positions.
		column += span;
	}

	/// <summary>
	/// Row container: same dispatch as the sheet level for rows, without changing level.
	/// </summary>
	private void ReadRowContainer()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == RecordTableEnumerator.b("", 14))
			{
				ReadRow();
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				ReadRowContainer();
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				ReadRowGroup();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadRowGroup()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Raised after the empty check and restored after the children, so rows inside get this
		// group's depth.
		level++;
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == RecordTableEnumerator.b("", 8))
			{
				ReadRow();
			}
			else if (name == RecordTableEnumerator.b("", 8))
			{
				ReadRowContainer();
			}
			else if (name == RecordTableEnumerator.b("", 8))
			{
				ReadRowGroup();
			}
			else
			{
				reader.Skip();
			}
		}
		level--;
	}

	/// <summary>
	/// Reads one row, which can stand for span identical rows; its cells are placed on the first of
	/// those rows.
	/// </summary>
	private void ReadRow()
	{
		int span;
		int style;
		// Runs before row is advanced, so inside ReadRowAttributes row + 1 is the row being read.
		ReadRowAttributes(out span, out style);
		// ReadRowAttributes moved the reader back to the element, which makes this empty check
		// valid.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			// An empty row with span 3 starting from row -1 leaves row at 2, the same total as the
			// non-empty path.
			row += span;
			return;
		}
		// Each row starts its cells from column -1, so its first cell lands on column 0.
		column = -1;
		row++;
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == RecordTableEnumerator.b("", 10))
			{
				ReadCell(span, style, false);
			}
			else if (name == RecordTableEnumerator.b("", 10))
			{
				ReadCell(span, style, true);
			}
			else
			{
				reader.Skip();
			}
		}
		// Together with row++ above this advances by span in all: with span 3 from -1, cells are
		// read at row 0 and row ends at 2.
		row += span - 1;
	}

	/// <summary>
	/// Reads height, style, span and visibility for a row and writes them to span row records,
	/// except for rows equal to the defaults.
	/// </summary>
	private void ReadRowAttributes(out int span, out int style)
	{
		string layoutId = null;
		style = 15;
		span = 1;
		bool visible = true;
		bool collapsed = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 2))
				{
					layoutId = reader.Value;
				}
				else if (name == RecordTableEnumerator.b("", 2))
				{
					span = int.Parse(reader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 2))
				{
					string value = reader.Value;
					if (value == RecordTableEnumerator.b("", 2))
					{
						visible = true;
					}
					else if (value == RecordTableEnumerator.b("", 2))
					{
						visible = false;
						collapsed = true;
					}
					else if (value == RecordTableEnumerator.b("", 2))
					{
						visible = false;
						collapsed = false;
					}
				}
			}
			// Returns the reader from the attributes to the element so the caller can test
			// IsEmptyElement and read its children.
			reader.MoveToElement();
		}
		// Height in points and auto-height flag used when no layout id is found.
		double height = 13.68;
		bool autoHeight = true;
		if (layoutId != null && layoutId != "")
		{
			CellLayout2 layout = (CellLayout2)tables.ayrr[(object)layoutId];
			if (layout != null)
			{
				height = layout.asga();
				autoHeight = layout.asgb();
			}
		}
		// A row style comes only from the context's reference for this row, looked up in
		// tables.Fonts and unboxed to int; without one the style stays 15.
		CellReferenceInfo reference = context.bbnj(row + 1);
		if (reference != null && reference.anlr != null)
		{
			object styleValue = tables.Fonts[(object)reference.anlr];
			if (styleValue != null)
			{
				style = (int)styleValue;
			}
		}
		// The row outline level is raised before the default test below, so even rows that are not
		// written raise it.
		if (level > worksheet.agpm())
		{
			worksheet.agpl((byte)level);
		}
		// An ungrouped, visible row with style 15 whose height times 20 is within 1 of the
		// worksheet's agot() value is not written, so it keeps the defaults.
		if (level == 0 && Math.Abs(height * 20d - worksheet.agot()) <= 1d && style == 15 && visible)
		{
			return;
		}
		for (int offset = 0; offset < span; offset++)
		{
			CellRange7 range = worksheet.agoy().wbs(row + offset + 1, false, false);
			range.akbx((byte)level);
			range.akch(style);
			// Height is stored times 20 and rounded: 13.68 gives 273.6 + 0.5, truncated to 274.
			range.akbx((ushort)(height * 20d + 0.5));
			range.akcf(autoHeight);
			range.akby(!visible);
			range.akbx(collapsed);
		}
	}

	/// <summary>
	/// Reads one cell: places its value or formula, or only its style, then any merge, child
	/// elements and column span, and leaves column on the last column it covers.
	/// </summary>
	private void ReadCell(int rowSpan, int rowStyle, bool ignoreStyle)
	{
		int columnSpan = 1;
		string styleName = null;
		string dataType = null;
		string valueText = null;
		string formulaText = null;
		int mergeRows = 1;
		int mergeColumns = 1;
		int rangeRows = -1;
		int rangeColumns = -1;
		// Claims the next column first, so column is this cell's index for the rest of the method.
		column++;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string attributeName = reader.LocalName.ToLower();
				if (LookupTables.bcox == null)
				{
					Dictionary<string, int> attributes = new Dictionary<string, int>(12);
					attributes.Add(RecordTableEnumerator.b("", 18), 0);
					attributes.Add(RecordTableEnumerator.b("", 18), 1);
					attributes.Add(RecordTableEnumerator.b("", 18), 2);
					attributes.Add(RecordTableEnumerator.b("", 18), 3);
					attributes.Add(RecordTableEnumerator.b("", 18), 4);
					attributes.Add(RecordTableEnumerator.b("", 18), 5);
					attributes.Add(RecordTableEnumerator.b("", 18), 6);
					attributes.Add(RecordTableEnumerator.b("", 18), 7);
					attributes.Add(RecordTableEnumerator.b("", 18), 8);
					attributes.Add(RecordTableEnumerator.b("", 18), 9);
					attributes.Add(RecordTableEnumerator.b("", 18), 10);
					attributes.Add(RecordTableEnumerator.b("", 18), 11);
					LookupTables.bcox = attributes;
				}
				int attributeIndex;
				// Unknown attributes are ignored; no Skip is needed because only attributes are
				// being walked.
				if (!LookupTables.bcox.TryGetValue(attributeName, out attributeIndex))
				{
					continue;
				}
				switch (attributeIndex)
				{
				case 0:
					// The int.Parse calls have no catch, so a non-numeric span, merge or range
					// value throws out of the load.
					rangeColumns = int.Parse(reader.Value);
					break;
				case 1:
					rangeRows = int.Parse(reader.Value);
					break;
				case 2:
					columnSpan = int.Parse(reader.Value);
					break;
				case 3:
					if (reader.Value != null && reader.Value != "")
					{
						styleName = reader.Value;
					}
					break;
				case 4:
					dataType = reader.Value;
					break;
				case 5:
				// Four attribute names share one value slot; whichever comes last in the element
				// wins.
				case 6:
				case 7:
				case 8:
					valueText = reader.Value;
					break;
				case 9:
					mergeColumns = int.Parse(reader.Value);
					break;
				case 10:
					mergeRows = int.Parse(reader.Value);
					break;
				case 11:
					formulaText = reader.Value;
					break;
				}
			}
			reader.MoveToElement();
		}

		Cell5 cell = null;
		// A cell record is created only for typed or formula cells; a style-only cell goes through
		// the branch further down.
		if (dataType != null || formulaText != null)
		{
			int cellStyle = 15;
			// An explicit style name wins; otherwise the column's style from the context is used.
			if (styleName != null)
			{
				object styleValue = tables.Fonts[(object)styleName];
				if (styleValue != null)
				{
					cellStyle = (int)styleValue;
				}
			}
			else
			{
				cellStyle = context.bbnh(column);
			}
			cell = worksheet.agpo(row, column, false);
			cell.SetSlot(cellStyle);
			// Chooses between the object setter SetValue and the typed setters below: true after a
			// formula, otherwise taken from cell.HasContent().
			bool storeAsObject = false;
			try
			{
				if (formulaText == null)
				{
					storeAsObject = cell.HasContent();
				}
				else
				{
					// With both range sizes given the formula fills that range; otherwise it is
					// set only when the converted text is longer than one character, so a null or
					// a bare '=' is not set.
					if (rangeRows != -1 && rangeColumns != -1)
					{
						cell.FillRange(ConvertFormulaReferences(formulaText, book.lnd()), rangeRows, rangeColumns);
					}
					else
					{
						string formula = ConvertFormulaReferences(formulaText, book.lnd());
						if (formula != null && formula.Length > 1)
						{
							cell.SetInputText(formula);
						}
					}
					storeAsObject = true;
				}
			}
			catch
			{
			}
			if (dataType != null)
			{
				// The type table is built once and kept in a static field, like the other name
				// tables.
				if (LookupTables.bcoy == null)
				{
					Dictionary<string, int> types = new Dictionary<string, int>(7);
					types.Add(RecordTableEnumerator.b("", 18), 0);
					types.Add(RecordTableEnumerator.b("", 18), 1);
					types.Add(RecordTableEnumerator.b("", 18), 2);
					types.Add(RecordTableEnumerator.b("", 18), 3);
					types.Add(RecordTableEnumerator.b("", 18), 4);
					types.Add(RecordTableEnumerator.b("", 18), 5);
					types.Add(RecordTableEnumerator.b("", 18), 6);
					LookupTables.bcoy = types;
				}
				int typeIndex;
				if (LookupTables.bcoy.TryGetValue(dataType, out typeIndex))
				{
					switch (typeIndex)
					{
					case 0:
						if (storeAsObject)
						{
							// The value is lower-cased before comparison, so the casing of the
							// boolean text does not matter.
							cell.SetValue(valueText.ToLower() == RecordTableEnumerator.b("", 18));
						}
						else
						{
							cell.SetBoolValue(valueText.ToLower() == RecordTableEnumerator.b("", 18));
						}
						break;
					case 1:
						try
						{
							if (storeAsObject)
							{
								cell.SetValue(DateTime.Parse(valueText));
							}
							else
							{
								// Only the typed path replaces 'T' with a space before parsing;
								// parse failures are swallowed in both paths and leave the cell
								// without a value.
								valueText = valueText.Replace('T', ' ');
								cell.SetDateTimeValue(DateTime.Parse(valueText));
							}
						}
						catch
						{
						}
						break;
					case 2:
						try
						{
							if (storeAsObject)
							{
								cell.SetValue(ValueConverter.abxf(valueText));
							}
							else
							{
								cell.SetDoubleValue(ValueConverter.abxf(valueText));
							}
						}
						catch
						{
						}
						break;
					// These three type names share one parser, distinct from the one used for case
					// 2.
					case 3:
					case 4:
					case 5:
						try
						{
							if (storeAsObject)
							{
								cell.SetValue(ValueConverter.abxc(valueText));
							}
							else
							{
								cell.SetDoubleValue(ValueConverter.abxc(valueText));
							}
						}
						catch
						{
						}
						break;
					case 6:
						if (valueText != null)
						{
							if (storeAsObject)
							{
								cell.SetValue(valueText);
							}
							else
							{
								cell.SetStringValue(valueText);
							}
						}
						break;
					}
				}
			}
		}
		else if (!ignoreStyle)
		{
			// Style-only cell: writes the style to cell records only where it differs from what
			// the row or column would show anyway.
			int styleIndex = 15;
			if (styleName != null && tables.Fonts[(object)styleName] != null)
			{
				styleIndex = (int)tables.Fonts[(object)styleName];
			}
			int[] columnStyles = new int[columnSpan];
			bool hasStyledColumns = false;
			for (int offset = 0; offset < columnSpan; offset++)
			{
				columnStyles[offset] = -1;
				bool differs;
				// With a cell style and no row style the column's style is the reference; with a
				// row style the row's; with no cell style, styleIndex stays 15 and differs is true
				// under any styled row, so 15 is written over a row style of, say, 20.
				if (styleName != null)
				{
					if (rowStyle == 15)
					{
						differs = context.bbng(column + offset) != styleIndex;
					}
					else
					{
						differs = rowStyle != styleIndex;
					}
				}
				else
				{
					differs = rowStyle != 15;
				}
				if (differs)
				{
					columnStyles[offset] = styleIndex;
					hasStyledColumns = true;
				}
			}
			if (hasStyledColumns)
			{
				// Styled records are written for every row in the row's span and every differing
				// column, and the top-left one becomes this cell for the steps below.
				for (int rowOffset = 0; rowOffset < rowSpan; rowOffset++)
				{
					for (int columnOffset = 0; columnOffset < columnSpan; columnOffset++)
					{
						if (columnStyles[columnOffset] == -1)
						{
							continue;
						}
						Cell5 styledCell = worksheet.agpo(row + rowOffset, column + columnOffset, false);
						styledCell.SetSlot(styleIndex);
						if (columnOffset == 0 && rowOffset == 0)
						{
							cell = styledCell;
						}
					}
				}
			}
		}

		bool merged = false;
		// A merge is recorded whenever either merge size is not 1.
		if (mergeColumns != 1 || mergeRows != 1)
		{
			merged = true;
			worksheet.agpd(row, column, mergeRows, mergeColumns);
			// Only a non-default slot, that is neither -1 nor 15, is copied to the other merged
			// cells, and only when the built record's apbd() is true.
			if (cell != null && cell.Slot() != -1 && cell.Slot() != 15)
			{
				CellStyle4 record = cell.BuildFormula();
				if (record.apbd())
				{
					for (int rowOffset = 0; rowOffset < mergeRows; rowOffset++)
					{
						for (int columnOffset = 0; columnOffset < mergeColumns; columnOffset++)
						{
							// Offsets are never negative, so this skips only the top-left cell,
							// which already carries the style.
							if (rowOffset + columnOffset != 0)
							{
								worksheet.agpo(row + rowOffset, column + columnOffset, false).SetSlot(cell.Slot());
							}
						}
					}
				}
			}
		}

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			// column++ already consumed one column, so this adds the rest: columnSpan 3 from
			// column -1 lands the cell on 0 and leaves column at 2.
			column += columnSpan - 1;
			return;
		}
		// Collects text runs from the child elements; they are applied after the loop so that runs
		// from several children join into one value.
		ArrayList textItems = new ArrayList();
		reader.Read();
		while (XmlHelper.CheckReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (LookupTables.bcoz == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(7);
				elements.Add(RecordTableEnumerator.b("", 18), 0);
				elements.Add(RecordTableEnumerator.b("", 18), 1);
				elements.Add(RecordTableEnumerator.b("", 18), 2);
				elements.Add(RecordTableEnumerator.b("", 18), 3);
				elements.Add(RecordTableEnumerator.b("", 18), 4);
				elements.Add(RecordTableEnumerator.b("", 18), 5);
				elements.Add(RecordTableEnumerator.b("", 18), 6);
				LookupTables.bcoz = elements;
			}
			int elementIndex;
			if (!LookupTables.bcoz.TryGetValue(name, out elementIndex))
			{
				reader.Skip();
				continue;
			}
			switch (elementIndex)
			{
			case 0:
				ReadTextItems(textItems, null, cell, mergeRows, mergeColumns);
				break;
			case 1:
			case 2:
			case 3:
				cellValueReader.scn(book, RecordTableEnumerator.b("", 18), row, column, reader);
				break;
			case 4:
				cellValueReader.scn(book, null, row, column, reader);
				break;
			case 5:
				// Rich text is read only for cells without a type or with the one type named here;
				// for other types the element is skipped.
				if (dataType == null || dataType == RecordTableEnumerator.b("", 18))
				{
					ReadRichText(cell, textItems, rowSpan, columnSpan);
				}
				else
				{
					reader.Skip();
				}
				break;
			case 6:
				{
					// The record reader is given the entry that book.lmw() holds for this cell's
					// row and column.
					int index = book.lmw().odh(row, column);
					recordReader.ReadRecords((Cell4)book.lmw().odg(index).tij(), reader);
					break;
				}
			default:
				reader.Skip();
				break;
			}
		}

		if (textItems.Count != 0)
		{
			// Text runs can arrive for a cell that has no record yet, so one is created here.
			if (cell == null)
			{
				cell = worksheet.agpo(row, column, false);
			}
			ApplyTextItems(cell, textItems);
		}
		else if (dataType == RecordTableEnumerator.b("", 18) && valueText == null)
		{
			// dataType is non-null on this path, so the cell record was created above; with no
			// value text it gets an empty string.
			if (cell.HasContent())
			{
				cell.tzm((object)"", (byte)0);
			}
			else if (cell.IsBlank())
			{
				cell.SetStringValue("");
			}
		}

		// A spanned cell that is not merged attaches each following column in the row to the first
		// cell.
		if (cell != null && columnSpan > 1 && !merged)
		{
			Cell5 sourceCell = cell;
			for (int offset = 1; offset < columnSpan; offset++)
			{
				cell = worksheet.agoy().wbs(row, column + offset, false, false, false);
				cell.Attach(sourceCell);
			}
		}
		column += columnSpan - 1;
	}

	/// <summary>
	/// Rewrites formula text into '!' and ',' form; returns null when nothing is left after a
	/// recognised prefix.
	/// </summary>
	internal static string ConvertFormulaReferences(string formula, string sheetName)
	{
		// Formulas with this prefix are returned with the prefix removed and no further
		// conversion.
		if (formula.StartsWith(RecordTableEnumerator.b("", 14)))
		{
			return formula.Substring(RecordTableEnumerator.b("", 14).Length);
		}
		StringBuilder builder = new StringBuilder();
		int index = 0;
		// Other recognised prefixes are skipped by length, 5 or 3 characters, so conversion starts
		// after them.
		if (formula.StartsWith(RecordTableEnumerator.b("", 14)))
		{
			index = 5;
		}
		else if (formula.StartsWith(RecordTableEnumerator.b("", 14)))
		{
			index = 3;
		}
		if (formula.Length <= index)
		{
			return null;
		}
		// An '=' is added when the text after the prefix does not start with one.
		if (formula[index] != '=')
		{
			builder.Append('=');
		}
		while (index < formula.Length)
		{
			char current = formula[index];
			if (current == '"')
			{
				builder.Append(current);
				index++;
				// Copies a quoted string through its closing quote without changes; index stops on
				// that quote and the shared index++ moves past it, and an unclosed quote copies
				// the rest of the formula.
				while (index < formula.Length)
				{
					current = formula[index];
					builder.Append(current);
					if (current == '"')
					{
						break;
					}
					index++;
				}
			}
			else if (current == ';')
			{
				builder.Append(',');
			}
			else if (current != '[')
			{
				builder.Append(current);
			}
			else
			{
				// The closing bracket is found outside quotes. Assuming no prefix or marker test
				// matches, "=SUM([.A1:.B2];[.C3])" becomes "=SUM(A1:B2,C3)".
				int end = IndexOfUnquoted(']', formula, index + 1);
				if (end != -1)
				{
					string reference = formula.Substring(index + 1, end - (index + 1));
					if (reference.IndexOf(RecordTableEnumerator.b("", 14)) == -1)
					{
						int colon = IndexOfUnquoted(':', reference, 0);
						if (colon != -1)
						{
							string start = reference.Substring(0, colon);
							string finish = reference.Substring(colon + 1);
							AppendAreaReference(builder, sheetName, start, finish);
						}
						else
						{
							AppendCellReference(builder, reference);
						}
					}
					else
					{
						// A reference containing this marker is replaced by a fixed token instead
						// of being converted.
						builder.Append(RecordTableEnumerator.b("", 14));
					}
					// Moving to the closing bracket lets the index++ below step past it; an
					// unmatched '[' is copied as a plain character.
					index = end;
				}
				else
				{
					builder.Append(current);
				}
			}
			index++;
		}
		return builder.ToString();
	}

	/// <summary>
	/// Splits at the first separator outside quotes into at most two pieces; a leading separator
	/// gives an empty first piece, as ".A1" gives "" and "A1".
	/// </summary>
	private static string[] SplitAt(char separator, string text)
	{
		int index = IndexOfUnquoted(separator, text, 0);
		if (index == -1)
		{
			string[] whole = new string[1];
			whole[0] = text;
			return whole;
		}
		if (index == 0)
		{
			string[] tail = new string[2];
			tail[0] = "";
			tail[1] = text.Substring(1);
			return tail;
		}
		string[] parts = new string[2];
		parts[0] = text.Substring(0, index);
		parts[1] = text.Substring(index + 1);
		return parts;
	}

	/// <summary>
	/// Returns the first index of target at or after start that is outside a "..." or '...' span,
	/// or -1; an unclosed quote hides the rest of the text.
	/// </summary>
	private static int IndexOfUnquoted(char target, string text, int start)
	{
		while (start < text.Length)
		{
			char current = text[start];
			if (current == '"')
			{
				start++;
				while (start < text.Length && text[start] != '"')
				{
					start++;
				}
			}
			else if (current == '\'')
			{
				start++;
				while (start < text.Length && text[start] != '\'')
				{
					start++;
				}
			}
			else if (current == target)
			{
				return start;
			}
			start++;
		}
		return -1;
	}

	/// <summary>
	/// Writes start:end with an optional sheet part; a piece with no sheet before its dot, such as
	/// ".A1", contributes no sheet name.
	/// </summary>
	private static void AppendAreaReference(StringBuilder builder, string sheetName, string start, string end)
	{
		string[] parts = SplitAt('.', start);
		string startSheet;
		if (parts.Length == 1 || parts[0] == "")
		{
			startSheet = null;
		}
		else
		{
			startSheet = parts[0];
		}
		bool quote = false;
		if (startSheet != null)
		{
			// A leading '$' is dropped, and a quoted name loses its first and last characters.
			if (startSheet[0] == '$')
			{
				startSheet = startSheet.Substring(1);
			}
			if (startSheet[0] == '\'')
			{
				startSheet = startSheet.Substring(1, startSheet.Length - 2);
			}
			// The sheet part is quoted when bbiu returns true for either sheet name.
			quote = TextHelper2.bbiu(startSheet);
		}
		string startCell = parts.Length == 1 ? start : parts[1];

		// The end side is split at each dot with String.Split; only its first two pieces are used.
		parts = end.Split(new char[] { '.' });
		string endSheet;
		if (parts.Length == 1 || parts[0] == "")
		{
			endSheet = null;
		}
		else
		{
			endSheet = parts[0];
		}
		if (endSheet != null)
		{
			if (endSheet[0] == '$')
			{
				endSheet = endSheet.Substring(1);
			}
			if (endSheet[0] == '\'')
			{
				endSheet = endSheet.Substring(1, endSheet.Length - 2);
			}
			if (!quote)
			{
				quote = TextHelper2.bbiu(endSheet);
			}
		}
		string endCell = parts.Length == 1 ? end : parts[1];

		if (startSheet != null || endSheet != null)
		{
			if (quote)
			{
				builder.Append('\'');
			}
			if (startSheet != null)
			{
				// Start "$Sheet1.A1" and end "$Sheet2.B2" give "Sheet1:Sheet2!A1:B2" when neither
				// name needs quotes; equal names give one name.
				if (endSheet == null || startSheet == endSheet)
				{
					builder.Append(startSheet);
				}
				else
				{
					builder.Append(startSheet);
					builder.Append(':');
					builder.Append(endSheet);
				}
			}
			else if (endSheet == sheetName)
			{
				builder.Append(endSheet);
			}
			else
			{
				builder.Append(sheetName);
				builder.Append(':');
				builder.Append(endSheet);
			}
			if (quote)
			{
				builder.Append('\'');
			}
			builder.Append('!');
		}
		builder.Append(startCell);
		builder.Append(':');
		builder.Append(endCell);
	}

	/// <summary>
	/// Converts a single-cell reference, putting '!' between a sheet part and the cell.
	/// </summary>
	private static void AppendCellReference(StringBuilder builder, string reference)
	{
		if (reference.IndexOf(RecordTableEnumerator.b("", 2)) != -1)
		{
			builder.Append(RecordTableEnumerator.b("", 2));
			return;
		}
		int index = IndexOfUnquoted('.', reference, 0);
		if (index == -1)
		{
			builder.Append(reference);
			return;
		}
		if (index == 0)
		{
			// A leading dot means no sheet part, so ".C3" becomes "C3".
			builder.Append(reference.Substring(1));
			return;
		}
		string[] parts = new string[2];
		parts[0] = reference.Substring(0, index);
		parts[1] = reference.Substring(index + 1);
		if (parts[0][0] == '$')
		{
			parts[0] = parts[0].Substring(1);
		}
		if (parts[0][0] == '\'')
		{
			if (parts[0][parts[0].Length - 1] == '\'')
			{
				builder.Append(parts[0]);
			}
			else
			{
				// A sheet part that opens with a quote but does not close with one is rebuilt with
				// brackets: "'ab'#$cd" has its last quote at 3, the next character is not '$', so
				// the text from 6 is kept, giving "'[ab]cd'".
				index = parts[0].LastIndexOf('\'');
				if (index == -1)
				{
					builder.Append(parts[0]);
				}
				else
				{
					builder.Append('\'');
					builder.Append('[');
					builder.Append(parts[0].Substring(1, index - 1));
					builder.Append(']');
					if (parts[0][index + 1] != '$')
					{
						builder.Append(parts[0].Substring(index + 3));
					}
					else
					{
						builder.Append(parts[0].Substring(index + 2));
					}
					builder.Append('\'');
				}
			}
		}
		else if (TextHelper2.bbiu(parts[0]))
		{
			builder.Append('\'');
			builder.Append(parts[0]);
			builder.Append('\'');
		}
		else
		{
			builder.Append(parts[0]);
		}
		builder.Append('!');
		builder.Append(parts[1]);
	}

	/// <summary>
	/// A single run is set as the whole value; several runs are joined into one string with a
	/// formatted area per run.
	/// </summary>
	private void ApplyTextItems(Cell5 cell, ArrayList items)
	{
		if (items.Count == 1)
		{
			if (cell.HasContent())
			{
				cell.SetValue(((RecordEntry2)items[0]).ysp);
			}
			else
			{
				cell.SetStringValue(((RecordEntry2)items[0]).ysp);
			}
			return;
		}
		StringBuilder text = new StringBuilder();
		ArrayList areas = new ArrayList();
		for (int index = 0; index < items.Count; index++)
		{
			RecordEntry2 item = (RecordEntry2)items[index];
			// The area is created before the text is appended, so text.Length is the run's start:
			// runs "ab" and "cde" give areas at 0 length 2 and at 2 length 3 over "abcde".
			AreaRecord area = new AreaRecord(text.Length, item.ysp.Length, tables.Workbook.afnh(), false);
			areas.Add(area);
			text.Append(item.ysp);
			if (item.ysq != null)
			{
				area.amkj().xpo(item.ysq);
			}
			else
			{
				// Runs without their own style take the style from the cell's built record.
				area.amkj().xpo(cell.BuildFormula().apbv());
			}
		}
		cell.tzm(text.ToString(), areas);
	}

	/// <summary>
	/// Reads a rich text element into items, adding text and whitespace runs and dispatching nested
	/// elements until its end tag, which ReadEndElement then consumes.
	/// </summary>
	internal void ReadRichText(Cell5 cell, ArrayList items, int rows, int columns)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Appends a fixed string to the previous run before the new text starts; the item is
		// written back into the list, which keeps the change if RecordEntry2 is a value type.
		if (items.Count != 0)
		{
			RecordEntry2 last = (RecordEntry2)items[items.Count - 1];
			last.ysp = last.ysp + RecordTableEnumerator.b("", 15);
			items[items.Count - 1] = last;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				RecordEntry2 space = new RecordEntry2();
				space.ysp = RecordTableEnumerator.b("", 15);
				items.Add(space);
				reader.Skip();
				continue;
			}
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 15))
				{
					ReadTextItems(items, null, cell, rows, columns);
				}
				else if (name == RecordTableEnumerator.b("", 15))
				{
					ReadCellFormula(cell, null, rows, columns);
				}
				else
				{
					reader.Skip();
				}
			}
			else if (reader.NodeType == XmlNodeType.Text)
			{
				RecordEntry2 text = new RecordEntry2();
				text.ysp = reader.Value;
				items.Add(text);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads one styled run: the style passed in is inherited unless an attribute names one in
	/// tables.Styles, and nested runs inherit this run's style.
	/// </summary>
	internal void ReadTextItems(ArrayList items, CellInfo3 style, Cell5 cell, int rows, int columns)
	{
		RecordEntry2 item = new RecordEntry2();
		item.ysq = style;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 12))
				{
					item.ysq = (CellInfo3)tables.Styles[(object)reader.Value];
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace becomes a run holding a fixed string in place of the original characters.
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				item.ysp = RecordTableEnumerator.b("", 12);
				items.Add(item);
				reader.Skip();
				continue;
			}
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.b("", 12))
				{
					ReadTextItems(items, item.ysq, cell, rows, columns);
				}
				else if (name == RecordTableEnumerator.b("", 12))
				{
					ReadCellFormula(cell, item.ysq, rows, columns);
				}
				else
				{
					reader.Skip();
				}
			}
			else if (reader.NodeType == XmlNodeType.Text)
			{
				item.ysp = reader.Value;
				items.Add(item);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Sets the cell text from the element content and, when a target attribute is present,
	/// registers it with the host for this cell's rows and columns.
	/// </summary>
	internal void ReadCellFormula(Cell5 cell, CellInfo3 style, int rows, int columns)
	{
		string target = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 10))
				{
					target = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// ReadElementString reads the element's text and moves the reader past its end tag, so no
		// Skip is needed afterwards.
		string text = reader.ReadElementString();
		if (target != null && target != "")
		{
			ApplicationHost2 host = context.bbmz.lok();
			// A target starting with '#' loses the '#'; dots become '!', and a name that tbj
			// resolves gets a fixed separator and that object's lqc() value appended.
			if (target[0] == '#')
			{
				target = target.Substring(1);
				if (target.IndexOf('.') != -1)
				{
					target = target.Replace('.', '!');
				}
				else if (tables.Workbook.afnh().tbj(target) != null)
				{
					target = target + RecordTableEnumerator.b("", 10) + tables.Workbook.afnh().tbj(target).lqc();
				}
			}
			int index = host.atte(row, column, rows, columns, target);
			host.attd(index).axal(text);
		}
		cell.SetStringValue(text);
		// The run's style, if any, is applied through a new record resolved back into the cell.
		if (style != null)
		{
			CellStyle4 record = cell.NewRecord();
			record.apbv().xpo(style);
			cell.Resolve(record);
		}
	}
}
