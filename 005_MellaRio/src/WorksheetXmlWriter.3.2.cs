/*
 * Writes a workbook's worksheets as XML, one element per sheet. WriteWorksheets walks the sheets;
 * WriteWorksheet2 emits the sheet's name and right-to-left flag, then its names, a format block,
 * auto filters, conditional formats, view settings and page breaks, in that order.
 * WriteSheetFormat writes default sizes and then nests column elements from WriteColumns and row
 * elements from WriteRows. WriteCell, GetCellType and WriteCellElement turn one cell into an
 * optional formula attribute plus a typed data element. All methods write through the caller's
 * XmlWriter, and most reject a null writer or source with ArgumentNullException.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

using MellaRio.Core.Spreadsheet.Collections;


internal partial class WorksheetXmlWriter : BaseXmlWriter {
	/// <summary>
	/// Returns whether indenting was on before the call so the caller can restore it. Only an
	/// XmlTextWriter is changed; any other writer is left untouched and reports false.
	/// </summary>
	private bool DisableIndenting(XmlWriter writer) {
		bool wasIndented;
		XmlTextWriter textWriter = writer as XmlTextWriter;
		if (textWriter != null) {
			wasIndented = textWriter.Formatting != Formatting.None;
			textWriter.Formatting = Formatting.None;
		} else {
			wasIndented = false;
		}
		return (wasIndented);
	}

	/// <summary>
	/// Writes a formula attribute on the element the caller already has open, then the cell's data
	/// element. With a formula, type and value come from the cached formula result. Without one,
	/// the stored value is used, and style and format record are fetched only for string cells.
	/// </summary>
	private void WriteCell(XmlWriter writer, XlsCellRecordCollection cells, long cellIndex) {
		string formula; 
		XmlSerializationCellType cellType;
		string value;
		IStyle style;
		CellFormatRecord formatRecord;
		XlsWorksheet sheet;
		if (cells == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 13));
		}
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 13));
		}
		// Formula text is produced with invariant number formatting, so the decimal separator does
		// not depend on the current culture.
		formula = cells.GetFormula(cellIndex, true, CultureInfo.InvariantCulture.NumberFormat);
		style = null;
		formatRecord = null;
		sheet = (XlsWorksheet) cells.sheet;
		if ((formula != null) && (formula.Length > 0)) {
			formula = this.NormalizeName(formula);
			writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 13), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 13), null, formula);
			cellType = this.GetCellType(sheet, cellIndex, out value);
		} else {
			value = this.GetCellValue(cells, cellIndex, out cellType);
			if (cellType == XmlSerializationCellType.String) {
				style = cells.GetCellStyle(cellIndex);
				formatRecord = sheet.GetCellFormatRecord(cellIndex);
			}
		}
		if (formula != RecordTableEnumerator.GetString("P2PpPfPaPbPV", 13)) {
			this.WriteCellElement(writer, cellType, value, style, formatRecord, cells, cellIndex);
		}
	}

	/// <summary>
	/// Checks the cached formula result in a fixed order: boolean, date-time, error, string, and
	/// finally number. The first flag that is set wins. A null string result falls through to
	/// Number, and a NaN number yields a null value, so WriteCellElement writes nothing for that
	/// cell.
	/// </summary>
	private XmlSerializationCellType GetCellType(IWorksheet sheet, long cellIndex, out string value) {
		XmlSerializationCellType cellType;

		int row = CellKeyFactory.GetRow(cellIndex);
		int column = CellKeyFactory.GetColumn(cellIndex);
		IXLSRange range = sheet[row, column];
		if (range.HasFormulaBoolValue) {
			cellType = XmlSerializationCellType.Boolean;
			value = XmlConvert.ToString(range.FormulaBoolValue);
		} else {
			if (range.HasFormulaDateTime) {
				cellType = XmlSerializationCellType.DateTime;
				value = XmlConvert.ToString(range.FormulaDateTime, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0));
			} else {
				if (range.HasFormulaErrorValue) {
					cellType = XmlSerializationCellType.Error;
					value = range.FormulaErrorValue;
				} else {
					string stringValue = range.FormulaStringValue;
					value = stringValue;
					if (stringValue != null) {
						cellType = XmlSerializationCellType.String;
					} else {
						cellType = XmlSerializationCellType.Number;
						double numberValue = range.FormulaNumberValue;
						value = (double.IsNaN(numberValue)) ? null : XmlConvert.ToString(numberValue);
					}
				}
			}
		}
		return (cellType);
	}

	/// <summary>
	/// Writes nothing when the value is null or is an empty string. Otherwise it opens the data
	/// element and writes the type name as an attribute. The content is either rich-text runs or
	/// the plain value.
	/// </summary>
	private void WriteCellElement(XmlWriter writer, XmlSerializationCellType cellType, string value, IStyle style, CellFormatRecord formatRecord, XlsCellRecordCollection cells,
			long cellIndex) {
		if (value == null) {
			return;
		}
		if ((cellType == XmlSerializationCellType.String) && (value.Length == 0)) {
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), null);
		bool valueWritten = false;
		writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), null, cellType.ToString());
		if ((cellType == XmlSerializationCellType.String) && (value.Length > 0)) {
			// An extra attribute is added only when the style marks the text as starting with an
			// apostrophe.
			if ((style != null) && style.IsFirstSymbolApostrophe) {
				writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), null, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0));
			}
			// With a format record that has at least one run, the text is written as rich-text
			// runs through WriteRichTextRuns, using the cell font and the workbook font list.
			// valueWritten then stops the plain value from also being written.
			if ((formatRecord != null) && (formatRecord.GetRunCount() != 0)) {
				XlsWorksheet sheet = (XlsWorksheet) cells.sheet;
				writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0), null, null, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0));
				IFont font = cells.GetCellFont(cellIndex);
				XlsFontsCollection fonts = sheet.ParentWorkbook.InnerFonts;
				this.WriteRichTextRuns(writer, formatRecord, value, fonts, font);
				valueWritten = true;
			}
		}
		if (!valueWritten) {
			// A boolean value is parsed with XmlConvert.ToBoolean and replaced by one of two fixed
			// strings before it is written.
			if (cellType == XmlSerializationCellType.Boolean) {
				value = XmlConvert.ToBoolean(value) ? RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0) : RecordTableEnumerator.GetString("P2PpPfPaPbPV", 0);
			}
			writer.WriteString(value);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each sheet is cast to XlsWorksheet, so a sheet of any other type throws
	/// InvalidCastException. Sheets are written in index order.
	/// </summary>
	private void WriteWorksheets(XmlWriter writer, IWorksheets worksheets) {
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 8));
		}
		if (worksheets == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 8));
		}
		int index = 0;
		int count = worksheets.Count;
		while (index < count) {
			this.WriteWorksheet2(writer, (XlsWorksheet) worksheets[index]);
			index++;
		}
	}

	private void WriteWorksheet2(XmlWriter writer, XlsWorksheet sheet) {
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2));
		}
		if (sheet == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null, sheet.Name);
		// The right-to-left attribute is written only for right-to-left sheets.
		if (sheet.IsRightToLeft) {
			writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2));
		}
		IAutoFilters autoFilters = sheet.AutoFilters;
		XlsWorksheetConditionalFormats conditionalFormats = sheet.ConditionalFormats;
		INameRanges names = sheet.Names;
		// Names, auto filters and conditional formats are each written only when the collection is
		// not empty. The sheet format, view and page breaks are always written.
		if (names.Count > 0) {
			this.WriteNames(writer, names, true);
		}
		this.WriteSheetFormat(writer, sheet);
		if (autoFilters.Count > 0) {
			this.WriteAutoFilters(writer, autoFilters);
		}
		if (conditionalFormats.Count > 0) {
			this.WriteConditionalFormatBlocks(writer, conditionalFormats);
		}
		this.WriteSheetView2(writer, sheet);
		this.WritePageBreaks(writer, sheet);
		writer.WriteEndElement();
	}

	private void WriteSheetFormat(XmlWriter writer, XlsWorksheet sheet) {
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2));
		}
		if (sheet == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null);
		// The row height attribute is omitted when it equals 12.75.
		if (sheet.DefaultRowHeight != 12.75) {
			writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null, XmlConvert.ToString(sheet.DefaultRowHeight));
		}
		// The default column width goes through two conversions, first to pixels and then from
		// pixels to points, and is written only when the result differs from 48.
		float defaultWidth = (float) sheet.ReservedHandle.ConvertUnits(sheet.ColumnWidthToPixels(sheet.DefaultColumnWidth), MeasureUnits.Pixel, MeasureUnits.Point);
		if (defaultWidth != 48) {
			writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 2), null, XmlConvert.ToString(defaultWidth));
		}
		this.WriteColumns(writer, sheet);
		this.WriteRows(writer, sheet);
		writer.WriteEndElement();
	}

	private void WriteColumns(XmlWriter writer, XlsWorksheet sheet) {
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6));
		}
		if (sheet != null) {
			ColumnInfo[] columns = sheet.ColumnInformation;
			// Iteration starts at index 1, so the first array slot is never written, and null
			// slots are skipped.
			int index = 1;
			int lastIndex = columns.Length - 1;
			while (index <= lastIndex) {
				ColumnInfo column = columns[index];
				if (column != null) {
					// The zero-based first column becomes a one-based number, and columns past 256
					// are dropped. For example, first column 2 and last column 4 give number 3 and
					// span 2.
					int columnNumber = column.GetFirstColumn() + 1;
					if (columnNumber <= 256) {
						writer.WriteStartElement(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), null);
						writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), null, columnNumber.ToString());
						// The raw width is divided by 256 before the pixel conversion, so a raw
						// 2560 becomes 10.0.
						float width = sheet.ColumnWidthToPixels(column.GetColumnWidth() / 256.0);
						int span = column.GetLastColumn() - column.GetFirstColumn();
						this.WriteFormatIndex(writer, column, column.GetLastColumn(), sheet.ParentWorkbook);
						// The span attribute appears only when the entry covers more than one
						// column.
						if (span > 0) {
							writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), null, span.ToString());
						}
						writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), null, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6));
						// The width is converted to points only when it is written.
						if (width != sheet.DefaultColumnWidth) {
							width = (float) sheet.ReservedHandle.ConvertUnits(width, MeasureUnits.Pixel, MeasureUnits.Point);
							writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6), null, XmlConvert.ToString(width));
						}
						writer.WriteEndElement();
					}
				}
				index++;
			}
		} else {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 6));
		}
	}

	private void WriteRows(XmlWriter writer, XlsWorksheet sheet) {
		if (writer == null) {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11));
		}
		if (sheet != null) {
			XlsCellRecordCollection cells = sheet.CellRecords;
			// previousRow starts at 0, so the first row needs no index attribute when it is row 1.
			int previousRow = 0;
			int firstRow = sheet.FirstRow;
			int lastRow = sheet.LastRow;
			int row;
			BiffRecordBlock rowRecord;
			for (row = firstRow; row <= lastRow; row++) {
				// The collection is queried with row - 1, and rows with no entry produce no
				// element.
				if (cells.ContainsRow(row - 1)) {
					writer.WriteStartElement(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11));
					// The index attribute is written only after a gap. For rows 1, 2 and 5, only
					// row 5 gets an index, because 2 + 1 != 5.
					if (previousRow + 1 != row) {
						writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), null, row.ToString());
					}
					previousRow = row;
					// A row can exist without a row record. In that case height and format are
					// omitted, but its cells are still written.
					rowRecord = cells.Table.GetRowCollection().GetRowRecord(row - 1);
					if (rowRecord != null) {
						// The stored height is divided by 20, so 255 is written as 12.75.
						writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), null, XmlConvert.ToString(rowRecord.RowHeight() / 20.0));
						writer.WriteAttributeString(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11), null, RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11));
						this.WriteFormatIndex(writer, rowRecord, rowRecord.EndIndex(), sheet.ParentWorkbook);
					}
					this.WriteRow(writer, sheet, row);
					writer.WriteEndElement();
				}
			}
		} else {
			throw new ArgumentNullException(RecordTableEnumerator.GetString("P2PpPfPaPbPV", 11));
		}
	}
}
