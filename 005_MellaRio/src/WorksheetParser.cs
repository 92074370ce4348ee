/*
 * Reads a worksheet element from an XmlTextReader and writes its columns, rows, cell values,
 * formulas, styles, merges and links into the grid and layout objects reached through the
 * SheetInfo given to ParseWorksheet. ParseWorksheet sends each known child element to the column
 * or row handlers, which recurse through containers and groups; groups raise outlineLevel for
 * their children and lower it again on exit. ParseRow reads the row settings, then hands each cell
 * element to ParseCell, which sets the value or formula, styles, merges and spans, and collects
 * text through ReadTextRuns, ReadRichRuns and ReadCellContent before ApplyRuns writes it. The
 * fields reader, sheetInfo, worksheet, grid, currentRow, currentColumn and outlineLevel are shared
 * state set by ParseWorksheet, so the private handlers only work during that call.
 * NormalizeFormula and its static helpers rewrite formula text and bracketed references without
 * touching that state.
 */
using System;
using System.Text;
using System.Collections;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser;

/// <summary>
/// Parser for the worksheet part of an XML spreadsheet.
/// </summary>
internal class WorksheetParser
{
	#region Fields

	/// <summary>
	/// XML reader.
	/// </summary>
	private XmlTextReader reader;

	/// <summary>
	/// Parse context.
	/// </summary>
	private ParseContext context;

	/// <summary>
	/// Sheet being read.
	/// </summary>
	private SheetInfo sheetInfo;

	/// <summary>
	/// Current outline level.
	/// </summary>
	private int outlineLevel;

	/// <summary>
	/// Current row.
	/// </summary>
	private int currentRow;

	/// <summary>
	/// Current column.
	/// </summary>
	private int currentColumn;

	/// <summary>
	/// Worksheet data.
	/// </summary>
	private CellFormat3 worksheet;

	/// <summary>
	/// Cell grid of the worksheet.
	/// </summary>
	private Grid grid;

	/// <summary>
	/// Data reader.
	/// </summary>
	private DataReader dataReader;

	/// <summary>
	/// Cell parser.
	/// </summary>
	private CellParser cellParser;

	#endregion

