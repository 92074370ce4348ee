/*
 * Writes a worksheet's rows and cells as XML elements. WriteSheetData opens one enclosing element,
 * puts the caller's attributes on it, and walks the row range, handing each stored row to
 * WriteRow. WriteRow writes the row's attributes and then calls WriteCells. WriteCells sends each
 * cell record by its type to WriteRkCells, WriteMultipleBlankCells, WriteBlankCell or WriteCell.
 * Throughout, elements and attributes whose value equals a given default are left out, and the
 * instance fields recordExtractor and workbook supply cell enumeration and the default XF index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;


internal partial class SheetXmlWriter
{
	/// <summary>
	/// Leaves the element out entirely when value equals defaultValue, so a reader must treat a
	/// missing element as the default; the check is ordinal string equality.
	/// </summary>
	internal static void 
WriteStringElement(XmlWriter writer, string name, string value, string defaultValue)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(name, value);
		}
	}

	/// <summary>
	/// Follows the same default rule as WriteStringElement, but writes the element under the given
	/// prefix and passes null as the namespace URI.
	/// </summary>
	private static void 
WritePrefixedElement(XmlWriter writer, string localName, string value, string defaultValue, string prefix)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(prefix, localName, null, value);
		}
	}

	/// <summary>
	/// Integer form of the default rule: value 0 with default 0 writes nothing, while 3 writes "3"
	/// formatted by the current culture's ToString.
	/// </summary>
	private static void 
WriteIntElement(XmlWriter writer, string name, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(name, value.ToString());
		}
	}

	/// <summary>
	/// Emits one enclosing element holding one row element per row found between FirstRow and
	/// LastRow inclusive; rows with no record are skipped, so gaps produce no empty row elements.
	/// </summary>
	public void 
WriteSheetData(XmlWriter writer, XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellElementName, Dictionary<string, string> attributes, bool writeSpans)
	{
		// Every argument is checked before anything is written, so a null argument leaves the
		// writer untouched.
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (cells == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 7));
		// Attributes must follow WriteStartElement before any child content, which is why they are
		// written ahead of the row loop.
		this.WriteAttributes(writer, attributes);
		int firstRow = cells.FirstRow;
		int lastRow = cells.LastRow;
		// If FirstRow is greater than LastRow the loop does not run and the enclosing element is
		// closed empty.
		for (int i = firstRow; i <= lastRow; i++)
		{
			if (!cells.ContainsRow(i - 1))
			{
				continue;
			}
			recordExtractor.ToString();
			// The record is fetched with the same i - 1 index that ContainsRow tested, and that
			// index goes to WriteRow, which adds one back for the row number.
			CellRecord4 row = cells.Table.GetRowCollection().GetRowRecord(i - 1);
			WriteRow(writer, row, cells, i - 1, styleIndexes, cellElementName, writeSpans);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null or empty dictionary writes nothing, and attributes come out in the dictionary's
	/// enumeration order; only a null writer throws.
	/// </summary>
	private void 
WriteAttributes(XmlWriter writer, Dictionary<string, string> attributes)
	{
		if (writer != null)
		{
			if (attributes == null)
			{
				return;
			}
			if (attributes.Count != 0)
			{
				foreach (KeyValuePair<string, string> item in attributes)
				{
					writer.WriteAttributeString(item.Key, item.Value);
				}
			}
		}
		else
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
	}

	private void 
WriteRow(XmlWriter writer, CellRecord4 row, XlsCellRecordCollection cells, int rowIndex, Dictionary<int, int> styleIndexes, string cellElementName, bool writeSpans)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (row != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 9));
			// Row numbers are one-based in the output, so index 0 is written as "1".
			int rowNumber = rowIndex + 1;
			WriteStringAttribute(writer, RecordTableEnumerator.b("", 9), rowNumber.ToString(), string.Empty);
			// Spans are written as FirstColumn + 1, a separator, then LastColumn + 1; columns 0 to
			// 4 give 1 and 5. A negative FirstColumn suppresses the attribute.
			if (writeSpans && row.FirstColumn >= 0)
			{
				string text = (row.FirstColumn + 1).ToString() + RecordTableEnumerator.b("", 9) + (row.LastColumn + 1).ToString();
				WriteStringAttribute(writer, RecordTableEnumerator.b("", 9), text, string.Empty);
			}
			// The style and formatted-flag attributes share one condition: the XF index must be
			// mapped in styleIndexes and must differ from the workbook's default XF index.
			if (styleIndexes != null && styleIndexes.ContainsKey(row.ExtendedFormatIndex) && row.ExtendedFormatIndex != workbook.DefaultXFIndex)
			{
				WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), styleIndexes[row.ExtendedFormatIndex], 0);
				WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.IsFormatted, false);
			}
			// Height is divided by 20, so 300 gives 15.0 points. It is omitted when it equals
			// 12.75 for an XlsExternWorksheet, or the sheet's DefaultRowHeight otherwise.
			if (cells.sheet is XlsExternWorksheet)
			{
				WriteDoubleAttribute(writer, RecordTableEnumerator.b("", 9), row.Height / 20.0, 12.75);
			}
			else
			{
				WriteDoubleAttribute(writer, RecordTableEnumerator.b("", 9), row.Height / 20.0, cells.sheet.DefaultRowHeight);
			}
			// Each flag is omitted when false and the outline level when 0, which keeps default
			// rows down to the row number alone.
			WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.IsHidden, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.IsCustomHeight, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.ShowPhonetic, false);
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), row.OutlineLevel, 0);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.IsCollapsed, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), row.HasThickBottom, false);
			// Cells are written inside the row element, before it closes.
			WriteCells(writer, row, cells, styleIndexes, cellElementName);
			writer.WriteEndElement();
		}
		else
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
	}

	private void 
WriteCells(XmlWriter writer, CellRecord4 row, XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellElementName)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (row == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (cells != null)
		{
			// The row's records are enumerated through recordExtractor, and the enumerator is also
			// passed to WriteCell, which needs it to read formula data.
			RowStorageEnumerator rowStorageEnumerator = row.GetCellEnumerator(recordExtractor) as RowStorageEnumerator;
			while (rowStorageEnumerator.MoveNext())
			{
				BiffRecordRaw biffRecordRaw = rowStorageEnumerator.Current as BiffRecordRaw;
				TBIFFRecord typeCode = biffRecordRaw.TypeCode;
				switch (typeCode)
				{
				// MulRK and MulBlank records each stand for several adjacent cells, so they are
				// expanded by their own writers rather than by WriteCell.
				case TBIFFRecord.MulRK:
					WriteRkCells(writer, (RecordFields)biffRecordRaw, styleIndexes);
					continue;
				case TBIFFRecord.MulBlank:
					WriteMultipleBlankCells(writer, (MultipleRkRecord)biffRecordRaw, styleIndexes);
					continue;
				}
				if (typeCode == TBIFFRecord.Blank)
				{
					PositionedCellRecord blank = (PositionedCellRecord)biffRecordRaw;
					// Blank record coordinates are zero-based and WriteBlankCell expects one-based
					// values, hence the + 1 on both.
					WriteBlankCell(writer, blank.Row + 1, blank.Column + 1, blank.ExtendedFormatIndex, styleIndexes);
				}
				else
				{
					WriteCell(writer, biffRecordRaw, rowStorageEnumerator, cells, styleIndexes, cellElementName);
				}
			}
		}
		else
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
	}

	private void 
WriteCell(XmlWriter writer, BiffRecordRaw record, RowStorageEnumerator enumerator, XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellElementName)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (cells == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (enumerator == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		writer.WriteStartElement(cellElementName);
		CellReferenceRecord cell = record as CellReferenceRecord;
		// The zero-based column and row become one-based before formatting, so column 2, row 4 is
		// passed as GetCellName(3, 5).
		string cellName = CellAddressFormatter.GetCellName(cell.Column + 1, cell.Row + 1);
		WriteStringAttribute(writer, RecordTableEnumerator.b("", 3), cellName, null);
		if (styleIndexes != null && styleIndexes.ContainsKey(cell.ExtendedFormatIndex))
		{
			int key = cell.ExtendedFormatIndex;
			key = styleIndexes[key];
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 3), key, 0);
		}
		string typeName;
		CellType cellType = GetCellType(record, out typeName);
		string inlineString;
		// An inline string stored for this cell address overrides whatever type the record
		// implies; inlineString stays null when none is found.
		if (GetWorkbookStrings().InlineStrings.TryGetValue(cellName, out inlineString))
		{
			cellType = CellType.inlineStr;
			typeName = RecordTableEnumerator.b("", 3);
		}
		WriteStringAttribute(writer, RecordTableEnumerator.b("", 3), typeName, RecordTableEnumerator.b("", 3));
		if (record.TypeCode == TBIFFRecord.Formula)
		{
			FormulaRecord2 formula = (FormulaRecord2)record;
			// A formula record supplied by the enumerator is preferred, and otherwise the formula
			// is written from the cell's own record using the collection.
			FormulaRecord3 formulaRecord = enumerator.GetFormulaRecord();
			if (formulaRecord != null)
			{
				WriteFormula(writer, formulaRecord);
			}
			else
			{
				WriteFormula(writer, formula, cells);
			}
			WriteFormulaValue(writer, formula, cellType, enumerator);
		}
		// WriteCellValue runs for formula cells as well, after the formula value has been written.
		WriteCellValue(writer, record, cellType, inlineString);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Here row and column are already one-based. Unlike WriteCell, a null styleIndexes throws
	/// instead of just skipping the style.
	/// </summary>
	private void 
WriteBlankCell(XmlWriter writer, int row, int column, int xfIndex, Dictionary<int, int> styleIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		WriteStringAttribute(writer, RecordTableEnumerator.b("", 8), CellAddressFormatter.GetCellName(column, row), string.Empty);
		int styleIndex;
		if (!styleIndexes.TryGetValue(xfIndex, out styleIndex))
		{
			if (!styleIndexes.ContainsKey(xfIndex - 1))
			{
				styleIndex = xfIndex - 1;
			}
			else
			{
				styleIndex = workbook.DefaultXFIndex;
			}
		}
		// The style attribute is skipped by comparing the raw xfIndex with the default, not the
		// mapped styleIndex.
		if (xfIndex != workbook.DefaultXFIndex)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 8), styleIndex, 0);
		}
		writer.WriteEndElement();
	}

	private void 
WriteMultipleBlankCells(XmlWriter writer, MultipleRkRecord record, Dictionary<int, int> styleIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (record != null)
		{
			if (styleIndexes != null)
			{
				// Each XF index in the record becomes one blank cell in consecutive columns of one
				// row; FirstColumn 2 with three indexes writes columns 3, 4 and 5 in row Row + 1.
				int row = record.Row + 1;
				int firstColumn = record.FirstColumn + 1;
				List<ushort> list = record.GetXFIndexes();
				for (int i = 0; i < list.Count; i++)
				{
					WriteBlankCell(writer, row, firstColumn + i, Convert.ToInt32(list[i]), styleIndexes);
				}
				return;
			}
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
	}
}
