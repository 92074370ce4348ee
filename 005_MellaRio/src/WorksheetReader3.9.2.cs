/*
 * Turns parts of an XML spreadsheet into workbook records. It maps named styles to newly
 * registered format copies and matches border line names to line style values. It also attaches
 * parsed formulas to defined names, rebuilds rich text as font runs and writes formula cells.
 * Formulas containing '!' are not written right away. They are stored in pendingFormulas, keyed by
 * sheet and cell, and only ResolvePendingFormulas writes them. The methods share the workbook,
 * styleIndexByName, definedNameFormulas and pendingFormulas fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader3 : XlsObject
{
	/// <summary>
	/// Registers a copy of the format currently mapped to styleName. The new index replaces the
	/// mapping, so later lookups of that name return the copy.
	/// </summary>
	private int ResolveFormatIndex(XlsWorksheet sheet, string styleName)
	{
		if (styleName == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (styleName.Length == 0)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		XfCollection formats = sheet.ParentWorkbook.InnerExtFormats;
		XfRecord format = formats.GetItem(styleIndexByName[styleName]);
		format = format.CreateCopy();
		int index = format.Register();
		styleIndexByName[styleName] = index;
		return index;
	}

	private LineStyleType ParseLineStyle(string lineStyle, string weight)
	{
		if (lineStyle == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (lineStyle.Length == 0)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (weight == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (weight.Length == 0)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		// When the weight differs from the compared value, the name becomes weight, separator and
		// style. That combined name is what gets looked up.
		if (weight != RecordTableEnumerator.b("", 10))
		{
			lineStyle = weight + RecordTableEnumerator.b("", 10) + lineStyle;
		}
		// The position in LineStyleNames is cast straight to LineStyleType, so the two must stay
		// in the same order.
		int index = Array.IndexOf(BorderLineNames.LineStyleNames, lineStyle);
		// A missing name (-1) and position 0 both map to None.
		if (index <= 0)
		{
			return LineStyleType.None;
		}
		return (LineStyleType)index;
	}

	/// <summary>
	/// Pairs by position: the i-th stored formula goes to the i-th name record. Both collections
	/// must be in the same order, and names must hold at least as many records as there are
	/// formulas.
	/// </summary>
	private void ApplyDefinedNames(XlsWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		NamedRangeCollection2 names = book.InnerNamesColection;
		int count = definedNameFormulas.Count;
		for (int i = 0; i < count; i++)
		{
			NameRecord2 name = names.GetRecord(i);
			string formula = definedNameFormulas[i];
			if (formula[0] == '=')
			{
				formula = formula.Substring(1);
			}
			// Defined names are parsed without a sheet, at position 0,0.
			name.SetParsedExpression(acya.ParseFormula(formula, null, null, 0, 0, true));
		}
	}

	/// <summary>
	/// Reads text until the end element with the given name and records a formatting run at each
	/// text node. For example, plain "ab" followed by bold "c" gives a run at 0 with the format's
	/// font and a run at 2 with a bold font. Returns null when no text was read.
	/// </summary>
	private string ReadRichTextRun(XmlReader reader, int formatIndex, CellAttributes attributes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		XlsFontsCollection fonts = workbook.InnerFonts;
		// The starting font comes from the cell's format, so unstyled text keeps the cell font.
		int fontIndex = workbook.InnerExtFormats.GetItem(formatIndex).GetFontIndex();
		XlsFont font = (XlsFont)fonts[fontIndex];
		StringBuilder sb = new StringBuilder();
		font = font.Clone(workbook.InnerFonts);
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 2))
			{
				string text = sb.ToString();
				attributes.SetRichText(text);
				// The rich text is set on the attributes even when it is empty. Only the return
				// value becomes null.
				if (sb.Length > 0)
				{
					return text;
				}
				return null;
			}
			if (reader.NodeType == XmlNodeType.Text)
			{
				// The font is added to the collection before its Index is used for the run. The
				// run starts at the text length before this text node is appended.
				font = (XlsFont)fonts.Add(font);
				attributes.GetFormattingRuns().Add(sb.Length, font.Index);
				sb.Append(reader.Value);
			}
			if (reader.NodeType == XmlNodeType.Element)
			{
				// A start tag switches a style on, and the matching end tag switches it off.
				font = ReadFontStyleFlag(reader, font.Clone(fonts), reader.LocalName, false);
			}
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				font = ReadFontStyleFlag(reader, font.Clone(fonts), reader.LocalName, true);
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Maps the tag name to an index through a shared table. Indexes 0 to 5 set or clear one style
	/// flag depending on isEnd. Index 6 reads font attributes, on both start and end tags. A null
	/// or unknown tag returns the font unchanged.
	/// </summary>
	private XlsFont ReadFontStyleFlag(XmlReader reader, XlsFont font, string tagName, bool isEnd)
	{
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (tagName == null)
		{
			return font;
		}
		// The table is built on first use and then kept in LookupTables2 for later calls.
		if (LookupTables2.FontTagIndexes == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b("", 3), 0);
			dictionary.Add(RecordTableEnumerator.b("", 3), 1);
			dictionary.Add(RecordTableEnumerator.b("", 3), 2);
			dictionary.Add(RecordTableEnumerator.b("", 3), 3);
			dictionary.Add(RecordTableEnumerator.b("", 3), 4);
			dictionary.Add(RecordTableEnumerator.b("", 3), 5);
			dictionary.Add(RecordTableEnumerator.b("", 3), 6);
			LookupTables2.FontTagIndexes = dictionary;
		}
		int tagIndex;
		if (!LookupTables2.FontTagIndexes.TryGetValue(tagName, out tagIndex))
		{
			return font;
		}
		switch (tagIndex)
		{
		case 0:
			font.IsBold = !isEnd;
			break;
		case 1:
			font.IsItalic = !isEnd;
			break;
		case 2:
			font.Underline = isEnd ? FontUnderlineType.None : FontUnderlineType.Single;
			break;
		case 3:
			font.IsSubscript = !isEnd;
			break;
		case 4:
			font.IsSuperscript = !isEnd;
			break;
		case 5:
			font.IsStrikethrough = !isEnd;
			break;
		case 6:
			font = ReadFontAttributes(reader, font);
			break;
		}
		return font;
	}

	private XlsFont ReadFontAttributes(XmlReader reader, XlsFont font)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		// Color and size are reset to defaults first, so values not given in the attributes do not
		// carry over from the previous font.
		font.Color = DefaultColors.DefaultFontColor;
		font.Size = 10d;
		int count = reader.AttributeCount;
		for (int i = 0; i < count; i++)
		{
			reader.MoveToAttribute(i);
			if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				font.Color = ParseColor(reader.Value);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				font.Size = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				font.FontName = reader.Value;
			}
		}
		// Returns the reader to the element so the caller's next Read continues from the tag.
		reader.MoveToElement();
		return font;
	}

	private void QueuePendingFormula(XlsWorksheet sheet, int row, int column, string formula, int formatIndex, string stringValue, XmlSerializationCellType cellType)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (formula == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (formula.Length == 0)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		_ = sheet.CellRecords;
		// With no '!', the formula is written now. Otherwise it is queued under a key that
		// combines the sheet index with the cell index.
		if (formula.IndexOf('!') == -1)
		{
			WriteFormulaCell(sheet, row, column, formula, stringValue, cellType, formatIndex);
			return;
		}
		long key = BorderLineNames.CombineSheetCell(sheet.Index, AddressHelper.GetCellIndex(column, row));
		pendingFormulas.Add(key, new PendingFormula(formula, stringValue, cellType, formatIndex));
	}

	/// <summary>
	/// Row and column are one-based. The record gets them minus one, and SetCellRecord gets them
	/// unchanged. For example, row 3, column 2 is stored in the record as 2, 1.
	/// </summary>
	private void WriteFormulaCell(XlsWorksheet sheet, int row, int column, string formula, string stringValue, XmlSerializationCellType cellType, int formatIndex)
	{
		XlsCellRecordCollection cellRecords = sheet.CellRecords;
		FormulaRecord4 formulaRecord = (FormulaRecord4)RecordFactory2.CreateRecord(TBIFFRecord.Formula);
		formula = UtilityMethods.NormalizeFormula(formula);
		formulaRecord.SetParsedExpression(acya.ParseFormula(formula, sheet, null, row - 1, column - 1, true));
		formulaRecord.SetRow(row - 1);
		formulaRecord.SetColumn(column - 1);
		formulaRecord.SetFormatIndex((ushort)formatIndex);
		cellRecords.SetCellRecord(row, column, (CellRecord7)formulaRecord);
		// The cached value is applied after the formula record has been placed in the cell.
		ApplyFormulaValue(sheet, row, column, stringValue, cellType);
	}

	/// <summary>
	/// Splits each key back into sheet, row and column, then writes the cell with WriteFormulaCell.
	/// The invariant number format is set only for this loop and reset to null afterwards.
	/// </summary>
	private void ResolvePendingFormulas(XlsWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		FormulaUtil formulaUtil = book.FormulaUtil;
		XlsWorksheetsCollection innerWorksheets = book.InnerWorksheets;
		formulaUtil.NumberFormat = NumberFormatInfo.InvariantInfo;
		foreach (KeyValuePair<long, PendingFormula> item in pendingFormulas)
		{
			long key = item.Key;
			int sheetIndex = BorderLineNames.ExtractSheetIndex(key);
			long cellIndex = BorderLineNames.ExtractCellIndex(key);
			int row = AddressHelper.GetRow(cellIndex);
			int column = AddressHelper.GetColumn(cellIndex);
			PendingFormula value = item.Value;
			string formula = value.Formula;
			// Only formulas starting with '=' are normalized here. WriteFormulaCell normalizes
			// every formula as well.
			if (formula[0] == '=')
			{
				formula = UtilityMethods.NormalizeFormula(formula);
			}
			XlsWorksheet worksheet = (XlsWorksheet)innerWorksheets[sheetIndex];
			WriteFormulaCell(worksheet, row, column, formula, value.StringValue, value.CellType, value.FormatIndex);
		}
		formulaUtil.NumberFormat = null;
	}

	/// <summary>
	/// Holds what WriteFormulaCell needs apart from the sheet and position, which are kept in the
	/// dictionary key.
	/// </summary>
	private class PendingFormula
	{
		public string Formula;

		public string StringValue;

		public XmlSerializationCellType CellType;

		public int FormatIndex;

		public PendingFormula(string formula, string stringValue, XmlSerializationCellType cellType, int formatIndex)
		{
			Formula = formula;
			StringValue = stringValue;
			CellType = cellType;
			FormatIndex = formatIndex;
		}
	}
}