	#region Constructors

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="creator">Parse context.</param>
	internal WorksheetParser(ParseContext creator)
	{
		// DataReader and CellParser get the same context and are created once, so they are reused
		// by every ParseWorksheet call on this instance.
		this.context = creator;
		this.dataReader = new DataReader(creator);
		this.cellParser = new CellParser(creator);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Reset.
	/// </summary>
	private void Reset()
	{
		// Both counters hold the index of the last row or column already handled, so -1 means the
		// next one is index 0; outline level 0 means outside any group.
		this.currentRow = this.currentColumn = -1;
		this.outlineLevel = 0;
	}

	#endregion
	#region Methods: public

	/// <summary>
	/// Parses a worksheet element.
	/// </summary>
	/// <param name="xmlReader">Stream reader.</param>
	/// <param name="book">Sheet to fill.</param>
	internal void ParseWorksheet(XmlTextReader xmlReader, SheetInfo book)
	{
		// FilePassRecord.b("", key) supplies each name compared below; the same pattern, with a
		// per-method key, repeats in the methods that follow.
		int key = 15;

		this.reader = xmlReader;
		this.sheetInfo = book;
		// worksheet and grid both come from book.azkg, so everything written below lands in the
		// sheet passed in here.
		this.worksheet = book.azkg;
		this.grid = book.azkg.fez();

		// Reset must run for each sheet, otherwise the row and column counters would continue from
		// the previous sheet.
		this.Reset();

		// A self-closing worksheet has no children; Skip moves past it so the caller's reader
		// stays in step.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		// Read steps from the start tag onto the first child; the loop runs as long as
		// ElementChecker.admg accepts the current node, so every branch must move the reader
		// forward or the loop would not end.
		xmlReader.Read();

		while (ElementChecker.admg(xmlReader))
		{
			// The name is lowercased first, so only lowercase keys in the table can match.
			string name = xmlReader.LocalName.ToLower();

			// The name-to-index table is built on first use and kept in the static
			// LookupTables.bama, so later sheets and instances reuse it; Dictionary.Add throws if
			// two names are equal.
			if (LookupTables.bama == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(6);
				elements.Add(FilePassRecord.b("", key), 0);
				elements.Add(FilePassRecord.b("", key), 1);
				elements.Add(FilePassRecord.b("", key), 2);
				elements.Add(FilePassRecord.b("", key), 3);
				elements.Add(FilePassRecord.b("", key), 4);
				elements.Add(FilePassRecord.b("", key), 5);
				LookupTables.bama = elements;
			}

			int index;
			// Unknown elements are skipped together with their whole subtree.
			if (!LookupTables.bama.TryGetValue(name, out index))
			{
				xmlReader.Skip();
				continue;
			}

			switch (index)
			{
				case 0:
					this.ParseColumn();
					break;

				case 1:
					this.ParseRow();
					break;

				case 2:
					this.ParseRows();
					break;

				case 3:
					this.ParseColumns();
					break;

				case 4:
					this.ParseColumnGroup();
					break;

				case 5:
					this.ParseRowGroup();
					break;

				default:
					xmlReader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Processes a container of column elements.
	/// </summary>
	private void ParseColumns()
	{
		int key = 8;

		// A container only forwards its children and leaves outlineLevel unchanged, unlike
		// ParseColumnGroup; it may nest further containers and groups.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string name = this.reader.LocalName.ToLower();

			if (name == FilePassRecord.b("", key))
			{
				this.ParseColumn();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseColumns();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseColumnGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
	}

	/// <summary>
	/// Processes a group of columns one outline level deeper.
	/// </summary>
	private void ParseColumnGroup()
	{
		int key = 16;

		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		// outlineLevel is raised only for a non-empty group and lowered after its last child, so a
		// column inside two nested groups is written with level 2.
		this.outlineLevel++;
		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string name = this.reader.LocalName.ToLower();

			if (name == FilePassRecord.b("", key))
			{
				this.ParseColumn();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseColumns();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseColumnGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}

		this.outlineLevel--;
	}

	/// <summary>
	/// Converts a width in points to a column width.
	/// </summary>
	/// <param name="point">Width in points.</param>
	/// <returns>Column width.</returns>
	private double PointsToWidth(double point)
	{
		int pixel;
		WorkbookContext def;
		int cw, cl, cr;
		double size;

		// The point value is scaled by context.xti over 72 and truncated to a whole number of
		// pixels.
		pixel = (int)(point * this.context.xti / 72.0);
		def     = this.context.xtj.ras();
		cw      = def.hrm();
		cl      = def.hsk();
		cr      = def.huf();
		size    = 0.0;

		// Example with xti 96, point 72, hrm 7, hsk 1280 and huf 5: pixel is 96, at least 12, so
		// the offset (int)(7*1280/256+0.5) = 35 is taken off and (int)(61*100/7+0.5)/100 gives
		// 8.71, a result kept to two decimals.
		if(pixel >= cw + cr)
		{
			size = (int)((pixel - (int)(cw * cl / 256.0 + 0.5)) * 100.0 / cw + 0.5) / 100.0;
		}
		else
		{
			// Below hrm plus huf pixels the width is the plain fraction of that sum, e.g. 6 pixels
			// over 12 gives 0.5.
			size = 1.0 * pixel / (cw + cr);
		}

		return size;
	}

	/// <summary>
	/// Processes a column element.
	/// </summary>
	private void ParseColumn()
	{
		int key = 7;
		double width;
		string styleName = null;
		int span = 1;
		bool isDefault = true;
		bool isHidden = false;

		// Attributes give the style name, the number of columns this element covers, and a state
		// value that sets isDefault and isHidden; a state value matching none of the three leaves
		// both as they were.
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				string attribute = this.reader.LocalName.ToLower();

				if (attribute == FilePassRecord.b("", key))
				{
					styleName = this.reader.Value.ToLower();
				}
				else if (attribute == FilePassRecord.b("", key))
				{
					// int.Parse throws on a non-numeric span, and nothing in this method catches
					// it.
					span = int.Parse(this.reader.Value);
				}
				else if (attribute == FilePassRecord.b("", key))
				{
					string value = this.reader.Value;

					if (value == FilePassRecord.b("", key))
					{
						isDefault = true;
					}
					else if (value == FilePassRecord.b("", key))
					{
						isDefault = false;
						isHidden = true;
					}
					else if (value == FilePassRecord.b("", key))
					{
						isDefault = false;
						isHidden = false;
					}
				}
			}
		}

		// Skip runs before anything is written, so the column element and any content it has are
		// consumed even when every column is skipped below.
		this.reader.Skip();
		// 64.8 is the width used when no style is named.
		width = 64.8;

		if (styleName != null)
		{
			// The width comes from ajnk of the NumberValue stored under the lowercased style name
			// in xtn.
			NumberValue columnStyle = (NumberValue)this.context.xtn[styleName];
			width = columnStyle.ajnk();
		}

		// The grid keeps the deepest column outline level seen; it is updated before the default
		// check, so skipped columns still count.
		if (this.outlineLevel > this.grid.xkt())
		{
			this.grid.xkk((byte)this.outlineLevel);
		}

		// currentColumn is the last column handled, so writing starts at currentColumn + 1; e.g.
		// from -1 with span 3 the columns 0, 1 and 2 are set and currentColumn ends at 2.
		for (int offset = 0; offset < span; offset++)
		{
			RangeInfo column = this.sheetInfo.azkp(this.currentColumn + offset + 1);
			int xfIndex = column.alds;

			// Columns with default settings are not written.
			if (isDefault && this.outlineLevel == 0 && Math.Abs(width - this.sheetInfo.azkl) <= 0.0001 && xfIndex == 15)
			{
				continue;
			}

			// Each written column gets the width converted by PointsToWidth, its existing style
			// index, the outline level and the flags !isDefault and isHidden through the
			// CellWriter that acqg returns.
			CellWriter writer = this.grid.xls().acqg(this.currentColumn + offset + 1);
			writer.gam(this.PointsToWidth(width));
			writer.gam(xfIndex);
			writer.gam((byte)this.outlineLevel);
			writer.gak(!isDefault);
			writer.gam(isHidden);
		}

		this.currentColumn += span;
	}

	/// <summary>
	/// Processes a container of row elements.
	/// </summary>
	private void ParseRows()
	{
		int key = 15;

		// As with columns, the rows container forwards its children without changing outlineLevel.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string name = this.reader.LocalName.ToLower();

			if (name == FilePassRecord.b("", key))
			{
				this.ParseRow();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseRows();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseRowGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
	}

	/// <summary>
	/// Processes a group of rows one outline level deeper.
	/// </summary>
	private void ParseRowGroup()
	{
		int key = 15;

		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		// Rows inside this group are written one outline level deeper; the level drops back once
		// the group's children are read.
		this.outlineLevel++;
		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string name = this.reader.LocalName.ToLower();

			if (name == FilePassRecord.b("", key))
			{
				this.ParseRow();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseRows();
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseRowGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}

		this.outlineLevel--;
	}

	/// <summary>
	/// Processes a row element and its cells.
	/// </summary>
	private void ParseRow()
	{
		int key = 17;
		int rowCount;
		int xfIndex;

		// Row attributes are read and the row settings written before the empty check, so a
		// self-closing row element still produces its rows.
		this.ReadRowAttributes(out rowCount, out xfIndex);

		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			// An empty row moves currentRow forward by its full count; e.g. from -1 with count 3
			// it ends at 2, the same total the non-empty path reaches.
			this.currentRow += rowCount;
			return;
		}

		// Cells of this row restart at column 0; an empty row leaves currentColumn as it was.
		this.currentColumn = -1;
		// currentRow now points at the first row of this element, where its cells are written; the
		// rest of rowCount is added after the cells.
		this.currentRow++;
		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string name = this.reader.LocalName.ToLower();

			// Both cell element names go to ParseCell; only the second passes ignoreStyle true, so
			// a value-less cell of that kind leaves no style.
			if (name == FilePassRecord.b("", key))
			{
				this.ParseCell(rowCount, xfIndex, false);
			}
			else if (name == FilePassRecord.b("", key))
			{
				this.ParseCell(rowCount, xfIndex, true);
			}
			else
			{
				this.reader.Skip();
			}
		}

		this.currentRow += rowCount - 1;
	}

	/// <summary>
	/// Reads the attributes of a row element and writes the row settings.
	/// </summary>
	/// <param name="rowCount">Number of rows the element stands for.</param>
	/// <param name="xfIndex">Style index of the row.</param>
	private void ReadRowAttributes(out int rowCount, out int xfIndex)
	{
		int key = 3;
		string styleName = null;
		bool isDefault = true;
		bool isHidden = false;

		// 15 is the starting style index and the value the default checks compare against.
		xfIndex = 15;
		rowCount = 1;

		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				string attribute = this.reader.LocalName.ToLower();

				if (attribute == FilePassRecord.b("", key))
				{
					// Unlike in ParseColumn, the row style name is used without lowercasing.
					styleName = this.reader.Value;
				}
				else if (attribute == FilePassRecord.b("", key))
				{
					rowCount = int.Parse(this.reader.Value);
				}
				else if (attribute == FilePassRecord.b("", key))
				{
					string value = this.reader.Value;

					if (value == FilePassRecord.b("", key))
					{
						isDefault = true;
					}
					else if (value == FilePassRecord.b("", key))
					{
						isDefault = false;
						isHidden = true;
					}
					else if (value == FilePassRecord.b("", key))
					{
						isDefault = false;
						isHidden = false;
					}
				}
			}

			// MoveToElement returns the reader from the last attribute to the row element, so
			// ParseRow can test IsEmptyElement and read its children.
			this.reader.MoveToElement();
		}

		// 13.68 is the height used when no style is found; a style found in xtl under the
		// attribute's name supplies height and the auto-height flag.
		double height = 13.68;
		bool autoHeight = true;

		if (styleName != null && styleName != "")
		{
			StyleEntry style = (StyleEntry)this.context.xtl[styleName];
			if (style != null)
			{
				height = style.kew();
				autoHeight = style.kex();
			}
		}

		// The style index does not come from the style attribute but from the msk name of the
		// entry azkq returns for this element's first row, mapped to an int through xtk.
		CellAddress rowInfo = this.sheetInfo.azkq(this.currentRow + 1);
		if (rowInfo != null && rowInfo.msk != null)
		{
			object styleXf = this.context.xtk[rowInfo.msk];
			if (styleXf != null)
			{
				xfIndex = (int)styleXf;
			}
		}

		// The grid's deepest row outline level is raised before the default check, so skipped rows
		// still count.
		if (this.outlineLevel > this.grid.xkv())
		{
			this.grid.xku((byte)this.outlineLevel);
		}

		// Rows with default settings are not written.
		if (this.outlineLevel == 0 && Math.Abs(height * 20.0 - this.grid.xkd()) <= 1.0 && xfIndex == 15 && isDefault)
		{
			// Example: height 13.68 gives 273.6, which matches any xkd value from 272.6 to 274.6.
			return;
		}

		for (int offset = 0; offset < rowCount; offset++)
		{
			// Each of the rowCount rows gets the same settings; height is stored as height times
			// 20 rounded to the nearest whole number, e.g. 13.68 becomes 274.
			GridRow row = this.grid.xki().abyt(this.currentRow + offset + 1, false, false);
			row.ibj((byte)this.outlineLevel);
			row.ibt(xfIndex);
			row.ibj((ushort)(height * 20.0 + 0.5));
			row.ibk(autoHeight);
			row.ibm(!isDefault);
			row.ibl(isHidden);
		}
	}

