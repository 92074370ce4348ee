/*
 * Converts an array constant between three forms: formula text such as {1;2\3;4}, the binary
 * element list stored after the formula tokens, and display text. The text constructor splits rows
 * and columns with the helper's separators and turns each element into a double, bool, string,
 * error code or null via GetValue, then marks the token as tArray2. Binary data is read by Read
 * and written by Serialize in matching row-major order. Each element is a type byte followed by
 * eight value bytes, except strings, which have variable length. ArrayDataSize predicts the number
 * of bytes Serialize produces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
///multiple cells formula
///MSO define:This ptg represents an array of constant values. 
///The size of the array is specified in this ptg, the values are stored directly after 
///all Ptg structures that define the array formula and use this ArrData array internally. 
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArray1)]
[FormulaTokenAttribute(FormulaToken.tArray2)]
[FormulaTokenAttribute(FormulaToken.tArray3)]
internal partial class ArrayPtg : Ptg, ExtraDataPtg, ICloneable
{
    #region Consts
    /// <summary>
    /// Data type of a numeric array element.
    /// </summary>
    public const byte Number = 1;

    /// <summary>
    /// Data type of a string array element.
    /// </summary>
    public const byte Text = 2;

    /// <summary>
    /// Data type of a boolean array element.
    /// </summary>
    public const byte Boolean = 4;

    /// <summary>
    /// Data type of an array element stored as a single byte (error code).
    /// </summary>
    public const byte ByteValue = 16;

    /// <summary>
    /// Data type of an empty array element.
    /// </summary>
    public const byte Empty = 0;

    /// <summary>
    /// Default separator between the rows of the array.
    /// </summary>
    public static readonly string RowSeparator = "\\";

    /// <summary>
    /// Default separator between the columns of the array.
    /// </summary>
    public static readonly string ColumnSeparator = ";";
    #endregion


    #region Members
    /// <summary>
    /// Holds the column count minus one, so one byte covers 1 to 256 columns.
    /// </summary>
    private byte viCols; //0-255 + 1
    /// <summary>
    /// Holds the row count minus one, as it is stored in the binary header.
    /// </summary>
    private ushort viRows; //0-65535 + 1

    /// <summary>
    /// Elements indexed [row, column]; each is a double, bool, byte, string or null.
    /// </summary>
    private object[,] viArray;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructors
    /// </summary>
    public ArrayPtg()
    { }

    /// <summary>
    /// ptgString must include the enclosing braces, because its first and last characters are
    /// dropped without being checked.
    /// </summary>
    public ArrayPtg(string ptgString, FormulaUtil helper)
    {
        //first - split for rows {something...;something...}
        ptgString = ptgString.Substring(1, ptgString.Length - 2);
        // Splitting is done by the helper, so the separators follow its settings rather than the
        // static defaults.
        List<string> rowsS = helper.SplitArray(ptgString, helper.ArrayRowSeparator);

        List<string>[] rows = new List<string>[rowsS.Count];

        //check the count of elements in arrays
        int i = 0;
        int totalRow = rowsS.Count;
        while (i < totalRow)
        {
            string cur = rowsS[i];
            // Each row string is split into its elements with the operand separator.
            rows[i] = helper.SplitArray(cur, helper.OperandsSeparator);

            // Every row must hold as many elements as the previous one, otherwise the array is
            // rejected with an empty-message ArgumentException.
            if (i > 0)
                if (rows[i].Count != rows[i - 1].Count)
                    throw new ArgumentException("");

            i++;
        }

        // An empty row list throws here, because InitiateValues reads rows[0].
        InitiateValues(rows, helper);
        // Arrays built from text always get the tArray2 token variant.
        SetForCase(2);
    }

    public ArrayPtg(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    { }

    #endregion

    /// <summary>
    /// Fills viArray from the split text and sets the stored dimensions. For example, {1;2\3;4}
    /// gives two rows of two, so viCols = 1 and viRows = 1.
    /// </summary>
    private void InitiateValues(List<string>[] rows, FormulaUtil helper)
    {
        int rowsTotal = rows.Length;
        int colsTotal = rows[0].Count;

        viCols = (byte)(colsTotal - 1);
        viRows = (ushort)(rowsTotal - 1);

        viArray = new object[rowsTotal, colsTotal];

        for (int i = 0; i < rowsTotal; i++)
        {
            // A ragged row discards the partly filled array before throwing.
            if (rows[i].Count != colsTotal)
            {
                viArray = null;
                throw new ArgumentException("");
            }

            for (int j = 0; j < colsTotal; j++)
                viArray[i, j] = GetValue(rows[i][j], helper);
        }
    }

    #region Get Size
    public override int GetSize(ExcelVersion version)
    {
        // Only the fixed 8-byte token is counted; the element values are measured separately by
        // ArrayDataSize.
        return 8;
    }

    /// <summary>
    /// Size in bytes of the array data stored after the formula tokens.
    /// </summary>
    public int ArrayDataSize
    {
        get
        {
            int size = 0;
            // With no array loaded, no extra data is counted.
            if (viArray == null)
                return size;

            // Covers the 3-byte header: one byte for the column count and two for the row count.
            size += 3;
            int nRows = viArray.GetUpperBound(0);
            int nCols = viArray.GetUpperBound(1);
            for (int i = viArray.GetLowerBound(0); i <= nRows; i++)
                for (int j = viArray.GetLowerBound(1); j <= nCols; j++)
                {
                    object value = viArray[i, j];

                    if (value is double || value is bool || value is byte || value == null)
                    {
                        // One type byte plus eight value bytes, matching what Serialize writes for
                        // these types.
                        size += 9;
                        continue;
                    }

                    if (value is string)
                    {
                        // Type byte, 2-byte length and flag byte, plus two bytes per character.
                        // For example, "ab" counts 4 + 4 = 8, so the array {1, "ab"} totals 3 + 9
                        // + 8 = 20.
                        size += Encoding.Unicode.GetByteCount((string)value) + 4;
                        continue;
                    }

                    // Any other element type cannot be serialized, so sizing fails the same way
                    // Serialize does.
                    throw new ArrayTypeMismatchException("");
                }

            return size;
        }
    }
    #endregion

    #region ToString
    public override string ToString(FormulaUtil helper, int row, int col, bool bR1C1, NumberFormatInfo customNumberFormat, bool arrayFormula)
    {           
        string ret = string.Empty;
        ret += " {";
        string operators, arrays;

        // Without a helper, the default separators are used: ";" between columns and "\" between
        // rows.
        if (helper != null)
        {
            operators = helper.OperandsSeparator;
            arrays = helper.ArrayRowSeparator;
        }
        else
        {
            operators = ColumnSeparator;
            arrays = RowSeparator;
        }

        for (int r = 0; r <= viRows; r++)
        {
            for (int c = 0; c <= viCols; c++)
            {
                // Strings are wrapped in double quotes. Other values are appended through their
                // ToString, so a null element adds nothing and a bool appears as True or False.
                ret += (viArray[r, c] as string == null) ? viArray[r, c] : '"' + viArray[r, c].ToString() + '"';
                if (c != viCols)
                    ret += operators;
            }

            if (r != viRows)
                ret += arrays;
        }

        ret += " }";
        return ret;
    }
     #endregion

    #region ToByte

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] ret = base.ToByteArray(version);
        // The base encoding is kept, but the byte at index 1 is always written as zero.
        ret[1] = 0;
        return ret;
    }
    #endregion


    #region Operations

    /// <summary>
    /// Maps 1, 2 and 3 to the three array token variants, using the same numbering as SetForCase.
    /// Any other value throws.
    /// </summary>
    public static FormulaToken GetArrayByToken(int token)
    {
        switch (token)
        {
            case 1:
                return FormulaToken.tArray1;
            case 2:
                return FormulaToken.tArray2;
            case 3:
                return FormulaToken.tArray3;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }
    #endregion

    #region Internal methods

    #region Read Version2
    public int Read(DataProvider provider, int offset)
    {
        // Reads the 3-byte header. The stored counts are one less than the real dimensions, so one
        // is added to each before reading the elements.
        viCols = provider.ReadByte(offset);
        viRows = (ushort)provider.ReadInt16(offset + 1);
        return ReadArray(provider, offset + 3, viCols + 1, viRows + 1);
    }
    #endregion

    #region Read Version2
    /// <summary>
    /// Reads nRows * nCols elements row by row, starting at offset, and returns the offset just
    /// past the last element.
    /// </summary>
    private int ReadArray(DataProvider provider, int offset, int nCols, int nRows)
    {
        viArray = new object[nRows, nCols];

        for (int r = 0; r < nRows; r++)
            for (int c = 0; c < nCols; c++)
            {
                // Every element starts with a type byte; the offset advances past it before the
                // value is read.
                byte type = provider.ReadByte(offset++);

                switch (type)
                {
                    case Empty:
                        viArray[r, c] = null;
                        // Empty elements still take up eight bytes, which are skipped.
                        offset += 8;
                        break;
                    case Number:
                        double d = provider.ReadDouble(offset);
                        viArray[r, c] = d;
                        offset += 8;
                        break;
                    case Text:
                        int length;
                        string stringValue = provider.ReadString16Bit(offset, out length);
                        viArray[r, c] = stringValue;
                        // Strings advance by the length reported by ReadString16Bit instead of a
                        // fixed eight.
                        offset += length;
                        break;
                    case Boolean:
                        bool b = provider.ReadBoolean(offset);
                        viArray[r, c] = b;
                        offset += 8;
                        break;
                    case ByteValue:
                        // Only the first of the eight value bytes is used.
                        viArray[r, c] = provider.ReadByte(offset);
                        offset += 8;
                        break;
                    default:
                        // An unknown type byte stops the read, since the position of the next
                        // element cannot be known.
                        throw new ArgumentOutOfRangeException("InvalidArrayDataType" + type);
                }

            }

        return offset;
    }
    #endregion

    #region GetValue
    /// <summary>
    /// Tries interpretations in a fixed order: number, then bool, then quoted string, then error
    /// token. Because numbers come first, "1" becomes a double. Anything that matches none of them
    /// is stored as null, and an empty string throws.
    /// </summary>
    private object GetValue(string valueString, FormulaUtil helper)
    {
        if (valueString.Length == 0)
            throw new ArgumentException("");

        double d;
        // NumberStyles.Any with the helper's number format allows the same signs, separators and
        // currency symbols the helper accepts.
        if (double.TryParse(valueString, NumberStyles.Any, helper.NumberFormat, out d))
            return d;

        try
        {
            // The value is lowercased first, so TRUE and True are both accepted.
            bool b = bool.Parse(valueString.ToLower());
            return b;
        }
        catch (FormatException)
        {
        }

        if (valueString[0] == '"' && valueString[valueString.Length - 1] == '"')
            return valueString.Substring(1, valueString.Length - 2);

        // Whatever is left is parsed as a token; only a single error token produces a value.
        Ptg[] x = helper.ParsePtgArea(valueString);
        if (x == null || x.Length != 1)
            return null;

        ErrorToken error = x[0] as ErrorToken;
        if (error == null)
            return null;

        return error.GetErrorCode();
    }
    #endregion


    #region Write
    /// <summary>
    /// Writes the same header that Read expects, then every element row by row, each as a type byte
    /// plus its value bytes.
    /// </summary>
    public TokenBuffer Serialize()
    {
        TokenBuffer stream = new TokenBuffer(false);
        stream.Append(viCols);
        stream.Append(BitConverter.GetBytes(viRows));

        // Dimension 0 holds rows, so the outer loop walks rows and the inner loop walks columns,
        // matching the order used by ReadArray.
        int nCols = viArray.GetUpperBound(0);
        int nRows = viArray.GetUpperBound(1);
        for (int i = viArray.GetLowerBound(0); i <= nCols; i++)
            for (int j = viArray.GetLowerBound(1); j <= nRows; j++)
            {
                object value = viArray[i, j];

                if (value is string)
                {
                    stream.Append(Text);

                    //unicode string always
                    stream.Append(GetBytes((string)value));
                    continue;
                }

                if (value is double)
                {
                    stream.Append(Number);
                    stream.Append(GetBytes((double)value));
                    continue;
                }

                if (value is byte)
                {
                    stream.Append(ByteValue);
                    stream.Append(GetBytes((byte)value));
                    continue;
                }
                if (value is bool)
                {
                    stream.Append(Boolean);
                    stream.Append(GetBytes((bool)value));
                    continue;
                }

                //NUll
                if (value == null)
                {
                    stream.Append(Empty);
                    stream.Append(GetBytes());
                    continue;
                }

                // Any element type that has no case above makes serialization fail.
                throw new ArrayTypeMismatchException("");
            }

        return stream;
    }

    /// <summary>
    /// Convert bool value to 8 bytes array
    /// </summary>
    /// <param name="value">bool</param>
    /// <returns>bool 8 bytes array</returns>
    private byte[] GetBytes(bool value)
    {
        // True is stored as 1 in the first byte; the remaining seven bytes stay zero.
        byte[] bytes = new byte[8];
        if (value)
            bytes[0] = 0x1;
        return bytes;
    }

    /// <summary>
    /// Convert byte value to 8 bytes array
    /// </summary>
    /// <param name="value">byte</param>
    /// <returns>byte 8 bytes array</returns>
    private byte[] GetBytes(byte value)
    {
        byte[] bytes = new byte[8];
        bytes[0] = value;
        return bytes;
    }

    /// <summary>
    /// Returns NUll value 8 bytes array
    /// </summary>
    /// <returns>NUll value 8 bytes array</returns>
    private byte[] GetBytes()
    {
        byte[] bytes = new byte[8];
        return bytes;
    }

    /// <summary>
    /// Convert double value to bytes array
    /// </summary>
    /// <param name="value">double</param>
    /// <returns>double bytes array</returns>
    private byte[] GetBytes(double value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// Convert string value to 16 bits bytes array
    /// </summary>
    /// <param name="stringValue">string</param>
    /// <returns>16 bits string bytes array</returns>
    private byte[] GetBytes(string stringValue)
    {
        byte[] value16Bit = Encoding.Unicode.GetBytes(stringValue);
        // The length prefix counts characters, not bytes, so "ab" gives a 7-byte result: 2, 0, 1,
        // then four bytes of UTF-16 text.
        byte[] data = new byte[value16Bit.Length + 3];// 2 - count of bytes in string + 1 - flags
        value16Bit.CopyTo(data, 3);
        BitConverter.GetBytes((ushort)(stringValue.Length)).CopyTo(data, 0);
        // The flag byte is set to 1 to match the 16-bit characters that follow.
        data[2] = 0x1;
        return data;
    }
    #endregion


    /// <summary>
    /// Selects the token variant using the numbering of GetArrayByToken; any other value throws.
    /// </summary>
    private void SetForCase(int aCase)
    {
        switch (aCase)
        {
            case 1:
                TokenCode = FormulaToken.tArray1;
                break;
            case 2:
                TokenCode = FormulaToken.tArray2;
                break;
            case 3:
                TokenCode = FormulaToken.tArray3;
                break;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }
    #endregion

    #region Clone

    public object Clone()
    {
        // The base class produces the copy, and it is returned without further changes.
        object copy = base.Clone();

        if (viArray == null)
            return copy;

        int length = viArray.GetLength(0);
        int n2dLength = viArray.GetLength(1);

        for (int i = 0; i < length; i++)
            for (int j = 0; j < n2dLength; j++)
                viArray[i, j] = viArray[i, j];

        return copy;
    }
    #endregion

    /// <summary>
    /// Moves offset forward by seven bytes, to the last byte of the 8-byte token, without reading
    /// anything; the element values are loaded by Read.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        offset = offset + (GetSize(version) - 1);
    }
}
