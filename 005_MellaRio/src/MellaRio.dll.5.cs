/*
 * Writes worksheet cells from binary spreadsheet records as XML through a System.Xml.XmlWriter.
 * GetCellType sorts a record into a CellType and a type name, and WriteCellValue and
 * WriteFormulaValue take a CellType to decide which value element to emit. WriteFormula and
 * WriteArrayFormula emit formula text, and WriteMulRkCells expands one multi-cell record into one
 * element per cell. Row and column numbers come from the records 0-based and are shifted up by one
 * before they become cell or range names. Every element and attribute name is produced by
 * RecordTableEnumerator.b.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;

internal partial class SheetXmlWriter {
	/// <summary>
	/// Emits one cell element for each entry of a multi-cell record. All entries share one row, and
	/// each sits one column to the right of the previous one. Nothing is written when the record
	/// holds no cells.
	/// </summary>
	private void WriteMulRkCells(System.Xml.XmlWriter writer, RecordFields record, System.Collections.Generic.Dictionary<int, int> xfIndexes) {
		int row;
		int firstColumn;
		System.Collections.Generic.List<RecordFields.CellEntry> cells;
		int index;
		int count;
		RecordFields.CellEntry cell;
		int xfIndex;
		int styleIndex;
		if (writer == null) throw new System.ArgumentNullException(RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14));
		if (record == null) throw new System.ArgumentNullException(RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14));
		if (null == xfIndexes) throw new System.ArgumentNullException(RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14));
		// Both coordinates are shifted up by one. For example, a record row of 0 and a first
		// column of 2 become row 1 and column 3, so entry index 1 is named from column 4 and row
		// 1.
		row = ((FormulaRange) record).GetRow() + 1;
		firstColumn = record.GetFirstColumn() + 1;
		cells = record.GetCells();
		index = 0;
		count = cells.Count;
		for (; index < count; index++) {
			// The element opens before the entry is read. Its attributes and child value must all
			// be written before the WriteEndElement at the end of the iteration closes it.
			writer.WriteStartElement(RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14));
			cell = cells[index];
			WriteStringAttribute(writer, RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14), CellAddressFormatter.GetCellName(firstColumn + index, row), string.Empty);
			xfIndex = cell.GetXfIndex();
			// Maps the record's format index to the output style index. An index missing from
			// xfIndexes throws KeyNotFoundException and leaves this element open.
			styleIndex = xfIndexes[xfIndex];
			WriteIntAttribute(writer, RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14), styleIndex, 0);
			// XmlConvert gives a culture-independent text form of the double, so the output does
			// not depend on the current locale.
			writer.WriteElementString(RecordTableEnumerator.b("\xb8c6e3b8f7efbb96\xbb9a900a754e8929\x9f87c38e8ab7bdb3", 14), System.Xml.XmlConvert.ToString(cell.GetValue()));
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes an array-formula element. It carries a type attribute set to FormulaType.array, a
	/// second attribute with a fixed value, a range attribute, and the formula text as content.
	/// </summary>
	private void WriteArrayFormula(System.Xml.XmlWriter writer, FormulaRecord3 record) {
		string formula;
		string reference;
		if (writer == null) throw new System.ArgumentNullException(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16));
		if (record == null) throw new System.ArgumentNullException(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16));
		writer.WriteStartElement(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16));
		writer.WriteAttributeString(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16), FormulaType.array.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16), RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16));
		formula = aidp.ConvertTokensToString(record.GetFormulaTokens());
		// Text longer than 8192 characters throws before the reference attribute or any content is
		// written. The exception message embeds that limit.
		if (formula.Length > 8192) throw new System.ApplicationException(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16) + 8192 + RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16));
		// Each 0-based record field passed here is shifted up by one before the range name is
		// built.
		reference = CellAddressFormatter.GetRangeName(record.Row + 1, record.FlagsLow + 1, record.Column + 1, record.Row + 1);
		// The reference attribute is written after the formula is computed but before WriteString.
		// XmlWriter accepts attributes only while the start tag is still open.
		writer.WriteAttributeString(RecordTableEnumerator.b("\xeabf1d84a2e81c7c\xe30821dbd62682b6\x92b7c2328010d941\xb32b34bfb753cc5f\x9c8b6e30ad73224e", 16), reference);
		writer.WriteString(formula);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a formula element with its text and any shared-formula attributes, or writes nothing
	/// at all.
	/// </summary>
	private void WriteFormula(System.Xml.XmlWriter writer, FormulaRecord2 record, XlsCellRecordCollection cellRecords) {
		MellaRio.Core.Parser.Biff_Records.Formula.Ptg firstToken;
		PtgReference reference;
		CellRecord4 row;
		string formula;
		TableFormulaEntry sharedFormula;
		string rangeName;
		int key = 19;
		if (writer == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (record == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (cellRecords == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Only the first token is inspected. It decides whether this cell is skipped.
		firstToken = record.GetTokens()[0];
		// For a tExp first token, the token is read as a PtgReference and its row is looked up in
		// the sheet's row table. If that row already contains the referenced column, the method
		// returns without writing.
		if (firstToken.TokenCode == FormulaToken.tExp) {
			reference = firstToken as PtgReference;
			row = cellRecords.Table.GetRows().GetRow(reference.GetRowIndex());
			if (row.ContainsColumn(reference.GetColumnIndex())) {
				return;
			}
		}
		// PrepareTokens runs on the same token list before ParseTokensToFormula turns it into
		// text, so the order of these two calls matters.
		aidp.PrepareTokens(record.GetTokens());
		formula = aidp.ParseTokensToFormula(record.GetTokens(), 0, 0, false, null, false, true, (IWorksheet) cellRecords.sheet);
		// A leading '=' is removed so that the element content starts with the expression itself.
		if (formula[0] == '=') {
			formula = UtilityMethods.RemoveEqualSign(formula);
		}
		if (formula.Length > 8192) throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + 8192 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// The always-calculated flag is written as a boolean attribute, with false passed as the
		// final argument.
		WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), record.IsAlwaysCalculated(), false);
		// A negative SharedFormulaIndex means no shared-formula attributes are written.
		if (record.SharedFormulaIndex >= 0) {
			WriteStringAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");
			WriteIntAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), record.SharedFormulaIndex, -1);
			// The range attribute is added only when FormulaKind is 1 and the shared-formula table
			// holds the index. The ContainsKey check keeps the indexer on the next line from
			// throwing KeyNotFoundException.
			if (record.FormulaKind == 1 && cellRecords.Table.GetSharedFormulas().ContainsKey(record.SharedFormulaIndex)) {
				sharedFormula = cellRecords.Table.GetSharedFormulas()[record.SharedFormulaIndex];
				rangeName = CellAddressFormatter.GetRangeName(sharedFormula.GetFirstRow(), sharedFormula.GetFirstColumn(), sharedFormula.GetLastRow(), sharedFormula.GetLastColumn());
				WriteStringAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), rangeName, "");
			}
		}
		writer.WriteString(formula);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the value element for a non-formula cell record. A record type outside the handled
	/// cases writes nothing.
	/// </summary>
	private void WriteCellValue(System.Xml.XmlWriter writer, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, CellType cellType, string text) {
		MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType;
		int sstIndex;
		BoolErrRecord boolErr;
		string value;
		int key = 10;
		if (writer == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (record == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		recordType = record.TypeCode;
		if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST) {
			// For inline strings the given text is written inside two nested elements, and the
			// method returns before any shared-string index is read.
			if (cellType == CellType.inlineStr) {
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteString(text);
				writer.WriteEndElement();
				writer.WriteEndElement();
				return;
			}
			// The record is read through SstIndexRecord to get its index into the shared-string
			// table.
			sstIndex = (record as SstIndexRecord).GetSstIndex();
			// The remapped value from InnerSST.IndexMap is written only when the map has the index
			// and the index is greater than InnerSST.Count. In every other case the raw index is
			// written unchanged.
			if (aido.InnerSST.IndexMap.ContainsKey(sstIndex) && sstIndex > aido.InnerSST.Count) {
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), aido.InnerSST.IndexMap[sstIndex].ToString());
			} else {
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), sstIndex.ToString());
			}
			return;
		}
		switch (recordType) {
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Number:
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK:
				// Number and RK records are both read through IRkValue as a double, then formatted
				// with XmlConvert.
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), System.Xml.XmlConvert.ToString(((IRkValue) record).GetDoubleValue()));
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label:
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ((TextRecord) record).GetText());
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.BoolErr:
				boolErr = (BoolErrRecord) record;
				if (boolErr.IsErrorCode()) {
					// An error value is converted to int and used to look up its name in
					// FormulaUtil.ErrorCodeToName. A non-error value is written with its own
					// ToString form.
					value = MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[(int) boolErr.GetValue()];
				} else {
					value = boolErr.GetValue().ToString();
				}
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
				break;
		}
	}

	/// <summary>
	/// Writes the cached result of a formula according to the CellType chosen for it. Any other
	/// CellType writes nothing.
	/// </summary>
	private void WriteFormulaValue(System.Xml.XmlWriter writer, FormulaRecord2 record, CellType cellType, RowStorageEnumerator rows) {
		double number;
		string value;
		string errorName;
		int key = 6;
		if (writer == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (record == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (rows == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		switch (cellType) {
			case CellType.Boolean:
				// The boolean result selects one of two fixed strings as the element text.
				if (record.GetBooleanValue()) {
					value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				} else {
					value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
				break;
			case CellType.Error:
				errorName = MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[(int) record.GetErrorCode()];
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), errorName);
				break;
			case CellType.Number:
				number = record.GetNumberValue();
				// An infinite result writes a fixed string instead of a number. A NaN result
				// writes no element at all, so only finite numbers reach XmlConvert.
				if (double.IsInfinity(number)) {
					writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				} else if (!double.IsNaN(number)) {
					writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), System.Xml.XmlConvert.ToString(number));
				}
				break;
			case CellType.FormulaString:
				// A string result is taken from the rows enumerator, not from the record itself.
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), rows.GetFormulaStringValue());
				break;
		}
	}

	/// <summary>
	/// Maps a record's type code to a CellType and returns a matching name through typeName. Any
	/// record type not listed throws NotImplementedException.
	/// </summary>
	private CellType GetCellType(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, out string typeName) {
		CellType cellType;
		BoolErrRecord boolErr;
		FormulaRecord2 formula;
		MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType;
		int key = 10;
		if (record == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		recordType = record.TypeCode;
		switch (recordType) {
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula:
				formula = (FormulaRecord2) record;
				// The checks run in order: boolean, then error, then string. The first flag that
				// is set wins, and a formula with none of them is treated as Number.
				if (formula.IsBooleanValue()) {
					cellType = CellType.Boolean;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				} else if (formula.IsErrorValue()) {
					cellType = CellType.Error;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				} else if (formula.IsStringValue()) {
					cellType = CellType.FormulaString;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				} else {
					cellType = CellType.Number;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Number:
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK:
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK:
				cellType = CellType.Number;
				typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label:
				// A plain Label record is classed as FormulaString, the same CellType as a formula
				// with a string result.
				cellType = CellType.FormulaString;
				typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST:
			// LabelSST and RString records both map to SharedString.
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RString:
				cellType = CellType.SharedString;
				typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				break;
			case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.BoolErr:
				boolErr = (BoolErrRecord) record;
				// A BoolErr record becomes Error when it holds an error code and Boolean
				// otherwise, the same split WriteCellValue uses to write it.
				if (boolErr.IsErrorCode()) {
					cellType = CellType.Error;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				} else {
					cellType = CellType.Boolean;
					typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
				break;
			default:
				throw new System.NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		return cellType;
	}
}
