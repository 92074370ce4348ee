/*
 * Reads worksheet-related XML with a forward-only XmlReader and loads the results into the
 * workbook and sheet objects. Extern links become a directory and book name registered in the
 * workbook's extern workbook list. The page-break, string-list and sheet readers expect the reader
 * on their own element, and most leave it past that element so the caller can go on with the
 * parent. Cell and formula helpers convert text values by cell type. The formula helpers turn
 * A1-style ranges into record bounds before registering array or shared formulas with the sheet's
 * cell table.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
	/// <summary>
	/// Looks up the relationship, strips a fixed prefix when present, unescapes the target and
	/// splits it into directory and file name, then returns the entry stored at the index that Add
	/// reports.
	/// </summary>
	private XlsExternWorkbook ResolveExternWorkbook(RelationsCollection relations, string relId, List<string> sheetnames)
	{
		RelationEntry _externRelation = relations[relId];
		string _linkPath = _externRelation.ahed();
		int textId = 13;
		// The prefix is compared against the raw, still-escaped target.
		if (_linkPath.StartsWith(FilePassRecord.b("", textId)))
		{
			_linkPath = _linkPath.Substring(FilePassRecord.b("", textId).Length);
		}
		_linkPath = Uri.UnescapeDataString(_linkPath);
		string _bookName = Path.GetFileName(_linkPath);
		// The path is the target minus the name's length, so it keeps its trailing separator. For
		// example "dir/Book1.xlsx" gives "dir/" and "Book1.xlsx", and a target with no separator
		// gives an empty path.
		string _path = _linkPath.Substring(0, _linkPath.Length - _bookName.Length);
		int idx = this.workbook.ExternWorkbooks.Add(_path, _bookName, sheetnames, null);
		return this.workbook.ExternWorkbooks[idx];
	}

	/// <summary>
	/// Requires the reader on the list element. It collects one attribute value per matching
	/// element node it visits, in document order, and returns an empty list for a self-closing
	/// element. A matching element without the attribute raises XmlException.
	/// </summary>
	private List<string> ReadStringList(XmlReader reader)
	{
		int textId = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (reader.LocalName != FilePassRecord.b("", textId))
		{
			throw new XmlException(FilePassRecord.b("", textId));
		}
		List<string> _sheetNames = new List<string>();
		if (!reader.IsEmptyElement)
		{
			// Stops at the first end tag of any kind, which for a list of self-closing children is
			// the list's own end tag.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("", textId))
				{
					if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
					{
						throw new XmlException();
					}
					string _value = reader.Value;
					_sheetNames.Add(_value);
				}
				reader.Read();
			}
		}
		// Moves past the end tag, or past the element itself when it was empty.
		reader.Read();
		return _sheetNames;
	}

	/// <summary>
	/// Steps into the container and builds one break from three attributes for each matching child,
	/// using 0 for any attribute that is absent. Skip passes over each child, and the last Skip
	/// passes the container's end tag.
	/// </summary>
	private void ReadHPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		int textId = 6;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		reader.Read();
		// The cast throws InvalidCastException if the sheet's collection is another type.
		MellaRio.Core.Spreadsheet.Collections.XlsHPageBreaksCollection breaks = (MellaRio.Core.Spreadsheet.Collections.XlsHPageBreaksCollection)sheet.HPageBreaks;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == FilePassRecord.b("", textId))
			{
				int row;
				int firstColumn;
				int lastColumn;
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					row = 0;
				}
				else
				{
					row = XmlConvert.ToInt32(reader.Value);
				}
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					firstColumn = 0;
				}
				else
				{
					// The first column is parsed as UInt16, so a negative value or one above 65535
					// throws OverflowException, while the other two values are Int32.
					firstColumn = XmlConvert.ToUInt16(reader.Value);
				}
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					lastColumn = 0;
				}
				else
				{
					lastColumn = XmlConvert.ToInt32(reader.Value);
				}
				// Clamps to the last valid column: with a MaxColumnCount of 256, a value of 300
				// becomes 255.
				if (lastColumn >= sheet.Workbook.MaxColumnCount)
				{
					lastColumn = sheet.Workbook.MaxColumnCount - 1;
				}
				// In an unchecked context the ushort casts wrap out-of-range values, so row 70000
				// becomes 4464.
				PageBreakPosition.Position2 range = new PageBreakPosition.Position2((ushort)row, (ushort)firstColumn, (ushort)lastColumn);
				MellaRio.Core.Spreadsheet.XlsHPageBreak newBreak = new MellaRio.Core.Spreadsheet.XlsHPageBreak((ParentContainer)sheet.AppImplementation, sheet, range);
				// Only the attribute's presence is tested, and its value is not read.
				if (reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					newBreak.Type = MellaRio.PageBreakType.Manual;
				}
				breaks.dvz(newBreak);
			}
			reader.Skip();
		}
		reader.Skip();
	}

	/// <summary>
	/// Same pattern as the horizontal reader, but all three values are Int32 and the last row is
	/// not clamped.
	/// </summary>
	private void ReadVPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		int textId = 10;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		reader.Read();
		MellaRio.Core.Spreadsheet.Collections.XlsVPageBreaksCollection breaks = (MellaRio.Core.Spreadsheet.Collections.XlsVPageBreaksCollection)sheet.VPageBreaks;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == FilePassRecord.b("", textId))
			{
				int column;
				int firstRow;
				int lastRow;
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					column = 0;
				}
				else
				{
					column = XmlConvert.ToInt32(reader.Value);
				}
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					firstRow = 0;
				}
				else
				{
					firstRow = XmlConvert.ToInt32(reader.Value);
				}
				if (!reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					lastRow = 0;
				}
				else
				{
					lastRow = XmlConvert.ToInt32(reader.Value);
				}
				ColumnBreakPosition.Position2 range = new ColumnBreakPosition.Position2((ushort)column, (ushort)firstRow, (ushort)lastRow);
				MellaRio.Core.Spreadsheet.XlsVPageBreak newBreak = new MellaRio.Core.Spreadsheet.XlsVPageBreak((ParentContainer)sheet.AppImplementation, sheet, range);
				if (reader.MoveToAttribute(FilePassRecord.b("", textId)))
				{
					newBreak.Type = MellaRio.PageBreakType.Manual;
				}
				breaks.dxp(newBreak);
			}
			reader.Skip();
		}
		reader.Skip();
	}

	/// <summary>
	/// Requires the reader on the element. It hands each matching child element to ReadValueElement
	/// and steps over other nodes one Read at a time, and an empty element is consumed by the
	/// single Read.
	/// </summary>
	private void ReadSheetElement(XmlReader reader)
	{
		int textId = 10;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (reader.LocalName != FilePassRecord.b("", textId))
		{
			throw new XmlException(FilePassRecord.b("", textId));
		}
		// Captured before Read because Read moves the reader to a different node.
		bool isEmpty = reader.IsEmptyElement;
		reader.Read();
		if (!isEmpty)
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("", textId))
				{
					this.ReadValueElement(reader);
				}
				else
				{
					reader.Read();
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Passes one attribute's value to the workbook's DataHolder. It leaves the reader on that
	/// attribute node without advancing further.
	/// </summary>
	private void ReadValueElement(XmlReader reader)
	{
		string value;
		int textId = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (reader.LocalName != FilePassRecord.b("", textId))
		{
			throw new XmlException(FilePassRecord.b("", textId));
		}
		// The two-argument overload matches on local name and namespace URI, and a missing
		// attribute raises XmlException.
		if (!reader.MoveToAttribute(FilePassRecord.b("", textId), FilePassRecord.b("", textId)))
		{
			throw new XmlException();
		}
		value = reader.Value;
		this.workbook.DataHolder.mzw(value);
	}

	private void SetCellValue(CellTypes.CellType cellType, string value, MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection _table, int row, int col, int xfIndex)
	{
		// Null or empty values write nothing and return before the table is checked.
		if (value == null || value.Length == 0)
		{
			return;
		}
		if (_table == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 10));
		}
		switch (cellType)
		{
		case CellTypes.CellType.b:
		{
			// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and any other text throws
			// FormatException.
			_table.SetBooleanValue(row, col, XmlConvert.ToBoolean(value), xfIndex);
			return;
		}
		case CellTypes.CellType.e:
		{
			_table.SetErrorValue(row, col, value, xfIndex);
			return;
		}
		case CellTypes.CellType.n:
		{
			_table.SetNumberValue(row, col, XmlConvert.ToDouble(value), xfIndex);
			return;
		}
		// Both types parse the value as Int32, so non-numeric text throws FormatException.
		case CellTypes.CellType.inlineStr:
		case CellTypes.CellType.s:
		{
			_table.SetSingleStringValue(row, col, xfIndex, XmlConvert.ToInt32(value));
			return;
		}
		case CellTypes.CellType.str:
		{
			_table.egg(row, col, xfIndex, value);
			return;
		}
		}
	}

	/// <summary>
	/// Stores a formula's cached result by type. Unlike SetCellValue, empty text is not filtered
	/// out, so an empty value for type n throws FormatException, and the s and inlineStr types
	/// write nothing.
	/// </summary>
	private void SetFormulaValue(MellaRio.Core.IInternalWorksheet sheet, CellTypes.CellType cellType, string value, int row, int col)
	{
		if (value == null)
		{
			throw new NullReferenceException(FilePassRecord.b("", 12));
		}
		switch (cellType)
		{
		case CellTypes.CellType.b:
		{
			sheet.SetFormulaBoolValue(row, col, XmlConvert.ToBoolean(value));
			break;
		}
		case CellTypes.CellType.e:
		{
			sheet.SetFormulaErrorValue(row, col, value);
			break;
		}
		case CellTypes.CellType.n:
		{
			sheet.SetFormulaNumberValue(row, col, XmlConvert.ToDouble(value));
			break;
		}
		case CellTypes.CellType.inlineStr:
		case CellTypes.CellType.s:
		{
			break;
		}
		case CellTypes.CellType.str:
		{
			sheet.SetFormulaStringValue(row, col, value);
			break;
		}
		}
	}

	/// <summary>
	/// Builds an array-formula record from the normalized formula text and sets its bounds from the
	/// range, then applies it to the range's XlsRange together with sheetIndex.
	/// </summary>
	private void ApplyRangeFormula(XlsWorksheet currentSheet, string value, string range, int sheetIndex)
	{
		int textId = 5;
		if (currentSheet == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		if (range == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", textId));
		}
		ArrayFormula mergedRange = (ArrayFormula)RecordFactory.qom(TBIFFRecord.Array);
		value = UtilityMethods.cjq(value);
		mergedRange.Formula = adui.cij(value, currentSheet, (Dictionary<string, string>)null);
		string row = null;
		string m = null;
		string lastRow = null;
		string column = null;
		if (adui.cij(range, false, out row, out m, out lastRow, out column))
		{
			// Bounds are made zero-based, so row text "2" gives a FirstRow of 1.
			mergedRange.FirstRow = Convert.ToInt32(row) - 1;
			mergedRange.FirstColumn = CellIndexHelper.kkw(m) - 1;
			mergedRange.LastRow = Convert.ToInt32(lastRow) - 1;
			mergedRange.LastColumn = CellIndexHelper.kkw(column) - 1;
		}
		else
		{
			int rows = 0;
			int mRange = 0;
			// When the range does not parse as an area, it is read as a single cell and the first
			// and last bounds are equal.
			CellIndexHelper.kkw(range, out rows, out mRange);
			mergedRange.FirstRow = rows - 1;
			mergedRange.FirstColumn = mRange - 1;
			mergedRange.LastRow = rows - 1;
			mergedRange.LastColumn = mRange - 1;
		}
		XlsRange mergeRange = (XlsRange)currentSheet.AllocatedRange[range];
		mergeRange.aeo(mergedRange, sheetIndex);
	}

	/// <summary>
	/// When range and value are both given, it first registers a shared formula under sharedIndex.
	/// It then always builds the cell's formula record from the shared formula at sharedIndex, so a
	/// cell without range and value reuses one registered earlier.
	/// </summary>
	private void AddCellFormula(XlsWorksheet currentSheet, string value, string range, uint sharedIndex, int row, int column, int xfIndex, bool reference)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = currentSheet.CellRecords;
		if (range != null && value != null)
		{
			string firstRow = null;
			string firstColumn = null;
			string lastRow = null;
			string lastColumn = null;
			SharedFormulaRecord formulaSet = (SharedFormulaRecord)RecordFactory.qom(TBIFFRecord.SharedFormula2);
			bool isRange = adui.cij(range, false, out firstRow, out firstColumn, out lastRow, out lastColumn);
			if (!isRange)
			{
				// Falls back to a single cell and copies it to the last bounds.
				isRange = FormulaUtil.IsCell(range, false, out firstRow, out firstColumn);
				if (isRange)
				{
					lastRow = firstRow;
					lastColumn = firstColumn;
				}
			}
			if (isRange)
			{
				// These bounds are stored as parsed, without the minus one that ApplyRangeFormula
				// applies.
				int intRow = Convert.ToInt32(firstRow);
				int intCol = CellIndexHelper.kkw(firstColumn);
				formulaSet.FirstRow = intRow;
				formulaSet.FirstColumn = intCol;
				formulaSet.LastRow = Convert.ToInt32(lastRow);
				formulaSet.LastColumn = CellIndexHelper.kkw(lastColumn);
				value = UtilityMethods.cjq(value);
				formulaSet.Formula = adui.cij(value, row, column, currentSheet);
				CellRecordTable dictonaryFor2007Formulas = cells.Table;
				dictonaryFor2007Formulas.AddSharedFormula(0, (int)sharedIndex, formulaSet);
			}
		}
		FormulaRecord3 formulaRecord = (FormulaRecord3)RecordFactory.qom(TBIFFRecord.Formula);
		SharedFormulaRecord shFmlaSet = cells.Table.epb()[(int)sharedIndex];
		// The record uses zero-based coordinates, so row 5, column 3 becomes 4, 2.
		formulaRecord.ahwc(FormulaUtil.cij(shFmlaSet, currentSheet.ParentWorkbook, row - 1, column - 1));
		formulaRecord.Row = row - 1;
		formulaRecord.Column = column - 1;
		formulaRecord.ExtendedFormatIndex = (ushort)xfIndex;
		formulaRecord.ahwh(reference);
		// egg receives the one-based row and column, while the record holds the zero-based ones.
		cells.egg(row, column, (CellRecord3)formulaRecord);
	}
}
