/*
 * Reads border, row and cell elements from a worksheet's XML into the workbook's border
 * collections, row records and cell records, using a forward-only XmlReader. ReadBorders hands
 * each child element to ReadBorder and files the result by edge. ReadRowInfo writes the row's
 * attributes to its row record, widens the sheet's first and last rows, then passes each cell
 * element to ReadCell. Each method expects the reader on the element's start tag. The row and
 * border loops Skip past whatever node their helper stops on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;

internal partial class WorksheetReader2
{
	private XlsBordersCollection ReadBorders(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "border")
		{
			throw new XmlException("diagonalUp, diagonalDown, start, end" + reader.LocalName);
		}
		// The collection starts empty. Edges with no child element are left unset.
		XlsBordersCollection xlsBordersCollection = new XlsBordersCollection((IWorkbookApplication)asmy.AppImplementation, asmy, true);
		bool diagonalUp = false;
		bool diagonalDown = false;
		// The diagonal flags sit on the parent element but apply to its single diagonal child, so
		// they are read before descending.
		if (reader.MoveToAttribute("diagonalUp"))
		{
			diagonalUp = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("diagonalDown"))
		{
			diagonalDown = XmlConvert.ToBoolean(reader.Value);
		}
		// A self-closing border has no edges. Read moves past it so the caller's loop continues at
		// the next sibling.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return xlsBordersCollection;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				XLSXBorderIndex borderIndex;
				Border2 border = ReadBorder(reader, out borderIndex);
				// One diagonal element feeds two slots. The clone gives the down line its own
				// object, so setting its visibility flag leaves the up line's flag unchanged.
				if (borderIndex == XLSXBorderIndex.diagonal)
				{
					Border2 downBorder = (Border2)border.Clone();
					border.SetShowDiagonalLine(diagonalUp);
					downBorder.SetShowDiagonalLine(diagonalDown);
					xlsBordersCollection.SetBorder(BordersLineType.DiagonalUp, border);
					xlsBordersCollection.SetBorder(BordersLineType.DiagonalDown, downBorder);
				}
				else
				{
					xlsBordersCollection.SetBorder((BordersLineType)borderIndex, border);
				}
			}
			// ReadBorder can stop on the child's start tag or on its end tag. A single Skip moves
			// past the child in either case.
			reader.Skip();
		}
		// Moves past the parent's end tag.
		reader.Skip();
		return xlsBordersCollection;
	}

	private Border2 ReadBorder(XmlReader reader, out XLSXBorderIndex borderIndex)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.Decrypt("", 9) + reader.NodeType);
		}
		// A child named border maps to the bottom index, and color maps to the color index. Any
		// other name must match an XLSXBorderIndex member, ignoring case, or Enum.Parse throws.
		if (reader.LocalName == "border")
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), "bottom", true);
		}
		else if (reader.LocalName == "color")
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), "color", true);
		}
		else
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
		}
		Border2 border = new Border2();
		if (reader.MoveToAttribute("style"))
		{
			XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
			border.SetLineStyle((LineStyleType)lineStyle);
			reader.MoveToElement();
		}
		// A styled edge with no color gets black. A color child read below can still replace it.
		if (border.GetLineStyle() != LineStyleType.None && border.GetColor() == ExcelColors.None)
		{
			border.GetOColor().SetKnownColor(ExcelColors.Black);
		}
		if (reader.IsEmptyElement)
		{
			// The reader is left on the start tag. The caller's Skip consumes the whole element.
			return border;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "color")
			{
				ReadColorAttributes(reader, border.GetOColor());
			}
			reader.Skip();
		}
		return border;
	}

	private int ReadRowInfo(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, string cellTag, int rowNumber)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 5));
		}
		if (reader.LocalName != "row")
		{
			throw new XmlException(RecordTableEnumerator.Decrypt("", 5));
		}
		// When there is no r attribute, the row number supplied by the caller is used. This lets
		// rows without r continue the numbering.
		int row = 0;
		int xfIndex = asmy.DefaultXFIndex;
		int height = sheet.DefaultPrintRowHeight;
		bool customHeight = false;
		if (reader.MoveToAttribute("r"))
		{
			row = XmlConvert.ToInt32(reader.Value);
			if (row == 0)
			{
				// An r of 0 is treated as row 1, because rows are 1-based here.
				row = 1;
			}
			rowNumber = row;
		}
		else
		{
			row = rowNumber;
		}
		// The record lookup is 0-based, so row 5 is looked up at index 4.
		BiffRecordTable rowRecord = WorksheetHelper.FindCellRecord(sheet, row - 1, true);
		if (reader.MoveToAttribute("thickTop"))
		{
			rowRecord.IsShared(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("customHeight"))
		{
			customHeight = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("hidden"))
		{
			rowRecord.IsLocked(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 5)))
		{
			rowRecord.SetLevel(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute("ht"))
		{
			double heightValue = XmlConvert.ToDouble(reader.Value);
			// ht is in points and is capped at 409.5, then stored in twentieths. For example, 15
			// gives 300, and 500 is capped to give 8190.
			if (heightValue > 409.5)
			{
				heightValue = 409.5;
			}
			height = (int)(heightValue * 20.0);
			rowRecord.IsHeightSet(true);
		}
		// A style index outside styleIndexes is ignored, and the row keeps the default XF.
		if (reader.MoveToAttribute("s") && styleIndexes.Count > XmlConvert.ToInt32(reader.Value))
		{
			xfIndex = styleIndexes[XmlConvert.ToInt32(reader.Value)];
		}
		if (reader.MoveToAttribute("collapsed"))
		{
			rowRecord.IsVolatile(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 5)))
		{
			rowRecord.IsAnchored(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("thickBot"))
		{
			rowRecord.HasSpill(XmlConvert.ToBoolean(reader.Value));
		}
		rowRecord.OutlineLevel((ushort)xfIndex);
		rowRecord.RecordSize((ushort)height);
		// A negative FirstRow means no row has been recorded yet. Both bounds are stored 1-based.
		if (sheet.FirstRow < 0 || sheet.FirstRow > row)
		{
			sheet.FirstRow = row;
		}
		if (sheet.LastRow < row)
		{
			sheet.LastRow = row;
		}
		reader.MoveToElement();
		// Cells without an r attribute take the column after the previous cell. ReadCell returns
		// the column it actually used, so an explicit r resets the sequence.
		int column = 1;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == cellTag)
				{
					column = ReadCell(reader, sheet, styleIndexes, row, column);
					column++;
				}
				reader.Skip();
			}
		}
		rowRecord.IsDirty(customHeight);
		// Returns the row number that was used. When r was absent, this is the caller's own value
		// passed back.
		return rowNumber;
	}

	private int ReadCell(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, int row, int column)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 7));
		}
		bool hasValue = false;
		int rowIndex = row;
		int columnIndex = column;
		int xfIndex = asmy.DefaultXFIndex;
		SheetXmlWriter4.CellValueKind cellType = SheetXmlWriter4.CellValueKind.Number;
		XlsCellRecordCollection cellRecords = sheet.CellRecords;
		// An r attribute overrides the row and column passed in. Otherwise the cell uses the
		// caller's position.
		if (reader.MoveToAttribute("r"))
		{
			CellReference.ParseCellName(reader.Value, out rowIndex, out columnIndex);
		}
		if (reader.MoveToAttribute("s") && styleIndexes.Count > XmlConvert.ToInt32(reader.Value))
		{
			xfIndex = styleIndexes[XmlConvert.ToInt32(reader.Value)];
		}
		// When there is no t attribute, the cell is read as a number.
		if (reader.MoveToAttribute("t"))
		{
			cellType = LookupRecordKind(reader.Value);
		}
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == RecordTableEnumerator.Decrypt("", 7))
				{
					string text = string.Empty;
					int stringIndex = ReadIndexWithText(reader, out text);
					SSTDictionary innerSST = asmy.InnerSST;
					cellRecords.SetSingleStringValue(rowIndex, columnIndex, xfIndex, stringIndex);
					// A non-null text means the string came inline. It is stored by cell name, and
					// the workbook is flagged as having inline strings.
					if (text != null)
					{
						string cellName = CellReference.GetCellName(columnIndex, rowIndex);
						ActiveWorksheet().InlineStrings.Add(cellName, text);
						if (!asmy.HasInlineStrings)
						{
							asmy.HasInlineStrings = true;
						}
					}
					innerSST.RemoveDecrease(stringIndex);
					hasValue = true;
				}
				if (reader.LocalName == RecordTableEnumerator.Decrypt("", 7))
				{
					LoadFormulaCell(reader, sheet, rowIndex, columnIndex, xfIndex);
					hasValue = true;
				}
				// When v has content, Read moves to its text node so that reader.Value holds the
				// value. A self-closing v gives an empty Value.
				if (reader.LocalName == "v")
				{
					bool isEmptyElement = reader.IsEmptyElement;
					if (!isEmptyElement)
					{
						reader.Read();
					}
					// A cell that already exists is updated through the sheet. Otherwise a new
					// record is written with this cell's style.
					if (WorksheetHelper.IsCellPresent(sheet, rowIndex, columnIndex))
					{
						SetCellValue(sheet, cellType, reader.Value, rowIndex, columnIndex);
					}
					else
					{
						SetRecordValue(cellType, reader.Value, cellRecords, rowIndex, columnIndex, xfIndex);
					}
					hasValue = true;
					// The reader stops on v's end tag when v has no text, so one Skip is enough.
					// With text, one Skip leaves the text node and a second leaves the end tag. A
					// self-closing v needs only the one Skip.
					if (reader.LocalName == "v" && reader.NodeType == XmlNodeType.EndElement)
					{
						reader.Skip();
					}
					else
					{
						if (!isEmptyElement)
						{
							reader.Skip();
						}
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// A cell with no value child still gets a record, so its style and position are kept.
		// External sheets get a marker value instead of a blank record.
		if (!hasValue)
		{
			if (cellRecords.sheet is XlsExternWorksheet)
			{
				SetRecordValue(SheetXmlWriter4.CellValueKind.Number, "EXTERNBLANK", cellRecords, rowIndex, columnIndex, xfIndex);
			}
			else
			{
				cellRecords.SetBlank(rowIndex, columnIndex, xfIndex);
			}
		}
		return columnIndex;
	}
}
