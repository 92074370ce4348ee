/*
 * Turns a cell-record collection into spreadsheet XML: a "cols" element holding one "col" element
 * per stored entry, each followed by that entry's cells. WriteColumns walks the stored indexes and
 * calls WriteColumn, which writes the attributes and then calls WriteCells. WriteCells sends each
 * record by type code to a blank, multi-blank, MulRK or general cell writer. Style indexes are
 * translated through the caller's styleMap, and the small helpers write an element only when its
 * value differs from a default.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlWriter4
{
	/// <summary>
	/// The element is written only when the value differs from defaultValue, and it is written
	/// under the given prefix with no namespace URI.
	/// </summary>
	private static void WriteElementIfChanged(XmlWriter writer, string localName, string value, string defaultValue, string prefix)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(prefix, localName, null, value);
		}
	}

	/// <summary>
	/// Same rule for integers: the element is written only when the value differs from
	/// defaultValue.
	/// </summary>
	private static void WriteElementIfChanged(XmlWriter writer, string localName, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			string nam = value.ToString();
			writer.WriteElementString(localName, nam);
		}
	}

	/// <summary>
	/// Indexes run from FirstRow to LastRow, but lookups use index - 1. Indexes the collection does
	/// not contain are skipped, so the only entries written are those present in cells.
	/// </summary>
	public void WriteColumns(XmlWriter writer, XlsCellRecordCollection cells, Dictionary<int, int> styleMap, string cellTag, Dictionary<string, string> attributes, bool writeRange)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (cells == null)
		{
			throw new ArgumentNullException("cells");
		}
		writer.WriteStartElement("cols");
		// Attributes must be written right after WriteStartElement and before any child element,
		// because XmlWriter cannot add attributes once content has started.
		WriteAttributes(writer, attributes);
		int row = cells.FirstRow;
		int lastRow = cells.LastRow;
		while (row <= lastRow)
		{
			if (!cells.ContainsRow(row - 1))
			{
				row++;
				continue;
			}
			ajel.ToString();
			BiffRecordTable item = cells.Table.azvf().azvq(row - 1);
			WriteColumn(writer, item, cells, row - 1, styleMap, cellTag, writeRange);
			row++;
		}
		writer.WriteEndElement();
	}

	private void WriteAttributes(XmlWriter writer, Dictionary<string, string> attributes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// When attributes is null or empty, nothing is written and the element keeps no extra
		// attributes.
		if (attributes == null || attributes.Count == 0)
		{
			return;
		}
		foreach (KeyValuePair<string, string> current in attributes)
		{
			writer.WriteAttributeString(current.Key, current.Value);
		}
	}

	private void WriteColumn(XmlWriter writer, BiffRecordTable column, XlsCellRecordCollection cells, int columnIndex, Dictionary<int, int> styleMap, string cellTag, bool writeRange)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (column == null)
		{
			throw new ArgumentNullException("column");
		}
		writer.WriteStartElement("col");
		// "min" is the zero-based index plus one, so index 0 gives "1".
		int index = columnIndex + 1;
		WriteStringAttribute(writer, "min", index.ToString(), string.Empty);
		// "max" is written as a text range built from nom() and noo(), each plus one. For example,
		// nom() 2 and noo() 5 give "3-6".
		if (writeRange && column.nom() >= 0)
		{
			index = column.nom() + 1;
			string str = index.ToString() + "-" + (column.noo() + 1);
			WriteStringAttribute(writer, "max", str, string.Empty);
		}
		// Style and customFormat are written only when the index is in styleMap and is not the
		// workbook's default XF index.
		if (styleMap != null && styleMap.ContainsKey(column.__n4e07408562bedb8b60ce05c1()) && column.__n4e07408562bedb8b60ce05c1() != workbook.DefaultXFIndex)
		{
			WriteIntAttribute(writer, "style", styleMap[column.__n4e07408562bedb8b60ce05c1()], 0);
			WriteBoolAttribute(writer, "customFormat", column.IsDirty(), false);
		}
		// Width is RecordSize() / 20.0, so 300 gives 15. The default passed to the helper is 12.75
		// for XlsExternWorksheet and the sheet's DefaultRowHeight otherwise.
		if (cells.sheet is XlsExternWorksheet)
		{
			WriteDoubleAttribute(writer, "width", column.RecordSize() / 20.0, 12.75);
		}
		else
		{
			WriteDoubleAttribute(writer, "width", column.RecordSize() / 20.0, cells.sheet.DefaultRowHeight);
		}
		// Each flag is paired with the method shown, which does not match its attribute name, so
		// keep these pairings when editing.
		WriteBoolAttribute(writer, "bestFit", column.IsShared(), false);
		WriteBoolAttribute(writer, "hidden", column.IsLocked(), false);
		WriteBoolAttribute(writer, "collapsed", column.IsVolatile(), false);
		WriteIntAttribute(writer, "outlineLevel", column.__n5feceb66ffc86f38d952786c(), 0);
		WriteBoolAttribute(writer, "customWidth", column.HasSpill(), false);
		WriteBoolAttribute(writer, "phonetic", column.IsAnchored(), false);
		// Cells are written inside the open "col" element, so they become its children.
		WriteCells(writer, column, cells, styleMap, cellTag);
		writer.WriteEndElement();
	}

	private void WriteCells(XmlWriter writer, BiffRecordTable column, XlsCellRecordCollection cells, Dictionary<int, int> styleMap, string cellTag)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (column == null)
		{
			throw new ArgumentNullException("column");
		}
		if (cells == null)
		{
			throw new ArgumentNullException("cells");
		}
		// Records are read one at a time through the enumerator. WriteCell receives that same
		// enumerator so the array-formula and formula-value steps can use its current position.
		RowStorageEnumerator rowStorageEnumerator = column.noy(ajel) as RowStorageEnumerator;
		while (rowStorageEnumerator.MoveNext())
		{
			BiffRecordRaw biffRecordRaw = rowStorageEnumerator.Current as BiffRecordRaw;
			TBIFFRecord tBIFFRecord = biffRecordRaw.TypeCode;
			switch (tBIFFRecord)
			{
				case TBIFFRecord.MulRK:
					{
						WriteMulRkCells(writer, (MulRkRecord)biffRecordRaw, styleMap);
						break;
					}
				case TBIFFRecord.MulBlank:
					{
						MulBlankRecord blank = (MulBlankRecord)biffRecordRaw;
						WriteMulBlankCells(writer, blank, styleMap);
						break;
					}
				// A single blank record's stored row and column are raised by one before
				// WriteBlankCell uses them, the same offset that WriteMulBlankCells applies.
				case TBIFFRecord.Blank:
					{
						CellRecord8 blank2 = (CellRecord8)biffRecordRaw;
						WriteBlankCell(writer, blank2.__n4b227777d4dd1fc61c6f884f() + 1, blank2.__nef2d127de37b942baad06145() + 1, (int)blank2.__ne7f6c011776e8db7cd330b54(), styleMap);
						break;
					}
				default:
					{
						// Only this path uses cellTag; the blank paths always write a "c" element.
						WriteCell(writer, biffRecordRaw, rowStorageEnumerator, cells, styleMap, cellTag);
						break;
					}
			}
		}
	}

	private void WriteCell(XmlWriter writer, BiffRecordRaw record, RowStorageEnumerator enumerator, XlsCellRecordCollection cells, Dictionary<int, int> styleMap, string cellTag)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		if (cells == null)
		{
			throw new ArgumentNullException("cells");
		}
		if (enumerator == null)
		{
			throw new ArgumentNullException("enumerator");
		}
		writer.WriteStartElement(cellTag);
		CellRecord10 cellRecord = record as CellRecord10;
		string nam = CellReference.kp(cellRecord.__nef2d127de37b942baad06145() + 1, cellRecord.__n4b227777d4dd1fc61c6f884f() + 1);
		WriteStringAttribute(writer, "r", nam, null);
		if (styleMap != null && styleMap.ContainsKey(cellRecord.__ne7f6c011776e8db7cd330b54()))
		{
			int num = cellRecord.__ne7f6c011776e8db7cd330b54();
			num = styleMap[num];
			WriteIntAttribute(writer, "s", num, 0);
		}
		string cellType;
		CellValueKind valueKind = GetCellValueKind(record, out cellType);
		string text = null;
		// An entry in the context's InlineStrings for this reference overrides the detected kind
		// and sets the type to "inlineStr".
		if (GetWriterContext().InlineStrings.TryGetValue(nam, out text))
		{
			valueKind = CellValueKind.Inline;
			cellType = "inlineStr";
		}
		// "n" is the default passed for the type attribute.
		WriteStringAttribute(writer, "t", cellType, "n");
		// For formula records, an array formula from the enumerator takes precedence over the
		// record's own formula, and the formula value follows. WriteCellValue still runs
		// afterwards for every record.
		if (record.TypeCode == TBIFFRecord.Formula)
		{
			FormulaRecord3 formula = (FormulaRecord3)record;
			ArrayFormulaRecord arrayFormula = enumerator.epm();
			if (arrayFormula != null)
			{
				WriteArrayFormula(writer, arrayFormula);
			}
			else
			{
				WriteFormula(writer, formula, cells);
			}
			WriteFormulaValue(writer, formula, valueKind, enumerator);
		}
		WriteCellValue(writer, record, valueKind, text);
		writer.WriteEndElement();
	}

	private void WriteBlankCell(XmlWriter writer, int row, int column, int xfIndex, Dictionary<int, int> styleMap)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (styleMap == null)
		{
			throw new ArgumentNullException("styleMap");
		}
		writer.WriteStartElement("c");
		WriteStringAttribute(writer, "r", CellReference.kp(column, row), string.Empty);
		int val;
		// When xfIndex is not mapped, the value falls back by one. For xfIndex 5, if 4 is mapped
		// the value is the default XF index, and otherwise the value is 4.
		if (!styleMap.TryGetValue(xfIndex, out val))
		{
			if (styleMap.ContainsKey(xfIndex - 1))
			{
				val = workbook.DefaultXFIndex;
			}
			else
			{
				val = xfIndex - 1;
			}
		}
		// The "s" attribute is skipped when the raw xfIndex equals the default XF index, whatever
		// the mapped value is.
		if (xfIndex != workbook.DefaultXFIndex)
		{
			WriteIntAttribute(writer, "s", val, 0);
		}
		writer.WriteEndElement();
	}

	private void WriteMulBlankCells(XmlWriter writer, MulBlankRecord record, Dictionary<int, int> styleMap)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		if (styleMap == null)
		{
			throw new ArgumentNullException("styleMap");
		}
		int row = record.__n4b227777d4dd1fc61c6f884f() + 1;
		int firstColumn = record.__n5feceb66ffc86f38d952786c() + 1;
		// The list holds one entry per cell, and each entry is that cell's XF index.
		List<ushort> list = record.zkw();
		int index = 0;
		int count = list.Count;
		// Each entry becomes a blank cell at the next column. A first-column value of 2 with three
		// entries writes columns 3, 4 and 5 on one row.
		while (index < count)
		{
			WriteBlankCell(writer, row, firstColumn + index, System.Convert.ToInt32(list[index]), styleMap);
			index++;
		}
	}
}
