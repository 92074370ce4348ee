/*
 * Models a combo-box or list object sub-record. ParseBody splits the body into an optional formula
 * block, an item count and a selected index. Unless the record ends there, it goes on to flags, a
 * scroll offset, a list data block and per-item selection bytes. Properties read and edit the
 * 16-bit m_flags word bit by bit, and DisplayMode and ItemCount keep the m_selection array in step
 * with them. GetSize and WriteData rebuild the same layout from the fields, so a record parsed
 * short stays short on output.
 */
using System;
using System.Security.Permissions;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Runtime;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecordBase, ICloneable
{
    /// <summary>
    /// Copy of the parsed body, which IsLocked reads and writes; only ParseBody, the RawData setter
    /// and Clone assign it.
    /// </summary>
    private byte[] m_rawData;
    private int m_itemCount;
    private Ptg[] m_formulaTokens;
    private int m_selectedIndex;
    private int m_flags;
    private int m_scrollOffset;
    private ListDataBlock m_listData;
    /// <summary>
    /// One flag per item, present only when DisplayMode is non-default; when null, no selection
    /// bytes are written.
    /// </summary>
    private bool[] m_selection;
    /// <summary>
    /// Set when the body ends right after the selected index; WriteData then leaves out the flags,
    /// scroll offset, list block and selection.
    /// </summary>
    private bool m_isShortRecord;

    public byte[] RawData
    {
        get { return m_rawData; }
        set { m_rawData = value; }
    }

    public bool IsLocked
    {
        // Reads from the raw byte copy, not from m_flags, so after the parameterless constructor
        // it has nothing to read until RawData is assigned.
        get { return BiffRecordRaw.GetBit(m_rawData, 10, 3); }
        set { BiffRecordRaw.SetBit(m_rawData, 10, value, 3); }
    }

    public int ItemCount
    {
        get { return m_itemCount; }
        set
        {
            if (m_itemCount != value)
            {
                m_itemCount = value;
                // Resizing keeps the leading selections: with [true, false, true], setting 2 gives
                // [true, false] and setting 5 gives [true, false, true, false, false].
                // Buffer.BlockCopy counts bytes, which equal elements here because each bool is
                // one byte.
                if (m_selection != null)
                {
                    bool[] oldSelection = m_selection;
                    m_selection = new bool[value];
                    Buffer.BlockCopy(oldSelection, 0, m_selection, 0, Math.Min(oldSelection.Length, value));
                }
            }
        }
    }

    public Ptg[] FormulaTokens
    {
        get { return m_formulaTokens; }
        set { m_formulaTokens = value; }
    }

    public int SelectedIndex
    {
        get { return m_selectedIndex; }
        set { m_selectedIndex = value; }
    }

    public int Flags
    {
        get { return m_flags; }
        set { m_flags = value; }
    }

    public int ScrollOffset
    {
        get { return m_scrollOffset; }
        set { m_scrollOffset = value; }
    }

    public ListDataBlock ListData
    {
        get { return m_listData; }
    }

    public bool IsVisible
    {
        // Bit 0 of m_flags; ComboType uses it to tell whether bits 8 to 15 hold a combo type.
        get { return (m_flags & 1) != 0; }
        set { m_flags = value ? m_flags | 1 : m_flags & ~1; }
    }

    public ExcelComboType ComboType
    {
        get
        {
            if (IsVisible)
            {
                // Bits 8 to 15 give the type; when bit 0 is clear they are ignored and Regular is
                // returned.
                return (ExcelComboType)((m_flags & 0xff00) >> 8);
            }
            return ExcelComboType.Regular;
        }
        set
        {
            int shifted = (int)value << 8;
            m_flags &= ~0xff00;
            m_flags |= shifted;
            // Bits 8 to 15 are written even for Regular, but clearing bit 0 makes the getter
            // report Regular anyway.
            IsVisible = value != ExcelComboType.Regular;
        }
    }

    public bool HasShadow
    {
        // Bit 3 (mask 8) of m_flags.
        get { return (m_flags & 8) != 0; }
        set
        {
            if (value)
            {
                m_flags |= 8;
            }
            else
            {
                m_flags &= ~8;
            }
        }
    }

    public ComboBoxStyle DisplayMode
    {
        // Bits 4 and 5 (mask 0x30) of m_flags.
        get { return (ComboBoxStyle)((m_flags & 0x30) >> 4); }
        set
        {
            if (value != DisplayMode)
            {
                int shifted = (int)value << 4;
                m_flags &= ~0x30;
                m_flags |= shifted;
                // A change of style discards the current selection: the default style drops the
                // array, and any other style starts a fresh all-false array of ItemCount entries.
                if (value == default(ComboBoxStyle))
                {
                    m_selection = null;
                }
                else
                {
                    m_selection = new bool[ItemCount];
                }
            }
        }
    }

    public bool HasNonDefaultStyle
    {
        get { return DisplayMode != default(ComboBoxStyle); }
    }

    public ComboBoxObject() : base(TObjSubRecordType.ftLbsData)
    {
        m_listData = new ListDataBlock();
        aody = TObjType.otComboBox;
    }

    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] buffer) : base(type, length, buffer)
    {
        m_listData = new ListDataBlock();
        aody = TObjType.otComboBox;
    }

    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] buffer, TObjType objType) : base(type)
    {
        m_listData = new ListDataBlock();
        aody = TObjType.otComboBox;
        // aody is replaced by objType before ReadData, so reading sees the caller's object type;
        // ParseBody, GetSize and WriteData handle the list data block only when aody is
        // otComboBox.
        fcm(length);
        aody = objType;
        ReadData(buffer);
    }

    protected override void ParseBody(byte[] data)
    {
        m_rawData = (byte[])data.Clone();
        int offset = 0;
        // The first Int16 is the size of the formula block that follows, and zero means no
        // formula; the 4 bytes after the formula length are read and discarded.
        int formulaBlockSize = BitConverter.ToInt16(data, offset);
        offset += 2;
        if (formulaBlockSize > 0)
        {
            int formulaSize = BitConverter.ToInt16(data, offset);
            offset += 2;
            BitConverter.ToInt32(data, offset);
            offset += 4;
            // Rejects a negative formula size, or one that runs past the end of data, before
            // copying.
            if (formulaSize < 0 || formulaSize > data.Length - offset)
            {
                throw new ArgumentOutOfRangeException("data");
            }
            byte[] formulaData = new byte[formulaSize];
            Buffer.BlockCopy(m_rawData, offset, formulaData, 0, formulaSize);
            m_formulaTokens = FormulaUtil.cmt(new ByteArrayDataProvider(formulaData), formulaSize, ExcelVersion.Version97to2003);
            // Jumping to blockSize + 2 skips any pad byte after the formula: a 5-byte formula
            // gives a block of 12, so the item count is read at offset 14.
            offset = formulaBlockSize + 2;
        }
        m_itemCount = BitConverter.ToInt16(data, offset);
        if (m_itemCount < 0)
        {
            throw new ArgumentOutOfRangeException("data");
        }
        offset += 2;
        m_selectedIndex = BitConverter.ToInt16(data, offset);
        offset += 2;
        // A body that stops after the selected index is a short record, and the flag makes
        // WriteData stop at the same point.
        if (offset >= data.Length)
        {
            m_isShortRecord = true;
            return;
        }
        m_flags = BitConverter.ToInt16(data, offset);
        offset += 2;
        m_scrollOffset = BitConverter.ToInt16(data, offset);
        offset += 2;
        if (aody == TObjType.otComboBox)
        {
            offset = m_listData.afgd(new ByteArrayDataProvider(data), offset);
        }
        // Selection bytes exist only for a non-default DisplayMode, which is why the flags are
        // parsed before this check.
        if (HasNonDefaultStyle)
        {
            offset = ParseSelection(data, offset);
        }
    }

    private int ParseSelection(byte[] data, int offset)
    {
        m_selection = new bool[m_itemCount];
        // Stops early if data runs out, leaving the remaining items false.
        for (int i = 0; i < m_itemCount && offset < data.Length; i++, offset++)
        {
            m_selection[i] = data[offset] != 0;
        }
        return offset;
    }

    public override object Clone()
    {
        // The array fields and the list block are reassigned on the clone from svq and afgf rather
        // than left as base.Clone set them.
        ComboBoxObject clone = (ComboBoxObject)base.Clone();
        clone.m_rawData = ListCopier.svq(m_rawData);
        clone.m_formulaTokens = ListCopier.svq(m_formulaTokens);
        clone.m_listData = m_listData.afgf();
        clone.m_selection = ListCopier.svq(m_selection);
        return clone;
    }

    public override int GetSize(ExcelVersion version)
    {
        // The formula length is rounded up to even, and 8 is added when it is non-zero: a 5-byte
        // formula gives 6 + 8 = 14.
        int size = DataValidationRecord.GetFormulasSize(m_formulaTokens, ExcelVersion.Version97to2003, false);
        if (size % 2 != 0)
        {
            size++;
        }
        if (size > 0)
        {
            size += 8;
        }
        if (!m_isShortRecord)
        {
            size += 6;
        }
        size += 8;
        if (aody == TObjType.otComboBox)
        {
            size += m_listData.afgh();
        }
        if (m_selection != null)
        {
            size += m_selection.Length;
        }
        return size;
    }

    protected override void WriteData(DataProvider provider, int offset)
    {
        byte[] formulaData;
        if (m_formulaTokens != null)
        {
            formulaData = FormulaUtil.cmt(m_formulaTokens, ExcelVersion.Version97to2003);
        }
        else
        {
            formulaData = new byte[0];
        }
        int formulaSize = formulaData.Length;
        // The block holds the length word, 4 zero bytes and the formula. An odd total gets one
        // 0xF0 pad byte so the block stays even, which matches the skip in ParseBody.
        int blockSize = formulaSize > 0 ? formulaSize + 2 + 4 : 0;
        bool needsPadding = blockSize % 2 != 0;
        if (needsPadding)
        {
            blockSize++;
        }
        provider.WriteInt16(offset, (short)blockSize);
        offset += 2;
        if (formulaSize > 0)
        {
            provider.WriteInt16(offset, (short)formulaSize);
            offset += 2;
            provider.WriteInt32(offset, 0);
            offset += 4;
            provider.WriteBytes(offset, formulaData);
            offset += formulaSize;
            if (needsPadding)
            {
                provider.WriteByte(offset, 0xf0);
                offset++;
            }
        }
        provider.WriteInt16(offset, (short)m_itemCount);
        offset += 2;
        provider.WriteInt16(offset, (short)m_selectedIndex);
        offset += 2;
        if (m_isShortRecord)
        {
            return;
        }
        provider.WriteInt16(offset, (short)m_flags);
        offset += 2;
        provider.WriteInt16(offset, (short)m_scrollOffset);
        offset += 2;
        if (aody == TObjType.otComboBox)
        {
            // The list block receives the current item count, and 2 for AutoFilter combos, before
            // afgc writes it, so edits to ItemCount or ComboType reach the output.
            m_listData.afgf((short)m_itemCount);
            if (ComboType == ExcelComboType.AutoFilter)
            {
                m_listData.afgd((short)2);
            }
            m_listData.afgc(provider, offset);
        }
        if (m_selection != null)
        {
            offset = WriteSelection(provider, offset);
        }
    }

    private int WriteSelection(DataProvider provider, int offset)
    {
        // One byte per item in item order, 1 when selected and 0 otherwise.
        for (int i = 0, count = m_selection.Length; i < count; i++, offset++)
        {
            provider.WriteByte(offset, (byte)(m_selection[i] ? 1 : 0));
        }
        return offset;
    }
}
