/*
 * Streams one worksheet's XML through an XmlTextReader and writes its columns, rows, cells,
 * merges, text runs and links into the worksheet's record table. ParseWorksheet sends top-level
 * elements to the column and row readers. The container readers and group readers call each other
 * recursively, and the group readers raise the shared outlineLevel for everything nested inside
 * them. currentRow and currentColumn hold the zero-based index of the last row or column consumed,
 * and each reader advances them by its repeat count. Cell formulas are rewritten by
 * QualifyReference before they are applied.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;

partial class WorksheetReader
{
	XmlTextReader reader;
	WorkbookContext4 context;
	SheetData sheetData;
	/// <summary>
	/// Nesting depth of the group elements currently open. It is raised on entry to ReadColumnGroup
	/// or ReadRowGroup and lowered on exit, so every column and row read inside takes that depth as
	/// its outline level.
	/// </summary>
	int outlineLevel;
	/// <summary>
	/// Both start at -1 so that the first increment gives index 0. Afterwards each holds the index
	/// of the last row or column already consumed.
	/// </summary>
	int currentRow;
	int currentColumn;
	Worksheet2 worksheet;
	RecordTable3 records;
	RichTextParser richTextParser;
	SpreadsheetXmlReader xmlReader;

	/// <summary>
	/// The helpers are bound to the same context. The reader and the sheet state are set only by
	/// ParseWorksheet, so the other readers depend on that call having run first.
	/// </summary>
	internal WorksheetReader(WorkbookContext4 context)
	{
		this.context = context;
		this.richTextParser = new RichTextParser(context);
		this.xmlReader = new SpreadsheetXmlReader(context);
	}

	void ResetPosition()
	{
		this.currentRow = this.currentColumn = -1;
		this.outlineLevel = 0;
	}

	/// <summary>
	/// Binds the reader and the target sheet, then resets the position before walking the children.
	/// Every later reader uses the fields set here.
	/// </summary>
	internal void ParseWorksheet(XmlTextReader reader, SheetData sheetData)
	{
		this.reader = reader;
		this.sheetData = sheetData;
		this.worksheet = sheetData.bbom;
		this.records = sheetData.bbom.loi();
		this.ResetPosition();
		// An empty element has no children, so Skip moves past it and the caller's loop continues
		// cleanly.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string name = reader.LocalName.ToLower();
			// The name-to-case table is built on first use and kept in a static field, so later
			// worksheets reuse it. Element names are lowercased before lookup.
			if (LookupTables.bcqj == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(6);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 0);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 1);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 2);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 3);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 4);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 5);
				LookupTables.bcqj = elements;
			}
			int kind;
			// An unrecognised element is skipped together with its whole subtree, which keeps the
			// loop at sibling level.
			if (!LookupTables.bcqj.TryGetValue(name, out kind))
			{
				reader.Skip();
				continue;
			}
			switch (kind)
			{
				case 0:
					this.ReadColumn();
					break;
				case 1:
					this.ReadRow();
					break;
				case 2:
					this.ReadRowContainer();
					break;
				case 3:
					this.ReadColumnContainer();
					break;
				case 4:
					this.ReadColumnGroup();
					break;
				case 5:
					this.ReadRowGroup();
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Unlike ReadColumnGroup, this reader leaves outlineLevel unchanged. Nested containers and
	/// groups are handled by recursion.
	/// </summary>
	void ReadColumnContainer()
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				this.ReadColumn();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				this.ReadColumnContainer();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				this.ReadColumnGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
	}

	void ReadColumnGroup()
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		// The level is raised only for non-empty groups. It is lowered again after the last child,
		// so the increments and decrements stay balanced across the recursion.
		this.outlineLevel++;
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
			{
				this.ReadColumn();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
			{
				this.ReadColumnContainer();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
			{
				this.ReadColumnGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
		this.outlineLevel--;
	}

	/// <summary>
	/// Converts points to pixels by multiplying by context.aytb and dividing by 72. The pixels are
	/// then expressed in units of workbook.tcl(). For example, 64.8 points with aytb 96 gives 86
	/// pixels; with tcl 7 and tfe 5, 86 ≥ 12, so the result is (86−5)·100/7 + 0.5 = 1157.64,
	/// truncated to 1157, giving 11.57.
	/// </summary>
	double PointsToCharacterWidth(double points)
	{
		int pixels = (int)(points * this.context.aytb / 72.0);
		Workbook2 workbook = this.context.aytc.afos();
		int charWidth = workbook.tcl();
		workbook.tdj();
		int padding = workbook.tfe();
		if (pixels >= charWidth + padding)
		{
			// Adding 0.5 before truncating rounds the width to two decimal places.
			return (double)((int)((double)(pixels - 5) * 100.0 / (double)charWidth + 0.5)) / 100.0;
		}
		// Widths smaller than one unit plus padding scale linearly. For example, 10 pixels with
		// 7+5 gives 0.833.
		return 1.0 * (double)pixels / (double)(charWidth + padding);
	}

	/// <summary>
	/// Reads the column attributes and then writes one record per repeated column, starting at
	/// currentColumn+1. Repeat defaults to 1 and visibility to true. One attribute chooses among
	/// three values: visible, hidden and collapsed, or hidden and not collapsed.
	/// </summary>
	void ReadColumn()
	{
		string styleName = null;
		int repeat = 1;
		bool visible = true;
		bool collapsed = false;
		while (this.reader.MoveToNextAttribute())
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				styleName = this.reader.Value.ToLower();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				// int.Parse throws on a malformed number, and nothing here catches it.
				repeat = int.Parse(this.reader.Value);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				_ = this.reader.Value;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				string value = this.reader.Value;
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					visible = true;
				}
				else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					visible = false;
					collapsed = true;
				}
				else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					visible = false;
					collapsed = false;
				}
			}
		}
		// Skip consumes the element and any children, so the column's content is never read.
		this.reader.Skip();
		// This default width is used when no style name is given. With a style, the width comes
		// from the format looked up by the lowercased name.
		double width = 64.8;
		if (styleName != null)
		{
			FormatInfo format = (FormatInfo)this.context.aytg[styleName];
			width = format.afdb();
		}
		// The table keeps the deepest outline level seen across all columns.
		if (this.outlineLevel > this.records.OutlineLevel())
		{
			this.records.OutlineLevel((byte)this.outlineLevel);
		}
		for (int index = 0; index < repeat; index++)
		{
			CellInfo info = this.sheetData.bbov(this.currentColumn + index + 1);
			int styleIndex = info.pkp;
			// A column that matches the sheet default gets no record. That means it is visible,
			// ungrouped, has a width within 0.0001 of sheetData.bbor and has style index 15.
			if (visible && this.outlineLevel == 0 && Math.Abs(width - this.sheetData.bbor) <= 0.0001 && styleIndex == 15)
			{
				continue;
			}
			CellRecord5 record = this.records.Styles().ardt(this.currentColumn + index + 1);
			record.xvx(this.PointsToCharacterWidth(width));
			record.xvx(styleIndex);
			record.xvx((byte)this.outlineLevel);
			record.xvv(!visible);
			record.xvx(collapsed);
		}
		// Advances past all repeated columns, including those skipped as default.
		this.currentColumn += repeat;
	}

	/// <summary>
	/// Same recursion as ReadColumnContainer but for rows. outlineLevel is left unchanged.
	/// </summary>
	void ReadRowContainer()
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				this.ReadRow();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				this.ReadRowContainer();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				this.ReadRowGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
	}

	/// <summary>
	/// Raises outlineLevel for every row read inside it and restores the level after the last
	/// child.
	/// </summary>
	void ReadRowGroup()
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		this.outlineLevel++;
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				this.ReadRow();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				this.ReadRowContainer();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				this.ReadRowGroup();
			}
			else
			{
				this.reader.Skip();
			}
		}
		this.outlineLevel--;
	}

	/// <summary>
	/// Attributes are read first, while the reader sits on the start tag. Only then is emptiness
	/// checked, on the element that MoveToElement restored.
	/// </summary>
	void ReadRow()
	{
		int repeat;
		int styleIndex;
		this.ReadRowAttributes(out repeat, out styleIndex);
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			// An empty row advances by its full repeat count and leaves currentColumn unchanged.
			this.currentRow += repeat;
			return;
		}
		// Cell values are written to the first of the repeated rows. Example: currentRow 4 and
		// repeat 3 puts cells at row 5, and the increment below ends at row 7.
		this.currentColumn = -1;
		this.currentRow++;
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				// The same cell reader handles both child names. Only the second passes covered =
				// true, which stops style-only cells from being written.
				this.ReadCell(repeat, styleIndex, false);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				this.ReadCell(repeat, styleIndex, true);
			}
			else
			{
				this.reader.Skip();
			}
		}
		this.currentRow += repeat - 1;
	}

	/// <summary>
	/// Produces the repeat count and style index for ReadRow. It also writes the row records unless
	/// the row matches the sheet default. Style index defaults to 15.
	/// </summary>
	void ReadRowAttributes(out int repeat, out int styleIndex)
	{
		string styleName = null;
		styleIndex = 15;
		repeat = 1;
		bool visible = true;
		bool collapsed = false;
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				string name = this.reader.LocalName.ToLower();
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
				{
					styleName = this.reader.Value;
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
				{
					repeat = int.Parse(this.reader.Value);
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
				{
					string value = this.reader.Value;
					if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
					{
						visible = true;
					}
					else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
					{
						visible = false;
						collapsed = true;
					}
					else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
					{
						visible = false;
						collapsed = false;
					}
				}
			}
			// Returns the reader from the last attribute to the element so that ReadRow's
			// IsEmptyElement check is valid.
			this.reader.MoveToElement();
		}
		double height = 13.68;
		bool customHeight = true;
		// The named style supplies only the height and the custom-height flag. An unknown name
		// leaves the 13.68 default in place.
		if (styleName != null && styleName != "")
		{
			ColumnFormat format = (ColumnFormat)this.context.ayte[styleName];
			if (format != null)
			{
				height = format.ashl();
				customHeight = format.ashm();
			}
		}
		// The style index comes from sheetData.bbow for the row, mapped through context.aytd, and
		// not from the row's own style name.
		CellReference5 reference = this.sheetData.bbow(this.currentRow + 1);
		if (reference != null && reference.annc != null)
		{
			object styleValue = this.context.aytd[reference.annc];
			if (styleValue != null)
			{
				styleIndex = (int)styleValue;
			}
		}
		// Keeps the deepest row outline level in the table, just as ReadColumn does for columns.
		if (this.outlineLevel > this.records.ThemeIndex())
		{
			this.records.ThemeIndex((byte)this.outlineLevel);
		}
		// Heights are compared in twentieths, so 13.68 becomes 273.6, and a difference of up to 1
		// from agqe() counts as the default. Returning here writes no record, but repeat has
		// already been set, so ReadRow still advances.
		if (this.outlineLevel == 0 && Math.Abs(height * 20.0 - this.records.agqe()) <= 1.0 && styleIndex == 15 && visible)
		{
			return;
		}
		for (int index = 0; index < repeat; index++)
		{
			CellRow row = this.records.agqj().wdc(this.currentRow + index + 1, false, false);
			row.akdi((byte)this.outlineLevel);
			row.akds(styleIndex);
			// Adding 0.5 rounds to the nearest twentieth. For example, 273.6 is stored as 274.
			row.akdi((ushort)(height * 20.0 + 0.5));
			row.akdq(customHeight);
			row.akdj(!visible);
			row.akdi(collapsed);
		}
	}

	/// <summary>
	/// Reads one cell: attributes, then the value or formula, the style, any merge, child content
	/// and repeats. currentColumn is incremented first so that it points at this cell, and repeat−1
	/// is added at the end.
	/// </summary>
	void ReadCell(int rowRepeat, int rowStyleIndex, bool covered)
	{
		int repeat = 1;
		string styleName = null;
		string valueType = null;
		string value = null;
		string formula = null;
		int rowsSpanned = 1;
		int columnsSpanned = 1;
		int arrayColumns = -1;
		int arrayRows = -1;
		this.currentColumn++;
		while (this.reader.MoveToNextAttribute())
		{
			string name = this.reader.LocalName.ToLower();
			// Static attribute table built on first use. Unknown attributes are passed over with
			// continue; no Skip is needed, because the reader is on an attribute node.
			if (LookupTables.bcqk == null)
			{
				Dictionary<string, int> attributes = new Dictionary<string, int>(12);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 7);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 8);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 9);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 10);
				attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 11);
				LookupTables.bcqk = attributes;
			}
			int attribute;
			if (!LookupTables.bcqk.TryGetValue(name, out attribute))
			{
				continue;
			}
			switch (attribute)
			{
				case 0:
					arrayRows = int.Parse(this.reader.Value);
					break;
				case 1:
					arrayColumns = int.Parse(this.reader.Value);
					break;
				case 2:
					repeat = int.Parse(this.reader.Value);
					break;
				case 3:
					if (this.reader.Value != null && this.reader.Value != "")
					{
						styleName = this.reader.Value;
					}
					break;
				case 4:
					valueType = this.reader.Value;
					break;
				case 5:
				// Four attributes all fill the same value. When several are present, the last one
				// in attribute order wins.
				case 6:
				case 7:
				case 8:
					value = this.reader.Value;
					break;
				case 9:
					columnsSpanned = int.Parse(this.reader.Value);
					break;
				case 10:
					rowsSpanned = int.Parse(this.reader.Value);
					break;
				case 11:
					formula = this.reader.Value;
					break;
			}
		}
		this.reader.MoveToElement();

		Cell4 cell = null;
		// A cell record is created only when there is a value type or a formula. Style-only cells
		// are handled in the else branch below.
		if (valueType != null || formula != null)
		{
			int styleIndex = 15;
			if (styleName != null)
			{
				object styleValue = this.context.aytd[styleName];
				if (styleValue != null)
				{
					styleIndex = (int)styleValue;
				}
			}
			else
			{
				// Without a named style, the cell inherits sheetData.bbou for its column.
				styleIndex = this.sheetData.bbou(this.currentColumn);
			}
			cell = this.records.agqz(this.currentRow, this.currentColumn, false);
			cell.SetPosition(styleIndex);
			bool hasFormula = false;
			// Any exception while applying the formula is discarded. If it happens before
			// hasFormula is set, the value is then stored as a plain value.
			try
			{
				if (formula == null)
				{
					// Without a formula, hasFormula reflects whether the cell already has a value.
					// A true result sends the typed value through StoreValue instead of uaw or
					// uax.
					hasFormula = cell.HasCellValue();
				}
				else
				{
					// Array bounds are used only when both attributes were given; each starts at
					// -1.
					if (arrayColumns != -1 && arrayRows != -1)
					{
						cell.SetRangeText(QualifyReference(formula, this.worksheet.loo()), arrayColumns, arrayRows);
					}
					else
					{
						string text = QualifyReference(formula, this.worksheet.loo());
						// Requires more than one character, so a lone "=" or a null from
						// QualifyReference is not applied.
						if (text != null && text.Length > 1)
						{
							cell.ApplyText(text);
						}
					}
					hasFormula = true;
				}
			}
			catch
			{
			}
			// The value type selects a parser. Each branch calls StoreValue when hasFormula is
			// true and uaw or uax otherwise. Parse failures in the date, duration and number
			// branches are swallowed, which leaves the cell without a value.
			if (valueType != null)
			{
				if (LookupTables.bcql == null)
				{
					Dictionary<string, int> valueTypes = new Dictionary<string, int>(7);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
					valueTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
					LookupTables.bcql = valueTypes;
				}
				int kind;
				if (LookupTables.bcql.TryGetValue(valueType, out kind))
				{
					switch (kind)
					{
						case 0:
							if (hasFormula)
							{
								// The boolean is true only when the lowercased value equals the
								// expected string.
								cell.StoreValue((object)(value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)));
							}
							else
							{
								cell.uax(value.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
							}
							break;
						case 1:
							try
							{
								if (hasFormula)
								{
									cell.StoreValue((object)DateTime.Parse(value));
								}
								else
								{
									value = value.Replace('T', ' ');
									cell.uaw(DateTime.Parse(value));
								}
							}
							catch
							{
							}
							break;
						case 2:
							try
							{
								if (hasFormula)
								{
									cell.StoreValue((object)SpreadsheetTextHelper.ParseDurationToDays(value));
								}
								else
								{
									cell.uax(SpreadsheetTextHelper.ParseDurationToDays(value));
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
									cell.StoreValue((object)SpreadsheetTextHelper.ParseInvariantDouble(value));
								}
								else
								{
									cell.uax(SpreadsheetTextHelper.ParseInvariantDouble(value));
								}
							}
							catch
							{
							}
							break;
						case 6:
							// A string value is stored only when one of the value attributes was
							// present.
							if (value != null)
							{
								if (hasFormula)
								{
									cell.StoreValue((object)value);
								}
								else
								{
									cell.uaw(value);
								}
							}
							break;
					}
				}
			}
		}
		else if (!covered)
		{
			int styleIndex = 15;
			if (styleName != null && this.context.aytd[styleName] != null)
			{
				styleIndex = (int)this.context.aytd[styleName];
			}
			// An entry of -1 means the column needs no record. Any other entry marks a cell whose
			// style differs from what it would otherwise inherit.
			int[] styles = new int[repeat];
			bool changed = false;
			for (int column = 0; column < repeat; column++)
			{
				styles[column] = -1;
				if (styleName != null)
				{
					// When the row has the default style 15, a cell is written only if it differs
					// from the column style sheetData.bbot. When the row has its own style, a cell
					// is written only if it differs from the row's style.
					if (rowStyleIndex == 15)
					{
						if (this.sheetData.bbot(this.currentColumn + column) != styleIndex)
						{
							styles[column] = styleIndex;
							changed = true;
						}
					}
					else if (rowStyleIndex != styleIndex)
					{
						styles[column] = styleIndex;
						changed = true;
					}
				}
				else if (rowStyleIndex != 15)
				{
					styles[column] = styleIndex;
					changed = true;
				}
			}
			if (changed)
			{
				// Style-only cells are written across every repeated row and column. The cell at
				// offset (0,0) is kept for the merge and text handling below.
				for (int row = 0; row < rowRepeat; row++)
				{
					for (int column = 0; column < repeat; column++)
					{
						if (styles[column] == -1)
						{
							continue;
						}
						Cell4 styled = this.records.agqz(this.currentRow + row, this.currentColumn + column, false);
						styled.SetPosition(styleIndex);
						if (column == 0 && row == 0)
						{
							cell = styled;
						}
					}
				}
			}
		}

		bool merged = false;
		// Any span other than 1×1 registers a merged area anchored at the current cell.
		if (columnsSpanned != 1 || rowsSpanned != 1)
		{
			merged = true;
			this.records.ApplyCellStyle(this.currentRow, this.currentColumn, rowsSpanned, columnsSpanned);
			// When the anchor has a non-default style and its root style reports apco(), that
			// style is copied to every other cell in the span. The anchor itself is skipped when
			// row+column is 0.
			if (cell != null && cell.GetStoredPosition() != -1 && cell.GetStoredPosition() != 15)
			{
				CellStyle2 style = cell.ResolveRoot();
				if (style.apco())
				{
					for (int row = 0; row < rowsSpanned; row++)
					{
						for (int column = 0; column < columnsSpanned; column++)
						{
							if (row + column != 0)
							{
								this.records.agqz(this.currentRow + row, this.currentColumn + column, false).SetPosition(cell.GetStoredPosition());
							}
						}
					}
				}
			}
		}

		// Empty cell elements return here, so the repeat copying below does not run for them.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			this.currentColumn += repeat - 1;
			return;
		}
		// Collects the text runs from the child elements for ApplyTextRuns.
		ArrayList runs = new ArrayList();
		this.reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(this.reader))
		{
			string name = this.reader.LocalName.ToLower();
			// Static child-element table built on first use. Unrecognised children are skipped
			// with their subtrees.
			if (LookupTables.bcqm == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(7);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
				elements.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
				LookupTables.bcqm = elements;
			}
			int element;
			if (!LookupTables.bcqm.TryGetValue(name, out element))
			{
				this.reader.Skip();
				continue;
			}
			switch (element)
			{
				case 0:
					this.ReadRichTextRun(runs, null, cell, rowsSpanned, columnsSpanned);
					break;
				case 1:
					// Three children are handed to the record reader with a fixed name each, and
					// one with null. Each receives the current row and column.
					this.xmlReader.ReadRecordElement(this.worksheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), this.currentRow, this.currentColumn, this.reader);
					break;
				case 2:
					this.xmlReader.ReadRecordElement(this.worksheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), this.currentRow, this.currentColumn, this.reader);
					break;
				case 3:
					this.xmlReader.ReadRecordElement(this.worksheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), this.currentRow, this.currentColumn, this.reader);
					break;
				case 4:
					this.xmlReader.ReadRecordElement(this.worksheet, null, this.currentRow, this.currentColumn, this.reader);
					break;
				case 5:
					// Rich-text content is read only when there is no value type or when the type
					// equals one particular string. Otherwise the subtree is skipped.
					if (valueType == null || valueType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
					{
						this.ReadRichTextRuns(cell, runs, rowRepeat, repeat);
					}
					else
					{
						this.reader.Skip();
					}
					break;
				case 6:
					// Finds the shape anchored at the current cell and reads the rich text into
					// that drawing shape.
					int shapeIndex = this.worksheet.loh().oer(this.currentRow, this.currentColumn);
					this.richTextParser.ReadRuns((DrawingShape)this.worksheet.loh().oeq(shapeIndex).tjt(), this.reader);
					break;
				default:
					this.reader.Skip();
					break;
			}
		}
		if (runs.Count != 0)
		{
			// Runs may exist without a cell record, so one is created here.
			if (cell == null)
			{
				cell = this.records.agqz(this.currentRow, this.currentColumn, false);
			}
			this.ApplyTextRuns(cell, runs);
		}
		else if (valueType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && value == null)
		{
			if (cell.HasCellValue())
			{
				cell.ApplyValue((object)"", (byte)0);
			}
			else if (cell.ubb())
			{
				cell.uaw("");
			}
		}
		// Repeated cells pass the first cell to Release on each following column of the same row.
		// Example: repeat 3 at column 2 gives columns 3 and 4. Merged cells are not repeated this
		// way.
		if (cell != null && repeat > 1 && !merged)
		{
			Cell4 source = cell;
			for (int column = 1; column < repeat; column++)
			{
				cell = this.records.agqj().wdc(this.currentRow, this.currentColumn + column, false, false, false);
				cell.Release(source);
			}
		}
		this.currentColumn += repeat - 1;
	}

	/// <summary>
	/// Rewrites a formula into the form applied to cells. It strips a known prefix, ensures a
	/// leading '=', copies quoted strings verbatim, turns ';' into ',' and rewrites bracketed
	/// references. For instance, when no prefix or marker matches, "[.A1];[.B2]" becomes "=A1,B2".
	/// It returns null when nothing follows the prefix.
	/// </summary>
	internal static string QualifyReference(string formula, string sheetName)
	{
		// This prefix returns the rest of the formula unchanged, with none of the rewriting below.
		if (formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
		{
			return formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2).Length);
		}
		StringBuilder stringBuilder = new StringBuilder();
		int index = 0;
		// These two prefixes are dropped by starting the scan at index 5 or 3.
		if (formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
		{
			index = 5;
		}
		else if (formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
		{
			index = 3;
		}
		if (formula.Length <= index)
		{
			return null;
		}
		if (formula[index] != '=')
		{
			stringBuilder.Append('=');
		}
		while (index < formula.Length)
		{
			char ch = formula[index];
			if (ch == '"')
			{
				stringBuilder.Append(ch);
				index++;
				// The inner loop appends the closing quote and stops on it, and the index++ at the
				// end of the outer loop moves past it. An unterminated string is copied to the
				// end.
				while (index < formula.Length)
				{
					ch = formula[index];
					stringBuilder.Append(ch);
					if (ch == '"')
					{
						break;
					}
					index++;
				}
			}
			else if (ch == ';')
			{
				stringBuilder.Append(',');
			}
			else if (ch != '[')
			{
				stringBuilder.Append(ch);
			}
			else
			{
				// The closing bracket is searched for outside quotes, so a ']' inside a quoted
				// sheet name does not end the reference. Without one, the '[' is copied literally.
				int end = IndexOfOutsideQuotes(']', formula, index + 1);
				if (end == -1)
				{
					stringBuilder.Append(ch);
				}
				else
				{
					string reference = formula.Substring(index + 1, end - (index + 1));
					if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1)
					{
						stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
					}
					else
					{
						int colon = IndexOfOutsideQuotes(':', reference, 0);
						if (colon != -1)
						{
							string start = reference.Substring(0, colon);
							string last = reference.Substring(colon + 1);
							AppendRangeReference(stringBuilder, sheetName, start, last);
						}
						else
						{
							AppendCellReference(stringBuilder, reference);
						}
					}
					// Setting index to the bracket position lets the shared index++ move past the
					// ']'.
					index = end;
				}
			}
			index++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Splits at the first separator outside quotes. For example, "S1.A1" gives ["S1","A1"], ".A1"
	/// gives ["","A1"], and text without the separator gives one element.
	/// </summary>
	static string[] SplitAt(char separator, string text)
	{
		int index = IndexOfOutsideQuotes(separator, text, 0);
		if (index == -1)
		{
			return new string[] { text };
		}
		if (index == 0)
		{
			return new string[] { "", text.Substring(1) };
		}
		return new string[] { text.Substring(0, index), text.Substring(index + 1) };
	}

	/// <summary>
	/// Returns the first position of target that is not inside single or double quotes, or -1. For
	/// example, '.' in "'a.b'.C1" is found at 5. An unterminated quote consumes the rest of the
	/// text and gives -1.
	/// </summary>
	static int IndexOfOutsideQuotes(char target, string text, int index)
	{
		while (index < text.Length)
		{
			char ch = text[index];
			if (ch == '"' || ch == '\'')
			{
				index++;
				// The scan stops on the matching quote character, and the index++ below moves past
				// it.
				while (index < text.Length && text[index] != ch)
				{
					index++;
				}
			}
			else if (ch == target)
			{
				return index;
			}
			index++;
		}
		return -1;
	}

	/// <summary>
	/// Writes a range as an optional sheet prefix, then '!', then start:end. Each sheet part has a
	/// leading '$' and its enclosing quotes removed. The prefix is quoted if NameValidator.bbkh
	/// flags either sheet. For example, "S1.A1" and ".B2" give "S1!A1:B2", and ".A1" and ".B2" give
	/// "A1:B2".
	/// </summary>
	static void AppendRangeReference(StringBuilder builder, string sheetName, string start, string end)
	{
		string[] parts = SplitAt('.', start);
		string startSheet = (parts.Length == 1 || parts[0] == "") ? null : parts[0];
		bool quote = false;
		if (startSheet != null)
		{
			if (startSheet[0] == '$')
			{
				startSheet = startSheet.Substring(1);
			}
			if (startSheet[0] == '\'')
			{
				startSheet = startSheet.Substring(1, startSheet.Length - 2);
			}
			quote = NameValidator.bbkh(startSheet);
		}
		string startCell = parts.Length == 1 ? start : parts[1];
		parts = end.Split(new char[] { '.' });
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
			if (!quote)
			{
				quote = NameValidator.bbkh(endSheet);
			}
		}
		string endCell = parts.Length == 1 ? end : parts[1];
		if (startSheet != null || endSheet != null)
		{
			if (quote)
			{
				builder.Append('\'');
			}
			// When only the end names a sheet, it is written alone if it equals sheetName.
			// Otherwise the result is sheetName:endSheet.
			if (startSheet == null)
			{
				if (endSheet == sheetName)
				{
					builder.Append(endSheet);
				}
				else
				{
					builder.Append(sheetName);
					builder.Append(':');
					builder.Append(endSheet);
				}
			}
			else if (endSheet == null || startSheet == endSheet)
			{
				builder.Append(startSheet);
			}
			else
			{
				builder.Append(startSheet);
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
	/// Writes a single-cell reference. Text without a dot is copied as is, and a leading dot is
	/// dropped. Otherwise the sheet part is emitted, quoted when needed, followed by '!' and the
	/// cell part.
	/// </summary>
	static void AppendCellReference(StringBuilder builder, string reference)
	{
		if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) != -1)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			return;
		}
		int index = IndexOfOutsideQuotes('.', reference, 0);
		if (index == -1)
		{
			builder.Append(reference);
			return;
		}
		if (index == 0)
		{
			builder.Append(reference.Substring(1));
			return;
		}
		string[] parts = new string[] { reference.Substring(0, index), reference.Substring(index + 1) };
		if (parts[0][0] == '$')
		{
			parts[0] = parts[0].Substring(1);
		}
		if (parts[0][0] == '\'')
		{
			// A sheet part that already ends in a quote is copied with its quotes.
			if (parts[0][parts[0].Length - 1] == '\'')
			{
				builder.Append(parts[0]);
			}
			else
			{
				// A quoted part followed by more text is rebuilt around its last quote. For
				// example, "'abc'#$S" has its last quote at 4; the character at 5 is not '$', so
				// text from 7 is used, giving "'[abc]S'".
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
					if (parts[0][index + 1] == '$')
					{
						builder.Append(parts[0].Substring(index + 2));
					}
					else
					{
						builder.Append(parts[0].Substring(index + 3));
					}
					builder.Append('\'');
				}
			}
		}
		else if (NameValidator.bbkh(parts[0]))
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
	/// A single run is stored as plain text. Several runs are concatenated, and each run becomes a
	/// formatting segment with its start offset and length. For example, "ab" and "cde" give
	/// "abcde" with segments (0,2) and (2,3).
	/// </summary>
	void ApplyTextRuns(Cell4 cell, ArrayList runs)
	{
		if (runs.Count == 1)
		{
			if (cell.HasCellValue())
			{
				cell.StoreValue((object)((TextRun)runs[0]).ytz);
			}
			else
			{
				cell.uaw(((TextRun)runs[0]).ytz);
			}
			return;
		}
		StringBuilder text = new StringBuilder();
		ArrayList formattedRuns = new ArrayList();
		for (int index = 0; index < runs.Count; index++)
		{
			TextRun run = (TextRun)runs[index];
			TextRun2 formatted = new TextRun2(text.Length, run.ytz.Length, this.context.aytc.afos(), false);
			formattedRuns.Add(formatted);
			text.Append(run.ytz);
			if (run.yua != null)
			{
				formatted.amlu().xqy(run.yua);
			}
			else
			{
				// A run without its own font takes the font of the cell's root style.
				formatted.amlu().xqy(cell.ResolveRoot().apdg());
			}
		}
		cell.SetFormulaTokens(text.ToString(), formattedRuns);
	}

	/// <summary>
	/// Appends runs for the paragraph-like element the reader is on. Whitespace nodes become
	/// fixed-text runs, text nodes become unformatted runs, and nested span and link elements are
	/// read recursively until the end tag.
	/// </summary>
	internal void ReadRichTextRuns(Cell4 cell, ArrayList runs, int rowRepeat, int columnRepeat)
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		// Before a following element's text is added, a separator string is appended to the last
		// run, and the modified run is written back into the list.
		if (runs.Count != 0)
		{
			TextRun last = (TextRun)runs[runs.Count - 1];
			last.ytz = last.ytz + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
			runs[runs.Count - 1] = last;
		}
		this.reader.Read();
		while (this.reader.NodeType != XmlNodeType.EndElement)
		{
			if (this.reader.NodeType == XmlNodeType.Whitespace)
			{
				TextRun space = new TextRun();
				space.ytz = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
				runs.Add(space);
				this.reader.Skip();
				continue;
			}
			this.reader.MoveToContent();
			if (this.reader.NodeType == XmlNodeType.Element)
			{
				string name = this.reader.LocalName.ToLower();
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					this.ReadRichTextRun(runs, null, cell, rowRepeat, columnRepeat);
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					this.ReadCellElement(cell, null, rowRepeat, columnRepeat);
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
					TextRun run = new TextRun();
					run.ytz = this.reader.Value;
					runs.Add(run);
				}
				this.reader.Skip();
			}
		}
		// ReadEndElement consumes this element's end tag, which leaves the reader on the next
		// sibling.
		this.reader.ReadEndElement();
	}

	/// <summary>
	/// Reads one formatted span. An attribute selects a font from context.ayth for the run, and
	/// nested spans and links receive that font. Text and whitespace nodes add the run to the list.
	/// </summary>
	internal void ReadRichTextRun(ArrayList runs, FontInfo4 font, Cell4 cell, int rowRepeat, int columnRepeat)
	{
		TextRun run = new TextRun();
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				if (this.reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
				{
					run.yua = (FontInfo4)this.context.ayth[this.reader.Value];
				}
			}
			this.reader.MoveToElement();
		}
		// An empty span adds no run, even if it named a font.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		this.reader.Read();
		while (this.reader.NodeType != XmlNodeType.EndElement)
		{
			if (this.reader.NodeType == XmlNodeType.Whitespace)
			{
				run.ytz = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				runs.Add(run);
				this.reader.Skip();
				continue;
			}
			this.reader.MoveToContent();
			if (this.reader.NodeType == XmlNodeType.Element)
			{
				string name = this.reader.LocalName.ToLower();
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
				{
					this.ReadRichTextRun(runs, run.yua, cell, rowRepeat, columnRepeat);
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
				{
					this.ReadCellElement(cell, run.yua, rowRepeat, columnRepeat);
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
					run.ytz = this.reader.Value;
					runs.Add(run);
				}
				this.reader.Skip();
			}
		}
		this.reader.ReadEndElement();
	}

	/// <summary>
	/// Reads a link element's target and text; ReadElementString consumes the whole element. The
	/// text is then stored in the cell, and an optional font is applied through a new style node
	/// attached to the cell.
	/// </summary>
	internal void ReadCellElement(Cell4 cell, FontInfo4 font, int rowRepeat, int columnRepeat)
	{
		string target = null;
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				if (this.reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					target = this.reader.Value;
				}
			}
			this.reader.MoveToElement();
		}
		string text = this.reader.ReadElementString();
		if (target != null && target != "")
		{
			RangeCollection links = this.sheetData.bbom.lpu();
			// An internal target has its '#' removed. Dots become '!'. A bare name that matches a
			// workbook sheet has a string and that sheet's lrm() value appended.
			if (target[0] == '#')
			{
				target = target.Substring(1);
				if (target.IndexOf('.') != -1)
				{
					target = target.Replace('.', '!');
				}
				else if (this.context.aytc.afos().tct(target) != null)
				{
					target = target + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + this.context.aytc.afos().tct(target).lrm();
				}
			}
			// The link covers the whole repeated block, rowRepeat by columnRepeat, starting at the
			// current cell, and the range receives the element's text.
			int index = links.AddOrFindRange(this.currentRow, this.currentColumn, rowRepeat, columnRepeat, target);
			links.atup(index).axby(text);
		}
		cell.uaw(text);
		if (font != null)
		{
			CellStyle2 style = cell.NewEmptyNode();
			style.apdg().xqy(font);
			cell.Attach(style);
		}
	}
}
