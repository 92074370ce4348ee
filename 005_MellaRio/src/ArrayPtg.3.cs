using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tArray1)]
[FormulaTokenAttribute(FormulaToken.tArray3)]
[FormulaTokenAttribute(FormulaToken.tArray2)]
internal partial class ArrayPtg : Ptg, FormulaExtraData, ICloneable
{
    #region Constants

    /// <summary>
    /// Type code of a number value.
    /// </summary>
    public const byte DoubleTypeCode = 1;

    /// <summary>
    /// Type code of a string value.
    /// </summary>
    public const byte StringTypeCode = 2;

    /// <summary>
    /// Type code of a boolean value.
    /// </summary>
    public const byte BoolTypeCode = 4;

    /// <summary>
    /// Type code of a byte value.
    /// </summary>
    public const byte ByteTypeCode = 16;

    /// <summary>
    /// Type code of an empty value.
    /// </summary>
    public const byte EmptyTypeCode = 0;
    #endregion
    #region Static Members

    /// <summary>
    /// Defines, which string is used to separate rows in an array operand.
    /// </summary>
    public static readonly string RowSeparator;

    /// <summary>
    /// Defines, which string is used to separate items in an array operand.
    /// </summary>
    public static readonly string ElementSeparator;

    #endregion

    #region Members

    /// <summary>
    /// Index of the last column
    /// </summary>
    private byte m_LastColumn;

    /// <summary>
    /// Index of the last row
    /// </summary>
    private ushort m_LastRow;

    /// <summary>
    /// The array constants
    /// </summary>
    private object[,] m_Array;

    #endregion

    #region Constructors

    static ArrayPtg()
    {
        RowSeparator = RecordTableEnumerator.b("", 11);
        ElementSeparator = RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ArrayPtg"></see> class.
    /// </summary>
    public ArrayPtg()
        : base()
    {
    }


    /// <summary>
    /// Creates a new instance of the <see cref="ArrayPtg"></see> class from a string.
    /// </summary>
    /// <param name="sData">String repesentation.</param>
    /// <param name="fu">FormulaUtil object.</param>
    public ArrayPtg(string sData, FormulaUtil fu)
        : base()
    {
        sData = sData.Substring(1, sData.Length - 2);

        List<string> rows = fu.SplitArray( sData, fu.ArrayRowSeparator );

        List<string>[] columns = new List<string>[rows.Count];

        for (int iRow = 0, nRow = rows.Count; iRow < nRow; iRow++)
        {
            string row = rows[iRow];
            columns[iRow] = fu.SplitArray(row, fu.OperandsSeparator);
            if (iRow > 0)
            if (columns[iRow].Count != columns[iRow - 1].Count)
                throw new ArgumentException("The array is not "
                    + "rectangular.");

        }

        CreateArray(columns,fu);

        SetType(2);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Create a ptg array from the data.
    /// </summary>
    /// <param name="dp">contains the data for the ptg.</param>
    /// <param name="iOffset">Offset position in byte array.</param>
    /// <param name="ver">Excel version.</param>
    public ArrayPtg(DataProvider dp, int iOffset, ExcelVersion ver)
        : base(dp, iOffset, ver)
    {
    }

    /// <summary>
    /// Gets the size of the array constants that follow the formula.
    /// </summary>
    public int AdditionalDataSize
    {
        get
        {
            int size = 0;

            if (m_Array != null)
            {
                size += 3;
                object[,] array = m_Array;
                int lastRow = array.GetUpperBound(0);
                int lastCol = array.GetUpperBound(1);

                for (int iRow = array.GetLowerBound(0); iRow <= lastRow; iRow++)
                {
                    for (int iCol = array.GetLowerBound(1); iCol <= lastCol; iCol++)
                    {
                        object value = array[iRow, iCol];

                        if (value is double || value is bool || value is byte || value == null)
                            size += 9;
                        else if (value is string)
                            size += Encoding.Unicode.GetByteCount((string)value) + 4;
                        else
                            throw new ArrayTypeMismatchException(RecordTableEnumerator.b("", 3));
                    }
                }
            }

            return size;
        }
    }

    /// <summary>
    /// Reads the array constants.
    /// </summary>
    /// <param name="provider">Provider to the memory.</param>
    /// <param name="offset">Position of the array data.</param>
    /// <returns>Position after the array data.</returns>
    public int ReadArray(DataProvider provider, int offset)
    {
        m_LastColumn = provider.ReadByte(offset);
        m_LastRow = (ushort)provider.ReadInt16(offset + 1);

        return ReadValues(provider, offset + 3, m_LastColumn + 1, m_LastRow + 1);
    }

    /// <summary>
    /// Reads the values of the array.
    /// </summary>
    private int ReadValues(DataProvider provider, int offset, int colCount, int rowCount)
    {
        m_Array = new object[rowCount, colCount];

        for (int iRow = 0; iRow < rowCount; iRow++)
        {
            for (int iCol = 0; iCol < colCount; iCol++)
            {
                byte typeCode = provider.ReadByte(offset++);

                switch (typeCode)
                {
                    case EmptyTypeCode:
                        m_Array[iRow, iCol] = null;
                        offset += 8;
                        break;
                    case DoubleTypeCode:
                        m_Array[iRow, iCol] = provider.ReadDouble(offset);
                        offset += 8;
                        break;
                    case StringTypeCode:
                        int length;
                        m_Array[iRow, iCol] = provider.ReadString16Bit(offset, out length);
                        offset += length;
                        break;
                    case BoolTypeCode:
                        m_Array[iRow, iCol] = provider.ReadBoolean(offset);
                        offset += 8;
                        break;
                    case ByteTypeCode:
                        m_Array[iRow, iCol] = provider.ReadByte(offset);
                        offset += 8;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10) + typeCode);
                }
            }
        }

        return offset;
    }

