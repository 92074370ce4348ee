/*
 * Holds an array constant as a grid of doubles, strings, booleans, bytes and nulls, and moves it
 * between formula text, binary data and text again. The text constructor strips the outer
 * brackets, splits rows and operands with the FormulaUtil separators, and parses each cell.
 * ReadArray loads the grid from a DataProvider. Serialize writes the same layout back out, and
 * GetStoreSize predicts how long that output is. The token itself reports a fixed size of 8, and
 * the grid data is handled only by ReadArray, Serialize and GetStoreSize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tArray2)]
[FormulaTokenAttribute(FormulaToken.tArray3)]
[FormulaTokenAttribute(FormulaToken.tArray1)]
internal partial class ArrayPtg : Ptg, SizeableFormulaToken, ICloneable
{
    /// <summary>
    /// Type tags that come before each cell in the binary layout. ReadValues and Serialize switch
    /// on these same values, so changing one changes the format in both directions.
    /// </summary>
    public const byte DoubleTag = 0x01;
    public const byte StringTag = 0x02;
    public const byte BoolTag = 0x04;
    public const byte ByteTag = 0x10;
    public const byte NullTag = 0x00;
    public static readonly string RowSeparator = "";
    public static readonly string OperandSeparator = "";

    /// <summary>
    /// The column count is kept as a last index in one byte (0–255) and the row count as a last
    /// index in two bytes. This matches the three-byte header that ReadArray reads and Serialize
    /// writes.
    /// </summary>
    private byte lastColumnIndex;
    private ushort lastRowIndex;
    private object[,] values;
    public ArrayPtg() { }
    /// <summary>
    /// Expects text wrapped in one leading and one trailing character, such as the brackets that
    /// ToString emits. Every row must split into the same number of operands, or an
    /// ArgumentException is thrown before any values are set.
    /// </summary>
    public ArrayPtg(string formula, FormulaUtil formulaUtil)
    {
        formula = formula.Substring(1, formula.Length - 2);
        var rows = formulaUtil.SplitArray(formula, formulaUtil.ArrayRowSeparator);
        var cells = new List<string>[rows.Count];
        for (int i = 0, count = rows.Count; i < count; i++)
        {
            var row = rows[i];
            cells[i] = formulaUtil.SplitArray(row, formulaUtil.OperandsSeparator);
            if (i > 0 && cells[i].Count != cells[i - 1].Count)
                throw new ArgumentException("");
        }
        SetValues(cells, formulaUtil);
        // Text-built arrays always get the tArray2 token code.
        SetTokenCode(2);
    }
    /// <summary>
    /// The base constructor reads only the token; the grid is loaded later through ReadArray.
    /// </summary>
    public ArrayPtg(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version) { }
    /// <summary>
    /// Returns 0 when there is no grid. Otherwise it counts 3 header bytes plus each cell. A string
    /// cell is 1 tag, a 3-byte length-and-flag prefix and its UTF-16 bytes; every other cell is 1
    /// tag and 8 data bytes. For example, a 2x2 grid of doubles gives 3 + 4×9 = 39, and the string
    /// "ab" adds 1 + 3 + 4 = 8.
    /// </summary>
    public int GetStoreSize()
    {
        int size = 0;
        if (values == null)
            return size;
        size += 3;
        var array = values;
        int lastRow = array.GetUpperBound(0);
        int lastColumn = array.GetUpperBound(1);
        for (int i = array.GetLowerBound(0); i <= lastRow; i++)
            for (int o = array.GetLowerBound(1); o <= lastColumn; o++)
            {
                var value = array[i, o];
                // The type checks must stay in step with Serialize, or the predicted size will not
                // match the bytes actually written.
                if (value is string)
                    size += System.Text.Encoding.Unicode.GetByteCount((string)value) + 4;
                else if (value is double)
                    size += 9;
                else if (value is bool)
                    size += 9;
                else if (value is byte)
                    size += 9;
                else if (value == null)
                    size += 9;
                else throw new System.ArrayTypeMismatchException();
            } return size;
    }
    /// <summary>
    /// Returns the offset just past the last cell, so the caller can keep reading after the array
    /// data.
    /// </summary>
    public int ReadArray(DataProvider provider, int offset)
    {
        lastColumnIndex = provider.ReadByte(offset);
        // The header stores last indexes, so 1 is added to get the counts. A header of column 0
        // and row 0 means a single 1x1 cell.
        lastRowIndex = (ushort)provider.ReadInt16(offset + 1);
        return ReadValues(provider, offset + 3, lastColumnIndex + 1, lastRowIndex + 1);
    }
    private int ReadValues(DataProvider provider, int offset, int columnCount, int rowCount)
    {
        values = new object[rowCount, columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                // Cells are read row by row, and each one starts with a tag byte. Any unknown tag
                // throws, which stops the read at that cell.
                byte type = provider.ReadByte(offset++);
                switch (type)
                {
                    case NullTag:
                        values[row, column] = null;
                        offset += 8;
                        continue;
                    case DoubleTag:
                        {
                            var number = provider.ReadDouble(offset);
                            values[row, column] = number;
                            offset += 8;
                        } continue;
                    case StringTag:
                        {
                            // Unlike the fixed 8-byte cells, a string advances the offset by the
                            // length the provider reports it consumed.
                            string text = provider.ReadString16Bit(offset, out int length);
                            values[row, column] = text;
                            offset += length;
                        } continue;
                    case BoolTag:
                        {
                            var flag = provider.ReadBoolean(offset);
                            values[row, column] = flag;
                            offset += 8;
                        } continue;
                    case ByteTag:
                        values[row, column] = provider.ReadByte(offset);
                        offset += 8;
                        continue;

                    default:
                        throw new ArgumentOutOfRangeException("类型 " + type);
                }
            }
        }
        return offset;
    }
    /// <summary>
    /// Takes the column count from the first row. If a later row differs, the partly filled grid is
    /// cleared before throwing.
    /// </summary>
    private void SetValues(List<string>[] cells, FormulaUtil formulaUtil)
    {
        int rowCount = cells.Length;
        int columnCount = cells[0].Count;
        lastColumnIndex = (byte)(columnCount - 1);
        lastRowIndex = (ushort)(rowCount - 1);
        values = new object[rowCount, columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            if (cells[row].Count != columnCount)
            {
                values = null;
                throw new ArgumentException("");
            }
            for (int column = 0; column < columnCount; column++)
                values[row, column] = ParseValue(cells[row][column], formulaUtil);
        }
    }
    /// <summary>
    /// Tries a number first, then a boolean, then a quoted string, then a single-expression
    /// formula. Empty text throws. For example, "2.5" becomes a double under the FormulaUtil number
    /// format, "TRUE" becomes true, and "\"x\"" becomes the string x.
    /// </summary>
    private object ParseValue(string text, FormulaUtil formulaUtil)
    {
        if (text.Length == 0)
            throw new ArgumentException("");
        if (double.TryParse(text, NumberStyles.Any, formulaUtil.NumberFormat, out var number))
            return number;
        try
        {
            return bool.Parse(text.ToLower());
        }
        catch (FormatException)
        {
            // Only text that both starts and ends with a double quote is treated as a string
            // literal, and the quotes are removed.
            if ('\"' == text[0] && '\"' == text[text.Length - 1])
                return text.Substring(1, text.Length - 2);
            else
            {
                // When parsing yields exactly one FormulaExpression token, the value from its anbm
                // is stored. Any other result leaves the cell null.
                var tokens = formulaUtil.coo(text);
                if (tokens != null && tokens.Length == 1)
                {
                    var expression = tokens[0] as FormulaExpression;
                    if (expression != null)
                        return expression.anbm();
                }
                return null;
            }
        }
    }
    /// <summary>
    /// Writes the column last index, then the row last index with BitConverter in machine byte
    /// order, then a tag and a payload for each cell in row-major order. This is the layout
    /// ReadArray expects.
    /// </summary>
    public ByteBuffer2 Serialize()
    {
        ByteBuffer2 buffer = new ByteBuffer2(false);
        buffer.ayml(lastColumnIndex);
        buffer.ayml(BitConverter.GetBytes(lastRowIndex));
        var array = values;
        int lastRow = array.GetUpperBound(0);
        int lastColumn = array.GetUpperBound(1);
        for (int i = array.GetLowerBound(0); i <= lastRow; i++)
            for (int o = array.GetLowerBound(1); o <= lastColumn; o++)
            {
                var value = array[i, o];
                if (value is string)
                {
                    buffer.ayml(StringTag);
                    buffer.ayml(GetValueBytes((string)value));
                }
                else if (value is double)
                {
                    buffer.ayml(DoubleTag);
                    buffer.ayml(GetValueBytes((double)value));
                }
                else if (value is bool)
                {
                    buffer.ayml(BoolTag);
                    buffer.ayml(GetValueBytes((bool)value));
                }
                else if (value is byte)
                {
                    buffer.ayml(ByteTag);
                    buffer.ayml(GetValueBytes((byte)value));
                }
                else if (value == null)
                {
                    buffer.ayml(NullTag);
                    buffer.ayml(GetValueBytes());
                }
                else throw new System.ArrayTypeMismatchException();
            }
        return buffer;
    }
    /// <summary>
    /// A boolean is stored as 8 bytes, with only the first byte set to 1 for true.
    /// </summary>
    private byte[] GetValueBytes(bool value)
    {
        var bytes = new byte[8];
        if (value)
        {
            bytes[0] = 1;
        }
        return bytes;
    }
    private byte[] GetValueBytes(byte value)
    {
        var bytes = new byte[8];
        bytes[0] = value;
        return bytes;
    }
    private byte[] GetValueBytes()
    {
        var bytes = new byte[8];
        return bytes;
    }
    private byte[] GetValueBytes(double value)
    {
        var bytes = BitConverter.GetBytes(value);
        return bytes;
    }
    /// <summary>
    /// The string payload is a 2-byte character count, a flag byte set to 1, and the UTF-16 bytes.
    /// For example, "ab" becomes 2, 0, 1 followed by 4 text bytes.
    /// </summary>
    private byte[] GetValueBytes(string value)
    {
        var textBytes = Encoding.Unicode.GetBytes(value);
        var bytes = new byte[textBytes.Length + 3];
        textBytes.CopyTo(bytes, 3);
        BitConverter.GetBytes((ushort)value.Length).CopyTo(bytes,0);
        bytes[2] = 1;
        return bytes;
    }
    /// <summary>
    /// Accepts only 1, 2 or 3; any other value throws.
    /// </summary>
    private void SetTokenCode(int index)
    {
        switch (index)
        {
            case 2:
                TokenCode = FormulaToken.tArray2;
                break;

            case 1:
                TokenCode = FormulaToken.tArray1;
                break;

            case 3:
                TokenCode = FormulaToken.tArray3;
                break;

            default:
                throw new ArgumentOutOfRangeException("");
        }
    }
    /// <summary>
    /// This is the size of the token alone; the grid's bytes are measured separately by
    /// GetStoreSize.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return 8;
    }
    /// <summary>
    /// Falls back to the class separators when no FormulaUtil is given. Strings are wrapped in
    /// quotes, and null cells add no text.
    /// </summary>
    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
    {

        string result = string.Empty;
        result += "{";
        string operandSeparator = OperandSeparator;
        string rowSeparator = RowSeparator;
        if (formulaUtil != null)
        {
            operandSeparator = formulaUtil.OperandsSeparator;
            rowSeparator = formulaUtil.ArrayRowSeparator;
        }

        // The inner loop writes each column before the last one followed by a separator. The last
        // column is written on its own so the row does not end with a separator.
        for (int f = 0; f <= lastRowIndex; f++)
        {
            for (int i = 0; i < lastColumnIndex; i++)
            {
                result = result + (values[f, i] is string ? "\"" + values[f, i] + "\"" : values[f, i]);
                result += operandSeparator;
            }

            result = result + (values[f, lastColumnIndex] is string ? "\"" + values[f, lastColumnIndex] + "\"" : values[f, lastColumnIndex]);
            if (f != lastRowIndex)
            {
                result += rowSeparator;
            }
        }

        return result + "}";
    }
    /// <summary>
    /// Clears the second byte of the base output before returning it.
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] bytes = base.ToByteArray(version);
        bytes[1] = 0;
        return bytes;
    }
    /// <summary>
    /// Uses the same index-to-code mapping as SetTokenCode, but returns the code instead of storing
    /// it.
    /// </summary>
    public static FormulaToken GetTokenCode(int index)
    {
        switch (index)
        {
            case 2:
                return FormulaToken.tArray2;

            case 1:
                return FormulaToken.tArray1;

            case 3:
                return FormulaToken.tArray3;
        }
        throw new ArgumentOutOfRangeException("");
    }
    public object Clone()
    {
        object clone = base.Clone();
        var array = values;
        if (array != null)
        {
            int rowCount = array.GetLength(0);
            int columnCount = array.GetLength(1);
            for (int i = 0; i < rowCount; i++)
                for (int o = 0; o < columnCount; o++)
                    values[i, o] = array[i, o];
        }
        return clone;
    }
    /// <summary>
    /// Advances the offset by 7 bytes, one less than GetSize; the array values themselves are not
    /// read here.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        offset += GetSize(version) - 1;
    }
}