	/// <summary>
	/// Parses a cell.
	/// </summary>
	/// <param name="rowCount">Number of rows of the enclosing row element.</param>
	/// <param name="rowXfIndex">Style index of the enclosing row.</param>
	/// <param name="ignoreStyle">Whether a cell without value keeps no style of its own.</param>
	private void ParseCell(int rowCount, int rowXfIndex, bool ignoreStyle)
	{
		int key = 0;
		int columnSpan = 1;
		string styleName = null;
		string dataType = null;
		string data = null;
		string formula = null;
		int mergedRows = 1;
		int mergedColumns = 1;
		int formulaRow = -1;
		int formulaColumn = -1;
		Cell3 cell = null;
		bool hasFormula = false;
		bool merged = false;

		// The counter moves on first, so currentColumn is this cell's first column for the rest of
		// the method.
		this.currentColumn++;

		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				string attribute = this.reader.LocalName.ToLower();

				// The attribute table is built once into LookupTables.bamb; attributes missing
				// from it are passed over with continue, since attributes have no subtree to skip.
				if (LookupTables.bamb == null)
				{
					Dictionary<string, int> attributes = new Dictionary<string, int>(12);
					attributes.Add(FilePassRecord.b("", key), 0);
					attributes.Add(FilePassRecord.b("", key), 1);
					attributes.Add(FilePassRecord.b("", key), 2);
					attributes.Add(FilePassRecord.b("", key), 3);
					attributes.Add(FilePassRecord.b("", key), 4);
					attributes.Add(FilePassRecord.b("", key), 5);
					attributes.Add(FilePassRecord.b("", key), 6);
					attributes.Add(FilePassRecord.b("", key), 7);
					attributes.Add(FilePassRecord.b("", key), 8);
					attributes.Add(FilePassRecord.b("", key), 9);
					attributes.Add(FilePassRecord.b("", key), 10);
					attributes.Add(FilePassRecord.b("", key), 11);
					LookupTables.bamb = attributes;
				}

				int attributeIndex;
				if (!LookupTables.bamb.TryGetValue(attribute, out attributeIndex))
				{
					continue;
				}

				// int.Parse throws FormatException for non-numeric text in any numeric attribute,
				// and this method does not catch it.
				switch (attributeIndex)
				{
					case 0:
						formulaColumn = int.Parse(this.reader.Value);
						break;

					case 1:
						formulaRow = int.Parse(this.reader.Value);
						break;

					case 2:
						columnSpan = int.Parse(this.reader.Value);
						break;

					case 3:
						if (this.reader.Value != null && this.reader.Value != "")
						{
							styleName = this.reader.Value;
						}
						break;

					case 4:
						dataType = this.reader.Value;
						break;

					case 5:
					// Four attribute names all feed data; if more than one is present, the last
					// one read wins.
					case 6:
					case 7:
					case 8:
						data = this.reader.Value;
						break;

					case 9:
						mergedColumns = int.Parse(this.reader.Value);
						break;

					case 10:
						mergedRows = int.Parse(this.reader.Value);
						break;

					case 11:
						formula = this.reader.Value;
						break;
				}
			}