    /// <summary>
    /// Fills the array from the split rows.
    /// </summary>
    private void CreateArray(List<string>[] rows, FormulaUtil fu)
    {
        int rowCount = rows.Length;
        int colCount = rows[0].Count;

        m_LastColumn = (byte)(colCount - 1);
        m_LastRow = (ushort)(rowCount - 1);
        m_Array = new object[rowCount, colCount];

        for (int iRow = 0; iRow < rowCount; iRow++)
        {
            if (rows[iRow].Count != colCount)
            {
                m_Array = null;
                throw new ArgumentException(RecordTableEnumerator.b("", 15));
            }

            for (int iCol = 0; iCol < colCount; iCol++)
            {
                m_Array[iRow, iCol] = ParseValue(rows[iRow][iCol], fu);
            }
        }
    }

    /// <summary>
    /// Converts an array item into its value.
    /// </summary>
    private object ParseValue(string value, FormulaUtil fu)
    {
        if (value.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 16));

        double number;
        if (double.TryParse(value, NumberStyles.Any, fu.NumberFormat, out number))
            return number;

        try
        {
            return bool.Parse(value.ToLower());
        }
        catch (FormatException)
        {
        }

        if (value[0] == '"' && value[value.Length - 1] == '"')
            return value.Substring(1, value.Length - 2);

        Ptg[] tokens = fu.cnc(value);

        if (tokens == null || tokens.Length != 1)
            return null;

        ReferenceToken reference = tokens[0] as ReferenceToken;

        if (reference == null)
            return null;

