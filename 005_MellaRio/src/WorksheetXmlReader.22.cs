/*
 * Reads spreadsheet XML into worksheet records. Formula elements become formula records or go to
 * the array and shared formula helpers, column elements become column info records with remapped
 * style indexes, and palette elements fill palette slots in order. Each reader takes an XmlReader
 * positioned on the element it handles, checks the element's name, reads its attributes, then
 * walks the children up to the end element. ReadSheetData hands matching children to
 * ReadColumnInfo, and ReadPaletteSection hands them to ReadPalette. A cell type string is mapped
 * through a lazily built shared table, and one helper switches XML output to a new stream on its
 * first call.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Maps a cell type string to its kind through a shared table of seven keys; null, or any
	/// string not in the table, ends in ArgumentOutOfRangeException.
	/// </summary>
	private static AttributePairWriter.CellType ParseCellKind(string A_0)
	{
		string text = A_0;
		if (text != null)
		{
			// The table is built on the first call and kept in the static field, so later calls
			// only do the lookup.
			if (LookupTables2.CellTypeIndices == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(RecordTableEnumerator.b("", 14), 0);
				dictionary.Add(RecordTableEnumerator.b("", 14), 1);
				dictionary.Add(RecordTableEnumerator.b("", 14), 2);
				dictionary.Add(RecordTableEnumerator.b("", 14), 3);
				dictionary.Add(RecordTableEnumerator.b("", 14), 4);
				dictionary.Add(RecordTableEnumerator.b("", 14), 5);
				dictionary.Add(RecordTableEnumerator.b("", 14), 6);
				LookupTables2.CellTypeIndices = dictionary;
			}
			int num;
			if (LookupTables2.CellTypeIndices.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return AttributePairWriter.CellType.Boolean;
				case 1:
					return AttributePairWriter.CellType.Number;
				case 2:
					return AttributePairWriter.CellType.Error;
				case 3:
					return AttributePairWriter.CellType.SharedString;
				case 4:
					return AttributePairWriter.CellType.String;
				case 5:
					return AttributePairWriter.CellType.InlineString;
				case 6:
					return AttributePairWriter.CellType.Date;
				}
			}
		}
		throw new ArgumentOutOfRangeException();
	}
	private void ReadFormulaCell(XmlReader A_0, IInternalWorksheet A_1, int A_2, int A_3, int A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("", 13))
		{
			throw new XmlException(RecordTableEnumerator.b("", 13));
		}
		string reference = null;
		string a = RecordTableEnumerator.b("", 13);
		uint num = 0u;
		// Stays normal when the type attribute is absent; Enum.Parse is case-sensitive here, so a
		// value whose case differs from an enum member throws.
		XLSXFormulaType xlsxformulaType = XLSXFormulaType.normal;
		XlsCellRecordCollection xlsCellRecordCollection = A_1.CellRecords;
		bool flag2 = false;
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 13)))
		{
			xlsxformulaType = (XLSXFormulaType)Enum.Parse(typeof(XLSXFormulaType), A_0.Value, false);
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 13)))
		{
			num = XmlConvert.ToUInt32(A_0.Value);
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 13)))
		{
			reference = A_0.Value;
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 13)))
		{
			flag2 = XmlConvert.ToBoolean(A_0.Value);
		}
		// Returns from the attributes to the element so that IsEmptyElement and Read act on the
		// element itself.
		A_0.MoveToElement();
		if (!A_0.IsEmptyElement)
		{
			A_0.Read();
			if (A_0.NodeType != XmlNodeType.EndElement)
			{
				// The text of the first child node is appended to the starting text; when the
				// first two characters equal the checked string, only the first character is
				// dropped.
				a += A_0.Value;
				if (a.Substring(0, 2) == RecordTableEnumerator.b("", 13))
				{
					a = a.Substring(1, a.Length - 1);
				}
			}
		}
		switch (xlsxformulaType)
		{
		case XLSXFormulaType.array:
			this.SetFormulaAt(A_1 as XlsWorksheet, a, reference, A_4);
			break;
		case XLSXFormulaType.normal:
			a = UtilityMethods.NormalizeFormula(a);
			// A formula that is empty after normalizing produces no record and leaves the cell
			// unset.
			if (a.Length > 0)
			{
				FormulaRecord4 formula = (FormulaRecord4)RecordFactory2.CreateRecord(TBIFFRecord.Formula);
				formula.SetParsedExpression(this.asme.ParseString(a, A_1, (Dictionary<string, string>)null));
				// The record stores a zero-based row and column (row 5, column 2 are stored as 4
				// and 1), while SetCellRecord below receives the one-based values unchanged.
				formula.SetRow(A_2 - 1);
				formula.SetColumn(A_3 - 1);
				formula.SetExtendedFormatIndex((ushort)A_4);
				formula.SetAlwaysCalculate(flag2);
				xlsCellRecordCollection.SetCellRecord(A_2, A_3, formula);
			}
			break;
		case XLSXFormulaType.shared:
			// Shared formulas also pass the unsigned attribute value and the always-calculate
			// flag.
			this.AddFormulaCell(A_1 as XlsWorksheet, a, reference, num, A_2, A_3, A_4, flag2);
			break;
		}
		// When the reader is no longer on a node with the checked name, Skip moves past the
		// current node.
		if (A_0.LocalName != RecordTableEnumerator.b("", 13))
		{
			A_0.Skip();
		}
	}
	private void ReadPalette(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (A_0.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 1));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("", 1));
		}
		A_0.Read();
		// The next palette slot starts at 0 and rises once per matching child, so the Nth color
		// element fills slot N-1.
		int num = 0;
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				A_0.MoveToAttribute(RecordTableEnumerator.b("", 1));
				// The attribute is parsed as hexadecimal, so "FF0000" gives 16711680, and
				// DefaultColors.GetColor turns that number into a Color.
				int item = int.Parse(A_0.Value, NumberStyles.HexNumber);
				Color clr = DefaultColors.GetColor(item);
				this.asmd.SetPaletteColor(num, clr);
				num++;
			}
			A_0.Read();
			// A child's closing tag with the checked name is consumed here, so the loop stops only
			// at an end element with another name, normally the outer one.
			if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				A_0.Read();
			}
		}
	}
	private void ReadPaletteSection(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (A_0.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 10));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("", 10))
		{
			throw new XmlException(RecordTableEnumerator.b("", 10));
		}
		// An empty element has no children and no separate end tag, so reading on would step past
		// it into sibling nodes.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 10))
			{
				this.ReadPalette(A_0);
			}
			// After ReadPalette returns, the reader sits on an end element, and this Read moves
			// past it.
			A_0.Read();
		}
	}
	private void ReadSheetData(XmlReader A_0, XlsWorksheet A_1, List<int> A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (A_0.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 5));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("", 5))
		{
			throw new XmlException(RecordTableEnumerator.b("", 5));
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 5))
			{
				this.ReadColumnInfo(A_0, A_1, A_2);
			}
			// Skip steps over each child together with its whole subtree, so only direct children
			// are examined.
			A_0.Skip();
		}
	}
	private void ReadColumnInfo(XmlReader A_0, XlsWorksheet A_1, List<int> A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (A_0.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 11));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new XmlException(RecordTableEnumerator.b("", 11));
		}
		ColumnInfoRecord columnInfo = (ColumnInfoRecord)RecordFactory2.CreateRecord(TBIFFRecord.ColumnInfo);
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			// Column numbers in the XML are one-based and are stored zero-based, so "3" becomes 2.
			columnInfo.SetFirstColumn((ushort)(XmlConvert.ToUInt16(A_0.Value) - 1));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetLastColumn((ushort)(XmlConvert.ToUInt16(A_0.Value) - 1));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			double num2 = XmlConvert.ToDouble(A_0.Value);
			// Width is stored in units of 1/256 of the XML value; 8.43 gives 2158.08, which rounds
			// to 2158.
			int num3 = (int)Math.Round(num2 * 256.0);
			columnInfo.SetColumnWidth((ushort)num3);
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			int num4 = int.Parse(A_0.Value);
			// The style attribute is an index into A_2, and the entry it points to is stored; "2"
			// with A_2 = [0, 15, 21] stores 21, and an index outside A_2 throws.
			num4 = A_2[num4];
			columnInfo.SetExtendedFormatIndex((ushort)num4);
		}
		else
		{
			// A column without a style attribute gets the default format index.
			columnInfo.SetExtendedFormatIndex((ushort)this.asmd.DefaultXFIndex);
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetHidden(XmlConvert.ToBoolean(A_0.Value));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetBestFit(XmlConvert.ToBoolean(A_0.Value));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetCustomWidth(XmlConvert.ToBoolean(A_0.Value));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetPhonetic(XmlConvert.ToBoolean(A_0.Value));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetOutlineLevel(XmlConvert.ToUInt16(A_0.Value));
		}
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			columnInfo.SetCollapsed(XmlConvert.ToBoolean(A_0.Value));
		}
		A_1.AddColumnInfo(columnInfo, false);
	}
	/// <summary>
	/// Switches XML output to stream A_3 once. While A_0 is false, the current writer's open
	/// element is closed and flushed, then A_1 and A_2 are replaced by writers over A_3 and a new
	/// root element is started. The flag stops later calls from repeating this.
	/// </summary>
	private void BeginXmlStream(ref bool A_0, ref XmlWriter A_1, ref StreamWriter A_2, Stream A_3)
	{
		if (!A_0)
		{
			A_0 = true;
			A_1.WriteEndElement();
			// The old writer's buffered output is written out before A_1 is pointed at the new
			// writer.
			A_1.Flush();
			A_2 = new StreamWriter(A_3);
			A_1 = UtilityMethods.CreateXmlWriter(A_2);
			A_1.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		}
	}
}
