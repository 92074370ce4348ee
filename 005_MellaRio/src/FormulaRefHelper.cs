/*
 * Reads and writes binary formula token buffers that describe cell references, both single cells
 * and rectangular blocks. A buffer may start with a 4-byte Int32 length. Callers pass offset -1 to
 * mean such a prefixed buffer, whose tokens then start at index 4. Otherwise the offset points
 * straight at a token's first byte. Most token kinds are accepted under three codes that differ by
 * 32; a single-cell token spans 9 bytes and a block token 15, and the length checks depend on
 * that. EncodeCellRange and BuildFormulaBytes produce prefixed buffers in the same layout the
 * readers parse.
 */
using System;

internal class FormulaRefHelper
{
    /// <summary>
    /// Определение верности префиксной последовательности.
    /// </summary>
    internal static bool IsSingleRefToken(byte[] tokens, int offset)
    {
        if (tokens == null)
        {
            return false;
        }
        // Without a prefix the whole array length is what gets compared, so the answer is true
        // only when the buffer holds exactly one reference token and nothing else.
        int length = tokens.Length;
        // With offset -1 the stored Int32 replaces the array length. For example, a prefix of 9
        // followed by code 58 at index 4 yields true.
        if (offset == -1)
        {
            length = BitConverter.ToInt32(tokens, 0);
            offset = 4;
        }
        switch (tokens[offset])
        {
            case 58:
            case 90:
            case 122:
                return length == 9;
            case 59:
            case 91:
            case 123:
                return length == 0xF;
        }
        return false;
    }

    /// <summary>
    /// Возврат относительного положения ячейки/блока ячеек в префиксной последовательности.
    /// </summary>
    internal static int[] ParseRefIndices(Workbook3 workbook, byte[] tokens, int offset, bool relative, int row, int column)
    {
        // Returns an int[5] laid out as reference index, first row, first column, last row, last
        // column. It returns null for a null or too short buffer, for an unknown code, or when the
        // length does not match the token size.
        if (tokens != null && tokens.Length > 2)
        {
            int num = tokens.Length;
            if (offset == -1)
            {
                num = BitConverter.ToInt32(tokens, 0);
                offset = 4;
            }
            switch (tokens[offset])
            {
                // Code 24 counts only when it is followed by 25 and the length is exactly 14.
                // ArrayLookup.smethod_2 then builds the whole result.
                case 24:
                    {
                        if (tokens[offset + 1] != 25 || num != 14)
                        {
                            break;
                        }
                        return ArrayLookup.smethod_2(workbook, tokens, offset, row, column);
                    }
                case 59:
                case 91:
                case 123:
                    {
                        if (num != 15)
                        {
                            break;
                        }
                        // In a block token the two rows sit at +3 and +7 and the two columns at
                        // +11 and +13. The slots are therefore filled out of stream order so that
                        // rows and columns end up paired.
                        int[] array2 = new int[5]
                        {
                            BitConverter.ToUInt16(tokens, offset + 1),
                            BitConverter.ToInt32(tokens, offset + 3),
                            0,
                            BitConverter.ToInt32(tokens, offset + 7),
                            0
                        };
                        array2[2] = ByteReader.smethod_1(tokens, offset + 11);
                        array2[4] = ByteReader.smethod_1(tokens, offset + 13);
                        return array2;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        if (num != 9)
                        {
                            break;
                        }
                        int[] array = new int[5];
                        array[0] = BitConverter.ToUInt16(tokens, offset + 1);
                        // In relative mode the row and column go through ByteReader helpers that
                        // also get the caller's row or column and the flag byte at +8. Otherwise
                        // the raw stored values are copied.
                        if (relative)
                        {
                            array[1] = ByteReader.smethod_3(tokens, offset + 3, row, tokens[offset + 8]);
                            array[2] = ByteReader.smethod_7(tokens, offset + 7, column, tokens[offset + 8]);
                        }
                        else
                        {
                            array[1] = BitConverter.ToInt32(tokens, offset + 3);
                            array[2] = ByteReader.smethod_1(tokens, offset + 7);
                        }
                        // A single cell is reported as a one-cell block, with the end row and
                        // column equal to the start.
                        array[3] = array[1];
                        array[4] = array[2];
                        return array;
                    }
            }
        }
        return null;
    }

