/*
 * Reads spreadsheet XML with an XmlReader and turns its elements into worksheet data: a
 * string-to-kind lookup for cell values, formula cells that become formula records or are passed
 * on as array or shared formulas, palette colors set by position, and column definitions that
 * become ColumnInfo records added to the sheet. Each loader checks its arguments and the current
 * element name before reading, then moves the reader itself, so callers must position it on the
 * expected start element. A last helper closes the current XML writer once and carries on writing
 * through a new StreamWriter over a given stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2 {
	private static SheetXmlWriter4.CellValueKind LookupRecordKind(string name)
	{
		int key = 17;
		string text = name;
		// A null name throws ArgumentOutOfRangeException, the same exception as an unknown name,
		// not ArgumentNullException.
		if (text == null)
		{
			throw new ArgumentOutOfRangeException();
		}
		// The table is built on the first call and kept in a shared static field, so later calls
		// reuse it.
		if (LookupTables.bcyp == null)
		{
			LookupTables.bcyp = new Dictionary<string, int>(7)
			{
				{
					RecordTableEnumerator.b("", key),
					0
				},
				{
					RecordTableEnumerator.b("", key),
					1
				},
				{
					RecordTableEnumerator.b("", key),
					2
				},
				{
					RecordTableEnumerator.b("", key),
					3
				},
				{
					RecordTableEnumerator.b("", key),
					4
				},
				{
					RecordTableEnumerator.b("", key),
					5
				},
				{
					RecordTableEnumerator.b("", key),
					6
				}
			};
		}
		int value;
		// Dictionary lookup uses the default case-sensitive string comparer, so the name must
		// match a key exactly.
		if (!LookupTables.bcyp.TryGetValue(text, out value))
		{
			throw new ArgumentOutOfRangeException();
		}
		// Each table value 0 to 6 maps to one CellValueKind in this fixed order.
		switch (value)
		{
		case 0:
			return SheetXmlWriter4.CellValueKind.Boolean;
		case 1:
			return SheetXmlWriter4.CellValueKind.Date;
		case 2:
			return SheetXmlWriter4.CellValueKind.Error;
		case 3:
			return SheetXmlWriter4.CellValueKind.InlineString;
		case 4:
			return SheetXmlWriter4.CellValueKind.Number;
		case 5:
			return SheetXmlWriter4.CellValueKind.SharedString;
		case 6:
			return SheetXmlWriter4.CellValueKind.FormulaString;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private void LoadFormulaCell(XmlReader reader, IInternalWorksheet sheet, int row, int column, int formatIndex)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The reader must already be on the expected start element, otherwise an XmlException is
		// thrown.
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		string reference = null;
		string text = RecordTableEnumerator.b("", key);
		uint sharedIndex = 0u;
		// These defaults apply when an attribute is absent: a normal formula, shared index 0, no
		// reference and no recalculation flag.
		XLSXFormulaType formulaType = XLSXFormulaType.normal;
		XlsCellRecordCollection cellRecords = sheet.CellRecords;
		bool isPiRecalcuted = false;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Enum.Parse is case-sensitive here, so the attribute must spell an XLSXFormulaType
			// member exactly or an ArgumentException is thrown.
			formulaType = (XLSXFormulaType)Enum.Parse(typeof(XLSXFormulaType), reader.Value, ignoreCase: false);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			sharedIndex = XmlConvert.ToUInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			reference = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			isPiRecalcuted = XmlConvert.ToBoolean(reader.Value);
		}
		// Returning from the attribute to the element is needed so IsEmptyElement and Read act on
		// the element, not on the last attribute.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			// Only the first child node's value is appended to the starting text; an element
			// holding just its end tag leaves the text unchanged.
			reader.Read();
			if (reader.NodeType != XmlNodeType.EndElement)
			{
				text += reader.Value;
				// When the first two characters match the given prefix, only the first character
				// is dropped.
				if (text.Substring(0, 2) == RecordTableEnumerator.b("", key))
				{
					text = text.Substring(1, text.Length - 1);
				}
			}
		}
		// Array and shared formulas are handed to the asnn overloads, data-table formulas are
		// ignored, and only normal formulas build a record here.
		switch (formulaType)
		{
		case XLSXFormulaType.array:
			asnn(sheet as XlsWorksheet, text, reference, formatIndex);
			break;
		case XLSXFormulaType.dataTable:
			break;
		case XLSXFormulaType.normal:
			text = UtilityMethods.bur(text);
			// A normal formula that is empty after UtilityMethods.bur creates no record.
			if (text.Length > 0)
			{
				FormulaRecord3 formulaRecord = (FormulaRecord3)BiffRecordFactory.CreateRecord(TBIFFRecord.Formula);
				formulaRecord.vke(formulaUtil.cmz(text, (IWorksheet)sheet, (Dictionary<string, string>)null));
				// The record gets 0-based coordinates while the collection is keyed by the 1-based
				// pair, so row 3, column 2 is stored in the record as 2 and 1 but added at (3, 2).
				formulaRecord.__n4e07408562bedb8b60ce05c1(row - 1);
				formulaRecord.__n4b227777d4dd1fc61c6f884f(column - 1);
				formulaRecord.__n6b86b273ff34fce19d6b804e((ushort)formatIndex);
				formulaRecord.vkj(isPiRecalcuted);
				cellRecords.ere(row, column, (CellRecord10)formulaRecord);
			}
			break;
		case XLSXFormulaType.shared:
			asnn(sheet as XlsWorksheet, text, reference, sharedIndex, row, column, formatIndex, isPiRecalcuted);
			break;
		}
		// Unless the reader is on the named element, Skip moves it past the rest of the current
		// node.
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			reader.Skip();
		}
	}

	private void LoadPalette(XmlReader reader)
	{
		int key = 1;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		// The index counts only matched child elements, so the nth color found sets palette entry
		// n, starting at 0.
		int index = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				reader.MoveToAttribute(RecordTableEnumerator.b("", key));
				// The value is read as hexadecimal, so "FFFF0000" yields the 32-bit pattern
				// 0xFFFF0000, which is negative as an int.
				int argb = int.Parse(reader.Value, NumberStyles.HexNumber);
				Color value = ColorConstants.fav(argb);
				asmy.SetPaletteColor(index, value);
				index++;
			}
			reader.Read();
			// A matched child's end tag is consumed here so the loop stops only at the first other
			// end tag, which it leaves unread.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				reader.Read();
			}
		}
	}

	private void LoadColors(XmlReader reader)
	{
		int key = 2;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		// An empty element returns at once, leaving the reader where it was.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// LoadPalette stops on its parent's end tag, and the Read below steps past it.
				LoadPalette(reader);
			}
			reader.Read();
		}
	}

	private void LoadColumns(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		int key = 11;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				LoadRowCells(reader, sheet, styleIndexes);
			}
			// Skip advances past each child, matched or not, because LoadRowCells reads only
			// attributes and leaves the reader on that child.
			reader.Skip();
		}
	}

	private void LoadRowCells(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		int key = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		ColumnInfo block = (ColumnInfo)BiffRecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Column positions are 1-based in the XML and stored 0-based, so 1 becomes 0 and 5
			// becomes 4.
			block.zng((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.zni((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			double value = XmlConvert.ToDouble(reader.Value);
			// Width is scaled by 256 and rounded, so 8.43 gives 2158.08 and is stored as 2158.
			int width = (int)Math.Round(value * 256.0);
			block.znk((ushort)width);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			int styleIndex = int.Parse(reader.Value);
			// The attribute is a position in styleIndexes, which holds the format index to store;
			// without it the workbook's default XF index is used.
			styleIndex = styleIndexes[styleIndex];
			block.__n6b86b273ff34fce19d6b804e((ushort)styleIndex);
		}
		else
		{
			block.__n6b86b273ff34fce19d6b804e((ushort)asmy.DefaultXFIndex);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.zne(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.znn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// These znk and zni calls take bool values, unlike the earlier calls with the same
			// names that take ushort values.
			block.znk(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.zni(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			block.__n4e07408562bedb8b60ce05c1(XmlConvert.ToBoolean(reader.Value));
		}
		sheet.qz(block, add_to_index: false);
	}

	private void SwitchToStreamWriter(ref bool isSwitched, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
	{
		int key = 5;
		// The isSwitched flag makes every call after the first do nothing.
		if (!isSwitched)
		{
			isSwitched = true;
			// The open element is closed and the writer flushed before the new StreamWriter is
			// made, so earlier output reaches the stream first.
			writer.WriteEndElement();
			writer.Flush();
			streamWriter = new StreamWriter(stream);
			writer = UtilityMethods.bur(streamWriter);
			// The new writer and StreamWriter go back to the caller through the ref parameters,
			// and output resumes inside a newly started element.
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
	}
}
