/*
 * Decodes a table-column reference stored in a byte buffer. It can resolve the reference to a cell
 * range, or write it out as structured-reference text. ParseRecord and AppendFormula read the same
 * layout: an extern-sheet index at offset 2, option bits at 4, a table id at 6, and table-relative
 * first and last columns at 10 and 12. Both run the same book, sheet, table and reserved-bit
 * checks. On a failed check, ParseRecord returns a reference error and AppendFormula writes "-1".
 * GetValueAt and ToOperand reparse the buffer on every call, so nothing resolved is cached.
 */
using System;
using System.Text;

internal class FormulaRecord2 : FormulaRecordBase
{
   /// <summary>
   /// The fields read below end at byte 14 (last column at offset 12 plus two bytes), matching the
   /// size passed to the base.
   /// </summary>
   public FormulaRecord2(byte[] data, int offset)
   : base(data, offset, 14)
   {
   }

   public override Binder ParseToken(EvalContext context)
   {
      return null;
   }

   public override CellValue3 ParseRecord(EvalContext context)
   {
      byte[] data = this.GetData();
      int offset = this.GetOffset();
      WorkbookContext2 workbook = context.GetWorkbook();
      int externIndex = BitConverter.ToUInt16(data, offset + 2);
      int bookIndex = workbook.GetExternSheets().GetBookIndex(externIndex);
      int sheetIndex = workbook.GetExternSheets().GetSheetIndex(externIndex);
      // Only tables in the local workbook can be resolved; an external book yields a reference
      // error.
      if (bookIndex != workbook.GetLocalBookIndex())
      {
         return ConstantValue.RefError;
      }
      if (sheetIndex < 0)
      {
         return ConstantValue.RefError;
      }
      if (sheetIndex > workbook.Count)
      {
         return ConstantValue.RefError;
      }
      int options = BitConverter.ToUInt16(data, offset + 4);
      int tableId = BitConverter.ToInt32(data, offset + 6);
      CellKey table = workbook.GetSheet(sheetIndex).GetTables().FindById(tableId);
      if (table == null)
      {
         return ConstantValue.RefError;
      }
      // Mask 48 tests bits 4 and 5 of the options word's high byte (option bits 12 and 13); any
      // set bit rejects the reference.
      if ((data[offset + 5] & 48) != 0)
      {
         return ConstantValue.RefError;
      }
      int firstColumn = BitConverter.ToUInt16(data, offset + 10);
      int lastColumn = BitConverter.ToUInt16(data, offset + 12);
      // Only the first column is range-checked here against the table's column count; the last
      // column is taken as stored.
      if (firstColumn >= table.GetColumns().Count)
      {
         return ConstantValue.RefError;
      }
      // Converts table-relative columns to sheet columns, e.g. a table starting at column 3 with
      // stored first column 1 gives sheet column 4.
      firstColumn = table.GetFirstColumn() + firstColumn;
      lastColumn = table.GetFirstColumn() + lastColumn;
      int firstRow = table.GetFirstRow();
      int lastRow = table.GetLastRow();
      // The low two option bits select column handling and bits 2 to 6 select rows, e.g. options
      // 32 gives rowSpecifier 32 >> 2 = 8.
      int columnFlags = options & 3;
      int rowSpecifier = options >> 2 & 31;
      // Specifier 8 means the totals row alone, which needs a table with totals; specifier 16
      // means the row of the evaluating cell.
      if (rowSpecifier == 8)
      {
         if (!table.HasTotals())
         {
            return ConstantValue.RefError;
         }
         firstRow = lastRow = table.GetLastRow();
      }
      else if (rowSpecifier == 16)
      {
         firstRow = lastRow = context.Row;
      }
      else
      {
         // Any other specifier covers the data body, trimming a visible header and totals row, and
         // a zero column flag widens it to every table column.
         if (table.ShowsHeaderRow())
         {
            firstRow++;
         }
         if (table.ShowsTotalsRow())
         {
            lastRow--;
         }
         if (columnFlags == 0)
         {
            firstColumn = table.GetFirstColumn();
            lastColumn = table.GetLastColumn();
         }
      }
      return new RangeReferenceToken(new CellRange3(workbook.GetExternSheets().GetBookName(externIndex), firstRow, firstColumn, lastRow, lastColumn));
   }