    /// <summary>
    /// Определение префиксной последовательности для лиситка ячейки.
    /// </summary>
    internal static string[] GetSheetAndNames(Workbook3 workbook, int referenceIndex, out int bookIndex)
    {
        // Both the book index and the sheet index come from the workbook's reference table entry
        // for referenceIndex.
        bookIndex = workbook.method_45().method_15(referenceIndex);
        int sheetIndex = workbook.method_45().method_16(referenceIndex);
        // Slot 0 holds the book text and stays null when the reference points into the current
        // workbook. Slot 1 holds the sheet name.
        string[] array = new string[2];
        if (bookIndex == workbook.method_52())
        {
            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
            {
                array[1] = workbook.method_35(sheetIndex).method_19();
            }
            else
            {
                // An out-of-range sheet index is reported as the text "#REF!" rather than by
                // throwing. Callers detect the failure by comparing slot 1 with that text.
                array[1] = "#REF!";
            }
        }
        else
        {
            Cell3 externalBook = workbook.method_88().method_0(bookIndex);
            array[0] = externalBook.method_23(workbook.method_34());
            // For another book the sheet name is taken from its sheet list, and a missing list
            // also gives "#REF!".
            if (externalBook.method_6() != null && sheetIndex >= 0 && sheetIndex < externalBook.method_6().Length)
            {
                array[1] = externalBook.method_6()[sheetIndex];
            }
            else
            {
                array[1] = "#REF!";
            }
        }
        return array;
    }

