/*
 * Converts a sheet's BIFF cell records, read from a row storage, into SpreadsheetML cell elements
 * written to an XmlWriter. WriteRows walks the records and dispatches them: multi-RK and
 * multi-blank records expand into one cell per column, single blanks become styled empty cells,
 * and every other record goes through WriteCell, which writes the address, style, type, an
 * optional formula and then the value. BIFF rows and columns are zero-based and are shifted by one
 * before cell and range names are built. The styleIndexes dictionary maps a record's XF index to
 * the style index written in the "s" attribute, and a formula longer than 8192 characters aborts
 * the write with an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class Excel2007Serializer
{
	/// <summary>
	/// Throws ArgumentNullException when writer, rowStorage or cells is null; a null styleIndexes
	/// passes through and only fails in the helpers that require it. Blank, MulBlank and MulRK
	/// cells are always written with the tag "c", so cellTag applies only to records handled by
	/// WriteCell.
	/// </summary>
	private void WriteRows(XmlWriter writer, RowStorage rowStorage, XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellTag)
	{
		RowStorageEnumerator enumerator;
		BiffRecordRaw record;
		TBIFFRecord typeCode;
		BiffRecord513 blank;
		if (writer == null)
		{
			throw new ArgumentNullException("sprᜱ");
		}
		if (rowStorage != null)
		{
			if (cells == null)
			{
				throw new ArgumentNullException("cells");
			}
			// The enumerator is created with the recordExtractor field, and WriteCell later asks
			// this same enumerator for the array formula covering the current record.
			enumerator = rowStorage.GetEnumerator(recordExtractor) as RowStorageEnumerator;
			while (enumerator.MoveNext())
			{
				record = enumerator.Current as BiffRecordRaw;
				typeCode = record.TypeCode;
				switch (typeCode)
				{
					case TBIFFRecord.MulRK:
				{
					WriteMulRkCells(writer, (BiffRecord189)record, styleIndexes);
					break;
				}
				case TBIFFRecord.MulBlank:
				{
					WriteMulBlankCells(writer, (MulBlankRecord)record, styleIndexes);
					break;
				}
				default:
				{
					if (typeCode == TBIFFRecord.Blank)
					{
						blank = ((BiffRecord513)record);
						// Row and column are made one-based here because WriteStyledCell passes
						// them straight to the cell-name builder.
						WriteStyledCell(writer, ((blank.GetRow()) + 1), ((blank.GetColumn()) + 1), ((Int32)(blank.GetExtendedFormatIndex())), styleIndexes);
					}
					else
					{
						WriteCell(writer, record, enumerator, cells, styleIndexes, cellTag);
					}
					break;
				}
				}
			}
		}
		else
		{
			throw new ArgumentNullException("sprᜲ");
		}
	}

	/// <summary>
	/// Writes one cell element, then the "r", "s" and "t" attributes, then an optional formula,
	/// then the value. All attributes come before any child element, because XmlWriter cannot add
	/// attributes once a child has started.
	/// </summary>
	private void WriteCell(XmlWriter writer, BiffRecordRaw record, RowStorageEnumerator enumerator, XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellTag)
	{
		CellPosition position;
		ArrayFormulaRecord arrayRecord;
		BiffRecord6 formulaRecord;
		String cellName;
		String cellTypeName;
		CellType cellType;
		String inlineText;
		int styleIndex;
		if (writer != null)
		{
			if (record != null)
			{
				if (cells != null)
				{
					if (enumerator != null)
					{
						writer.WriteStartElement(cellTag);
						position = record as CellPosition;
						// For a record at row 0, column 0, the name is built from column 1 and row
						// 1.
						cellName = CellAddress.GetCellName(position.GetColumn() + 1, position.GetRow() + 1);
						WriteAttribute(writer, "r", cellName, (string)null);
						// The "s" attribute is written only when the record's XF index has a
						// mapping; unmapped indexes leave the cell without a style.
						if (styleIndexes != null && styleIndexes.ContainsKey((int)position.GetExtendedFormatIndex()))
						{
							styleIndex = position.GetExtendedFormatIndex();
							styleIndex = styleIndexes[styleIndex];
							WriteAttribute(writer, "s", styleIndex, 0);
						}
						cellType = GetCellType(record, out cellTypeName);
						// An entry in the current sheet's InlineStrings for this cell name
						// overrides the type from GetCellType. The new type then makes
						// WriteCellValue write the text inline instead of an SST index.
						if (GetCurrentSheet().InlineStrings.TryGetValue(cellName, out inlineText))
						{
							cellType = CellType.inlineStr;
							cellTypeName = CellType.inlineStr.ToString();
						}
						WriteAttribute(writer, "t", cellTypeName, null);
						if (record.TypeCode == TBIFFRecord.Formula)
						{
							formulaRecord = ((BiffRecord6)record);
							// When the enumerator reports an array formula for this position, the
							// array form is written instead of the cell's own formula tokens.
							arrayRecord = enumerator.GetArrayRecord();
							if (arrayRecord == null)
							{
								WriteFormulaCell(writer, formulaRecord, cells);
							}
							else
							{
								WriteArrayFormula(writer, arrayRecord);
							}
							WriteCellValue(writer, formulaRecord, cellType, enumerator);
						}
						// This call also runs for formula records, but its switch has no Formula
						// case, so for them it writes nothing.
						WriteCellValue(writer, record, cellType, inlineText);
						writer.WriteEndElement();
					}
					else
					{
						throw new ArgumentNullException("spr᜷");
					}
				}
				else
				{
					throw new ArgumentNullException("spr᜸");
				}
			}
			else
			{
				throw new ArgumentNullException("spr᜺");
			}
		}
		else
		{
			throw new ArgumentNullException("spr᜼");
		}
	}

	/// <summary>
	/// Writes a value-less "c" element carrying only the address and a style index, with column and
	/// row already one-based.
	/// </summary>
	private void WriteStyledCell(XmlWriter writer, int row, int column, int xfIndex, Dictionary<int, int> styleIndexes)
	{
		int styleIndex;
		if (writer == null)
		{
			throw new ArgumentNullException("sprᜲ");
		}
		if (styleIndexes != null)
		{
			writer.WriteStartElement("c");
			WriteAttribute(writer, "r", CellAddress.GetCellName(column, row), String.Empty);
			// Fallback for an unmapped XF index: if xfIndex - 1 is mapped, the workbook default XF
			// index is used; otherwise the raw xfIndex - 1 is written. For example, unmapped 20
			// with 19 mapped gives DefaultXFIndex, and with 19 unmapped gives 19.
			if (styleIndexes.TryGetValue(xfIndex, out styleIndex) == false)
			{
				if (styleIndexes.ContainsKey(xfIndex - 1) == true)
				{
					styleIndex = workbook.DefaultXFIndex;
				}
				else
				{
					styleIndex = (xfIndex - 1);
				}
			}
			WriteAttribute(writer, "s", styleIndex, 0);
			writer.WriteEndElement();
		}
		else
		{
			throw new ArgumentNullException("spr᜴");
		}
	}

	/// <summary>
	/// Expands a multi-blank record into consecutive styled empty cells on one row. A zero-based
	/// first column 2 with three XF indexes produces cells in one-based columns 3, 4 and 5.
	/// </summary>
	private void WriteMulBlankCells(XmlWriter writer, MulBlankRecord record, Dictionary<int, int> styleIndexes)
	{
		int row, firstColumn;
		List<UInt16> xfIndexes;
		int i, count;
		if (writer != null)
		{
			if (record != null)
			{
				if (styleIndexes != null)
				{
					row = record.GetRow() + 1;
					firstColumn = record.GetFirstColumn() + 1;
					xfIndexes = record.GetExtendedFormatIndexes();
					for (i = 0, count = xfIndexes.Count; i < count; i++)
					{
						WriteStyledCell(writer, row, firstColumn + i, Convert.ToInt32(xfIndexes[i]), styleIndexes);
					}
				}
				else
				{
					throw new ArgumentNullException("styleIndexes");
				}
			}
			else
			{
				throw new ArgumentNullException("sprᜱ");
			}
		}
		else
		{
			throw new ArgumentNullException("sprᜳ");
		}
	}
	/// <summary>
	/// Expands a multi-RK record into consecutive numeric cells, each with its own style and value.
	/// No "t" attribute is written, which SpreadsheetML reads as a number.
	/// </summary>
	private void WriteMulRkCells(XmlWriter writer, BiffRecord189 record, Dictionary<int, int> styleIndexes)
	{
		int row, firstColumn, i;
		List<BiffRecord189.RkEntry> entries;
		BiffRecord189.RkEntry entry;
		int count, xfIndex, styleIndex;
		if (writer != null)
		{
			if (record != null)
			{
				if (styleIndexes != null)
				{
					row = record.GetRow() + 1;
					firstColumn = record.GetFirstColumn() + 1;
					entries = record.GetRecords();
					for (i = 0, count = entries.Count; i < count; i++)
					{
						writer.WriteStartElement("c");
						entry = entries[i];
						WriteAttribute(writer, "r", CellAddress.GetCellName(firstColumn + i, row), String.Empty);
						xfIndex = entry.GetExtendedFormatIndex();
						// Unlike WriteStyledCell there is no fallback here: the indexer throws
						// KeyNotFoundException for an XF index missing from styleIndexes.
						styleIndex = styleIndexes[xfIndex];
						WriteAttribute(writer, "s", styleIndex, 0);
						// XmlConvert formats the number independently of the current culture.
						writer.WriteElementString("v", XmlConvert.ToString(entry.GetRkNumber()));
						writer.WriteEndElement();
					}
				}
				else
				{
					throw new ArgumentNullException("styleIndexes");
				}
			}
			else
			{
				throw new ArgumentNullException("spr᜶");
			}
		}
		else
		{
			throw new ArgumentNullException("spr᜷");
		}
	}

	/// <summary>
	/// Writes an "f" element with t="array" whose range comes from the record's zero-based bounds
	/// shifted to one-based, with the formula text as content.
	/// </summary>
	private void WriteArrayFormula(XmlWriter writer, ArrayFormulaRecord record)
	{
		String formula = String.Empty;
		String rangeName;
		if (writer != null)
		{
			if (record != null)
			{
				writer.WriteStartElement("f");
				writer.WriteAttributeString("t", FormulaType.array.ToString());
				writer.WriteAttributeString("ref", "#");
				formula = formulaUtil.FormulaToString(record.GetFormula());
				if (formula.Length > 8192)
				{
					throw new ApplicationException("Length of formula exceeds to" + (8192) + " charactors.");
				}
				rangeName = CellAddress.GetRangeName(((record.GetFirstRow()) + 1), ((record.GetFirstColumn()) + 1), ((record.GetLastRow()) + 1), ((record.GetLastColumn()) + 1));
				writer.WriteAttributeString("ref", rangeName);
				writer.WriteString(formula);
				writer.WriteEndElement();
			}
			else
			{
				throw new ArgumentNullException("sprᜳ");
			}
		}
		else
		{
			throw new ArgumentNullException("spr᜴");
		}
	}

	/// <summary>
	/// Writes the cell's "f" element from its parsed tokens, or writes nothing when the cell only
	/// refers to a formula owned by another cell.
	/// </summary>
	private void WriteFormulaCell(XmlWriter writer, BiffRecord6 record, XlsCellRecordCollection cells)
	{
		Ptg ptg;
		ExpPtg expPtg;
		RowStorage row;
		String formula;
		Boolean calculate;
		if (writer != null)
		{
			if (record != null)
			{
				if (cells != null)
				{
					ptg = record.GetFormulaTokens()[0];
					// A leading tExp token points at a base cell. If that cell's row holds a
					// formula record at the referenced column, no "f" element is written for this
					// cell.
					if (ptg.TokenCode == FormulaToken.tExp)
					{
						expPtg = ptg as ExpPtg;
						row = cells.Table.GetRows().GetRow(expPtg.GetRow());
						if (row.HasFormulaRecord(expPtg.GetColumn()))
						{
							return;
						}
					}
					formulaUtil.PrepareTokens(record.GetFormulaTokens());
					formula = formulaUtil.ParsePtgArray(record.GetFormulaTokens(), 0, 0, false, (NumberFormatInfo)null, false, true, cells.sheet);
					// The parser may return the text with a leading '=', which is stripped before
					// the length check and output.
					if (formula[0] == '=')
					{
						formula = UtilityMethods.RemoveFirstCharacter(formula);
					}
					if (formula.Length > 8192)
					{
						throw new ApplicationException("Length of formula exceeds to" + (8192) + " charactors.");
					}
					writer.WriteStartElement("f");
					// The flag written is the record's calculate-on-open setting only when the
					// formula has volatile tokens. Every other formula gets true.
					if (formulaUtil.HasVolatileTokens(record.GetFormulaTokens()))
					{
						calculate = record.GetCalculateOnOpen();
					}
					else
					{
						calculate = true;
					}
					WriteAttribute(writer, "v", calculate, false);
					writer.WriteString(formula);
					writer.WriteEndElement();
				}
				else
				{
					throw new ArgumentNullException("");
				}
			}
			else
			{
				throw new ArgumentNullException("");
			}
		}
		else
		{
			throw new ArgumentNullException("");
		}
	}

	/// <summary>
	/// Writes the value child for string, boolean/error and numeric records; any other record type
	/// writes nothing.
	/// </summary>
	private void WriteCellValue(XmlWriter writer, BiffRecordRaw record, CellType cellType, String inlineText)
	{
		BiffRecord517 boolErr;
		TBIFFRecord typeCode;
		Byte value;
		String text;
		if (writer == null)
		{
			throw new ArgumentNullException("sprᜲ");
		}
		if (record != null)
		{
			typeCode = record.TypeCode;
			switch (typeCode)
			{
				case TBIFFRecord.LabelSST:
				{
					if (cellType != CellType.inlineStr)
					{
						// A shared string is written as its index into the shared string table,
						// not as text.
						writer.WriteElementString("v", ((LabelSstRecord)record).SstIndex.ToString());
					}
					else
					{
						writer.WriteStartElement("is");
						writer.WriteStartElement("t");
						writer.WriteAttributeString("space", null, "preserve");
						writer.WriteString(inlineText);
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					break;
				}
			case TBIFFRecord.Label:
			{
				writer.WriteElementString("v", ((BiffRecord516)record).GetValue());
				break;
			}
			case TBIFFRecord.BoolErr:
			{
				boolErr = ((BiffRecord517)record);
				if (boolErr.IsErrorCode() == false)
				{
					value = boolErr.GetValue();
					text = value.ToString();
				}
				else
				{
					// An error cell's code is looked up in FormulaUtil.ErrorCodeToName and written
					// as the error name; a boolean is written as its numeric byte value.
					text = FormulaUtil.ErrorCodeToName[(int)boolErr.GetValue()];
				}
				writer.WriteElementString("v", text);
				break;
			}
			case TBIFFRecord.RK:
			// RK and Number records share one branch; both are read through RkCellRecord.
			case TBIFFRecord.Number:
			{
				writer.WriteElementString("v", XmlConvert.ToString(((RkCellRecord)record).GetValue()));
				break;
			}
			}
		}
		else
		{
			throw new ArgumentNullException("record");
		}
	}
}
