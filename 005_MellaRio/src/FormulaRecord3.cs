/*
 * Holds an array-formula record made of a cell range, a flags word, a four-byte value, and a token
 * array with its encoded bytes. ParseStructure reads the range through ParsePartTwo, then the
 * flags, value and length, and decodes the tokens with FormulaUtil.cps. InfillInternalData does
 * the reverse through WriteFields. The range takes 6 bytes for Version97to2003 and 16 bytes for
 * 2007 through 2016, which GetStoreSize accounts for. Both setters and the write path keep
 * m_cbArray equal to the encoded byte count.
 */
using System;
using System.ComponentModel;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents array record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Array)]
internal class FormulaRecord3 : BiffRecordRaw, IFormulaHolder, ICloneable, IDataRecord,
    IRecordStorage
{
    #region Private Fileds
    /// <summary>
    /// 6 range bytes in the Version97to2003 layout, plus 2 flag bytes, 4 value bytes and 2 length
    /// bytes.
    /// </summary>
    private const int c_iTotalFixedSize = 14;
    private const int c_iFirstPartFixedSize = 14;

    [Field(0, 2)]
    private int m_arrayFirstRow;
    [Field(2, 2)]
    private int m_arrayLastRow;
    [Field(4, 1)]
    private int m_arrayFirstColumn;
    [Field(5, 1)]
    private int m_arrayLastColumn;
    [Field(6, 2)]
    private ushort m_IdAndFlags;
    [Field(6, 0, TFieldType.Bit)]
    private bool m_fArray;
    [Field(6, 1, TFieldType.Bit)]
    private bool m_fAlwaysRecalculate;
    /// <summary>
    /// InfillInternalData sets this to 0 before each write, so a written record stores 0 here.
    /// </summary>
    [Field(8, 4, true)]
    private int m_18bit;
    [Field(12, 2)]
    private ushort m_cbArray;

    private byte[] m_arrayValues = null;

    private Ptg[] m_rgbFormulaTokenArray;
    #endregion

    #region Properties

    [Browsable(false)]
    public int Row
    {
        get { return m_arrayFirstRow; }
        set { m_arrayFirstRow = value; }
    }

    [Browsable(false)]
    public int Column
    {
        // Backed by the field declared at offset 2, the slot that ParsePartTwo and WriteFields
        // handle second.
        get { return m_arrayLastRow; }
        set { m_arrayLastRow = value; }
    }

    [Browsable(false)]
    public int FlagsLow
    {
        // Backed by the one-byte field at offset 4 of the Version97to2003 layout.
        get { return m_arrayFirstColumn; }
        set { m_arrayFirstColumn = value; }
    }

    [Browsable(false)]
    public int LastColumn
    {
        get { return m_arrayLastColumn; }
        set { m_arrayLastColumn = value; }
    }

    [Browsable(false)]
    public byte[] EncodedFormula
    {
        get { return m_arrayValues; }
        set
        {
            // Keeps the stored length in step with the raw bytes; null gives 0.
            m_arrayValues = value;
            m_cbArray = (value == null) ? (ushort)0 : (ushort)value.Length;
        }
    }

    [Browsable(false)]
    public Ptg[] FormulaTokens
    {
        get { return m_rgbFormulaTokenArray; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Encodes for Version2007 here. InfillInternalData re-encodes with the actual target
            // version, so these bytes are replaced on write.
            int data_length;
            m_arrayValues = FormulaUtil.cps(value, out data_length, ExcelVersion.Version2007);
            m_cbArray = (ushort)data_length;
            m_rgbFormulaTokenArray = value;
        }
    }

    public int GetValue()
    {
        return m_18bit;
    }

    public override int GetFixedSize()
    {
        return c_iTotalFixedSize;
    }

    /// <summary>
    /// Gets or sets flags indicating whether this Array Formula be recalculated
    /// when a full or semi recalc is done for the worksheet macro sheet.
    /// </summary>
    [Browsable(false)]
    public bool RecalculateOnLoad
    {
        get { return m_fAlwaysRecalculate; }
        set { m_fAlwaysRecalculate = value; }
    }

    [Browsable(false)]
    public bool IsShared
    {
        get { return m_fArray; }
        set { m_fArray = value; }
    }

    [Browsable(false)]
    public ushort Flags
    {
        get { return m_IdAndFlags; }
    }

    public ushort GetFormulaLength()
    {
        return m_cbArray;
    }

    #endregion

    #region Constructors
    public FormulaRecord3()
    {
    }

    public FormulaRecord3(Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    public FormulaRecord3(int recordLength) : base(recordLength) {}

    #endregion

    #region Overrides

    public override void ParseStructure(DataProvider storage, int iOffset, int iLength, ExcelVersion version)
    {
        // ParsePartTwo returns the offset just past the range, which is 6 or 16 bytes on depending
        // on version.
        iOffset = ParsePartTwo(this, storage, iOffset, version);

        m_IdAndFlags = storage.ReadUInt16(iOffset);
        // Bit 0 and bit 1 of the same two-byte word are also kept as separate flags.
        m_fArray = storage.ReadBit(iOffset, 0);
        m_fAlwaysRecalculate = storage.ReadBit(iOffset, 1);
        iOffset += 2;

        m_18bit = storage.ReadInt32(iOffset);
        iOffset += 4;

        m_cbArray = storage.ReadUInt16(iOffset);
        iOffset += 2;

        int dataLength;
        // cps decodes m_cbArray bytes of tokens starting at iOffset. iOffset is not advanced, so
        // the raw copy below starts at the same token bytes.
        m_rgbFormulaTokenArray = FormulaUtil.cps(storage, iOffset, m_cbArray, out dataLength, version);

        // The raw buffer is sized as dataLength minus the token start, so dataLength from cps is
        // used as an end position.
        m_arrayValues = new byte[dataLength - iOffset];
        storage.ReadArray(iOffset, m_arrayValues);
    }

    public override void InfillInternalData(DataProvider storage, int iOffset, ExcelVersion version)
    {
        m_18bit = 0;

        int iStartOffset = iOffset;

        int dataLength;
        // Encoding first gives m_cbArray the real byte count before it is written below.
        m_arrayValues = FormulaUtil.cps(m_rgbFormulaTokenArray, out dataLength, version);
        m_cbArray = (ushort)dataLength;

        iOffset = WriteFields(this, storage, iOffset, version);
        storage.WriteUInt16(iOffset, m_IdAndFlags);
        storage.WriteBit(iOffset, m_fArray, 0);
        storage.WriteBit(iOffset, m_fAlwaysRecalculate, 1);
        iOffset += 2;

        storage.WriteInt32(iOffset, m_18bit);
        iOffset += 4;

        storage.WriteUInt16(iOffset, m_cbArray);
        iOffset += 2;

        // At this point the length covers only the fixed part; the encoded bytes are added after
        // they are written.
        m_iLength = iOffset - iStartOffset;

        int iArrayLength = m_arrayValues.Length;
        storage.WriteBytes(iOffset, m_arrayValues, 0, iArrayLength);
        m_iLength += iArrayLength;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // 14 fixed bytes plus the token size. From 2007 on, the range takes 16 bytes instead of 6,
        // hence the extra 10: 24 + tokens versus 14 + tokens.
        int size = c_iFirstPartFixedSize + FormulaLengthUtil.ayth(m_rgbFormulaTokenArray, version, true);

        if (version != ExcelVersion.Version97to2003)
            size += 10;

        return size;
    }

    #endregion

    #region Static Functions

    public static int WriteFields(IFormulaHolder data, DataProvider storage, int iOffset, ExcelVersion version)
    {
        // Version97to2003 uses 2+2+1+1 bytes, while 2007 through 2016 write each value as a
        // four-byte integer. Any other version throws ArgumentOutOfRangeException.
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                storage.WriteUInt16(iOffset, (ushort)data.Row);
                iOffset += 2;
                storage.WriteUInt16(iOffset, (ushort)data.Column);
                iOffset += 2;
                storage.WriteByte(iOffset, (byte)data.FlagsLow);
                iOffset += 1;
                storage.WriteByte(iOffset, (byte)data.LastColumn);
                iOffset += 1;
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                storage.WriteInt32(iOffset, data.Row);
                iOffset += 4;
                storage.WriteInt32(iOffset, data.Column);
                iOffset += 4;
                storage.WriteInt32(iOffset, data.FlagsLow);
                iOffset += 4;
                storage.WriteInt32(iOffset, data.LastColumn);
                iOffset += 4;
                break;
            default:
                throw new ArgumentOutOfRangeException("version");
        }
        return iOffset;
    }

    public static int ParsePartTwo(IFormulaHolder data, DataProvider storage, int iOffset, ExcelVersion version)
    {
        switch (version)
        {
            // Mirrors WriteFields. The two must change together so that a written record reads
            // back with the same values.
            case ExcelVersion.Version97to2003:
                data.Row = (int)storage.ReadUInt16(iOffset);
                iOffset += 2;
                data.Column = (int)storage.ReadUInt16(iOffset);
                iOffset += 2;
                data.FlagsLow = (int)storage.ReadByte(iOffset);
                iOffset += 1;
                data.LastColumn = (int)storage.ReadByte(iOffset);
                iOffset += 1;
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                data.Row = storage.ReadInt32(iOffset);
                iOffset += 4;
                data.Column = storage.ReadInt32(iOffset);
                iOffset += 4;
                data.FlagsLow = storage.ReadInt32(iOffset);
                iOffset += 4;
                data.LastColumn = storage.ReadInt32(iOffset);
                iOffset += 4;
                break;
            default:
                throw new ArgumentOutOfRangeException("version");
        }
        return iOffset;
    }
    #endregion

    #region Equality Members

    public override bool Equals(object obj)
    {
        FormulaRecord3 array = obj as FormulaRecord3;
        // Objects that are not FormulaRecord3 fall back to base equality.
        if (array == null)
            return base.Equals(obj);

        if (array.Row != Row) return false;
        if (array.Column != Column) return false;
        if (array.FlagsLow != FlagsLow) return false;
        if (array.LastColumn != LastColumn) return false;

        // Flags, the four-byte value and the raw bytes take no part, so records match on range and
        // tokens alone.
        return Ptg.CompareArrays(array.FormulaTokens, FormulaTokens);
    }

    #endregion

    public override int GetHashCode()
    {
        // Uses only the four range values, so records that are equal under Equals hash alike.
        return Row.GetHashCode() ^ Column.GetHashCode() ^ FlagsLow.GetHashCode() ^ LastColumn.GetHashCode();
    }

    #region ICloneable Members

    public object Clone()
    {
        FormulaRecord3 result = (FormulaRecord3)base.Clone();
        result.m_arrayValues = ArrayCopier.snz(m_arrayValues);
        result.m_rgbFormulaTokenArray = ArrayCopier.snz(m_rgbFormulaTokenArray);

        return result;
    }

    #endregion
}
