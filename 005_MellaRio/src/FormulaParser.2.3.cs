/*
 * Turns a binary token stream into formula text, appending to the shared output builder while the
 * shared cursor field length walks the byte array. The marks list holds output positions where
 * operands begin. The array parser adds one such mark, and the two run writers later insert commas
 * and a leading name at those positions, then drop all but one mark. The reference readers read
 * row and column fields where flag bit 128 marks a relative row and bit 64 a relative column.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaParser
{
  private void ParseFormulaTokens(byte[] data, ArrayList marks)
  {
    // The array's start is marked so later group or call handling can insert text in front of the
    // whole literal.
    marks.Add((object) this.output.Length);
    this.output.Append('{');
    // Sizes are stored minus one: a column byte of 2 and a row ushort of 0 give 3 columns and 1
    // row.
    int columns = (int) data[this.length] + 1;
    ++this.length;
    int rows = (int) BitConverter.ToUInt16(data, this.length) + 1;
    this.length += 2;
    for (int row = 0; row < rows; ++row)
    {
      for (int column = 0; column < columns; ++column)
      {
        // Commas go only between columns of a row; rows are separated by ';' below.
        bool isLast = column == columns - 1;
        // Each element begins with a type byte, and every handled case moves the cursor past that
        // byte and its payload.
        switch (data[this.length])
        {
          case 0:
            // Type 0 consumes the type byte plus eight payload bytes and writes nothing, leaving
            // an empty slot between commas.
            this.length += 9;
            if (!isLast)
              this.output.Append(',');
            break;
          case 1:
            ++this.length;
            // The invariant culture keeps the decimal separator '.' whatever the current culture
            // is.
            this.output.Append(BitConverter.ToDouble(data, this.length).ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.length += 8;
            if (!isLast)
              this.output.Append(',');
            break;
          case 2:
          {
            ++this.length;
            // The count is in characters; the byte after it selects two bytes per character when
            // non-zero, or one byte per character otherwise.
            int count = (int) BitConverter.ToUInt16(data, this.length);
            this.output.Append(string.Empty);
            if (count == 0)
            {
              // Skips the two count bytes and the flag byte; for example count 4 with flag 1
              // instead reads 8 bytes and advances 11.
              this.length += 3;
            }
            else
            {
              string text;
              if (data[this.length + 2] != (byte) 0)
              {
                text = Encoding.Unicode.GetString(data, this.length + 3, count * 2);
                this.length += 3 + count * 2;
              }
              else
              {
                text = Encoding.GetEncoding(28591).GetString(data, this.length + 3, count);
                this.length += 3 + count;
              }
              if (!string.IsNullOrEmpty(text))
                text = text.Replace("\0", string.Empty);
              this.output.Append(text);
            }
            this.output.Append(string.Empty);
            if (!isLast)
              this.output.Append(',');
            break;
          }
          case 3:
            break;
          case 4:
          {
            string text;
            if (data[this.length + 1] == (byte) 1)
              text = string.Empty;
            else
              text = string.Empty;
            this.output.Append(text);
            if (!isLast)
              this.output.Append(',');
            this.length += 9;
            break;
          }
          case 16:
            // The written text depends only on the byte after the type byte, and the element takes
            // 9 bytes in all.
            this.output.Append(ErrorConverter.ᜁ(data[this.length + 1]));
            if (!isLast)
              this.output.Append(',');
            this.length += 9;
            break;
        }
      }
      if (row != rows - 1)
        this.output.Append(';');
    }
    this.output.Append('}');
  }

  /// <summary>
  /// Returns the position after the group. For type 4 it moves 3 bytes, reads a ushort there and
  /// adds it: from position 10 with a value of 6 at 13, it returns 19. Other types advance 3.
  /// </summary>
  private int SkipAndMarkGroup(byte[] data, int position, ArrayList marks)
  {
    byte type = data[position];
    if ((int) type == 4)
    {
      position += 3;
      int skip = (int) BitConverter.ToUInt16(data, position);
      position += skip;
      return position;
    }
    if ((int) type == 16)
    {
      // The newest mark is where the most recent operand starts in the output.
      int start = (int) marks[marks.Count - 1];
      this.output.Insert(start, string.Empty);
      this.output.Append(string.Empty);
    }
    position += 3;
    return position;
  }

  /// <summary>
  /// Reads a range with the first row at offset, the last row at offset+2, columns at +4 and +6,
  /// and flags at +5 and +7. When isRelative is set, relative parts take the shifted value, and
  /// sums above the maximum wrap: row 65530 plus 10 becomes 4.
  /// </summary>
  private string ReadReferenceText(
    byte[] data,
    int offset,
    int rowOffset,
    int columnOffset,
    bool isRelative)
  {
    ushort firstRow = BitConverter.ToUInt16(data, offset);
    byte firstColumn = data[offset + 4];
    int shiftedRow = (int) firstRow + rowOffset;
    if (shiftedRow > (int) ushort.MaxValue)
      shiftedRow -= 65536;
    int shiftedColumn = (int) firstColumn + columnOffset;
    if (shiftedColumn > (int) byte.MaxValue)
      shiftedColumn -= 256;
    StringBuilder builder = new StringBuilder();
    bool firstRowAbsolute = true;
    bool firstColumnAbsolute = true;
    if (((int) data[offset + 5] & 128) != 0)
    {
      firstRowAbsolute = false;
      if (isRelative)
        firstRow = (ushort) shiftedRow;
    }
    if (((int) data[offset + 5] & 64) != 0)
    {
      firstColumnAbsolute = false;
      if (isRelative)
        firstColumn = (byte) shiftedColumn;
    }
    ushort lastRow = BitConverter.ToUInt16(data, offset + 2);
    byte lastColumn = data[offset + 6];
    shiftedRow = (int) lastRow + rowOffset;
    if (shiftedRow > (int) ushort.MaxValue)
      shiftedRow -= 65536;
    shiftedColumn = (int) lastColumn + columnOffset;
    if (shiftedColumn > (int) byte.MaxValue)
      shiftedColumn -= 256;
    bool lastRowAbsolute = true;
    bool lastColumnAbsolute = true;
    if (((int) data[offset + 7] & 128) != 0)
    {
      lastRowAbsolute = false;
      if (isRelative)
        lastRow = (ushort) shiftedRow;
    }
    if (((int) data[offset + 7] & 64) != 0)
    {
      lastColumnAbsolute = false;
      if (isRelative)
        lastColumn = (byte) shiftedColumn;
    }
    // Rows 0 through 65535 cover whole columns, so only the column parts are written.
    if (firstRow == (ushort) 0 && lastRow == ushort.MaxValue)
    {
      if (firstColumnAbsolute)
        builder.Append(string.Empty);
      builder.Append(DateConverter.ᜁ((int) firstColumn));
      builder.Append(':');
      if (lastColumnAbsolute)
        builder.Append(string.Empty);
      builder.Append(DateConverter.ᜁ((int) lastColumn));
      return builder.ToString();
    }
    // Columns 0 through 255 cover whole rows, so only the row numbers are written, one-based.
    if (firstColumn == (byte) 0 && lastColumn == byte.MaxValue)
    {
      if (firstRowAbsolute)
        builder.Append(string.Empty);
      builder.Append((int) firstRow + 1);
      builder.Append(':');
      if (lastRowAbsolute)
        builder.Append(string.Empty);
      builder.Append((int) lastRow + 1);
      return builder.ToString();
    }
    // In the general form '$' precedes each absolute part, and rows are written one-based.
    if (firstColumnAbsolute)
      builder.Append('$');
    builder.Append(DateConverter.ᜁ((int) firstColumn));
    if (firstRowAbsolute)
      builder.Append('$');
    builder.Append((int) firstRow + 1);
    builder.Append(':');
    if (lastColumnAbsolute)
      builder.Append('$');
    builder.Append(DateConverter.ᜁ((int) lastColumn));
    if (lastRowAbsolute)
      builder.Append('$');
    builder.Append((int) lastRow + 1);
    return builder.ToString();
  }

  /// <summary>
  /// Reads the row at offset, the column at offset+2 and the flags at offset+3. Relative parts use
  /// the shifted value; absolute parts keep the stored value behind '$'.
  /// </summary>
  private string ReadAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
  {
    ushort row = BitConverter.ToUInt16(data, offset);
    byte column = data[offset + 2];
    int shiftedRow = (int) row + rowOffset;
    if (shiftedRow > (int) ushort.MaxValue)
      shiftedRow -= 65536;
    int shiftedColumn = (int) column + columnOffset;
    if (shiftedColumn > (int) byte.MaxValue)
      shiftedColumn -= 256;
    byte flags = data[offset + 3];
    StringBuilder builder = new StringBuilder();
    if (((int) flags & 64) != 0)
    {
      builder.Append(DateConverter.ᜁ(shiftedColumn));
    }
    else
    {
      builder.Append('$');
      builder.Append(DateConverter.ᜁ((int) column));
    }
    if (((int) flags & 128) != 0)
    {
      builder.Append(DateConverter.ᜀ(shiftedRow));
    }
    else
    {
      builder.Append('$');
      builder.Append(DateConverter.ᜀ((int) row));
    }
    return builder.ToString();
  }

  /// <summary>
  /// Uses the same four-byte layout without shifting, passing the decoded absolute flags on.
  /// </summary>
  private string ReadCellReference(byte[] data, int offset)
  {
    ushort row = BitConverter.ToUInt16(data, offset);
    byte column = data[offset + 2];
    bool rowAbsolute = true;
    bool columnAbsolute = true;
    byte flags = data[offset + 3];
    if (((int) flags & 64) != 0)
      columnAbsolute = false;
    if (((int) flags & 128) != 0)
      rowAbsolute = false;
    return NameValidator.ᜀ((int) row, (int) column, rowAbsolute, columnAbsolute);
  }

  /// <summary>
  /// The byte at offset is an argument count n. Commas go in from the newest mark backwards, so
  /// each insertion only shifts text after positions already used. Then n-1 marks are removed.
  /// </summary>
  private void WriteDelimitedRuns(byte[] data, int offset, ArrayList marks)
  {
    int count = (int) data[offset] - 1;
    for (int index = 1; index < count; ++index)
    {
      int position = (int) marks[marks.Count - index];
      this.output.Insert(position, ',');
    }
    int markIndex = marks.Count - count;
    int insertAt;
    // A count of one or less leaves no earlier mark to use, so the insertion falls at the end of
    // the output.
    if (markIndex >= marks.Count)
      insertAt = this.output.Length;
    else
      insertAt = (int) marks[markIndex];
    this.output.Insert(insertAt, string.Empty);
    if ((int) data[offset] - 1 > 0)
      marks.RemoveRange(marks.Count - (int) data[offset] + 1, (int) data[offset] - 1);
    this.output.Append(string.Empty);
  }

  /// <summary>
  /// Puts commas between the last argumentCount operands and the name before the first. With marks
  /// 5, 9 and 14 and a count of 3, commas go in at 14 then 9 and the name at 5. Marks 9 and 14 are
  /// then dropped, so the call counts as one operand.
  /// </summary>
  private void InsertStringRuns(string name, int argumentCount, ArrayList marks)
  {
    for (int index = 1; index < argumentCount; ++index)
    {
      int position = (int) marks[marks.Count - index];
      this.output.Insert(position, ',');
    }
    int markIndex = marks.Count - argumentCount;
    int insertAt;
    // With no arguments the name goes at the end, and a new mark makes the call itself an operand.
    if (markIndex >= marks.Count)
    {
      insertAt = this.output.Length;
      marks.Add((object) insertAt);
    }
    else
      insertAt = (int) marks[markIndex];
    this.output.Insert(insertAt, name + string.Empty);
    if (argumentCount - 1 > 0)
      marks.RemoveRange(marks.Count - argumentCount + 1, argumentCount - 1);
  }
}