			// Returning to the element lets the IsEmptyElement test and the child loop below work
			// on the cell element itself.
			this.reader.MoveToElement();
		}

		// A value type or a formula makes this a value cell; otherwise only styles are handled,
		// and only when ignoreStyle is false.
		if (dataType != null || formula != null)
		{
			// A cell with a value or a formula.
			int xfIndex = 15;

			// A named style missing from xtk leaves 15; with no style name the column's style from
			// azko is used instead.
			if (styleName != null)
			{
				object styleXf = this.context.xtk[styleName];
				if (styleXf != null)
				{
					xfIndex = (int)styleXf;
				}
			}
			else
			{
				xfIndex = this.sheetInfo.azko(this.currentColumn);
			}

			// The cell is created before the value is known, so it exists for the child handling
			// and merge code below.
			cell = this.grid.xky(this.currentRow, this.currentColumn, false);
			cell.aiqy(xfIndex);
			hasFormula = false;

			try
			{
				if (formula == null)
				{
					hasFormula = cell.airf();
				}
				else
				{
					// Without both position attributes, the normalized formula is set only when
					// longer than one character, so null or a bare '=' is dropped; with both, it
					// is set together with formulaRow and formulaColumn.
					if (formulaRow == -1 || formulaColumn == -1)
					{
						string normalized = NormalizeFormula(formula, this.worksheet.fff());
						if (normalized != null && normalized.Length > 1)
						{
							cell.aisd(normalized);
						}
					}
					else
					{
						cell.aiqv(NormalizeFormula(formula, this.worksheet.fff()), formulaRow, formulaColumn);
					}

					// hasFormula becomes true only after the formula was set; the empty catch
					// swallows any exception, leaving hasFormula false for a failed formula.
					hasFormula = true;
				}
			}
			catch
			{
			}

			// When hasFormula is true each typed value goes through the object overload of aiqv;
			// otherwise through the typed aiqv or aiqu overload.
			if (dataType != null)
			{
				if (LookupTables.bamc == null)
				{
					Dictionary<string, int> types = new Dictionary<string, int>(7);
					types.Add(FilePassRecord.b("", key), 0);
					types.Add(FilePassRecord.b("", key), 1);
					types.Add(FilePassRecord.b("", key), 2);
					types.Add(FilePassRecord.b("", key), 3);
					types.Add(FilePassRecord.b("", key), 4);
					types.Add(FilePassRecord.b("", key), 5);
					types.Add(FilePassRecord.b("", key), 6);
					LookupTables.bamc = types;
				}

				int typeIndex;
				if (LookupTables.bamc.TryGetValue(dataType, out typeIndex))
				{
					switch (typeIndex)
					{
						case 0:
							// The boolean is true only when the lowercased data equals the fixed
							// text.
							if (hasFormula)
							{
								cell.aiqv((object)(data.ToLower() == FilePassRecord.b("", key)));
							}
							else
							{
								cell.aiqv(data.ToLower() == FilePassRecord.b("", key));
							}
							break;

						case 1:
							try
							{
								if (hasFormula)
								{
									cell.aiqv((object)DateTime.Parse(data));
								}
								else
								{
									// Without a formula every 'T' in the text becomes a space
									// before DateTime.Parse; text that still fails to parse is
									// ignored by the empty catch.
									data = data.Replace('T', ' ');
									cell.aiqu(DateTime.Parse(data));
								}
							}
							catch
							{
							}
							break;

						case 2:
							// Any exception from alde, aldb or the setter is swallowed here and in
							// the next case, so the cell keeps no value from data.
							try
							{
								if (hasFormula)
								{
									cell.aiqv((object)NumberToText.alde(data));
								}
								else
								{
									cell.aiqv(NumberToText.alde(data));
								}
							}
							catch
							{
							}
							break;

						case 3:
						case 4:
						case 5:
							try
							{
								if (hasFormula)
								{
									cell.aiqv((object)NumberToText.aldb(data));
								}
								else
								{
									cell.aiqv(NumberToText.aldb(data));
								}
							}
							catch
							{
							}
							break;

						case 6:
							if (data != null)
							{
								if (hasFormula)
								{
									cell.aiqv((object)data);
								}
								else
								{
									cell.aiqu(data);
								}
							}
							break;
					}
				}
			}
		}
		else if (!ignoreStyle)
		{
			// A cell without value: only its style is applied.
			int xfIndex = 15;
			// A style name missing from xtk falls back to 15.
			if (styleName != null && this.context.xtk[styleName] != null)
			{
				xfIndex = (int)this.context.xtk[styleName];
			}

			// columnStyles marks, per spanned column, whether the cell must store xfIndex; -1
			// means it does not.
			int[] columnStyles = new int[columnSpan];
			bool styled = false;

			for (int column = 0; column < columnSpan; column++)
			{
				columnStyles[column] = -1;

				if (styleName != null)
				{
					// With a named style a column is written only if the style differs from what
					// it would inherit: the row's index when it is not 15, else the column's index
					// from azkn; e.g. row 15, column 20 and cell style 20 write nothing.
					int inherited = rowXfIndex == 15 ? this.sheetInfo.azkn(this.currentColumn + column) : rowXfIndex;
					if (inherited != xfIndex)
					{
						columnStyles[column] = xfIndex;
						styled = true;
					}
				}
				else if (rowXfIndex != 15)
				{
					// Without a style name xfIndex is 15, and it is written only where the row has
					// another index, so those cells get 15 explicitly.
					columnStyles[column] = xfIndex;
					styled = true;
				}
			}

			if (styled)
			{
				// Marked columns are written for every row of the row element; the first cell is
				// kept as cell only when column 0 was marked.
				for (int rowOffset = 0; rowOffset < rowCount; rowOffset++)
				{
					for (int columnOffset = 0; columnOffset < columnSpan; columnOffset++)
					{
						if (columnStyles[columnOffset] == -1)
						{
							continue;
						}

						Cell3 styledCell = this.grid.xky(this.currentRow + rowOffset, this.currentColumn + columnOffset, false);
						styledCell.aiqy(xfIndex);

						if (columnOffset == 0 && rowOffset == 0)
						{
							cell = styledCell;
						}
					}
				}
			}
		}

		// Merged range.
		if (mergedColumns != 1 || mergedRows != 1)
		{
			merged = true;
			// The merge is recorded even when no cell object exists; merged also stops the
			// column-repeat copy near the end.
			this.grid.xkn(this.currentRow, this.currentColumn, mergedRows, mergedColumns);

			// When the top-left cell has a style other than -1 or 15 and aafm() of its style is
			// true, its style index goes into every other cell of the area, e.g. three cells for a
			// 2 by 2 merge.
			if (cell != null && cell.aisc() != -1 && cell.aisc() != 15)
			{
				AnimationStep style = cell.airy();
				if (style.aafm())
				{
					for (int rowOffset = 0; rowOffset < mergedRows; rowOffset++)
					{
						for (int columnOffset = 0; columnOffset < mergedColumns; columnOffset++)
						{
							if (rowOffset + columnOffset != 0)
							{
								this.grid.xky(this.currentRow + rowOffset, this.currentColumn + columnOffset, false).aiqy(cell.aisc());
							}
						}
					}
				}
			}
		}

		// An empty cell element ends here, so run handling and the column-repeat copy below only
		// happen for cells with children; currentColumn still moves to the last spanned column.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			this.currentColumn += columnSpan - 1;
			return;
		}

		// Inserted text runs.
		ArrayList runs = new ArrayList();
		// runs collects TextItem pieces from the child elements; ApplyRuns writes them only after
		// all children are read.
		this.reader.Read();

		while (ElementChecker.admg(this.reader))
		{
			string childName = this.reader.LocalName.ToLower();

			// Child element names map to seven handlers through LookupTables.bamd, built on first
			// use.
			if (LookupTables.bamd == null)
			{
				Dictionary<string, int> children = new Dictionary<string, int>(7);
				children.Add(FilePassRecord.b("", key), 0);
				children.Add(FilePassRecord.b("", key), 1);
				children.Add(FilePassRecord.b("", key), 2);
				children.Add(FilePassRecord.b("", key), 3);
				children.Add(FilePassRecord.b("", key), 4);
				children.Add(FilePassRecord.b("", key), 5);
				children.Add(FilePassRecord.b("", key), 6);
				LookupTables.bamd = children;
			}

			int childIndex;
			if (!LookupTables.bamd.TryGetValue(childName, out childIndex))
			{
				this.reader.Skip();
				continue;
			}

			switch (childIndex)
			{
				case 0:
					this.ReadRichRuns(runs, null, cell, mergedRows, mergedColumns);
					break;

				case 1:
					this.cellParser.aqml(this.worksheet, FilePassRecord.b("", key), this.currentRow, this.currentColumn, this.reader);
					break;

				case 2:
					this.cellParser.aqml(this.worksheet, FilePassRecord.b("", key), this.currentRow, this.currentColumn, this.reader);
					break;

				case 3:
					this.cellParser.aqml(this.worksheet, FilePassRecord.b("", key), this.currentRow, this.currentColumn, this.reader);
					break;

				case 4:
					this.cellParser.aqml(this.worksheet, (string)null, this.currentRow, this.currentColumn, this.reader);
					break;

				case 5:
					// Text content is read only when no type or one specific type was given; other
					// typed cells skip it and keep the value from the data attribute.
					if (dataType == null || dataType == FilePassRecord.b("", key))
					{
						this.ReadTextRuns(cell, runs, rowCount, columnSpan);
					}
					else
					{
						this.reader.Skip();
					}
					break;

				case 6:
				{
					// The record for this cell is found by akfa from row and column, then passed
					// with the reader to dataReader.msq.
					int recordIndex = this.worksheet.fey().akfa(this.currentRow, this.currentColumn);
					this.dataReader.msq((BiffRecord)this.worksheet.fey().akez(recordIndex).fpq(), this.reader);
					break;
				}

				default:
					this.reader.Skip();
					break;
			}
		}

		// With no runs, the specific type and no data attribute, the cell gets an empty string:
		// through the object overload when airf() is true, otherwise through aiqu when aiqz() is
		// true.
		if (runs.Count == 0)
		{
			if (dataType == FilePassRecord.b("", key) && data == null)
			{
				if (cell.airf())
				{
					cell.aiqu((object)"", (byte)0);
				}
				else if (cell.aiqz())
				{
					cell.aiqu("");
				}
			}
		}
		else
		{
			// Runs can come from a value-less cell that got no style, so the cell is created here
			// when needed.
			if (cell == null)
			{
				cell = this.grid.xky(this.currentRow, this.currentColumn, false);
			}

			this.ApplyRuns(cell, runs);
		}

		// Repeat the cell over the following columns.
		if (cell != null && columnSpan > 1 && !merged)
		{
			// Without a merge, a cell spanning several columns is copied into each following
			// column with aisd, e.g. span 3 at column 4 fills columns 5 and 6.
			Cell3 source = cell;
			for (int offset = 1; offset < columnSpan; offset++)
			{
				cell = this.grid.xki().abyt(this.currentRow, this.currentColumn + offset, false, false, false);
				cell.aisd(source);
			}
		}

		// currentColumn ends on the cell's last spanned column, so the next cell starts after it.
		this.currentColumn += columnSpan - 1;
	}

	/// <summary>
	/// Converts a formula to the internal syntax.
	/// </summary>
	/// <param name="formula">Formula text.</param>
	/// <param name="sheetName">Name of the current sheet.</param>
	/// <returns>Converted formula or null.</returns>
	internal static string NormalizeFormula(string formula, string sheetName)
	{
		int key = 7;

		// A formula starting with the first fixed prefix is returned with that prefix removed and
		// no other change.
		if (formula.StartsWith(FilePassRecord.b("", key)))
		{
			return formula.Substring(FilePassRecord.b("", key).Length);
		}

		StringBuilder builder = new StringBuilder();
		int position = 0;

		// Two other prefixes are skipped by position only, 5 or 3 characters, without rewriting
		// them.
		if (formula.StartsWith(FilePassRecord.b("", key)))
		{
			position = 5;
		}
		else if (formula.StartsWith(FilePassRecord.b("", key)))
		{
			position = 3;
		}

		// Nothing left after the prefix gives null.
		if (formula.Length <= position)
		{
			return null;
		}

		// An '=' is added only when the remaining text does not already start with one.
		if (formula[position] != '=')
		{
			builder.Append('=');
		}

		for (; position < formula.Length; position++)
		{
			char current = formula[position];

			if (current == '"')
			{
				// String literal is copied as it is.
				builder.Append(current);
				// The inner loop stops on the closing quote and the outer loop's increment moves
				// past it; an unclosed literal is copied to the end.
				position++;

				while (position < formula.Length)
				{
					current = formula[position];
					builder.Append(current);

					if (current == '"')
					{
						break;
					}

					position++;
				}
			}
			else if (current == ';')
			{
				// Semicolons outside string literals and brackets become commas, e.g. 1;2 becomes
				// 1,2.
				builder.Append(',');
			}
			else if (current != '[')
			{
				builder.Append(current);
			}
			else
			{
				// For '[' the matching ']' is searched outside quotes; without one the '[' is
				// copied as an ordinary character.
				int end = IndexOfUnquoted(']', formula, position + 1);

				if (end == -1)
				{
					builder.Append(current);
					continue;
				}

				string reference = formula.Substring(position + 1, end - (position + 1));

				// A reference containing the fixed marker text is replaced as a whole by a fixed
				// text.
				if (reference.IndexOf(FilePassRecord.b("", key)) != -1)
				{
					builder.Append(FilePassRecord.b("", key));
				}
				else
				{
					// A colon outside quotes makes it a range; e.g. [.A1:.B2] becomes A1:B2 when
					// the marker check does not match.
					int colon = IndexOfUnquoted(':', reference, 0);

					if (colon != -1)
					{
						AppendRange(builder, sheetName, reference.Substring(0, colon), reference.Substring(colon + 1));
					}
					else
					{
						AppendReference(builder, reference);
					}
				}

				// position lands on ']' and the loop increment steps past it.
				position = end;
			}
		}

		return builder.ToString();
	}

	/// <summary>
	/// Splits a text at the first separator outside of quotes.
	/// </summary>
	private static string[] SplitUnquoted(char separator, string text)
	{
		// Only the first separator outside quotes splits, so the result has one or two parts; e.g.
		// '.' in 'a.b'.A1 gives 'a.b' and A1.
		int index = IndexOfUnquoted(separator, text, 0);

		if (index == -1)
		{
			return new string[] { text };
		}

		return new string[] { text.Substring(0, index), text.Substring(index + 1) };
	}

	/// <summary>
	/// Finds a character outside of quoted parts of a text.
	/// </summary>
	/// <returns>Position of the character or -1.</returns>
	private static int IndexOfUnquoted(char target, string text, int index)
	{
		while (index < text.Length)
		{
			char current = text[index];

			// Double- and single-quoted spans are skipped whole, the closing quote being passed by
			// the index++ below; an unclosed quote runs to the end and gives -1.
			if (current == '"')
			{
				index++;
				while (index < text.Length && text[index] != '"')
				{
					index++;
				}
			}
			else if (current == '\'')
			{
				index++;
				while (index < text.Length && text[index] != '\'')
				{
					index++;
				}
			}
			else if (current == target)
			{
				return index;
			}

			index++;
		}

		return -1;
	}

	/// <summary>
	/// Appends a range reference.
	/// </summary>
	private static void AppendRange(StringBuilder builder, string sheetName, string start, string end)
	{
		string[] parts = SplitUnquoted('.', start);
		// An empty or missing sheet part leaves startSheet null, so .A1 gives no sheet and the
		// cell A1.
		string startSheet = (parts.Length == 1 || parts[0] == "") ? null : parts[0];
		bool needsQuotes = false;

		if (startSheet != null)
		{
			// A leading '$' and then surrounding single quotes are removed, e.g. $'Data' becomes
			// Data.
			if (startSheet[0] == '$')
			{
				startSheet = startSheet.Substring(1);
			}

			if (startSheet[0] == '\'')
			{
				startSheet = startSheet.Substring(1, startSheet.Length - 2);
			}

			// needsQuotes comes from ShapeMath.aavi for either sheet name; once true it stays
			// true.
			needsQuotes = ShapeMath.aavi(startSheet);
		}

		string startCell = parts.Length == 1 ? start : parts[1];

		parts = end.Split('.');
		string endSheet = (parts.Length == 1 || parts[0] == "") ? null : parts[0];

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

			if (!needsQuotes)
			{
				needsQuotes = ShapeMath.aavi(endSheet);
			}
		}

		string endCell = parts.Length == 1 ? end : parts[1];

		// A sheet prefix is written only if either end names a sheet; e.g. $'Data'.A1 to .B2 gives
		// Data!A1:B2 when aavi returns false.
		if (startSheet != null || endSheet != null)
		{
			if (needsQuotes)
			{
				builder.Append('\'');
			}

			if (startSheet != null)
			{
				// Different start and end sheets are written as start:end; when only the end has a
				// sheet, sheetName is used as the start unless it equals that sheet.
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

			if (needsQuotes)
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
	/// Appends a single cell reference.
	/// </summary>
	private static void AppendReference(StringBuilder builder, string reference)
	{
		int key = 10;

		if (reference.IndexOf(FilePassRecord.b("", key)) != -1)
		{
			builder.Append(FilePassRecord.b("", key));
			return;
		}

		// With no dot outside quotes the reference is copied as is; a leading dot is just dropped,
		// e.g. .A1 becomes A1.
		int dot = IndexOfUnquoted('.', reference, 0);

		if (dot == -1)
		{
			builder.Append(reference);
			return;
		}

		if (dot == 0)
		{
			builder.Append(reference.Substring(1));
			return;
		}

		string[] parts = new string[2];
		parts[0] = reference.Substring(0, dot);
		parts[1] = reference.Substring(dot + 1);

		// A leading '$' on the sheet part is removed before the quote checks.
		if (parts[0][0] == '$')
		{
			parts[0] = parts[0].Substring(1);
		}

		if (parts[0][0] == '\'')
		{
			// A fully quoted sheet name is kept with its quotes.
			if (parts[0][parts[0].Length - 1] == '\'')
			{
				builder.Append(parts[0]);
			}
			else
			{
				// Otherwise the text up to the last quote goes into brackets; e.g.
				// 'file'#$Sheet1.A1 becomes '[file]Sheet1'!A1, as the character after the quote is
				// not '$' and three characters are skipped.
				int quote = parts[0].LastIndexOf('\'');

				if (quote == -1)
				{
					builder.Append(parts[0]);
				}
				else
				{
					builder.Append('\'');
					builder.Append('[');
					builder.Append(parts[0].Substring(1, quote - 1));
					builder.Append(']');

					if (parts[0][quote + 1] == '$')
					{
						builder.Append(parts[0].Substring(quote + 2));
					}
					else
					{
						builder.Append(parts[0].Substring(quote + 3));
					}

					builder.Append('\'');
				}
			}
		}
		else if (ShapeMath.aavi(parts[0]))
		{
			// An unquoted name is quoted only when ShapeMath.aavi returns true for it.
			builder.Append('\'');
			builder.Append(parts[0]);
			builder.Append('\'');
		}
		else
		{
			builder.Append(parts[0]);
		}

		// '!' joins the sheet part and the cell part.
		builder.Append('!');
		builder.Append(parts[1]);
	}

	/// <summary>
	/// Writes the collected text runs into a cell.
	/// </summary>
	/// <param name="a_sheet">Cell.</param>
	/// <param name="a_list">List of all text elements in a cell.</param>
	private void ApplyRuns(Cell3 a_sheet, ArrayList a_list)
	{
		// A single run becomes the plain cell value with no formats, through the object overload
		// when airf() is true, as ParseCell does for formula cells.
		if (a_list.Count == 1)
		{
			if (a_sheet.airf())
			{
				a_sheet.aiqv((object)((TextItem)a_list[0]).msl);
			}
			else
			{
				a_sheet.aiqu(((TextItem)a_list[0]).msl);
			}

			return;
		}

		StringBuilder text = new StringBuilder();
		ArrayList formats = new ArrayList();

		for (int i = 0; i < a_list.Count; i++)
		{
			TextItem run = (TextItem)a_list[i];
			// Each run gets a ShapeItem starting at the text length so far, e.g. runs ab and cde
			// give formats at 0 length 2 and at 2 length 3 over abcde.
			ShapeItem format = new ShapeItem(text.Length, run.msl.Length, this.context.xtj.ras(), false);
			formats.Add(format);
			text.Append(run.msl);

			// A run without its own font takes aage() of the cell's style from airy.
			if (run.msm != null)
			{
				format.avgz().aahy(run.msm);
			}
			else
			{
				format.avgz().aahy(a_sheet.airy().aage());
			}
		}

		a_sheet.aiqu(text.ToString(), formats);
	}

	/// <summary>
	/// Processes cell content.
	/// </summary>
	/// <param name="a_sheet">Cell.</param>
	/// <param name="a_list">List of all text elements in a cell.</param>
	/// <param name="a_addRow">Number of rows.</param>
	/// <param name="a_addCol">Number of columns.</param>
	internal void ReadTextRuns(Cell3 a_sheet, ArrayList a_list, int a_addRow, int a_addCol)
	{
		int key = 8;

		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		// Text already collected gets the fixed separator appended to its last item before this
		// element's text is added.
		if (a_list.Count != 0)
		{
			TextItem last = (TextItem)a_list[a_list.Count - 1];
			last.msl = last.msl + FilePassRecord.b("", key);
			a_list[a_list.Count - 1] = last;
		}

		this.reader.Read();

		// The loop reads until this element's end tag, which ReadEndElement then consumes;
		// whitespace adds the fixed text as its own item, text nodes add their value, other nodes
		// are skipped.
		while (this.reader.NodeType != XmlNodeType.EndElement)
		{
			if (this.reader.NodeType == XmlNodeType.Whitespace)
			{
				TextItem space = new TextItem();
				space.msl = FilePassRecord.b("", key);
				a_list.Add(space);
				this.reader.Skip();
				continue;
			}

			this.reader.MoveToContent();

			if (this.reader.NodeType == XmlNodeType.Element)
			{
				string name = this.reader.LocalName.ToLower();

				// Nested runs go to ReadRichRuns with no enclosing font; the other name goes to
				// ReadCellContent, which writes straight into the cell.
				if (name == FilePassRecord.b("", key))
				{
					this.ReadRichRuns(a_list, null, a_sheet, a_addRow, a_addCol);
				}
				else if (name == FilePassRecord.b("", key))
				{
					this.ReadCellContent(a_sheet, null, a_addRow, a_addCol);
				}
				else
				{
					this.reader.Skip();
				}
			}
			else
			{
				if (this.reader.NodeType == XmlNodeType.Text)
				{
					TextItem item = new TextItem();
					item.msl = this.reader.Value;
					a_list.Add(item);
				}

				this.reader.Skip();
			}
		}

		this.reader.ReadEndElement();
	}

	/// <summary>
	/// Processes a formatted text run and its nested runs.
	/// </summary>
	/// <param name="a_list">List of strings and formats.</param>
	/// <param name="a_oldlFile">Font of the enclosing run.</param>
	/// <param name="a_sheet">Cell.</param>
	/// <param name="a_addRow">Number of rows.</param>
	/// <param name="a_addCol">Number of columns.</param>
	internal void ReadRichRuns(ArrayList a_list, ContentItem a_oldlFile, Cell3 a_sheet, int a_addRow,
		int a_addCol)
	{
		int key = 18;
		TextItem subnode = new TextItem();

		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				// The font comes from xto by the attribute value; this attribute name is compared
				// without lowercasing.
				if (this.reader.LocalName == FilePassRecord.b("", key))
				{
					subnode.msm = (ContentItem)this.context.xto[this.reader.Value];
				}
			}

			this.reader.MoveToElement();
		}

		// An empty run element adds nothing to the list, even when it named a font.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		this.reader.Read();

		while (this.reader.NodeType != XmlNodeType.EndElement)
		{
			// One TextItem carries this element's font; each whitespace or text node sets its text
			// and adds it to the list again.
			if (this.reader.NodeType == XmlNodeType.Whitespace)
			{
				subnode.msl = FilePassRecord.b("", key);
				a_list.Add(subnode);
				this.reader.Skip();
				continue;
			}

			this.reader.MoveToContent();

			if (this.reader.NodeType == XmlNodeType.Element)
			{
				string name = this.reader.LocalName.ToLower();

				if (name == FilePassRecord.b("", key))
				{
					// Nested runs receive this run's font as a_oldlFile and look up their own
					// font.
					this.ReadRichRuns(a_list, subnode.msm, a_sheet, a_addRow, a_addCol);
				}
				else if (name == FilePassRecord.b("", key))
				{
					this.ReadCellContent(a_sheet, subnode.msm, a_addRow, a_addCol);
				}
				else
				{
					this.reader.Skip();
				}
			}
			else
			{
				if (this.reader.NodeType == XmlNodeType.Text)
				{
					subnode.msl = this.reader.Value;
					a_list.Add(subnode);
				}

				this.reader.Skip();
			}
		}

		this.reader.ReadEndElement();
	}

	/// <summary>
	/// Reads an element's text into a cell, adding a link when a target is given.
	/// </summary>
	/// <param name="a_sheet">Cell.</param>
	/// <param name="a_font">Font of the text or null.</param>
	/// <param name="a_addRow">Number of rows.</param>
	/// <param name="a_addCol">Number of columns.</param>
	internal void ReadCellContent(Cell3 a_sheet, ContentItem a_font, int a_addRow, int a_addCol)
	{
		int key = 8;
		string target = null;

		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				// The target attribute is matched by exact name.
				if (this.reader.LocalName == FilePassRecord.b("", key))
				{
					target = this.reader.Value;
				}
			}

			this.reader.MoveToElement();
		}

		// ReadElementString consumes the whole element and returns its text.
		string text = this.reader.ReadElementString();

		if (target != null && target != "")
		{
			SheetLayout layout = this.sheetInfo.azkg.fgl();

			// A target starting with '#' loses it; dots become '!', e.g. #Sheet1.A1 becomes
			// Sheet1!A1, and a name known to hsl gets the fixed text and that entry's fic()
			// appended.
			if (target[0] == '#')
			{
				target = target.Substring(1);

				if (target.IndexOf('.') != -1)
				{
					target = target.Replace('.', '!');
				}
				else if (this.context.xtj.ras().hsl(target) != null)
				{
					target = target + FilePassRecord.b("", key) + this.context.xtj.ras().hsl(target).fic();
				}
			}

			// aiex gets the current position, the row and column counts and the target; the index
			// it returns selects the entry that apdb gives the text.
			int index = layout.aiex(this.currentRow, this.currentColumn, a_addRow, a_addCol, target);
			layout.aiew(index).apdb(text);
		}

		// The cell value is the element text whether or not a link was made.
		a_sheet.aiqu(text);

		// A font from an enclosing run is applied by taking airx() of the cell, setting its aage()
		// font and storing the style back.
		if (a_font != null)
		{
			AnimationStep style = a_sheet.airx();
			style.aage().aahy(a_font);
			a_sheet.aiqu(style);
		}
	}
	#endregion

}
