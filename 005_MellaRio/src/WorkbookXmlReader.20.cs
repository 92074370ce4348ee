/*
 * Reads pieces of spreadsheet XML into the workbook and worksheet models using the shared
 * `workbook` and `formulaUtil` fields. Cell type strings are mapped to `CellTypes.CellType`
 * through a lazily built static lookup table. Formula elements become formula records or are
 * handed to the shared and array formula helpers. Style sheet palette entries become palette
 * colours in document order, and column elements become column-info records added to the sheet.
 * `SwitchWriter` closes the current XML element once and moves output to a fresh writer over the
 * given stream.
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

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Maps the string to an index through the static table, then the switch turns that index into
	/// the enum; a null or unlisted string throws `ArgumentOutOfRangeException`, so the initial
	/// `Number` default is never returned unchanged.
	/// </summary>
	private static CellTypes.CellType ParseCellType(string cellType)
	{
		CellTypes.CellType result = CellTypes.CellType.Number;
		if (cellType == null)
		{
			throw new ArgumentOutOfRangeException();
		}
		// The table is built on the first call only and kept in the shared static field for later
		// calls.
		if (StringIndexTables.StringIndexTable39 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(6);
			table.Add("", 0);
			table.Add("", 1);
			table.Add("", 2);
			table.Add("", 3);
			table.Add("", 4);
			table.Add("", 5);
			StringIndexTables.StringIndexTable39 = table;
		}
		int value;
		if (!StringIndexTables.StringIndexTable39.TryGetValue(cellType, out value))
		{
			throw new ArgumentOutOfRangeException();
		}
		switch (value)
		{
			case 0:
				result = CellTypes.CellType.b;
				break;
			case 1:
				result = CellTypes.CellType.e;
				break;
			case 2:
				result = CellTypes.CellType.inlineStr;
				break;
			case 3:
				result = CellTypes.CellType.Number;
				break;
			case 4:
				result = CellTypes.CellType.s;
				break;
			case 5:
				result = CellTypes.CellType.str;
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		return result;
	}

	/// <summary>
	/// The reader must be positioned on the formula element. Up to four attributes are read, then
	/// the first child node's value becomes the formula text, and the formula type selects how the
	/// cell is stored.
	/// </summary>
	private void ReadCell(XmlReader reader, IInternalWorksheet sheet, int rowIndex, int columnIndex, int xfIndex)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "f")
		{
			throw new XmlException("");
		}
		string v = null;
		string text = "";
		uint s = 0u;
		XLSXFormulaType xLSXFormulaType = XLSXFormulaType.normal;
		XlsCellRecordCollection cellRecords = sheet.CellRecords;
		bool SDT = false;
		// `Enum.Parse` is case-sensitive here, so the attribute must name an `XLSXFormulaType`
		// member exactly; any other text throws `ArgumentException`.
		if (reader.MoveToAttribute(""))
		{
			xLSXFormulaType = (XLSXFormulaType)Enum.Parse(typeof(XLSXFormulaType), reader.Value);
		}
		if (reader.MoveToAttribute(""))
		{
			s = XmlConvert.ToUInt32(reader.Value);
		}
		if (reader.MoveToAttribute(""))
		{
			v = reader.Value;
		}
		if (reader.MoveToAttribute(""))
		{
			SDT = XmlConvert.ToBoolean(reader.Value);
		}
		// This returns the reader from the last attribute to the element, so `IsEmptyElement`
		// describes the element itself.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			// Only the first child node's value is taken as the formula text; `Skip` then moves
			// past that node.
			reader.Read();
			if (reader.NodeType != XmlNodeType.EndElement)
			{
				text += reader.Value;
				reader.Skip();
			}
		}

		switch (xLSXFormulaType)
		{
			case XLSXFormulaType.normal:
				text = UtilityMethods.NormalizeFormula(text);
				// When the normalized text is empty, no record is stored for a normal formula.
				if (text.Length > 0)
				{
					FormulaRecord formula = (FormulaRecord)BiffRecordFactory.GetRecord(TBIFFRecord.Formula);
					formula.SetParsedExpression(formulaUtil.ParseString(text, (IWorksheet)sheet, null));
					// The formula record takes zero-based positions (row 5 is stored as 4), while
					// `SetCellRecord` receives the indices unchanged.
					formula.SetRow(rowIndex - 1);
					formula.SetColumn(columnIndex - 1);
					((BiffRecord)formula).SetExtendedFormatIndex((ushort)xfIndex);
					formula.SetCalculateOnLoad(SDT);
					cellRecords.SetCellRecord(rowIndex, columnIndex, (CellRecord)formula);
				}
				break;
			case XLSXFormulaType.shared:
				AddFormulaCell(sheet as XlsWorksheet, text, v, s, rowIndex, columnIndex, xfIndex, SDT);
				break;
			case XLSXFormulaType.array:
				SetRangeFormula(sheet as XlsWorksheet, text, v, xfIndex);
				break;
			// Data-table formulas are ignored, and no record is created for them.
			case XLSXFormulaType.dataTable:
				break;
		}
		reader.Skip();
	}

	/// <summary>
	/// Each matching child's hex ARGB attribute fills the next palette slot, starting at 0. An
	/// eight-digit value with the top bit set, such as FF0000FF, parses to a negative int. The loop
	/// stops at the first end element it reaches.
	/// </summary>
	private void ReadPalette(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
		{
			throw new XmlException("");
		}
		reader.Read();
		int index = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				reader.MoveToAttribute("");
				int argb = int.Parse(reader.Value, NumberStyles.HexNumber);
				Color color = ApplicationConstants.ColorFromArgb(argb);
				workbook.SetPaletteColor(index, color);
				index++;
			}
			reader.Read();
		}
	}

	/// <summary>
	/// The early return for an empty element stops `Read` from stepping past it and scanning the
	/// nodes that follow as if they were children.
	/// </summary>
	private void ReadStyleSheet(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				ReadPalette(reader);
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Walks the children node by node and passes each matching element to `ReadColumn`, together
	/// with the list that maps file style indices to workbook XF indices.
	/// </summary>
	private void ReadSheet(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
		{
			throw new XmlException("");
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				ReadColumn(reader, sheet, styleIndexes);
			}
			reader.Read();
		}
	}

	private void ReadColumn(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
		{
			throw new XmlException("");
		}
		ColumnRecord column = (ColumnRecord)BiffRecordFactory.GetRecord(TBIFFRecord.ColumnInfo);
		if (reader.MoveToAttribute(""))
		{
			// File column numbers are one-based and are stored zero-based, so 1 becomes 0. A value
			// of 0 wraps to 65535 after the cast.
			column.SetFirstColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetLastColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(""))
		{
			double width = XmlConvert.ToDouble(reader.Value);
			// The width is stored in 1/256ths of a unit: 8.43 × 256 = 2158.08, which rounds to
			// 2158. Widths above about 255.99 overflow the ushort.
			int widthValue = (int)Math.Round(width * 256d);
			column.SetColumnWidth((ushort)widthValue);
		}
		if (reader.MoveToAttribute(""))
		{
			int styleIndex = int.Parse(reader.Value);
			// The style attribute is an index into `styleIndexes`; an index outside the list
			// throws `ArgumentOutOfRangeException`.
			styleIndex = styleIndexes[styleIndex];
			column.SetExtendedFormatIndex((ushort)styleIndex);
		}
		else
		{
			// A column without a style attribute gets the workbook's default XF index.
			column.SetExtendedFormatIndex((ushort)workbook.DefaultXFIndex);
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetHidden(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetBestFit(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetCustomWidth(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetPhonetic(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetOutlineLevel(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			column.SetCollapsed(XmlConvert.ToBoolean(reader.Value));
		}
		sheet.AddColumnInfo(column, false);
	}

	/// <summary>
	/// The flag is passed by reference, so only the first call ends the current element, flushes
	/// it, and replaces both writers with new ones over `stream`. Later calls do nothing.
	/// </summary>
	private void SwitchWriter(ref bool switched, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
	{
		if (!switched)
		{
			switched = true;
			writer.WriteEndElement();
			writer.Flush();
			streamWriter = new StreamWriter(stream);
			writer = UtilityMethods.CreateXmlWriter(streamWriter);
			writer.WriteStartElement("", "");
		}
	}
}