    /// <summary>
    /// Возврат свойств из префиксной последовательности.
    /// </summary>
    internal static bool ParseRefInto(Workbook3 workbook, ConditionalFormatRange range, byte[] tokens, int offset)
    {
        if (tokens != null && tokens.Length > 2)
        {
            // Fills range with the book, sheet, bounds and flags found in the token. It returns
            // true only when a reference is resolved to a real sheet.
            int num = tokens.Length;
            if (offset == -1)
            {
                num = BitConverter.ToInt32(tokens, 0);
                offset = 4;
            }
            int referenceIndex = 0;
            string[] array = null;
            switch (tokens[offset])
            {
                case 35:
                case 67:
                case 99:
                    {
                        // A name token is 5 bytes. Its stored name index is 1-based, so 1 is
                        // subtracted before the lookup.
                        if (num != 5)
                        {
                            break;
                        }
                        CellFormula2 nameFormula = workbook.method_13().method_9(BitConverter.ToUInt16(tokens, offset + 1) - 1);
                        // A stored name formula carries its own length prefix, so the recursion
                        // passes -1.
                        return ParseRefInto(workbook, range, nameFormula.method_2(), -1);
                    }
                case 57:
                case 89:
                case 121:
                    {
                        // This name token is 7 bytes: a reference index at +1 and a 1-based name
                        // index at +3.
                        if (num != 7)
                        {
                            break;
                        }
                        referenceIndex = BitConverter.ToUInt16(tokens, offset + 1);
                        array = GetSheetAndNames(workbook, referenceIndex, out var bookIndex);
                        // The book and sheet text are written into range before any check, so they
                        // stay set even when false is returned.
                        range.string_0 = array[0];
                        range.string_1 = array[1];
                        if (array[1] == "#REF!")
                        {
                            return false;
                        }
                        int nameIndex = BitConverter.ToUInt16(tokens, offset + 3) - 1;
                        // Only names defined in the current workbook are followed. A name in
                        // another book returns false.
                        if (bookIndex != workbook.method_52())
                        {
                            return false;
                        }
                        CellFormula2 externalNameFormula = workbook.method_13().method_9(nameIndex);
                        return ParseRefInto(workbook, range, externalNameFormula.method_2(), -1);
                    }
                case 58:
                case 90:
                case 122:
                    {
                        if (num != 9)
                        {
                            break;
                        }
                        referenceIndex = BitConverter.ToUInt16(tokens, offset + 1);
                        array = GetSheetAndNames(workbook, referenceIndex, out _);
                        range.string_0 = array[0];
                        range.string_1 = array[1];
                        // For a single cell the start and end of both rows and columns are the
                        // same value.
                        range.int_0 = BitConverter.ToInt32(tokens, offset + 3);
                        range.int_1 = ByteReader.smethod_1(tokens, offset + 7);
                        range.int_2 = range.int_0;
                        range.int_3 = range.int_1;
                        // The flag byte at +8 belongs to the column field. A clear 0x80 bit sets
                        // bool_0 and bool_1, and a clear 0x40 bit sets bool_2 and bool_3, for
                        // start and end alike.
                        range.bool_0 = (range.bool_1 = (tokens[offset + 8] & 0x80) == 0);
                        range.bool_2 = (range.bool_3 = (tokens[offset + 8] & 0x40) == 0);
                        // The bounds and flags are stored even for "#REF!", but the result then
                        // reports failure.
                        return array[1] != "#REF!";
                    }
                case 59:
                case 91:
                case 123:
                    {
                        if (num != 15)
                        {
                            break;
                        }
                        referenceIndex = BitConverter.ToUInt16(tokens, offset + 1);
                        array = GetSheetAndNames(workbook, referenceIndex, out _);
                        range.string_0 = array[0];
                        range.string_1 = array[1];
                        range.int_0 = BitConverter.ToInt32(tokens, offset + 3);
                        range.int_2 = BitConverter.ToInt32(tokens, offset + 7);
                        range.int_1 = ByteReader.smethod_1(tokens, offset + 11);
                        range.int_3 = ByteReader.smethod_1(tokens, offset + 13);
                        // Each column field in a block carries its own flags in its high byte.
                        // Offset +12 covers the first column and +14 the last.
                        range.bool_0 = (tokens[offset + 12] & 0x80) == 0;
                        range.bool_2 = (tokens[offset + 12] & 0x40) == 0;
                        range.bool_1 = (tokens[offset + 14] & 0x80) == 0;
                        range.bool_3 = (tokens[offset + 14] & 0x40) == 0;
                        return array[1] != "#REF!";
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Возврат границы ячейки/блока ячеек, расположенного в префиксной последовательности.
    /// </summary>
    internal static CellArea2 ReadCellRange(Workbook3 workbook, byte[] tokens, int offset, int row, int column, out bool success)
    {
        // No length check or prefix handling happens here, so offset must already point at the
        // code byte. Any code outside the four groups gives success false and an all-zero area.
        CellArea2 result = default(CellArea2);
        switch (tokens[offset])
        {
            // This group has no reference index, so the row starts at +1 and the column at +5. The
            // other single-cell group skips a 2-byte index and reads at +3 and +7.
            case 36:
            case 68:
            case 100:
                result.StartRow = (result.EndRow = BitConverter.ToInt32(tokens, offset + 1));
                result.StartColumn = (result.EndColumn = ByteReader.smethod_1(tokens, offset + 5));
                success = true;
                break;
            case 58:
            case 90:
            case 122:
                result.StartRow = (result.EndRow = BitConverter.ToInt32(tokens, offset + 3));
                result.StartColumn = (result.EndColumn = ByteReader.smethod_1(tokens, offset + 7));
                success = true;
                break;
            case 59:
            case 91:
            case 123:
                result.StartRow = BitConverter.ToInt32(tokens, offset + 3);
                result.EndRow = BitConverter.ToInt32(tokens, offset + 7);
                result.StartColumn = ByteReader.smethod_1(tokens, offset + 11);
                result.EndColumn = ByteReader.smethod_1(tokens, offset + 13);
                success = true;
                break;
            // This block group also has no reference index, so both rows are read from +1 and +5
            // and both columns from +9 and +11.
            case 37:
            case 69:
            case 101:
                result.StartRow = BitConverter.ToInt32(tokens, offset + 1);
                result.EndRow = BitConverter.ToInt32(tokens, offset + 5);
                result.StartColumn = ByteReader.smethod_1(tokens, offset + 9);
                result.EndColumn = ByteReader.smethod_1(tokens, offset + 11);
                success = true;
                break;
            default:
                success = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// Определение названия ячейки/блока ячеек, расположенного в префиксной последовательности.
    /// </summary>
    internal static string ReadAddressText(byte[] tokens, ref int offset, out bool isRows, out bool isColumns)
    {
        // Only the two reference groups are handled. For any other code, offset stays unchanged
        // and the result is null with both flags false.
        string result = null;
        isRows = false;
        isColumns = false;
        switch (tokens[offset])
        {
            case 58:
            case 90:
            case 122:
                {
                    int row = BitConverter.ToInt32(tokens, offset + 3);
                    int column = ByteReader.smethod_1(tokens, offset + 7);
                    result = DateConverter.smethod_6(row, column);
                    // offset is moved past the whole token so that a caller scanning a stream can
                    // continue from the next token.
                    offset += 9;
                    break;
                }
            case 59:
            case 91:
            case 123:
                {
                    int num = BitConverter.ToInt32(tokens, offset + 3);
                    int num2 = BitConverter.ToInt32(tokens, offset + 7);
                    int firstColumn = ByteReader.smethod_1(tokens, offset + 11);
                    int lastColumn = ByteReader.smethod_1(tokens, offset + 13);
                    // A block that covers columns 0 through 16383 is written as whole rows with
                    // 1-based numbers. For example, rows 4 to 9 become "$5:$10", and isRows is
                    // set.
                    if (firstColumn == 0 && lastColumn == 16383)
                    {
                        result = "$" + (num + 1) + ":$" + (num2 + 1);
                        isRows = true;
                    }
                    else if (num == 0 && num2 == 1048575)
                    {
                        result = "$" + DateConverter.smethod_7(firstColumn) + ":$" + DateConverter.smethod_7(lastColumn);
                        isColumns = true;
                    }
                    else
                    {
                        string text = DateConverter.smethod_6(num, firstColumn);
                        string text2 = DateConverter.smethod_6(num2, lastColumn);
                        result = text + ":" + text2;
                    }
                    offset += 15;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Определение названия респределяемого диапазона в формуле.
    /// </summary>
    internal static void SplitRangeTexts(CellFormula2 formula, bool combineAll, out string ranges, out string columnRanges)
    {
        // Both outputs stay null for a formula without tokens, and also when no reference matching
        // the filter is found.
        ranges = (columnRanges = null);
        byte[] array = formula.method_2();
        if (array == null)
        {
            return;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
        // The scan starts after the 4-byte prefix and runs while the position is below the stored
        // length value.
        int num = 4;
        int num2 = BitConverter.ToInt32(array, 0);
        bool isRows = false;
        bool isColumns = false;
        while (num < num2)
        {
            switch (array[num])
            {
                // Tokens that are not references are skipped by a fixed size: code 41 by 3 bytes,
                // code 16 and any unlisted code by 1, and the 61 group by 15. Reference tokens
                // fall through to ReadAddressText, which advances the position itself.
                case 41:
                    num += 3;
                    continue;
                case 16:
                    num++;
                    continue;
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                    break;
                case 61:
                case 93:
                case 125:
                    num += 15;
                    continue;
                default:
                    num++;
                    continue;
            }
            string text = ReadAddressText(array, ref num, out isRows, out isColumns);
            System.Text.StringBuilder target = stringBuilder;
            bool append = true;
            // With combineAll every reference goes into ranges. Otherwise whole columns go into
            // columnRanges, whole rows into ranges, and other cells or blocks are dropped.
            if (!combineAll)
            {
                if (isColumns)
                {
                    target = stringBuilder2;
                }
                else if (!isRows)
                {
                    append = false;
                }
            }
            if (append)
            {
                // Entries are separated by commas. For example, rows 1 to 2 and then rows 5 to 6
                // give "$2:$3,$6:$7".
                if (target.Length > 0)
                {
                    target.Append(',');
                }
                target.Append(text);
            }
        }
        ranges = ((stringBuilder.Length == 0) ? null : stringBuilder.ToString());
        columnRanges = ((stringBuilder2.Length == 0) ? null : stringBuilder2.ToString());
    }

    /// <summary>
    /// Объединение префиксной последовательности для ячейки/блока ячеек с формулой.
    /// </summary>
    internal static byte[] EncodeCellRange(Workbook3 workbook, int sheetIndex, CellArea2 area)
    {
        byte[] array = null;
        // The reference index always targets the current workbook and the given sheet.
        int num = workbook.method_45().method_11(workbook.method_52(), sheetIndex);
        if (area.StartRow == area.EndRow && area.StartColumn == area.EndColumn)
        {
            // A single cell takes 17 bytes: a 4-byte length holding 9, the 9-byte token at index
            // 4, and 4 trailing zero bytes. Only byte 0 of the length is set, since a new array is
            // zero-filled.
            array = new byte[17];
            array[0] = 9;
            array[4] = 58;
            // The row at index 7 and the column at index 11 match the +3 and +7 offsets that
            // ParseRefInto reads from index 4 when given offset -1.
            ByteReader.smethod_4(array, 7, area.StartRow, 0, bool_0: true, bool_1: false);
            ByteReader.smethod_6(array, 11, area.StartColumn, 0, bool_0: true, bool_1: false);
        }
        else
        {
            // A block takes 23 bytes, 4 + 15 + 4. Its rows go to 7 and 11 and its columns to 15
            // and 17, which are the block offsets +3, +7, +11 and +13.
            array = new byte[23];
            array[0] = 15;
            array[4] = 59;
            ByteReader.smethod_4(array, 7, area.StartRow, 0, bool_0: true, bool_1: false);
            ByteReader.smethod_4(array, 11, area.EndRow, 0, bool_0: true, bool_1: false);
            ByteReader.smethod_6(array, 15, area.StartColumn, 0, bool_0: true, bool_1: false);
            ByteReader.smethod_6(array, 17, area.EndColumn, 0, bool_0: true, bool_1: false);
        }
        // The reference index is written last, into bytes 5 and 6, as a 16-bit value.
        Array.Copy(BitConverter.GetBytes((ushort)num), 0, array, 5, 2);
        return array;
    }

    /// <summary>
    /// Compiles formula text for a sheet and returns it wrapped with a 4-byte Int32 length prefix.
    /// It returns null when compilation fails or produces nothing.
    /// </summary>
    internal static byte[] BuildFormulaBytes(Workbook3 workbook, int sheetIndex, string formula)
    {
        byte[] array = null;
        bool success = false;
        // Text containing a comma goes to FormulaWriter.smethod_4, and all other text goes to
        // smethod_5.
        if (formula.IndexOf(',') != -1)
        {
            array = FormulaWriter.smethod_4(workbook, sheetIndex, formula, bool_2: false, bool_3: true, out success);
        }
        else
        {
            array = FormulaWriter.smethod_5(workbook, sheetIndex, formula, bool_1: true, bool_2: true, bool_3: true, out success);
        }
        if (!success)
        {
            return null;
        }
        if (array != null)
        {
            // The buffer is 8 bytes longer than the compiled tokens: 4 for the length prefix and 4
            // trailing zero bytes, the same shape that EncodeCellRange produces. For example, 9
            // token bytes give 17 bytes.
            byte[] array2 = new byte[array.Length + 8];
            Array.Copy(BitConverter.GetBytes(array.Length), 0, array2, 0, 4);
            Array.Copy(array, 0, array2, 4, array.Length);
            return array2;
        }
        return array;
    }
}
