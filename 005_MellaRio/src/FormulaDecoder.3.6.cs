/*
 * Renders binary formula tokens as formula text, mostly by appending to or inserting into the
 * shared buffer field. The reference readers decode coordinates at an offset they are given and
 * return text without moving anything. ReadArrayConstant reads from the shared position field and
 * advances it. The commaPositions list records where each operand starts in buffer.
 * WriteFunctionArguments and InsertRangeSeparators insert separators and a prefix at the last
 * recorded starts, working backward, then drop the entries they used. SkipAttributeToken may wrap
 * the latest operand.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formula token reader.
/// </summary>
internal partial class FormulaDecoder
{
    #region Helpers Methods

    /// <summary>
    /// Reads an operand token and moves the offset past it.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the token</param>
    /// <param name="rowStart">Cell position</param>
    /// <param name="colStart">Cell position</param>
    /// <returns>the token text</returns>
    private string ReadToken(byte[] bytes, ref int offset, int rowStart, int colStart)
    {
        // The type byte is one past offset; the byte at offset itself is not examined here.
        byte tokenType = bytes[offset + 1];
        if (tokenType == 25)
        {
            // Type 25 is decoded through ArrayFormulaParser using the shared tokenSource and
            // formulaContext; the token takes 14 bytes in all.
            string reference = ArrayFormulaParser.ReadReference(tokenSource, formulaContext, bytes, offset, rowStart, colStart);
            offset = offset + 14;
            return reference;
        }
        if (tokenType == 29)
        {
            // Type 29 carries a 4-byte index right after the type byte, so the token is 6 bytes
            // long.
            int nameIndex = BitConverter.ToInt32(bytes, offset + 2);
            offset = offset + 6;
            // How the index is turned into text depends on the runtime type of the owner of
            // tokenSource: a CellReferenceToken looks it up together with the externSheetIndex
            // field, a ColumnTable formats it as a column name, and any other owner yields a fixed
            // string.
            if (tokenSource.GetOwner() is CellReferenceToken)
            {
                CellReferenceToken token = (CellReferenceToken)tokenSource.GetOwner();
                return token.GetName(nameIndex, externSheetIndex);
            }
            if (tokenSource.GetOwner() is ColumnTable)
            {
                ColumnTable table = (ColumnTable)tokenSource.GetOwner();
                return table.FormatColumnName(nameIndex);
            }
            return RecordTableEnumerator.GetString("", 11);
        }
        // Any other type consumes only a single byte and yields the same fixed string as an
        // unrecognised owner.
        offset = offset + 1;
        return RecordTableEnumerator.GetString("", 11);
    }

    /// <summary>
    /// Writes an array constant.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="commaPositions">List of operand start positions</param>
    private void ReadArrayConstant(byte[] bytes, ArrayList commaPositions)
    {
        int valuesColumnNumber;
        int valuesRowNumber;
        byte currentByte;

        // Recording the brace position makes the whole array one operand, so a later function or
        // list writer inserts before the opening brace.
        commaPositions.Add(buffer.Length);
        buffer.Append('{');

        // Column count comes before row count, each a 4-byte integer read from the shared position
        // field, which is then left just past the last element.
        valuesColumnNumber = BitConverter.ToInt32(bytes, position);
        position += 4;

        valuesRowNumber = BitConverter.ToInt32(bytes, position);
        position += 4;

        // Elements are stored row by row. For 2 columns and 1 row holding doubles 1 and 2, the
        // text is {1,2}; a second row would add ';' and its values.
        for (int currentRow = 0; currentRow < valuesRowNumber; currentRow++)
        {
            for (int currentColumn = 0; currentColumn < valuesColumnNumber; currentColumn++)
            {
                // Commas go only between columns of one row; rows are joined by ';' after the
                // inner loop, so neither separator trails.
                bool lastColumn = currentColumn == valuesColumnNumber - 1;
                currentByte = bytes[position];
                switch (currentByte)
                {
                    case 0x0:
                        // Double-precision floating-point number
                        position++;
                        // Invariant culture keeps '.' as the decimal mark, so 1.5 cannot come out
                        // as 1,5 and clash with the element comma.
                        buffer.Append(BitConverter.ToDouble(bytes, position).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // A number element is 9 bytes: the type byte and an 8-byte double.
                        position += 8;
                        if (!lastColumn)
                            buffer.Append(',');
                        break;
                    case 0x1:
                        // String constant
                        position++;
                        // A string element is the type byte, a 2-byte character count and two
                        // bytes per UTF-16 character; a count of 3 consumes 1 + 2 + 6 = 9 bytes.
                        int length = BitConverter.ToUInt16(bytes, position);
                        buffer.Append("\"");
                        // An empty string still consumes its length field and is written as a pair
                        // of quotes.
                        if (length == 0)
                        {
                            position += 2;
                        }
                        else
                        {
                            // Contains 16 bits with a character count followed by characters
                            string text = Encoding.Unicode.GetString(bytes, position + 2, length * 2);
                            position += 2 + length * 2;
                            if (text != null && text != "")
                                text = text.Replace(RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7));
                            buffer.Append(text);
                        }
                        buffer.Append("\"");
                        if (!lastColumn)
                            buffer.Append(',');
                        break;
                    case 0x2:
                        // Boolean value
                        if (bytes[position + 1] == 1)
                            buffer.Append(RecordTableEnumerator.GetString("", 7));
                        else
                            buffer.Append(RecordTableEnumerator.GetString("", 7));
                        if (!lastColumn)
                            buffer.Append(',');
                        // A boolean element is 2 bytes: the type byte and a value byte, where 1
                        // picks the first branch.
                        position += 2;
                        break;
                    case 0x4:
                        // Error value
                        buffer.Append(TextHelper.GetErrorText(bytes[position + 1]));
                        if (!lastColumn)
                            buffer.Append(',');
                        position += 5;
                        break;
                }
            }
            if (currentRow != valuesRowNumber - 1)
                buffer.Append(';');
        }

        buffer.Append('}');
    }

    /// <summary>
    /// Skips an attribute token.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the token</param>
    /// <param name="commaPositions">List of operand start positions</param>
    /// <returns>the offset after the token</returns>
    private int SkipAttributeToken(byte[] bytes, int offset, ArrayList commaPositions)
    {
        // Unlike ReadToken, the attribute byte is read at offset itself.
        byte attribute = bytes[offset];
        if (attribute == 4)
        {
            // Offset is moved to the 2-byte jump field, and the jump is counted from there. With
            // offset 10 and a jump of 8, the result is 13 + 8 = 21.
            offset += 3;
            int jumpLength = BitConverter.ToUInt16(bytes, offset);
            offset += jumpLength;
        }
        else if (attribute == 16)
        {
            // This branch wraps the most recent operand by inserting at its recorded start and
            // appending at the end, so commaPositions must hold at least one entry.
            int startPosition = (int)commaPositions[commaPositions.Count - 1];
            buffer.Insert(startPosition, RecordTableEnumerator.GetString("", 6));
            buffer.Append(RecordTableEnumerator.GetString("", 6));
            offset += 3;
        }
        else
        {
            // Every other attribute is treated as 3 bytes long.
            offset += 3;
        }
        return offset;
    }

    /// <summary>
    /// Reads an area given by absolute rows and columns.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the operand</param>
    /// <returns>the area text</returns>
    private string ReadCellReference(byte[] bytes, int offset)
    {
        // Layout: two 4-byte rows at offset and offset+4, then two 14-bit columns at offset+8 and
        // offset+10. The flag bytes at offset+9 and offset+11 overlap the high bytes of those
        // column fields.
        int firstRow = BitConverter.ToInt32(bytes, offset);
        int lastRow = BitConverter.ToInt32(bytes, offset + 4);
        int firstCol = FormulaRefCodec.ReadUInt14(bytes, offset + 8);
        int lastCol = FormulaRefCodec.ReadUInt14(bytes, offset + 10);
        byte flags;
        StringBuilder areaString = new StringBuilder();

        // When the rows span 0 to 1048575, only columns are written. This check comes first, so an
        // area that spans both full ranges prints as columns.
        if (firstRow == 0 && lastRow == 1048575)
        {
            // Whole columns
            flags = bytes[offset + 9];
            // A cleared bit 64 puts the prefix before a column, and a cleared bit 128 puts it
            // before a row. Each end of the area uses its own flag byte.
            if ((flags & 64) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 17));
            areaString.Append(AddressParser.GetColumnName(firstCol));
            areaString.Append(RecordTableEnumerator.GetString("", 17));
            flags = bytes[offset + 11];
            if ((flags & 64) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 17));
            areaString.Append(AddressParser.GetColumnName(lastCol));
            return areaString.ToString();
        }

        // Full column span 0 to 16383 with a partial row range prints as rows only.
        if (firstCol == 0 && lastCol == 16383)
        {
            // Whole rows
            flags = bytes[offset + 9];
            if ((flags & 128) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 17));
            // Rows are stored zero-based and written one-based: row 4 is written as 5.
            areaString.Append(firstRow + 1);
            areaString.Append(RecordTableEnumerator.GetString("", 17));
            flags = bytes[offset + 11];
            if ((flags & 128) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 17));
            areaString.Append(lastRow + 1);
            return areaString.ToString();
        }

        // General case: both corners are written with column then row, joined by the same
        // separator.
        flags = bytes[offset + 9];
        if ((flags & 64) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 17));
        areaString.Append(AddressParser.GetColumnName(firstCol));
        if ((flags & 128) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 17));
        areaString.Append(firstRow + 1);
        areaString.Append(RecordTableEnumerator.GetString("", 17));
        flags = bytes[offset + 11];
        if ((flags & 64) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 17));
        areaString.Append(AddressParser.GetColumnName(lastCol));
        if ((flags & 128) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 17));
        areaString.Append(lastRow + 1);
        return areaString.ToString();
    }

    /// <summary>
    /// Reads an area relative to the given cell.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the operand</param>
    /// <param name="rowStart">Cell position</param>
    /// <param name="colStart">Cell position</param>
    /// <returns>the area text</returns>
    private string ReadAreaReference(byte[] bytes, int offset, int rowStart, int colStart)
    {
        // Flags are read first because the relative row and column decoders need them to decide
        // whether to offset by the cell position.
        byte firstFlags = bytes[offset + 9];
        byte lastFlags = bytes[offset + 11];
        int firstRow = FormulaRefCodec.ReadRelativeRow(bytes, offset, rowStart, firstFlags);
        int lastRow = FormulaRefCodec.ReadRelativeRow(bytes, offset + 4, rowStart, lastFlags);
        int firstCol = FormulaRefCodec.ReadUInt14Relative(bytes, offset + 8, colStart, firstFlags);
        int lastCol = FormulaRefCodec.ReadUInt14Relative(bytes, offset + 10, colStart, lastFlags);
        byte flags;
        StringBuilder areaString = new StringBuilder();

        // The same three shapes as ReadCellReference are tested, but on the adjusted coordinates
        // and with a different prefix string.
        if (firstRow == 0 && lastRow == 1048575)
        {
            // Whole columns
            flags = bytes[offset + 9];
            if ((flags & 64) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 4));
            areaString.Append(AddressParser.GetColumnName(firstCol));
            areaString.Append(RecordTableEnumerator.GetString("", 4));
            flags = bytes[offset + 11];
            if ((flags & 64) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 4));
            areaString.Append(AddressParser.GetColumnName(lastCol));
            return areaString.ToString();
        }

        if (firstCol == 0 && lastCol == 16383)
        {
            // Whole rows
            flags = bytes[offset + 9];
            if ((flags & 128) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 4));
            areaString.Append(firstRow + 1);
            areaString.Append(RecordTableEnumerator.GetString("", 4));
            flags = bytes[offset + 11];
            if ((flags & 128) == 0)
                areaString.Append(RecordTableEnumerator.GetString("", 4));
            areaString.Append(lastRow + 1);
            return areaString.ToString();
        }

        flags = bytes[offset + 9];
        if ((flags & 64) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 4));
        areaString.Append(AddressParser.GetColumnName(firstCol));
        if ((flags & 128) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 4));
        areaString.Append(firstRow + 1);
        areaString.Append(RecordTableEnumerator.GetString("", 4));
        flags = bytes[offset + 11];
        if ((flags & 64) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 4));
        areaString.Append(AddressParser.GetColumnName(lastCol));
        if ((flags & 128) == 0)
            areaString.Append(RecordTableEnumerator.GetString("", 4));
        areaString.Append(lastRow + 1);
        return areaString.ToString();
    }

    /// <summary>
    /// Reads a cell reference relative to the given cell.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the operand</param>
    /// <param name="rowStart">Cell position</param>
    /// <param name="colStart">Cell position</param>
    /// <returns>the reference text</returns>
    private string ReadReferenceWithSheet(byte[] bytes, int offset, int rowStart, int colStart)
    {
        // Layout here is a 4-byte row at offset and a 14-bit column at offset+4, whose high byte
        // at offset+5 carries the flags.
        byte flags = bytes[offset + 5];
        int row = FormulaRefCodec.ReadRelativeRow(bytes, offset, rowStart, flags);
        int col = FormulaRefCodec.ReadUInt14Relative(bytes, offset + 4, colStart, flags);
        StringBuilder referenceString = new StringBuilder();

        // '$' is written before a part only when its relative bit is clear. A stored row of 9 with
        // bit 128 clear ends in $10.
        if ((flags & 64) == 0)
            referenceString.Append('$');
        referenceString.Append(AddressParser.GetColumnName(col));
        if ((flags & 128) == 0)
            referenceString.Append('$');
        referenceString.Append(row + 1);
        return referenceString.ToString();
    }

    /// <summary>
    /// Reads a cell reference with absolute row and column.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the operand</param>
    /// <returns>the reference text</returns>
    private string ReadNameReference(byte[] bytes, int offset)
    {
        // Same layout as ReadReferenceWithSheet, but the coordinates are used as stored without
        // adjusting by a cell position.
        int row = BitConverter.ToInt32(bytes, offset);
        int col = FormulaRefCodec.ReadUInt14(bytes, offset + 4);
        bool rowAbsolute = true;
        bool colAbsolute = true;
        byte flags = bytes[offset + 5];

        // A set bit marks that part as not absolute, so no prefix is written for it.
        if ((flags & 64) != 0)
            colAbsolute = false;
        if ((flags & 128) != 0)
            rowAbsolute = false;

        StringBuilder referenceString = new StringBuilder();
        if (colAbsolute)
            referenceString.Append(RecordTableEnumerator.GetString("", 3));
        referenceString.Append(AddressParser.GetColumnName(col));
        if (rowAbsolute)
            referenceString.Append(RecordTableEnumerator.GetString("", 3));
        referenceString.Append(row + 1);
        return referenceString.ToString();
    }

    /// <summary>
    /// Joins the operands of a list token.
    /// </summary>
    /// <param name="bytes">current byte stream</param>
    /// <param name="offset">Position of the operand count</param>
    /// <param name="commaPositions">List of operand start positions</param>
    private void InsertRangeSeparators(byte[] bytes, int offset, ArrayList commaPositions)
    {
        int insertPosition;
        // The count byte at offset, minus one, gives separatorCount. The loop inserts
        // separatorCount - 1 commas, working from the last recorded start backward so that earlier
        // positions stay valid.
        int separatorCount = bytes[offset] - 1;

        for (int index = 1; index < separatorCount; index++)
        {
            // Example: with count byte 3 and starts [0,5,9], a comma goes in at 9, the prefix goes
            // in at 5, and two entries are removed, leaving [0].
            insertPosition = (int)commaPositions[commaPositions.Count - index];
            buffer.Insert(insertPosition, ',');
        }

        int startIndex = commaPositions.Count - separatorCount;
        // With a count byte of 1, startIndex equals the list length, so the prefix is inserted at
        // the end of buffer.
        if (startIndex >= commaPositions.Count)
            insertPosition = buffer.Length;
        else
            insertPosition = (int)commaPositions[startIndex];

        buffer.Insert(insertPosition, RecordTableEnumerator.GetString("", 5));
        // No entries are removed when the count byte is 0 or 1.
        if (bytes[offset] - 1 > 0)
            commaPositions.RemoveRange(commaPositions.Count - bytes[offset] + 1, bytes[offset] - 1);
        buffer.Append(RecordTableEnumerator.GetString("", 5));
    }

    /// <summary>
    /// Writes a function name before its arguments.
    /// </summary>
    /// <param name="functionName">name of the function</param>
    /// <param name="argumentCount">number of arguments</param>
    /// <param name="commaPositions">List of operand start positions</param>
    private void WriteFunctionArguments(string functionName, int argumentCount, ArrayList commaPositions)
    {
        int insertPosition;

        // For n arguments, n - 1 commas are inserted before the starts of the last n - 1 operands,
        // from last to first, so the positions still to be used are not shifted.
        for (int index = 1; index < argumentCount; index++)
        {
            insertPosition = (int)commaPositions[commaPositions.Count - index];
            buffer.Insert(insertPosition, ',');
        }

        // Example: 3 arguments with starts [0,4,7]: commas are inserted at 7 and then 4, the name
        // goes in at 0, and two entries are removed. That leaves [0] as the start of the whole
        // call.
        int startIndex = commaPositions.Count - argumentCount;
        if (startIndex >= commaPositions.Count)
        {
            // With no arguments, the name is appended at the end and its position is recorded, so
            // the call still counts as one operand for an enclosing function.
            insertPosition = buffer.Length;
            commaPositions.Add(insertPosition);
        }
        else
        {
            insertPosition = (int)commaPositions[startIndex];
        }

        buffer.Insert(insertPosition, functionName + RecordTableEnumerator.GetString("", 13));
        // With a single argument nothing is removed, and that argument's start now marks the start
        // of the call.
        if (argumentCount - 1 > 0)
            commaPositions.RemoveRange(commaPositions.Count - argumentCount + 1, argumentCount - 1);
    }

    #endregion
}
