/*
 * Reads a structured-table reference token from a byte array. The bytes at offset+2 hold an extern
 * sheet index, offset+4 an options word, offset+6 a 32-bit table id, and offset+10 and offset+12
 * the first and last columns relative to the table. ParseToken resolves these through the
 * workbook's extern sheet list and the target sheet's tables into an AreaToken2 of absolute rows
 * and columns, or returns ErrorToken.RefError. GetValue and StringValue act on ParseToken's
 * result. AppendTo decodes the same fields separately and writes the reference as text built from
 * table and column names.
 */
using System;
using System.Text;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRangeParser2 : AreaToken
{
  public CellRangeParser2(byte[] arrData, int iOffset)
    : base(arrData, iOffset, 14)
  {
  }

  public override TextAlignment2 GetTokenKind(ParseContext2 parser)
  {
    return default(TextAlignment2);
  }

  public override IWorkbookNode ParseToken(ParseContext2 parser)
  {
    var data = Data;
    var offset = Offset;

    var book = parser.Workbook;
    // The extern sheet index maps to a supporting book and a sheet; only references into the local
    // book are resolved.
    int externSheetIndex = BitConverter.ToUInt16(data, offset + 2);
    int supBookIndex = book.ExternSheets.GetBookIndex(externSheetIndex);
    int sheetIndex = book.ExternSheets.GetSheetIndex(externSheetIndex);

    if (supBookIndex != book.LocalBookIndex)
    {
      return ErrorToken.RefError;
    }

    if (sheetIndex < 0 || sheetIndex > book.Count)
    {
      return ErrorToken.RefError;
    }

    ushort options = BitConverter.ToUInt16(data, offset + 4);
    int tableId = BitConverter.ToInt32(data, offset + 6);
    AttributeRecord2 table = book.GetSheet(sheetIndex).ListObjects.GetById(tableId);

    if (table == null)
    {
      return ErrorToken.RefError;
    }

    // Byte offset+5 is the high byte of the options word read above on little-endian platforms, so
    // any of options bits 0x3000 being set gives RefError.
    if ((data[offset + 5] & 0x30) != 0)
    {
      return ErrorToken.RefError;
    }

    int colFirst = BitConverter.ToUInt16(data, offset + 10);
    int colLast = BitConverter.ToUInt16(data, offset + 12);

    if (colFirst >= table.Columns.Count)
    {
      return ErrorToken.RefError;
    }

    // Stored columns are relative to the table, so they are shifted by its start column; e.g.
    // StartColumn 3 and a stored column 1 give absolute column 4.
    colFirst = table.StartColumn + colFirst;
    colLast = table.StartColumn + colLast;
    int rowFirst = table.StartRow;
    int rowLast = table.EndRow;

    // The low two bits select the column kind and the next five bits the row kind; e.g. options
    // 0x21 gives columnType 1 and rowType 8.
    int columnType = (options & 0x3);
    int rowType = (options >> 2) & 0x1F;

    // Row kind 8 narrows the area to the table's last row and needs ShowsTotals, row kind 16 uses
    // the row of the formula being parsed, and any other kind takes the body between the header
    // and totals rows.
    if (rowType == 8)
    {
      if (!table.ShowsTotals)
      {
        return ErrorToken.RefError;
      }

      rowFirst = rowLast = table.EndRow;
    }
    else if (rowType == 16)
    {
      rowFirst = rowLast = parser.CurrentRow;
    }
    else
    {
      if (table.HasHeaderRow)
        rowFirst++;

      if (table.HasTotalsRow)
        rowLast--;

      // Column kind 0 widens the area to every column of the table, so the stored columns are
      // ignored.
      if (columnType == 0)
      {
        colFirst = table.StartColumn;
        colLast = table.EndColumn;
      }
    }

    return new AreaToken2(new BoundsInfo(book.ExternSheets.GetSheetReference(externSheetIndex), rowFirst, colFirst, rowLast, colLast));
  }

  public override IWorkbookNode GetValue(int offset, int depth, ParseContext2 parser)
  {
    // Each call parses the token again, because nothing from ParseToken is cached.
    return this.ParseToken(parser).GetValue(offset, depth, parser);
  }

  public virtual RangeBase StringValue(ParseContext2 parser, TextAlignment2 array)
  {
    return this.ParseToken(parser).StringValue(parser, array);
  }

  /// <summary>
  /// Repeats ParseToken's decoding rather than calling it, so any change to the byte layout must be
  /// made in both methods; each early failure appends the RecordTableEnumerator string and stops.
  /// </summary>
  public override void AppendTo(StringBuilder result, ParseContext2 parser)
  {
    var data = Data;
    var offset = Offset;

    var book = parser.Workbook;
    int externSheetIndex = BitConverter.ToUInt16(data, offset + 2);
    int supBookIndex = book.ExternSheets.GetBookIndex(externSheetIndex);
    int sheetIndex = book.ExternSheets.GetSheetIndex(externSheetIndex);

    if (supBookIndex != book.LocalBookIndex)
    {
      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    if (sheetIndex < 0 || sheetIndex > book.Count)
    {
      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    ushort options = BitConverter.ToUInt16(data, offset + 4);
    int tableId = BitConverter.ToInt32(data, offset + 6);
    AttributeRecord2 table = book.GetSheet(sheetIndex).ListObjects.GetById(tableId);

    if (table == null || (data[offset + 5] & 0x30) != 0)
    {
      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    int colFirst = BitConverter.ToUInt16(data, offset + 10);
    int colLast = BitConverter.ToUInt16(data, offset + 12);

    if (colFirst >= table.Columns.Count)
    {
      result.Append(RecordTableEnumerator.GetString("", 5));
    }

    // A last column past the table's columns falls back to the first, which leads to the
    // single-column forms below.
    if (colLast >= table.Columns.Count)
    {
      colLast = colFirst;
    }

    int columnType = (options & 0x3);
    int rowType = (options >> 2) & 0x1F;

    // Row kind 8 writes the table name and two open brackets, then the first column name between
    // RecordTableEnumerator strings, adding the last column name the same way when it differs.
    if (rowType == 8)
    {
      result.Append(table.Name);
      result.Append('[');
      result.Append('[');
      result.Append(RecordTableEnumerator.GetString("", 5));
      result.Append(RecordTableEnumerator.GetString("", 5));
      result.Append(ReferenceFormatter.NormalizeText(table.Columns[colFirst].Name));
      result.Append(RecordTableEnumerator.GetString("", 5));

      if (colLast != colFirst)
      {
        result.Append(RecordTableEnumerator.GetString("", 5));
        result.Append(ReferenceFormatter.NormalizeText(table.Columns[colLast].Name));
        result.Append(RecordTableEnumerator.GetString("", 5));
      }

      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    // Row kind 16 is written in the same shape as row kind 8.
    if (rowType == 16)
    {
      result.Append(table.Name);
      result.Append('[');
      result.Append('[');
      result.Append(RecordTableEnumerator.GetString("", 5));
      result.Append(RecordTableEnumerator.GetString("", 5));
      result.Append(ReferenceFormatter.NormalizeText(table.Columns[colFirst].Name));
      result.Append(RecordTableEnumerator.GetString("", 5));

      if (colLast != colFirst)
      {
        result.Append(RecordTableEnumerator.GetString("", 5));
        result.Append(ReferenceFormatter.NormalizeText(table.Columns[colLast].Name));
        result.Append(RecordTableEnumerator.GetString("", 5));
      }

      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    // Column kind 0 writes only the table name followed by the RecordTableEnumerator string.
    if (columnType == 0)
    {
      result.Append(table.Name);
      result.Append(RecordTableEnumerator.GetString("", 5));
      return;
    }

    // The table name is left out only when the formula's cell is on the same sheet and inside the
    // table's row and column bounds.
    bool sameSheet = parser.CurrentSheetIndex == sheetIndex;

    if (!sameSheet
        || parser.CurrentRow < table.StartRow
        || parser.CurrentRow > table.EndRow
        || parser.CurrentColumn < table.StartColumn
        || parser.CurrentColumn > table.EndColumn)
    {
      result.Append(table.Name);
    }

    result.Append('[');

    // Two columns are wrapped in their own brackets with a separator string between the names,
    // while a single column is written as its bare name inside the outer brackets.
    if (colFirst != colLast)
    {
      result.Append('[');
      result.Append(ReferenceFormatter.NormalizeText(table.Columns[colFirst].Name));
      result.Append(RecordTableEnumerator.GetString("", 5));
      result.Append(ReferenceFormatter.NormalizeText(table.Columns[colLast].Name));
      result.Append(']');
    }
    else
    {
      result.Append(ReferenceFormatter.NormalizeText(table.Columns[colFirst].Name));
    }

    result.Append(']');
  }
}