   public override CellValue3 GetValueAt(int row, int column, EvalContext context)
   {
      // Reparses on each call and delegates to the resolved range or error value.
      return this.ParseRecord(context).GetValueAt(row, column, context);
   }

   public virtual Operand ToOperand(EvalContext context, Binder binder)
   {
      return this.ParseRecord(context).ToOperand(context, binder);
   }

   public override void AppendFormula(StringBuilder builder, EvalContext context)
   {
      byte[] data = this.GetData();
      int offset = this.GetOffset();
      WorkbookContext2 workbook = context.GetWorkbook();
      int externIndex = BitConverter.ToUInt16(data, offset + 2);
      int bookIndex = workbook.GetExternSheets().GetBookIndex(externIndex);
      int sheetIndex = workbook.GetExternSheets().GetSheetIndex(externIndex);
      if (bookIndex != workbook.GetLocalBookIndex())
      {
         builder.Append("-1");
         return;
      }
      if (sheetIndex < 0)
      {
         builder.Append("-1");
         return;
      }
      if (sheetIndex > workbook.Count)
      {
         builder.Append("-1");
         return;
      }
      int options = BitConverter.ToUInt16(data, offset + 4);
      int tableId = BitConverter.ToInt32(data, offset + 6);
      CellKey table = workbook.GetSheet(sheetIndex).GetTables().FindById(tableId);
      if (table == null)
      {
         builder.Append("-1");
         return;
      }
      if ((data[offset + 5] & 48) != 0)
      {
         builder.Append("-1");
         return;
      }
      int firstColumn = BitConverter.ToUInt16(data, offset + 10);
      int lastColumn = BitConverter.ToUInt16(data, offset + 12);
      if (firstColumn >= table.GetColumns().Count)
      {
         builder.Append("-1");
      }
      // An out-of-range last column collapses to the first column, so the text names a single
      // column.
      if (lastColumn >= table.GetColumns().Count)
      {
         lastColumn = firstColumn;
      }
      int columnFlags = options & 3;
      int rowSpecifier = options >> 2 & 31;
      // Totals-row and current-row references are written in the nested-bracket form after the
      // table name.
      if (rowSpecifier == 8 || rowSpecifier == 16)
      {
         builder.Append(table.GetName());
         builder.Append('[');
         builder.Append('[');
         builder.Append("");
         builder.Append("");
         builder.Append(ReferenceFormatter2.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
         builder.Append("");
         if (lastColumn != firstColumn)
         {
            builder.Append("");
            builder.Append(ReferenceFormatter2.Escape(table.GetColumns().GetItem(lastColumn).GetName()));
            builder.Append("");
         }
         builder.Append("]");
         return;
      }
      // With a zero column flag, the table name alone stands for the whole table.
      if (columnFlags == 0)
      {
         builder.Append(table.GetName());
         builder.Append("");
         return;
      }
      bool sameSheet = context.SheetIndex == sheetIndex;
      // The table name is dropped only when the formula cell lies inside the table on the same
      // sheet. For example, a table spanning rows 5 to 10 and columns 2 to 4, with the cell at row
      // 7, column 3, gives "[Col]".
      if (!sameSheet || context.Row < table.GetFirstRow() || context.Row > table.GetLastRow() || context.Column < table.GetFirstColumn() || context.Column > table.GetLastColumn())
      {
         builder.Append(table.GetName());
      }
      builder.Append('[');
      // A column span is written as "[[First:Last]]", and a single column as "[Col]".
      if (firstColumn != lastColumn)
      {
         builder.Append('[');
         builder.Append(ReferenceFormatter2.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
         builder.Append(":");
         builder.Append(ReferenceFormatter2.Escape(table.GetColumns().GetItem(lastColumn).GetName()));
         builder.Append(']');
      }
      else
      {
         builder.Append(ReferenceFormatter2.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
      }
      builder.Append(']');
   }
}