        return reference.anbr();
    }

    /// <summary>
    /// Writes the array constants.
    /// </summary>
    public TokenBuffer Serialize()
    {
        TokenBuffer buffer = new TokenBuffer(false);
        buffer.aymt(m_LastColumn);
        buffer.aymt(BitConverter.GetBytes(m_LastRow));

        object[,] array = m_Array;
        int lastRow = array.GetUpperBound(0);
        int lastCol = array.GetUpperBound(1);

        for (int iRow = array.GetLowerBound(0); iRow <= lastRow; iRow++)
        {
            for (int iCol = array.GetLowerBound(1); iCol <= lastCol; iCol++)
            {
                object value = array[iRow, iCol];

                if (value is double)
                {
                    buffer.aymt(DoubleTypeCode);
                    buffer.aymt(GetDoubleBytes((double)value));
                }
                else if (value is string)
                {
                    buffer.aymt(StringTypeCode);
                    buffer.aymt(GetStringBytes((string)value));
                }
                else if (value is bool)
                {
                    buffer.aymt(BoolTypeCode);
                    buffer.aymt(GetBoolBytes((bool)value));
                }
                else if (value is byte)
                {
                    buffer.aymt(ByteTypeCode);
                    buffer.aymt(GetByteBytes((byte)value));
                }
                else if (value == null)
                {
                    buffer.aymt(EmptyTypeCode);
                    buffer.aymt(GetEmptyBytes());
                }
                else
                {
                    throw new ArrayTypeMismatchException(RecordTableEnumerator.b("", 3));
                }
            }
        }

        return buffer;
    }

    private byte[] GetBoolBytes(bool value)
    {
        byte[] result = new byte[8];

        if (value)
            result[0] = 1;

        return result;
    }

    private byte[] GetByteBytes(byte value)
    {
        byte[] result = new byte[8];
        result[0] = value;
        return result;
    }

    private byte[] GetEmptyBytes()
    {
        return new byte[8];
    }

    private byte[] GetDoubleBytes(double value)
    {
        return BitConverter.GetBytes(value);
    }

    private byte[] GetStringBytes(string value)
    {
        byte[] text = Encoding.Unicode.GetBytes(value);
        byte[] result = new byte[text.Length + 3];
        text.CopyTo(result, 3);
        BitConverter.GetBytes((ushort)value.Length).CopyTo(result, 0);
        result[2] = 1;
        return result;
    }

    /// <summary>
    /// Sets the token code for the specified token class.
    /// </summary>
    private void SetType(int tokenClass)
    {
        switch (tokenClass)
        {
            case 1: TokenCode = FormulaToken.tArray1; return;
            case 2: TokenCode = FormulaToken.tArray2; return;
            case 3: TokenCode = FormulaToken.tArray3; return;
            default: throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        }
    }

    /// <summary>
    /// Gets length of the ptg
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        switch (version)
        {
            default:
                return 8;
        }
    }

    /// <summary>
    /// Return the ptg as a string
    /// </summary>
    public override string ToString(FormulaUtil fu, int aIndex, int xfExtIndex, bool bR1C1,
        System.Globalization.NumberFormatInfo usNFI, bool bConsiderRefClass)
    {
        string s = string.Empty;
        s += RecordTableEnumerator.b("", 11);

        string opSep = ElementSeparator;
        string rowSep = RowSeparator;

        if (fu != null)
        {
            opSep = fu.OperandsSeparator;
            rowSep = fu.ArrayRowSeparator;
        }

        for (int iRow = 0; iRow <= m_LastRow; iRow++)
        {
            for (int iCol = 0; iCol < m_LastColumn; iCol++)
            {
                s += (m_Array[iRow, iCol] is string) ? '"' + m_Array[iRow, iCol].ToString() + '"' : m_Array[iRow, iCol];
                s += opSep;
            }
            s += (m_Array[iRow, m_LastColumn] is string) ? '"' + m_Array[iRow, m_LastColumn].ToString() + '"' : m_Array[iRow, m_LastColumn];

            if (iRow != m_LastRow)
                s += rowSep;

        }

        return s + RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// Returns this ptg, as byte array.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] arrResult = base.ToByteArray(version);
        arrResult[1] = 0;

        return arrResult;
    }

    /// <summary>
    /// Gets the token code for the specified token class.
    /// </summary>
    /// <param name="iToken">Token class.</param>
    /// <returns>Token code of the array ptg.</returns>
    public static FormulaToken Determine(int iToken)
    {
        switch (iToken)
        {
            case 1: return FormulaToken.tArray1;
            case 2: return FormulaToken.tArray2;
            case 3: return FormulaToken.tArray3;
            default: throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\xFEA1\xDC6E", 15));
        }
    }

    /// <summary>
    /// Make a new clone of the array
    /// </summary>
    /// <returns>A new clone object</returns>
    public object Clone()
    {
        object array = base.Clone();

        if (m_Array != null)
        {
            object[,] source = m_Array;
            int rowNo = source.GetLength(0);
            int colNo = source.GetLength(1);
            for (int i = 0; i < rowNo; i++)
            {
                for (int j = 0; j < colNo; j++)
                {
                    m_Array[i, j] = source[i, j];
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Infills the item
    /// </summary>
    /// <param name="dr">Provider to the memory</param>
    /// <param name="iOffset">Pointer to current position in memory. 
    /// Update after reading</param>
    /// <param name="version">Excel version</param>
    public override void InfillPTG(DataProvider dr, ref int iOffset,
        ExcelVersion version)
    {
        iOffset = iOffset + (GetSize(version) - 1);
    }

    #endregion
}
