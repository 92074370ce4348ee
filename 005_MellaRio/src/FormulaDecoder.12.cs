/*
 * Turns binary formula token data into R1C1-style formula text in the shared formulaText builder.
 * The reference readers return strings: absolute rows and columns are written 1-based, and
 * relative ones are written as bracketed offsets. ReadArrayConstant and ReadUnionTokens write into
 * formulaText directly. They share arrNFlags, a list of formulaText positions where operands
 * begin, so later tokens can insert quotes, commas or delimiters at those points.
 * ReadArrayConstant advances this.position itself, while the other readers take explicit offsets.
 * Row index 1048575 and column index 16383 are the bounds used to spot whole-row and whole-column
 * areas.
 */
using System;
using System.Text;
using System.Collections;

internal partial class FormulaDecoder
{
    #region Consts

    /// <summary>
    /// Inserted at the last recorded operand start and appended at the end by SkipPrefixedData for
    /// opcode 0x10, which wraps the latest operand in quotes.
    /// </summary>
    const string strGlde = "\"";
    /// <summary>
    /// Wraps a union group on both sides in ReadUnionTokens.
    /// </summary>
    const string strDelimite = "&";

    #endregion

    #region Methods

    /// <summary>
    /// Writes an array constant as {a,b;c,d}, with commas between columns and semicolons between
    /// rows. It records the position of '{' first, so later tokens can treat the whole constant as
    /// one operand. The data is a 4-byte column count, then a 4-byte row count, then each element
    /// in row order: one type byte followed by its payload.
    /// </summary>
    private void ReadArrayConstant(byte[] arrData,
        ArrayList arrNFlags)
    {
        arrNFlags.Add(this.formulaText.Length);
        this.formulaText.Append('{');
        int iColCount = BitConverter.ToInt32(arrData, this.position);
        this.position += 4;
        int iRowCount = BitConverter.ToInt32(arrData, this.position);
        this.position += 4;

        for (int iRow = 0; iRow < iRowCount; iRow++)
        {
            for (int iCol = 0; iCol < iColCount; iCol++)
            {
                bool bLast = iCol == iColCount - 1;

                switch (arrData[this.position])
                {
                    case 0:
                        {
                            this.position++;
                            // Invariant culture keeps the decimal point as '.', so it cannot clash
                            // with the ',' element separator.
                            this.formulaText.Append(BitConverter.ToDouble(arrData, this.position).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            this.position += 8;
                            if (!bLast)
                            {
                                this.formulaText.Append(',');
                            }
                            break;
                        }
                    case 1:
                        {
                            this.position++;
                            // The length counts UTF-16 characters, so the text takes twice that
                            // many bytes after the 2-byte length field.
                            int iLength = BitConverter.ToUInt16(arrData, this.position);
                            // An empty string writes nothing, not a pair of quotes, but the length
                            // field is still skipped.
                            if (iLength == 0)
                            {
                                this.position += 2;
                            }
                            else
                            {
                                this.formulaText.Append("\"");
                                string strText = Encoding.Unicode.GetString(arrData, this.position + 2, iLength * 2);
                                this.position += 2 + (iLength * 2);
                                this.formulaText.Append(strText);
                                this.formulaText.Append("\"");
                            }
                            if (!bLast)
                            {
                                this.formulaText.Append(',');
                            }
                            break;
                        }
                    case 2:
                        {
                            // StringBuilder.Append(bool) writes "True" or "False"; the 2 bytes
                            // skipped are the type byte and the value byte.
                            this.formulaText.Append(arrData[this.position + 1] == 1);
                            if (!bLast)
                            {
                                this.formulaText.Append(',');
                            }
                            this.position += 2;
                            break;
                        }
                    case 4:
                        {
                            // An error element is 5 bytes: the type byte, the code byte passed to
                            // ByteTextFormatter.vxk, and three bytes that are skipped.
                            this.formulaText.Append(ByteTextFormatter.vxk(arrData[this.position + 1]));
                            if (!bLast)
                            {
                                this.formulaText.Append(',');
                            }
                            this.position += 5;
                            break;
                        }
                }
            }

            if (iRow != iRowCount - 1)
            {
                this.formulaText.Append(';');
            }
        }

        this.formulaText.Append('}');
    }

    /// <summary>
    /// Steps offset past a token, and the step depends on its opcode byte. Opcode 0x04 skips 3
    /// bytes and then the number of bytes given by the UInt16 read at that point. Opcode 0x10 also
    /// quotes the latest recorded operand. Every other opcode just skips 3 bytes.
    /// </summary>
    private void SkipPrefixedData(byte[] arrData,
        ref int offset,
        ArrayList arrNFlags)
    {
        byte bOpCode = arrData[offset];

        if (bOpCode == 0x04)
        {
            offset += 3;
            int iLength = BitConverter.ToUInt16(arrData, offset);
            offset += iLength;
            return;
        }

        if (bOpCode == 0x10)
        {
            int iPos = (int)arrNFlags[arrNFlags.Count - 1];
            this.formulaText.Insert(iPos, strGlde);
            this.formulaText.Append(strGlde);
        }

        offset += 3;
    }

    /// <summary>
    /// Converts a 0-based column index to letters. For 27, app is 1 and rep is 1, giving "AB". For
    /// 25 it gives "Z", and for 26 it gives "AA". At most two letters are produced, which covers
    /// the whole byte range (255 gives "IV").
    /// </summary>
    private void AppendColumnName(byte bInput,
        StringBuilder toWrite)
    {
        byte app = (byte)(bInput / 26);
        byte rep = (byte)(bInput % 26);

        if (app > 0)
        {
            char c1 = (char)(app + 64);
            char c2 = (char)(rep + 65);
            toWrite.Append(c1);
            toWrite.Append(c2);
            return;
        }

        toWrite.Append((char)(rep + 65));
    }

    /// <summary>
    /// Reads a 2-byte name index at offset and resolves it through BiffHelper.amav against
    /// this.nameTable.
    /// </summary>
    private string ReadNameReference(byte[] arrData,
        int offset)
    {
        int iNameIndex = BitConverter.ToUInt16(arrData, offset);

        return BiffHelper.amav(iNameIndex, this.nameTable, 0, (Hashtable)null);
    }

    /// <summary>
    /// Formats an area from two 4-byte rows and two column fields at offset+8 and offset+10. Bits
    /// 0x80 and 0x40 of the byte after each column field mark the row and column as relative when
    /// set. When bOffsets is true the stored values are already offsets; otherwise the base cell is
    /// subtracted. A relative offset of zero writes the bare letter, so row 5 on base row 5 gives
    /// "R".
    /// </summary>
    private string ReadRelativeArea(byte[] arrData,
        int offset,
        int iRowBase,
        int iColBase,
        bool bOffsets)
    {
        int firstRow = BitConverter.ToInt32(arrData, offset);
        int lastRow = BitConverter.ToInt32(arrData, offset + 4);
        int firstCol = BiffHelper.amaw(arrData, offset + 8);
        int lastCol = BiffHelper.amaw(arrData, offset + 10);

        StringBuilder toWrite = new StringBuilder();

        bool bFirstRowAbs = (arrData[offset + 9] & 0x80) == 0;
        bool bFirstColAbs = (arrData[offset + 9] & 0x40) == 0;
        bool bLastRowAbs = (arrData[offset + 11] & 0x80) == 0;
        bool bLastColAbs = (arrData[offset + 11] & 0x40) == 0;

        int firstRowRel = bOffsets ? firstRow : firstRow - iRowBase;
        int lastRowRel = bOffsets ? lastRow : lastRow - iRowBase;
        int firstColRel = bOffsets ? firstCol : firstCol - iColBase;
        int lastColRel = bOffsets ? lastCol : lastCol - iColBase;

        // The whole-column test runs before the whole-row test. So an area covering every row and
        // every column is written in column form, such as "C1:C16384".
        if (firstRow == 0 && lastRow == 1048575)
        {
            toWrite.Append('C');
            if (bFirstColAbs)
            {
                toWrite.Append(firstCol + 1);
            }
            else if (firstColRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(firstColRel);
                toWrite.Append(']');
            }

            toWrite.Append(':');
            toWrite.Append('C');
            if (bLastColAbs)
            {
                toWrite.Append(lastCol + 1);
            }
            else if (lastColRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(lastColRel);
                toWrite.Append(']');
            }
        }
        else if (firstCol == 0 && lastCol == 16383)
        {
            toWrite.Append('R');
            if (bFirstRowAbs)
            {
                toWrite.Append(firstRow + 1);
            }
            else if (firstRowRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(firstRowRel);
                toWrite.Append(']');
            }

            toWrite.Append(':');
            toWrite.Append('R');
            if (bLastRowAbs)
            {
                toWrite.Append(lastRow + 1);
            }
            else if (lastRowRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(lastRowRel);
                toWrite.Append(']');
            }
        }
        else
        {
            toWrite.Append('R');
            if (bFirstRowAbs)
            {
                toWrite.Append(firstRow + 1);
            }
            else if (firstRowRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(firstRowRel);
                toWrite.Append(']');
            }

            toWrite.Append('C');
            if (bFirstColAbs)
            {
                toWrite.Append(firstCol + 1);
            }
            else if (firstColRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(firstColRel);
                toWrite.Append(']');
            }

            toWrite.Append(':');
            toWrite.Append('R');
            if (bLastRowAbs)
            {
                toWrite.Append(lastRow + 1);
            }
            else if (lastRowRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(lastRowRel);
                toWrite.Append(']');
            }

            toWrite.Append('C');
            if (bLastColAbs)
            {
                toWrite.Append(lastCol + 1);
            }
            else if (lastColRel != 0)
            {
                toWrite.Append('[');
                toWrite.Append(lastColRel);
                toWrite.Append(']');
            }
        }

        return toWrite.ToString();
    }

    /// <summary>
    /// Formats one R..C.. corner from a row at rowOffset and a column at colOffset, with its flags
    /// in the byte at colOffset+1. A relative value is the stored offset itself, and "[0]" is
    /// written for zero. When a relative offset added to the base passes the sheet's last row or
    /// column, it is wrapped to a negative offset. For example, a stored row of 1048570 on base row
    /// 10 becomes 1048570 - 1048576 = -6, giving "R[-6]".
    /// </summary>
    private string ReadRangeReference(byte[] arrData,
        int rowOffset,
        int colOffset,
        int iRowBase,
        int iColBase)
    {
        StringBuilder toWrite = new StringBuilder();
        toWrite.Append('R');

        if ((arrData[colOffset + 1] & 0x80) != 0)
        {
            toWrite.Append('[');
            int row = BitConverter.ToInt32(arrData, rowOffset);
            if (row + iRowBase <= 1048575)
            {
                toWrite.Append(row);
            }
            else
            {
                toWrite.Append(row - 1048575 - 1);
            }
            toWrite.Append(']');
        }
        else
        {
            toWrite.Append(BitConverter.ToInt32(arrData, rowOffset) + 1);
        }

        toWrite.Append('C');

        if ((arrData[colOffset + 1] & 0x40) != 0)
        {
            int col = BiffHelper.amaw(arrData, colOffset);
            if (col + iColBase > 16383)
            {
                col = col - 16383 - 1;
            }
            toWrite.Append('[');
            toWrite.Append(col);
            toWrite.Append(']');
        }
        else
        {
            toWrite.Append(BiffHelper.amaw(arrData, colOffset) + 1);
        }

        return toWrite.ToString();
    }

    /// <summary>
    /// Same layout as ReadRelativeArea, but relative columns are written from the stored values
    /// with wraparound, not as differences from the base. The whole-row form is checked before the
    /// whole-column form.
    /// </summary>
    private string ReadAbsoluteArea(byte[] arrData,
        int offset,
        int iRowBase,
        int iColBase)
    {
        int firstRow = BitConverter.ToInt32(arrData, offset);
        int lastRow = BitConverter.ToInt32(arrData, offset + 4);
        int firstCol = BiffHelper.amaw(arrData, offset + 8);
        int lastCol = BiffHelper.amaw(arrData, offset + 10);

        StringBuilder toWrite = new StringBuilder();

        bool bFirstRowAbs = (arrData[offset + 9] & 0x80) == 0;
        bool bFirstColAbs = (arrData[offset + 9] & 0x40) == 0;
        bool bLastRowAbs = (arrData[offset + 11] & 0x80) == 0;
        bool bLastColAbs = (arrData[offset + 11] & 0x40) == 0;

        if (firstCol == 0 && lastCol == 16383)
        {
            toWrite.Append('R');
            if (bFirstRowAbs)
            {
                toWrite.Append(firstRow + 1);
            }
            else
            {
                toWrite.Append('[');
                toWrite.Append(BitConverter.ToInt16(arrData, offset));
                toWrite.Append(']');
            }

            toWrite.Append(':');
            toWrite.Append('R');
            if (bLastRowAbs)
            {
                toWrite.Append(lastRow + 1);
            }
            else
            {
                toWrite.Append('[');
                toWrite.Append(BitConverter.ToInt16(arrData, offset + 2));
                toWrite.Append(']');
            }

            return toWrite.ToString();
        }

        if (firstRow == 0 && lastRow == 1048575)
        {
            toWrite.Append('C');
            if (bFirstColAbs)
            {
                toWrite.Append(firstCol + 1);
            }
            else
            {
                int col = BiffHelper.amaw(arrData, offset + 8);
                if (col + iColBase > 16383)
                {
                    col = col - 16383 - 1;
                }
                toWrite.Append('[');
                toWrite.Append(col);
                toWrite.Append(']');
            }

            // A whole-column area on a single column with matching flags collapses to one part,
            // such as "C3", not "C3:C3".
            if (bLastColAbs == bFirstColAbs && firstCol == lastCol)
            {
                return toWrite.ToString();
            }

            toWrite.Append(':');
            toWrite.Append('C');
            if (bLastColAbs)
            {
                toWrite.Append(lastCol + 1);
            }
            else
            {
                int col = BiffHelper.amaw(arrData, offset + 10);
                if (col + iColBase > 16383)
                {
                    col = col - 16383 - 1;
                }
                toWrite.Append('[');
                toWrite.Append(col);
                toWrite.Append(']');
            }

            return toWrite.ToString();
        }

        // Any other area is written as two corners: the first row at offset with the column at
        // offset+8, and the last row at offset+4 with the column at offset+10.
        toWrite.Append(ReadRangeReference(arrData, offset, offset + 8, iRowBase, iColBase));
        toWrite.Append(':');
        toWrite.Append(ReadRangeReference(arrData, offset + 4, offset + 10, iRowBase, iColBase));
        return toWrite.ToString();
    }

    /// <summary>
    /// Formats one cell from a 4-byte row, a column field at offset+4 and flags in the byte at
    /// offset+5. Relative parts are differences from the base cell, and a zero difference is left
    /// out. Row 4 and column 2 on base (2,2) give "R[2]C".
    /// </summary>
    private string ReadCellReference(byte[] arrData,
        int offset,
        int iRowBase,
        int iColBase)
    {
        int row = BitConverter.ToInt32(arrData, offset);
        int col = BiffHelper.amaw(arrData, offset + 4);
        byte colFlags = arrData[offset + 5];

        bool bRowAbs = (colFlags & 0x80) == 0;
        bool bColAbs = (colFlags & 0x40) == 0;

        StringBuilder toWrite = new StringBuilder();
        toWrite.Append('R');

        if (bRowAbs)
        {
            toWrite.Append(row + 1);
        }
        else if (row - iRowBase != 0)
        {
            toWrite.Append('[');
            toWrite.Append(row - iRowBase);
            toWrite.Append(']');
        }

        toWrite.Append('C');

        if (bColAbs)
        {
            toWrite.Append(col + 1);
        }
        else if (col - iColBase != 0)
        {
            toWrite.Append('[');
            toWrite.Append(col - iColBase);
            toWrite.Append(']');
        }

        return toWrite.ToString();
    }

    /// <summary>
    /// Joins the last n-1 recorded operands, where n is the count byte, into "&amp;a,b,c&amp;".
    /// With n=4, text "abc" and positions [0,1,2], commas go in at 2 and then 1, '&amp;' goes in at
    /// 0 and at the end, and those three positions are dropped from the list.
    /// </summary>
    private void ReadUnionTokens(byte[] arrData,
        int offset,
        ArrayList arrNFlags)
    {
        int iCount = arrData[offset] - 1;

        // Works from the newest position backwards. Each insert then shifts only text after the
        // positions still to be used, provided the recorded positions rise.
        for (int i = 1; i < iCount; i++)
        {
            int iPos = (int)arrNFlags[arrNFlags.Count - i];
            this.formulaText.Insert(iPos, ',');
        }

        int iFirst = arrNFlags.Count - iCount;
        int iStart;
        // When the count byte is 0 or 1 there is no operand range. The group starts at the current
        // end of the text, and that position is recorded and left in the list.
        if (iFirst >= arrNFlags.Count)
        {
            iStart = this.formulaText.Length;
            arrNFlags.Add(iStart);
        }
        else
        {
            iStart = (int)arrNFlags[iFirst];
        }

        this.formulaText.Insert(iStart, strDelimite);

        if (arrData[offset] - 1 > 0)
        {
            arrNFlags.RemoveRange(arrNFlags.Count - arrData[offset] + 1, arrData[offset] - 1);
        }

        this.formulaText.Append(strDelimite);
    }

    #endregion
}
