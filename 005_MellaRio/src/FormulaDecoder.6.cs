internal partial class FormulaDecoder
{
  /// <summary>
  /// Writes the array as {a,b;c,d} into alep: commas between columns, semicolons between rows. It
  /// reads a 32-bit column count, then a 32-bit row count, starting at ales. It then reads each
  /// element as a type byte followed by its payload. The start index of the "{" is pushed onto
  /// positions before anything is appended, so later tokens can wrap the whole constant.
  /// </summary>
  private void ReadArrayConstant(byte[] data, System.Collections.ArrayList positions)
  {
    positions.Add(this.alep.Length);
    this.alep.Append("{");
    int columnCount = System.BitConverter.ToInt32(data, this.ales);
    this.ales += 4;
    int rowCount = System.BitConverter.ToInt32(data, this.ales);
    this.ales += 4;
    // Every element takes at least one byte, so rows times columns must fit in the bytes left. The
    // product is taken as long so large counts cannot overflow int. Example: 3 columns and 2 rows
    // with 5 bytes left gives 6 > 5, which throws.
    long remaining = data.Length - this.ales;
    if (rowCount > remaining || (rowCount > 0 && columnCount > 0 && (long)columnCount * rowCount > remaining))
    {
      throw new System.ArgumentException("Array constant size exceeds the formula data.", "data");
    }
    for (int row = 0; row < rowCount; row++)
    {
      for (int column = 0; column < columnCount; column++)
      {
        switch (data[this.ales])
        {
          case 0: 
            this.ales++;
            // The invariant culture keeps '.' as the decimal separator whatever the thread culture
            // is, so 1.5 is written as "1.5".
            this.alep.Append(System.BitConverter.ToDouble(data, this.ales).ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.ales += 8;
            break;
          case 1: 
            this.ales++;
            // The 16-bit value is a count of UTF-16 characters, not bytes. A string of 3
            // characters consumes 2 + 6 bytes.
            int length = System.BitConverter.ToUInt16(data, this.ales);
            if (length == 0)
            {
              // An empty string writes nothing, not even quotes, and only the count field is
              // consumed.
              this.ales += 2;
            }
            else
            {
              this.alep.Append("\"");
              string value = System.Text.Encoding.Unicode.GetString(data, this.ales + 2, length * 2);
              this.ales += 2 + (length * 2);
              this.alep.Append(value);
              this.alep.Append("\"");
            }
            break;
          case 2: 
            // StringBuilder.Append(bool) writes "True" or "False". Only a payload byte equal to 1
            // counts as true.
            this.alep.Append(data[this.ales + 1] == 1);
            this.ales += 2;
            break;
          case 4: 
            // The byte after the type tag goes to ValueConverter.xmd. The element takes 5 bytes in
            // total.
            this.alep.Append(ValueConverter.xmd(data[this.ales + 1]));
            this.ales += 5;
            break;
          default: 
            continue;
        }
        // No separator follows the last column or the last row.
        if (column != columnCount - 1)
        {
          this.alep.Append(",");
        }
      }
      if (row != rowCount - 1)
      {
        this.alep.Append(";");
      }
    }
    this.alep.Append("}");
  }

  /// <summary>
  /// Handles the token whose type byte is at position and leaves position after it, because
  /// position is passed by ref. The caller resumes reading from there.
  /// </summary>
  private void ReadAttributeToken(byte[] data, ref int position, System.Collections.ArrayList positions)
  {
    byte tokenType = data[position];
    switch (tokenType)
    {
      case 4: 
        // Moves past the 3-byte header, then skips the number of bytes given by the 16-bit value
        // found there.
        position += 3;
        int skipLength = System.BitConverter.ToUInt16(data, position);
        position += skipLength;
        break;
      case 16: 
        // Wraps the text of the most recent operand in quotes, using the start index recorded
        // last. positions must not be empty here.
        int start = (int)positions[positions.Count - 1];
        this.alep.Insert(start, "\"");
        this.alep.Append("\"");
        position += 3;
        break;
      default: 
        position += 3;
        break;
    }
  }

  /// <summary>
  /// Turns a zero-based column into one or two letters: 0 is "A", 25 is "Z", 26 is "AA", 27 is
  /// "AB". The largest byte value, 255, gives first 9 and second 21, which is "IV".
  /// </summary>
  private void AppendColumnName(byte column, System.Text.StringBuilder builder)
  {
    byte first = (byte)(column / 26);
    byte second = (byte)(column % 26);
    if (first > 0)
    {
      // The first letter is offset by 64 rather than 65 because first is at least 1 in this
      // branch, so 1 maps to 'A'.
      char firstLetter = (char)(first + 64);
      char secondLetter = (char)(second + 65);
      builder.Append(firstLetter);
      builder.Append(secondLetter);
    }
    else
    {
      builder.Append((char)(second + 65));
    }
  }

  private string ReadSheetName(byte[] data, int offset)
  {
    // The 16-bit sheet index is passed with aleq to ValueCodec2.anrv, and that result is returned
    // unchanged.
    int sheetIndex = System.BitConverter.ToUInt16(data, offset);
    return ValueCodec2.anrv(sheetIndex, this.aleq, 0, (System.Collections.Hashtable)null);
  }

  /// <summary>
  /// Builds an R1C1 area from a 12-byte record: first row at offset, last row at +4, first column
  /// at +8, last column at +10. A clear flag bit marks an absolute part, written 1-based. A
  /// relative part is written as [n], where n is the stored value minus the current cell, or the
  /// raw stored value when offsetsOnly is set. A zero offset writes nothing, so "R" alone means the
  /// current row.
  /// </summary>
  private string ReadAreaReference(byte[] data, int offset, int currentRow, int currentColumn, bool offsetsOnly)
  {
    int firstRow = System.BitConverter.ToInt32(data, offset);
    int lastRow = System.BitConverter.ToInt32(data, offset + 4);
    int firstColumn = ValueCodec2.anrw(data, offset + 8);
    int lastColumn = ValueCodec2.anrw(data, offset + 10);
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    // The high byte of each column field holds the flags: bit 128 is row-relative and bit 64 is
    // column-relative.
    bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
    bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
    bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
    bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;
    // A span covering rows 0 through 1048575 is written in column-only form, such as "C2:C5". For
    // a relative first row of 4 with currentRow 2, the row-based forms write "R[2]".
    if (firstRow == 0 && lastRow == 1048575)
    {
      text.Append("C");
      if (firstColumnAbsolute)
      {
        text.Append(firstColumn + 1);
      }
      else
      {
        int columnOffset = offsetsOnly ? firstColumn : firstColumn - currentColumn;
        if (columnOffset != 0)
        {
          text.Append("[");
          text.Append(columnOffset);
          text.Append("]");
        }
      }
      text.Append(":");
      text.Append("C");
      if (lastColumnAbsolute)
      {
        text.Append(lastColumn + 1);
      }
      else
      {
        int columnOffset = offsetsOnly ? lastColumn : lastColumn - currentColumn;
        if (columnOffset != 0)
        {
          text.Append("[");
          text.Append(columnOffset);
          text.Append("]");
        }
      }
      return text.ToString();
    }
    // A span covering columns 0 through 16383 is written in row-only form. Because this test runs
    // after the row-span test, a range matching both spans takes the column form.
    if (firstColumn == 0 && lastColumn == 16383)
    {
      text.Append("R");
      if (firstRowAbsolute)
      {
        text.Append(firstRow + 1);
      }
      else
      {
        int rowOffset = offsetsOnly ? firstRow : firstRow - currentRow;
        if (rowOffset != 0)
        {
          text.Append("[");
          text.Append(rowOffset);
          text.Append("]");
        }
      }
      text.Append(":");
      text.Append("R");
      if (lastRowAbsolute)
      {
        text.Append(lastRow + 1);
      }
      else
      {
        int rowOffset = offsetsOnly ? lastRow : lastRow - currentRow;
        if (rowOffset != 0)
        {
          text.Append("[");
          text.Append(rowOffset);
          text.Append("]");
        }
      }
      return text.ToString();
    }
    text.Append("R");
    if (firstRowAbsolute)
    {
      text.Append(firstRow + 1);
    }
    else
    {
      int rowOffset = offsetsOnly ? firstRow : firstRow - currentRow;
      if (rowOffset != 0)
      {
        text.Append("[");
        text.Append(rowOffset);
        text.Append("]");
      }
    }
    text.Append("C");
    if (firstColumnAbsolute)
    {
      text.Append(firstColumn + 1);
    }
    else
    {
      int columnOffset = offsetsOnly ? firstColumn : firstColumn - currentColumn;
      if (columnOffset != 0)
      {
        text.Append("[");
        text.Append(columnOffset);
        text.Append("]");
      }
    }
    text.Append(":");
    text.Append("R");
    if (lastRowAbsolute)
    {
      text.Append(lastRow + 1);
    }
    else
    {
      int rowOffset = offsetsOnly ? lastRow : lastRow - currentRow;
      if (rowOffset != 0)
      {
        text.Append("[");
        text.Append(rowOffset);
        text.Append("]");
      }
    }
    text.Append("C");
    if (lastColumnAbsolute)
    {
      text.Append(lastColumn + 1);
    }
    else
    {
      int columnOffset = offsetsOnly ? lastColumn : lastColumn - currentColumn;
      if (columnOffset != 0)
      {
        text.Append("[");
        text.Append(columnOffset);
        text.Append("]");
      }
    }
    return text.ToString();
  }

  /// <summary>
  /// Writes one corner of an area. The row and the column are read from separate offsets, so one
  /// call can pick any row field and any column field. Relative parts are always bracketed, even
  /// when zero, as in "R[0]".
  /// </summary>
  private string ReadAreaRangeReference(byte[] data, int rowOffset, int columnOffset, int currentRow, int currentColumn)
  {
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    text.Append("R");
    if ((data[columnOffset + 1] & 128) != 0)
    {
      text.Append("[");
      int row = System.BitConverter.ToInt32(data, rowOffset);
      // A stored relative row that would pass 1048575 when added to the current row is read as a
      // wrapped negative offset. Example: stored 1048574 with currentRow 5 gives -2.
      if (row + currentRow > 1048575)
      {
        text.Append(row - 1048575 - 1);
      }
      else
      {
        text.Append(row);
      }
      text.Append("]");
    }
    else
    {
      text.Append(System.BitConverter.ToInt32(data, rowOffset) + 1);
    }
    text.Append("C");
    if ((data[columnOffset + 1] & 64) != 0)
    {
      int column = ValueCodec2.anrw(data, columnOffset);
      // Columns wrap the same way past 16383. Example: stored 16383 with currentColumn 1 gives -1.
      if (column + currentColumn > 16383)
      {
        column = column - 16383 - 1;
      }
      text.Append("[");
      text.Append(column);
      text.Append("]");
    }
    else
    {
      text.Append(ValueCodec2.anrw(data, columnOffset) + 1);
    }
    return text.ToString();
  }

  /// <summary>
  /// Relative parts here come from stored values, with the same wrap rule as
  /// ReadAreaRangeReference, and the current cell is not subtracted. The full-row span is tested
  /// before the full-column span, which is the reverse of ReadAreaReference.
  /// </summary>
  private string ReadCellRangeReference(byte[] data, int offset, int currentRow, int currentColumn)
  {
    int firstRow = System.BitConverter.ToInt32(data, offset);
    int lastRow = System.BitConverter.ToInt32(data, offset + 4);
    int firstColumn = ValueCodec2.anrw(data, offset + 8);
    int lastColumn = ValueCodec2.anrw(data, offset + 10);
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
    bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
    bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
    bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;
    if (firstColumn == 0 && lastColumn == 16383)
    {
      text.Append("R");
      if (firstRowAbsolute)
      {
        text.Append(firstRow + 1);
      }
      else
      {
        text.Append("[");
        // In the row-only form, a relative row prints the low 16 bits of the row field, with no
        // wrap adjustment.
        text.Append(System.BitConverter.ToInt16(data, offset));
        text.Append("]");
      }
      text.Append(":");
      text.Append("R");
      if (lastRowAbsolute)
      {
        text.Append(lastRow + 1);
      }
      else
      {
        text.Append("[");
        text.Append(System.BitConverter.ToInt16(data, offset + 4));
        text.Append("]");
      }
      return text.ToString();
    }
    if (firstRow == 0 && lastRow == 1048575)
    {
      text.Append("C");
      if (firstColumnAbsolute)
      {
        text.Append(firstColumn + 1);
      }
      else
      {
        int columnOffset = ValueCodec2.anrw(data, offset + 8);
        if (columnOffset + currentColumn > 16383)
        {
          columnOffset = columnOffset - 16383 - 1;
        }
        text.Append("[");
        text.Append(columnOffset);
        text.Append("]");
      }
      // A single column with matching flags collapses to one part, so the output is "C3" rather
      // than "C3:C3".
      if (lastColumnAbsolute == firstColumnAbsolute && firstColumn == lastColumn)
      {
        return text.ToString();
      }
      text.Append(":");
      text.Append("C");
      if (lastColumnAbsolute)
      {
        text.Append(lastColumn + 1);
      }
      else
      {
        int columnOffset = ValueCodec2.anrw(data, offset + 10);
        if (columnOffset + currentColumn > 16383)
        {
          columnOffset = columnOffset - 16383 - 1;
        }
        text.Append("[");
        text.Append(columnOffset);
        text.Append("]");
      }
      return text.ToString();
    }
    // The first corner pairs the first row with the first column, and the second corner pairs the
    // last row (+4) with the last column (+10).
    text.Append(this.ReadAreaRangeReference(data, offset, offset + 8, currentRow, currentColumn));
    text.Append(":");
    text.Append(this.ReadAreaRangeReference(data, offset + 4, offset + 10, currentRow, currentColumn));
    return text.ToString();
  }

  /// <summary>
  /// Reads a 32-bit row at offset, a column at offset+4 through anrw, and flags from byte offset+5.
  /// A relative part is the difference from the current cell and is left out when zero, so the
  /// current cell itself is written "RC". Example: relative row 9 with currentRow 7 gives "R[2]".
  /// </summary>
  private string ReadCellReference(byte[] data, int offset, int currentRow, int currentColumn)
  {
    int row = System.BitConverter.ToInt32(data, offset);
    int column = ValueCodec2.anrw(data, offset + 4);
    byte flags = data[offset + 5];
    bool rowAbsolute = (flags & 128) == 0;
    bool columnAbsolute = (flags & 64) == 0;
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    text.Append("R");
    if (rowAbsolute)
    {
      text.Append(row + 1);
    }
    else if (row - currentRow != 0)
    {
      text.Append("[");
      text.Append(row - currentRow);
      text.Append("]");
    }
    text.Append("C");
    if (columnAbsolute)
    {
      text.Append(column + 1);
    }
    else if (column - currentColumn != 0)
    {
      text.Append("[");
      text.Append(column - currentColumn);
      text.Append("]");
    }
    return text.ToString();
  }

  /// <summary>
  /// The count byte minus one gives separatorCount. Commas go in before the latest separatorCount-1
  /// recorded operand starts. A quote opens at the earliest of the last separatorCount starts and
  /// another closes at the end. The used start entries are then dropped from positions.
  /// </summary>
  private void ApplyFormulaSpacing(byte[] data, int offset, System.Collections.ArrayList positions)
  {
    int separatorCount = data[offset] - 1;
    // Commas are inserted from the newest recorded start backwards. Each insertion shifts only
    // later text, so the earlier indices still to be used stay valid.
    for (int index = 1; index < separatorCount; index++)
    {
      int separatorPosition = (int)positions[positions.Count - index];
      this.alep.Insert(separatorPosition, ",");
    }
    int firstIndex = positions.Count - separatorCount;
    int insertPosition;
    // When the count byte is 0 or 1, no operand start is taken. The opening quote goes at the end
    // of alep instead, and that index is recorded as a new start.
    if (firstIndex >= positions.Count)
    {
      insertPosition = this.alep.Length;
      positions.Add(insertPosition);
    }
    else
    {
      insertPosition = (int)positions[firstIndex];
    }
    this.alep.Insert(insertPosition, "\"");
    if (data[offset] - 1 > 0)
    {
      // Example: a count byte of 3 inserts one comma at positions[Count-1], puts the quote at
      // positions[Count-2], then removes those 2 entries.
      positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
    }
    this.alep.Append("\"");
  }
}
