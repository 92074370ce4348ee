/*
 * Turns a worksheet's BIFF cell records into XML cell elements, taking row and column numbers from
 * zero-based to one-based on the way. GetCellType sorts a record into a CellType and gives a type
 * name, and that CellType picks how WriteCellValue or WriteFormulaValue writes the value. Style
 * indexes are remapped through a caller-supplied dictionary. Formula text is built with the shared
 * formulaUtil, and shared-string indexes are checked against aibg.InnerSST. A formula longer than
 * 8192 characters stops the write with an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

partial class WorksheetXmlWriter {
	/// <summary>
	/// Writes one XML element per cell of a multi-RK block; the block holds a row and a starting
	/// column, and each cell's column is that start plus its position. For example, a block at row
	/// 0, first column 2, with three cells gives addresses for columns 3, 4 and 5 of row 1.
	/// </summary>
	private void WriteMulRkCells(XmlWriter xmlWriter, MulRkBlock mulRkBlock, Dictionary<int, int> xfIndexMapping) {
		if (xmlWriter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		if (mulRkBlock == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		if (xfIndexMapping == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		int row = mulRkBlock.Row() + 1;
		int firstColumn = mulRkBlock.FirstColumn() + 1;
		List<MulRkBlock.RkCell> cells = mulRkBlock.Cells();
		for (int i = 0; i < cells.Count; i++) {
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 19));
			MulRkBlock.RkCell cell = cells[i];
			WriteStringAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 19), CellAddressFormatter.iw(firstColumn + i, row), string.Empty);
			// The indexer throws KeyNotFoundException if a cell's XF index has no entry in the
			// mapping, which stops the loop partway through.
			int xfIndex = xfIndexMapping[cell.Xf()];
			WriteIntAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 19), xfIndex, 0);
			xmlWriter.WriteElementString(RecordTableEnumerator.b("", 19), XmlConvert.ToString(cell.Value()));
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes an array formula element holding the formula text built from the record's tokens,
	/// with its cell range as an attribute.
	/// </summary>
	private void WriteArrayFormula(XmlWriter xmlWriter, ArrayFormula arrayRecord) {
		if (xmlWriter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		if (arrayRecord == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 15));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), FormulaType.array.ToString());//formula type
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));

		string formula = formulaUtil.coq(arrayRecord.Tokens());
		// The length limit is checked after the formula text is built but before the range
		// attribute and text are written, so an oversized formula throws with only the element
		// start and its first two attributes written.
		if (formula.Length > 8192) {
			throw new ApplicationException(RecordTableEnumerator.b("", 15) + 8192 + RecordTableEnumerator.b("", 15));
		}
		string sqref = CellAddressFormatter.iy(arrayRecord.FirstRow() + 1, arrayRecord.FirstColumn() + 1, arrayRecord.LastRow() + 1, arrayRecord.FirstRow() + 1);
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), sqref);
		xmlWriter.WriteString(formula);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the formula element for a formula cell, unless the cell belongs to an array formula,
	/// in which case nothing is written.
	/// </summary>
	private void WriteSharedFormula(XmlWriter xmlWriter, FormulaRecord2 formulaRecord, XlsCellRecordCollection allCells) {
		if (xmlWriter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		if (formulaRecord == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		if (allCells == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

		Ptg firstToken = formulaRecord.uzb()[0];
		// A first token of tExp is taken as a SharedExpPtg; its row and column point at the owning
		// cell, and when that row's buffer has an array record at that column the array formula
		// element carries this formula, so the method returns early.
		if (firstToken.TokenCode == FormulaToken.tExp) {
			SharedExpPtg expPtg = firstToken as SharedExpPtg;
			SheetRecordBuffer rowBuffer = allCells.Table.aylm().aylx(expPtg.Row());
			if (rowBuffer.HasArrayRecord(expPtg.Column()))
				return;
		}

		// coo is called on the same token list right before cor builds the text from it.
		formulaUtil.coo(formulaRecord.uzb());
		string formulaStr = formulaUtil.cor(formulaRecord.uzb(), 0, 0, false, null, false, true, (IWorksheet)allCells.sheet);
		if (formulaStr[0] == '=')
			formulaStr = UtilityMethods.bwe(formulaStr);
		// This limit is checked on the text after the leading '=' case has been handled.
		if (formulaStr.Length > 8192) {
			throw new ApplicationException(RecordTableEnumerator.b("", 7) + 8192 + RecordTableEnumerator.b("", 7));
		}

		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 7));
		WriteBoolAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 7), formulaRecord.uys(), false);
		// A uym below zero skips the shared attributes entirely; -1 is also the default passed
		// with it.
		if (formulaRecord.uym >= 0) {
			WriteStringAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), "");
			WriteIntAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 7), formulaRecord.uym, -1);
			// A range is written only when uyn is 1 and the range table has an entry keyed by uym;
			// otherwise the shared attributes are written without a range.
			if (formulaRecord.uyn == 1 && allCells.Table.aylq().ContainsKey((long)formulaRecord.uym)) {
				CellRangeRecord range = allCells.Table.aylq()[(long)formulaRecord.uym];
				string sqref = CellAddressFormatter.iy(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
				WriteStringAttributeIfChanged(xmlWriter, RecordTableEnumerator.b("", 7), sqref, "");
			}
		}
		xmlWriter.WriteString(formulaStr);
		xmlWriter.WriteEndElement();
	}

	private void WriteCellValue(XmlWriter xmlWriter, BiffRecordRaw record, CellType cellType, string inlineString) {
		if (xmlWriter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

		// Each record type is written differently; any type not listed here writes nothing.
		TBIFFRecord ct = record.TypeCode;
		if (ct == TBIFFRecord.LabelSST) {
			// For inline strings the caller's inlineString text is written inside two nested
			// elements, instead of a shared-string index.
			if (cellType == CellType.inlineStr) {
				xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 8));
				xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 8));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
				xmlWriter.WriteString(inlineString);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				return;
			}
			int sstIndex = ((LabelSstRecord)record).SstIndex();
			// The value mapped in csq replaces the raw index only when the index is a key there
			// and is greater than InnerSST.Count; otherwise the raw index is written.
			if (aibg.InnerSST.csq.ContainsKey(sstIndex) && sstIndex > aibg.InnerSST.Count) {
				xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), aibg.InnerSST.csq[sstIndex].ToString());
				return;
			}
			xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), sstIndex.ToString());
		} else if (ct == TBIFFRecord.Number || ct == TBIFFRecord.RK) {
			xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), XmlConvert.ToString(((IRkValue)record).Value()));
		} else if (ct == TBIFFRecord.Label) {
			xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), ((StringRecord2)record).uwg());
		} else if (ct == TBIFFRecord.BoolErr) {
			CellRecord8 boolErr = (CellRecord8)record;
			string valueToWrite;
			// The flag from acdw splits booleans from errors: a boolean writes acdu as text, and
			// an error writes the name looked up in ErrorCodeToName by that code.
			if (!boolErr.acdw())
				valueToWrite = boolErr.acdu().ToString();
			else
				valueToWrite = FormulaUtil.ErrorCodeToName[(int)boolErr.acdu()];
			xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), valueToWrite);
		}
	}

	/// <summary>
	/// Writes the cached result of a formula cell by its CellType; the string result is read from
	/// the row iterator, not from the record.
	/// </summary>
	private void WriteFormulaValue(XmlWriter xmlWriter, FormulaRecord2 record, CellType cellType, RowStorageEnumerator iterator) {
		if (xmlWriter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (iterator == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		switch (cellType) {
			case CellType.Boolean:
				xmlWriter.WriteElementString(RecordTableEnumerator.b("", 9), record.uyv() ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
				break;
			case CellType.Number:
				double d = record.Value();
				// An infinite result writes a fixed string, a NaN result writes no value element,
				// and any other number is written in XmlConvert form.
				if (double.IsInfinity(d)) {
					xmlWriter.WriteElementString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
				} else if (!double.IsNaN(d)) {
					xmlWriter.WriteElementString(RecordTableEnumerator.b("", 9), XmlConvert.ToString(d));
				}
				break;
			case CellType.Error:
				xmlWriter.WriteElementString(RecordTableEnumerator.b("", 9), FormulaUtil.ErrorCodeToName[(int)record.uzc()]);
				break;
			case CellType.str:
				xmlWriter.WriteElementString(RecordTableEnumerator.b("", 9), iterator.GetFormulaStringValue());
				break;
		}
	}

	/// <summary>
	/// Both the return value and typeName depend only on the record's type code and, for BoolErr
	/// and Formula records, on their flags.
	/// </summary>
	private CellType GetCellType(BiffRecordRaw record, out string typeName) {
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		TBIFFRecord ct = record.TypeCode;
		// The two branches rely on TBIFFRecord's ordering; codes matched by neither branch fall
		// through to NotImplementedException.
		if (ct > TBIFFRecord.RString) {
			if (ct == TBIFFRecord.LabelSST) {
				typeName = RecordTableEnumerator.b("", 14);
				return CellType.SharedString;
			}
			if (ct == TBIFFRecord.Number || ct == TBIFFRecord.RK) {//double
				typeName = RecordTableEnumerator.b("", 14);
				return CellType.Number;
			}
			if (ct == TBIFFRecord.Label) {
				typeName = RecordTableEnumerator.b("", 14);
				return CellType.str;
			}
			if (ct == TBIFFRecord.BoolErr) {
				CellRecord8 boolErr = (CellRecord8)record;
				typeName = RecordTableEnumerator.b("", 14);
				if (!boolErr.acdw())
					return CellType.Boolean;
				return CellType.Error;
			}
		} else {
			if (ct == TBIFFRecord.Formula) {
				FormulaRecord2 formula = (FormulaRecord2)record;
				typeName = RecordTableEnumerator.b("", 14);
				// The flags are tested in order, boolean then error then string, and a formula
				// with none of them set counts as a number.
				if (formula.uyz())
					return CellType.Boolean;
				if (formula.uyt())
					return CellType.Error;
				if (formula.uyy())
					return CellType.str;
				return CellType.Number;
			}
			if (ct == TBIFFRecord.MulRK) {//double
				typeName = RecordTableEnumerator.b("", 14);
				return CellType.Number;
			}
			if (ct == TBIFFRecord.RString) {
				typeName = RecordTableEnumerator.b("", 14);
				return CellType.SharedString;
			}
		}
		throw new NotImplementedException(RecordTableEnumerator.b("", 14));
	}
}
