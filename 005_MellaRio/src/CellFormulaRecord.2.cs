/*
 * Turns a 14-byte structured table reference token into either a resolved cell area or its formula
 * text. Parse reads an extern-sheet index, a flags word, a table id and two column indexes from
 * fixed offsets. It checks that they point at a table in this workbook and builds an AreaReference
 * from the table's bounds. Offset and Evaluate rerun Parse and forward to its result, while
 * AppendFormula repeats the same reads and checks on its own and writes names and fetched strings.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class CellFormulaRecord : RawTokenPtg
{
  /// <summary>
  /// The fixed length 14 ends exactly after the last field read, the ushort at start + 12.
  /// </summary>
  public CellFormulaRecord(byte[] data, int offset)
    : base(data, offset, (ushort) 14)
  {
  }

  /// <summary>
  /// Reports a reference even when Parse would return RefError.
  /// </summary>
  public override CellValue GetResultType(EvalContext context)
  {
    return CellValue.Reference;
  }

  public override FormulaExpression Parse(EvalContext context)
  {
    byte[] bytes = this.Bytes();
    int start = this.StartIndex();
    SheetTable table = context.GetSheetTable();
    // The ushort at start + 2 indexes the extern-sheet list, which yields both the workbook and
    // the sheet holding the table.
    int refIndex = (int) BitConverter.ToUInt16(bytes, start + 2);
    int bookIndex = table.GetExternSheets().GetBookIndex(refIndex);
    int sheetIndex = table.GetExternSheets().GetSheetIndex(refIndex);
    // A reference into another workbook, or to a sheet index below zero or above the sheet count,
    // resolves to ParseError.RefError.
    if (bookIndex != table.GetOwnBookIndex())
      return ParseError.RefError;
    if (sheetIndex < 0)
      return ParseError.RefError;
    if (sheetIndex > table.Count)
      return ParseError.RefError;

    ushort flags = BitConverter.ToUInt16(bytes, start + 4);
    int tableId = BitConverter.ToInt32(bytes, start + 6);
    SharedFormulaBlock tableBlock = table.GetSheet(sheetIndex).GetTables().FindById(tableId);
    if (tableBlock == null)
      return ParseError.RefError;
    // bytes[start + 5] is the high byte of the flags word, so the mask 48 tests flag bits 12 and
    // 13; either bit set gives RefError.
    if (((int) bytes[start + 5] & 48) != 0)
      return ParseError.RefError;

    // Both indexes are positions within the table, not sheet columns; only the first is checked
    // against the table's column count.
    int firstColumn = (int) BitConverter.ToUInt16(bytes, start + 10);
    int lastColumn = (int) BitConverter.ToUInt16(bytes, start + 12);
    if (firstColumn >= tableBlock.GetColumns().Count)
      return ParseError.RefError;

    // A table starting at sheet column 3 with stored indexes 1 and 2 gives sheet columns 4 to 5.
    firstColumn = tableBlock.GetFirstColumn() + firstColumn;
    lastColumn = tableBlock.GetFirstColumn() + lastColumn;
    int firstRow = tableBlock.GetFirstRow();
    int lastRow = tableBlock.GetLastRow();
    // The low two bits give the column mode and bits 2 to 6 the row mode; flags 33 gives column
    // mode 1 and row mode 8.
    int columnMode = flags & 3;
    int rowMode = flags >> 2 & 31;

    // Row mode 8 narrows the area to the table's last row and needs the totals row shown; mode 16
    // takes the evaluating cell's row.
    if (rowMode == 8)
    {
      if (!tableBlock.IsTotalsRowShown())
        return ParseError.RefError;
      firstRow = lastRow = tableBlock.GetLastRow();
    }
    else if (rowMode == 16)
    {
      firstRow = lastRow = context.Row;
    }
    else
    {
      // Any other row mode keeps only the data rows, dropping a header row at the top and a totals
      // row at the bottom; column mode 0 then spans every table column.
      if (tableBlock.HasHeaderRow())
        ++firstRow;
      if (tableBlock.HasTotalsRow())
        --lastRow;
      if (columnMode == 0)
      {
        firstColumn = tableBlock.GetFirstColumn();
        lastColumn = tableBlock.GetLastColumn();
      }
    }

    return new CompiledToken(new AreaReference(table.GetExternSheets().GetSheetReference(refIndex), firstRow, firstColumn, lastRow, lastColumn));
  }

  /// <summary>
  /// Parse runs again on each call and the shift is applied to its result, so the token's bytes
  /// never change.
  /// </summary>
  public override FormulaExpression Offset(int rowOffset, int columnOffset, EvalContext context)
  {
    return this.Parse(context).Offset(rowOffset, columnOffset, context);
  }

  public virtual EvalResult Evaluate(EvalContext context, CellValue valueType)
  {
    return this.Parse(context).Evaluate(context, valueType);
  }

  /// <summary>
  /// Writes the reference as text using the same reads and checks as Parse; a failed workbook,
  /// sheet or table check appends the key-4 string and returns.
  /// </summary>
  public override void AppendFormula(StringBuilder builder, EvalContext context)
  {
    int stringKey = 4;
    byte[] bytes = this.Bytes();
    int start = this.StartIndex();
    SheetTable table = context.GetSheetTable();
    int refIndex = (int) BitConverter.ToUInt16(bytes, start + 2);
    int bookIndex = table.GetExternSheets().GetBookIndex(refIndex);
    int sheetIndex = table.GetExternSheets().GetSheetIndex(refIndex);
    if (bookIndex != table.GetOwnBookIndex())
    {
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }
    if (sheetIndex < 0 || sheetIndex > table.Count)
    {
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }

    ushort flags = BitConverter.ToUInt16(bytes, start + 4);
    int tableId = BitConverter.ToInt32(bytes, start + 6);
    SharedFormulaBlock tableBlock = table.GetSheet(sheetIndex).GetTables().FindById(tableId);
    if (tableBlock == null || ((int) bytes[start + 5] & 48) != 0)
    {
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }

    int firstColumn = (int) BitConverter.ToUInt16(bytes, start + 10);
    int lastColumn = (int) BitConverter.ToUInt16(bytes, start + 12);
    if (firstColumn >= tableBlock.GetColumns().Count)
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
    // A last column outside the table falls back to a single-column reference, keeping the second
    // name lookup in range.
    if (lastColumn >= tableBlock.GetColumns().Count)
      lastColumn = firstColumn;

    int columnMode = flags & 3;
    int rowMode = flags >> 2 & 31;

    // Row modes 8 and 16 write the same text: table name, two opening brackets, fetched strings
    // around the escaped first column name, and a second name only for a column range.
    if (rowMode == 8)
    {
      builder.Append(tableBlock.GetName());
      builder.Append('[');
      builder.Append('[');
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(firstColumn).GetName()));
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      if (lastColumn != firstColumn)
      {
        builder.Append(RecordTableEnumerator.GetString("", stringKey));
        builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(lastColumn).GetName()));
        builder.Append(RecordTableEnumerator.GetString("", stringKey));
      }
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }

    if (rowMode == 16)
    {
      builder.Append(tableBlock.GetName());
      builder.Append('[');
      builder.Append('[');
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(firstColumn).GetName()));
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      if (lastColumn != firstColumn)
      {
        builder.Append(RecordTableEnumerator.GetString("", stringKey));
        builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(lastColumn).GetName()));
        builder.Append(RecordTableEnumerator.GetString("", stringKey));
      }
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }

    if (columnMode == 0)
    {
      builder.Append(tableBlock.GetName());
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      return;
    }

    // The table name is written only when the formula cell is on another sheet or outside the
    // table's rectangle; inside the table the bracketed part stands alone.
    bool sameSheet = context.SheetIndex == sheetIndex;
    if (!sameSheet || context.Row < tableBlock.GetFirstRow() || context.Row > tableBlock.GetLastRow() || context.Column < tableBlock.GetFirstColumn() || context.Column > tableBlock.GetLastColumn())
      builder.Append(tableBlock.GetName());

    builder.Append('[');
    if (firstColumn != lastColumn)
    {
      builder.Append('[');
      builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(firstColumn).GetName()));
      builder.Append(RecordTableEnumerator.GetString("", stringKey));
      builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(lastColumn).GetName()));
      builder.Append(']');
    }
    else
    {
      builder.Append(FormatHelper.EscapeName(tableBlock.GetColumns().GetItem(firstColumn).GetName()));
    }
    builder.Append(']');
  }
}
