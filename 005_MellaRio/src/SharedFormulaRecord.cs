/*
 * Decodes a table-style area reference held in a record buffer, either turning it into a cell area
 * expression or printing it as text. ParseFormula and AppendFormula read the same fields: an
 * extern sheet index at offset 2, a flags word at 4, a table id at 6, and first and last column
 * offsets at 10 and 12. Both resolve the table through the sheet table's extern sheets, then
 * choose rows and columns from bits of the flags word. Shift and Convert parse first and pass the
 * resulting expression on, so each call re-reads the buffer.
 */
using System;
using System.Text;

internal class SharedFormulaRecord : BiffRecord
	{
		#region Constructors
		public SharedFormulaRecord(byte[] arrBuffer, int iOffset) : base(arrBuffer, iOffset, 14) {}
		#endregion

		#region Methods
		public override ArgumentScope GetValueKind(EvalContext parentRecord)
		{
			return default(ArgumentScope);
		}
		
		/// <summary>
		/// Returns ParseResult.Invalid in five cases: the extern entry points to another book, the
		/// sheet index is out of range, the table is not found, a 0x30 bit of byte 5 is set, or the
		/// first column lies past the table's column count.
		/// </summary>
		public override Expression2 ParseFormula(EvalContext parentRecord)
		{
			byte[] rgData = GetBuffer();
			int iOffset = GetOffset();

			SheetTable sst = parentRecord.GetSheetTable();
			int iIndex = BitConverter.ToUInt16(rgData, iOffset + 2);
			int externId = sst.GetExternSheets().GetBookIndex(iIndex);
			int xti = sst.GetExternSheets().GetSheetIndex(iIndex);

			if (externId != sst.GetLocalBookIndex())
			{
				return ParseResult.Invalid;
			}

			if (xti < 0 || xti > sst.Count)
			{
				return ParseResult.Invalid;
			}

			var ixti = BitConverter.ToUInt16(rgData, iOffset + 4);
			var extBookId = BitConverter.ToInt32(rgData, iOffset + 6);
			CellFormat externSheet = sst.GetSheet(xti).GetTables().FindTable(extBookId);

			// Byte 5 is the high byte of the flags word read at offset 4, so this tests bits 12
			// and 13 of ixti.
			if (externSheet == null || (rgData[iOffset + 5] & 0x30) != 0)
			{
				return ParseResult.Invalid;
			}

			int iFirstColumn = BitConverter.ToUInt16(rgData, iOffset + 10);
			int iLastColumn = BitConverter.ToUInt16(rgData, iOffset + 12);

			if (iFirstColumn >= externSheet.GetColumns().Count)
			{
				return ParseResult.Invalid;
			}

			// Column offsets are relative to the table, so the table's first column is added; for
			// a table starting at column 3, offsets 0 and 2 become columns 3 and 5.
			iFirstColumn += externSheet.GetFirstColumn();
			iLastColumn += externSheet.GetFirstColumn();

			int iRow1 = externSheet.GetFirstRow();
			int iRow2 = externSheet.GetLastRow();

			// wFlags takes the low two bits and d the next five; for example ixti 0x21 gives
			// wFlags 1 and d 8.
			var wFlags = ixti & 0x03;
			var d = (ixti >> 2) & 0x1F;

			// d 8 is accepted only when the table shows totals, and it narrows the area to the
			// table's last row.
			if (d == 8)
			{
				if (!externSheet.ShowsTotals())
				{
					return ParseResult.Invalid;
				}

				iRow1 = iRow2 = externSheet.GetLastRow();
			}
			else if (d == 16)
			{
				iRow1 = iRow2 = parentRecord.Row;
			}
			else
			{
				if (externSheet.HasHeaderRow())
				{
					iRow1++;
				}

				if (externSheet.HasTotalsRow())
				{
					iRow2--;
				}

				if (wFlags == 0)
				{
					iFirstColumn = externSheet.GetFirstColumn();
					iLastColumn = externSheet.GetLastColumn();
				}
			}

			return new CellAreaFormula(new CellArea(sst.GetExternSheets().GetSheetReference(iIndex), iRow1, iFirstColumn, iRow2, iLastColumn));
		}

		public override Expression2 Shift(int iFirstColumn, int iFirstRow, EvalContext sheet)
		{
			return ParseFormula(sheet).Shift(iFirstColumn, iFirstRow, sheet);
		}

		public virtual Expression Convert(EvalContext sheet, ArgumentScope opcode)
		{
			return ParseFormula(sheet).Convert(sheet, opcode);
		}

		/// <summary>
		/// Writes the same reference as text. Where ParseFormula would return Invalid, it writes
		/// fixed strings instead: "[1]" for an out-of-range sheet and "#REF!" for a missing or
		/// flagged table.
		/// </summary>
		public override void AppendFormula(StringBuilder sb, EvalContext fSheet)
		{
			var rgData = GetBuffer();
			var iOffset = GetOffset();

			var sst = fSheet.GetSheetTable();
			int iExternIndex = BitConverter.ToUInt16(rgData, iOffset + 2);
			int iExternBookId = sst.GetExternSheets().GetBookIndex(iExternIndex);
			int iIndex = sst.GetExternSheets().GetSheetIndex(iExternIndex);

			if (iExternBookId != sst.GetLocalBookIndex())
			{
				sb.Append("");
				return;
			}

			if (iIndex < 0 || iIndex > sst.Count)
			{
				sb.Append("[1]");
				return;
			}

			var ixti = BitConverter.ToUInt16(rgData, iOffset + 4);
			var extBookId = BitConverter.ToInt32(rgData, iOffset + 6);
			CellFormat extSheet = sst.GetSheet(iIndex).GetTables().FindTable(extBookId);

			if (extSheet == null || (rgData[iOffset + 5] & 0x30) != 0)
			{
				sb.Append("#REF!");
				return;
			}

			int iFirstColumn = BitConverter.ToUInt16(rgData, iOffset + 10);
			int iLastColumn = BitConverter.ToUInt16(rgData, iOffset + 12);

			if (iFirstColumn >= extSheet.GetColumns().Count)
			{
				sb.Append("#REF!");
			}

			// An out-of-range last column collapses to the first column, so only one column name
			// is printed.
			if (iLastColumn >= extSheet.GetColumns().Count)
			{
				iLastColumn = iFirstColumn;
			}

			var wFlags = ixti & 0x03;
			var d = (ixti >> 2) & 0x1F;

			if (d == 8)
			{
				sb.Append(extSheet.GetTableName());
				sb.Append('[');
				sb.Append('[');
				sb.Append("");
				sb.Append("");
				sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iFirstColumn).GetName()));
				sb.Append("");
				if (iLastColumn != iFirstColumn)
				{
					sb.Append("");
					sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iLastColumn).GetName()));
					sb.Append("");
				}
				sb.Append("");
				return;
			}

			if (d == 16)
			{
				sb.Append(extSheet.GetTableName());
				sb.Append('[');
				sb.Append('[');
				sb.Append("");
				sb.Append("");
				sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iFirstColumn).GetName()));
				sb.Append("");
				if (iLastColumn != iFirstColumn)
				{
					sb.Append("");
					sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iLastColumn).GetName()));
					sb.Append("");
				}
				sb.Append("");
				return;
			}

			// Outside the d 8 and d 16 cases, wFlags 0 prints just the table name.
			if (wFlags == 0)
			{
				sb.Append(extSheet.GetTableName());
				sb.Append("");
				return;
			}

			// The table name is left out only when the formula cell is on the same sheet and
			// inside the table's row and column bounds; otherwise it qualifies the column
			// reference.
			bool bSameSheet = fSheet.SheetIndex == iIndex;
			if (!bSameSheet
				|| fSheet.Row < extSheet.GetFirstRow()
				|| fSheet.Row > extSheet.GetLastRow()
				|| fSheet.Column < extSheet.GetFirstColumn()
				|| fSheet.Column > extSheet.GetLastColumn())
			{
				sb.Append(extSheet.GetTableName());
			}

			sb.Append('[');
			// Two columns print as a nested bracket with a colon, such as [[Qty:Price]], while one
			// column prints as [Qty].
			if (iFirstColumn != iLastColumn)
			{
				sb.Append('[');
				sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iFirstColumn).GetName()));
				sb.Append(":");
				sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iLastColumn).GetName()));
				sb.Append(']');
			}
			else
			{
				sb.Append(FormulaPrinter.EscapeColumnName(extSheet.GetColumns().GetColumn(iFirstColumn).GetName()));
			}
			sb.Append(']');
		}

		#endregion
	}
