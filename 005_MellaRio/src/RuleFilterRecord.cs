/*
 * Maps an eight-byte filter rule onto four 16-bit words at offsets 0, 2, 4 and 6. The word at
 * offset 0 is kept whole, and its bits 0 to 3 are also held as four separate booleans. Bits 6 to
 * 15 of that word form a packed type value, and the low ten bits of the word at offset 2 form an
 * operand. ParseStructure and InfillInternalData use the same layout.
 */
using System;
using System.IO;
using System.CodeDom;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.RuleFilter)]
internal class RuleFilterRecord : BiffRecordRaw, IRecordStorage
{
    private const int DEF_RECORD_SIZE = 0x08;
    /// <summary>
    /// Selects bits 6 to 15 of the first word; bits 4 and 5 fall outside both this mask and the
    /// four booleans.
    /// </summary>
    private const ushort COP_MASK = 0xFFC0;
    private const ushort COP_SHIFT = 6;
    private const ushort EXT_DATA_MASK = 0x03FF;

    #region Enums

    /// <summary>
    /// Single-bit values for the word at offset 4. GetOperator casts the raw word, so its result
    /// can combine several bits or hold bits that match no member.
    /// </summary>
    public enum RuleFilterFlags : int
    {
        Bit0 = 0x0001,
        Bit1 = 0x0002,
        Bit2 = 0x0004,
        Bit3 = 0x0008,
        Bit4 = 0x0010,
        Bit5 = 0x0020,
        Bit6 = 0x0040,
        Bit7 = 0x0080,
        Bit8 = 0x0100,
        Bit9 = 0x0200,
        Bit10 = 0x0400,
        Bit11 = 0x0800,
        Bit12 = 0x1000
    }

    #endregion

    #region Fields
    [RecordField(0, 2)]
    private ushort _sheet_range;

    [RecordField(0, 0, TFieldType.Bit)]
    private bool _sort_by_column;
    [RecordField(0, 1, TFieldType.Bit)]
    private bool _sort_descending;
    [RecordField(0, 2, TFieldType.Bit)]
    private bool _not_it;
    [RecordField(0, 3, TFieldType.Bit)]
    private bool _case_sensitive;
    [RecordField(2, 2)]
    private ushort _col_first;
    [RecordField(4, 2)]
    private ushort _col_last;
    [RecordField(6, 2)]
    private ushort _col_sort;

    #endregion //Fields

    #region Properties

    /// <summary>
    /// Returns the stored word, which the boolean setters don't update; only SetFilterType and
    /// ParseStructure change it.
    /// </summary>
    public UInt16 GetFlags()
    {
        return _sheet_range;
    }

    public bool GetFirstConditionEnabled()
    {
        return _sort_by_column;
    }

    public void SetFirstConditionEnabled(bool value)
    {
        _sort_by_column = value;
    }

    public bool GetSecondConditionEnabled()
    {
        return _sort_descending;
    }

    public void SetSecondConditionEnabled(bool value)
    {
        _sort_descending = value;
    }

    public bool GetAndCombined()
    {
        return _not_it;
    }

    public void SetAndCombined(bool value)
    {
        _not_it = value;
    }

    public bool GetFilterInverted()
    {
        return _case_sensitive;
    }

    public void SetFilterInverted(bool value)
    {
        _case_sensitive = value;
    }

    /// <summary>
    /// Gets type of comparison
    /// </summary>
    public ushort GetFilterType()
    {
        // For example, a word of 0x0184 gives (0x0184 & 0xFFC0) >> 6 = 0x0180 >> 6 = 6.
        return (ushort)((this._sheet_range & COP_MASK) >> COP_SHIFT);
    }

    /// <summary>
    /// Sets type of comparison
    /// </summary>
    public void SetFilterType(ushort value)
    {
        // Keeps bits 0 to 5 and replaces bits 6 to 15. Any bits of value above the tenth are
        // masked off rather than rejected, so 0x401 is stored as 1.
        _sheet_range = (ushort)((_sheet_range & ~COP_MASK) | ((value << COP_SHIFT) & COP_MASK));
    }

    public UInt16 GetFirstOperandRaw()
    {
        return _col_first;
    }

    public UInt16 GetFirstOperand()
    {
        // For example, a raw word of 0xFC05 yields 5; the upper six bits can only be read through
        // GetFirstOperandRaw.
        return (ushort)(_col_first & EXT_DATA_MASK);
    }

    public void SetFirstOperand(UInt16 value)
    {
        // Values above 1023 throw; otherwise the upper six bits of the stored word are kept.
        if (value > (UInt16)EXT_DATA_MASK)
            throw new ArgumentOutOfRangeException(@"FilterColumn_3", EXT_DATA_MASK.ToString());
        else
            _col_first = (ushort)((_col_first & ~EXT_DATA_MASK) | (value & EXT_DATA_MASK));
    }

    public RuleFilterFlags GetOperator()
    {
        return (RuleFilterFlags)_col_last;
    }

    public void SetOperator(RuleFilterFlags value)
    {
        _col_last = (ushort)value;
    }

    public UInt16 GetSecondOperand()
    {
        return _col_sort;
    }

    public void SetSecondOperand(UInt16 value)
    {
        _col_sort = value;
    }

    #endregion //Properties

    #region Constructors

    public RuleFilterRecord()
    {
    }

    public RuleFilterRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public RuleFilterRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion //Constructors

    public override void ParseStructure(DataProvider provider, int iOffset, int iStreamIndex, ExcelVersion version)
    {
        this._sheet_range = provider.ReadUInt16(iOffset + 0);
        // The booleans are read from the same word that was just stored whole, so right after a
        // parse they agree with its bits 0 to 3.
        this._sort_by_column = provider.ReadBit(iOffset + 0, 0);
        this._sort_descending = provider.ReadBit(iOffset + 0, 1);
        this._not_it = provider.ReadBit(iOffset + 0, 2);
        this._case_sensitive = provider.ReadBit(iOffset + 0, 3);
        this._col_first = provider.ReadUInt16(iOffset + 2);
        this._col_last = provider.ReadUInt16(iOffset + 4);
        this._col_sort = provider.ReadUInt16(iOffset + 6);
    }

    /// <summary>
    /// Attempts to serialize record into byte[] array
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="iOffset"></param>
    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, (UInt16)this._sheet_range);
        // Bits 0 to 3 are written after the whole word, so the boolean fields override those bits
        // of _sheet_range. Reversing the order would write the word's own flag bits, which the
        // boolean setters never update.
        provider.WriteBit(iOffset, this._sort_by_column, 0);
        provider.WriteBit(iOffset, this._sort_descending, 1);
        provider.WriteBit(iOffset, this._not_it, 2);
        provider.WriteBit(iOffset, this._case_sensitive, 3);
        provider.WriteUInt16(iOffset + 2, (UInt16)this._col_first);
        provider.WriteUInt16(iOffset + 4, (UInt16)this._col_last);
        provider.WriteUInt16(iOffset + 6, (UInt16)this._col_sort);
        this.m_iLength = 0x8;

    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DEF_RECORD_SIZE;
    }
}
