/*
 * Turns a fixed-layout table reference record into either a cell-range token or formula text.
 * Decode and WriteFormula read the same fields from Bytes() at Start(): a reference index at +2,
 * flags at +4, a table id at +6, and first and last column indexes at +10 and +12. They then
 * resolve the table through the parse context's sheet data. Both stop early, with an empty value
 * or a keyed string, when the book is not the current one, the sheet offset is out of range, the
 * table is missing or bits 0x30 of byte +5 are set. Offset and Compile work on the decoded range
 * rather than on the raw bytes.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio
{
	internal class FormulaRecord : RawFormulaToken
	{
		public FormulaRecord(byte[] A_0, int A_1)
			: base(A_0, A_1, 14)
		{
		}

		public override EvalFlags CreateValue(ParseContext A_0)
		{
			return EvalFlags.None;
		}

		public override Token Decode(ParseContext A_0)
		{
			byte[] data = Bytes();
			int recordDataOffset = Start();
			SheetData extSheet = A_0.GetSheetData();
			// The one reference index selects both the book and the sheet in the sheet data's
			// reference list, and only references into the book itself are decoded.
			int index = BitConverter.ToUInt16(data, recordDataOffset + 2);
			int bookIndex = extSheet.GetReferences().GetBookIndex(index);
			int extSheetOffset = extSheet.GetReferences().GetSheetIndex(index);
			if (bookIndex != extSheet.GetSelfBookIndex())
			{
				return EmptyValue.Instance;
			}
			if (extSheetOffset < 0 || extSheetOffset > extSheet.Count)
			{
				return EmptyValue.Instance;
			}

			ushort flags = BitConverter.ToUInt16(data, recordDataOffset + 4);
			int tableId = BitConverter.ToInt32(data, recordDataOffset + 6);
			RecordRange table = extSheet.GetSheet(extSheetOffset).GetTables().GetById(tableId);
			// Byte +5 overlaps the flags word read above; besides a missing table, any set bit
			// under mask 0x30 there makes the reference undecodable.
			if (table == null || (data[recordDataOffset + 5] & 0x30) != 0)
			{
				return EmptyValue.Instance;
			}

			int firstColumn = BitConverter.ToUInt16(data, recordDataOffset + 10);
			int lastColumn = BitConverter.ToUInt16(data, recordDataOffset + 12);
			// Column indexes in the record are relative to the table, and the first must name an
			// existing column of it.
			if (firstColumn >= table.GetColumns().Count)
			{
				return EmptyValue.Instance;
			}

			// Example: a table starting at column 3 with stored columns 1 and 2 yields absolute
			// columns 4 and 5, while the rows start as the table's full span.
			firstColumn = table.GetStartColumn() + firstColumn;
			lastColumn = table.GetStartColumn() + lastColumn;
			int firstRow = table.GetStartRow();
			int lastRow = table.GetEndRow();
			// Flags hold the column mode in bits 0-1 and the row mode in bits 2-6; for example,
			// flags 0x21 give column mode 1 and row mode 8.
			int columnMode = flags & 3;
			int rowMode = flags >> 2 & 31;

			// Row mode 8 narrows the range to the table's last row and needs a totals row. Mode 16
			// uses the row the formula is evaluated in. Any other mode keeps the rows between the
			// header and totals rows, trimming each one only when the table shows it.
			if (rowMode == 8)
			{
				if (!table.HasTotalsRow())
				{
					return EmptyValue.Instance;
				}
				firstRow = lastRow = table.GetEndRow();
			}
			else if (rowMode == 16)
			{
				firstRow = lastRow = A_0.CurrentRow;
			}
			else
			{
				if (table.ShowsHeaderRow())
				{
					firstRow++;
				}
				if (table.ShowsTotalsRow())
				{
					lastRow--;
				}
				// Column mode 0 widens the range to every column of the table, ignoring the stored
				// column indexes.
				if (columnMode == 0)
				{
					firstColumn = table.GetStartColumn();
					lastColumn = table.GetEndColumn();
				}
			}

			// The range is tied to the book taken from the same reference index that chose the
			// sheet.
			return new ReferenceToken2(new CellAddress(extSheet.GetReferences().GetBook(index),
				firstRow, firstColumn, lastRow, lastColumn));
		}

		/// <summary>
		/// The shift is applied to whatever Decode returns, including the empty value when decoding
		/// stops early.
		/// </summary>
		public override Token Offset(int A_0, int A_1, ParseContext A_2)
		{
			return Decode(A_2).Offset(A_0, A_1, A_2);
		}

		public virtual Expression Compile(ParseContext A_0, EvalFlags A_1)
		{
			return Decode(A_0).Compile(A_0, A_1);
		}

		public override void WriteFormula(System.Text.StringBuilder A_0, ParseContext A_1)
		{
			// Key 6 is used for every fixed fragment below, and the same checks as Decode run
			// first, writing the keyed string where Decode would return an empty value.
			int stringKey = 6;
			byte[] data = Bytes();
			int recordDataOffset = Start();
			SheetData extSheet = A_1.GetSheetData();
			int index = BitConverter.ToUInt16(data, recordDataOffset + 2);
			int bookIndex = extSheet.GetReferences().GetBookIndex(index);
			int extSheetOffset = extSheet.GetReferences().GetSheetIndex(index);
			if (bookIndex != extSheet.GetSelfBookIndex())
			{
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}
			if (extSheetOffset < 0 || extSheetOffset > extSheet.Count)
			{
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}

			ushort flags = BitConverter.ToUInt16(data, recordDataOffset + 4);
			int tableId = BitConverter.ToInt32(data, recordDataOffset + 6);
			RecordRange table = extSheet.GetSheet(extSheetOffset).GetTables().GetById(tableId);
			if (table == null || (data[recordDataOffset + 5] & 0x30) != 0)
			{
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}

			int firstColumn = BitConverter.ToUInt16(data, recordDataOffset + 10);
			int lastColumn = BitConverter.ToUInt16(data, recordDataOffset + 12);
			if (firstColumn >= table.GetColumns().Count)
			{
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
			}
			// An out-of-range last column collapses the reference to the single first column.
			if (lastColumn >= table.GetColumns().Count)
			{
				lastColumn = firstColumn;
			}

			int columnMode = flags & 3;
			int rowMode = flags >> 2 & 31;

			// Row modes 8 and 16 both write the table name, two opening brackets and the escaped
			// column names wrapped in keyed fragments, adding the last column only when it differs
			// from the first.
			if (rowMode == 8)
			{
				A_0.Append(table.GetTableName());
				A_0.Append('[');
				A_0.Append('[');
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(firstColumn).GetName()));
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				if (lastColumn != firstColumn)
				{
					A_0.Append(RecordTableEnumerator.GetString("", stringKey));
					A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(lastColumn).GetName()));
					A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				}
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}

			if (rowMode == 16)
			{
				A_0.Append(table.GetTableName());
				A_0.Append('[');
				A_0.Append('[');
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(firstColumn).GetName()));
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				if (lastColumn != firstColumn)
				{
					A_0.Append(RecordTableEnumerator.GetString("", stringKey));
					A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(lastColumn).GetName()));
					A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				}
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}

			// Column mode 0 writes just the table name and one keyed fragment, with no column
			// list.
			if (columnMode == 0)
			{
				A_0.Append(table.GetTableName());
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				return;
			}

			// The table name is omitted only when the formula's own cell is on the table's sheet
			// and inside the table's rows and columns. For example, a formula at row 5, inside the
			// table's columns, of a table spanning rows 2-10 on the same sheet writes just the
			// bracketed columns.
			bool sameSheet = A_1.ExternSheetIndex == extSheetOffset;
			if (!sameSheet
				|| A_1.CurrentRow < table.GetStartRow() || A_1.CurrentRow > table.GetEndRow()
				|| A_1.CurrentColumn < table.GetStartColumn() || A_1.CurrentColumn > table.GetEndColumn())
			{
				A_0.Append(table.GetTableName());
			}

			A_0.Append('[');
			// A column span becomes a nested bracket pair with both escaped names joined by the
			// keyed fragment, while a single column is written bare inside one bracket pair.
			if (firstColumn != lastColumn)
			{
				A_0.Append('[');
				A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(firstColumn).GetName()));
				A_0.Append(RecordTableEnumerator.GetString("", stringKey));
				A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(lastColumn).GetName()));
				A_0.Append(']');
			}
			else
			{
				A_0.Append(CellAddressFormatter.EscapeName(table.GetColumns().GetItem(firstColumn).GetName()));
			}
			A_0.Append(']');
		}
	}
}
