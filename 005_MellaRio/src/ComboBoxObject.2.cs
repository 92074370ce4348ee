/*
 * Represents a list or combo box sub-record of a drawing object, decoding its body into fields and
 * encoding it back in the same layout. ReadBody walks the bytes in order: an optional
 * length-prefixed formula, item and column counts, then, unless the body ends there, flags, style,
 * link data for combo boxes and one selection byte per item for multi-select lists. The flag
 * properties pack several values into m_flags with masks and shifts, while SelectionType and
 * ItemCount keep the m_selection array in step with the list mode and size. GetRecordSize and
 * WriteBody follow the same field order, and WriteBody stops early for bodies that were read in
 * short form.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecord, ICloneable
{
    public byte[] RawData
    {
        get { return this.m_data; }
        set { this.m_data = value; }
    }

    public bool IsEnabled
    {
        // Unlike the other flag properties, this bit lives in the raw m_data buffer at the
        // position given by 10 and 3, not in m_flags, and SetBit changes that buffer in place.
        get { return BiffRecordRaw.GetBit(this.m_data, 10, 3); }
        set { BiffRecordRaw.SetBit(this.m_data, 10, value, 3); }
    }

    public int ItemCount
    {
        get { return this.m_itemCount; }
        set
        {
            // Returning early on an unchanged count keeps the existing selection array as it is.
            if (this.m_itemCount == value)
            {
                return;
            }
            this.m_itemCount = value;
            // The array is only resized in multi-select mode, where it is non-null. Growing from 3
            // to 5 items keeps the first 3 flags and leaves the 2 new ones false, and shrinking
            // drops the tail. BlockCopy works here because each bool takes one byte.
            if (this.m_selection != null)
            {
                bool[] previous = this.m_selection;
                this.m_selection = new bool[value];
                Buffer.BlockCopy(previous, 0, this.m_selection, 0, Math.Min(previous.Length, value));
            }
        }
    }

    public Ptg[] Formula
    {
        get { return this.m_formula; }
        set { this.m_formula = value; }
    }

    public int ColumnCount
    {
        get { return this.m_columnCount; }
        set { this.m_columnCount = value; }
    }

    public int Flags
    {
        get { return this.m_flags; }
        set { this.m_flags = value; }
    }

    public int Style
    {
        get { return this.m_style; }
        set { this.m_style = value; }
    }

    public ComboLinkData LinkData
    {
        get { return this.m_linkData; }
    }

    public bool HasComboType
    {
        get { return (this.m_flags & 1) != 0; }
        // Sets or clears only bit 0, since -2 is ~1.
        set { this.m_flags = value ? (this.m_flags | 1) : (this.m_flags & -2); }
    }

    public ExcelComboType ComboType
    {
        get
        {
            // Whenever bit 0 is clear the result is Regular, whatever the high byte holds.
            if (!this.HasComboType)
            {
                return ExcelComboType.Regular;
            }
            return (ExcelComboType)((this.m_flags & 0xff00) >> 8);
        }
        set
        {
            // The type takes bits 8 to 15, and -65281 is ~0xFF00, which clears them first. For
            // example, value 3 ORs in 0x0300, and bit 0 is then set because 3 is not Regular.
            int num = ((int)value) << 8;
            this.m_flags &= -65281;
            this.m_flags |= num;
            this.HasComboType = ExcelComboType.Regular != value;
        }
    }

    public bool HasEditBox
    {
        get { return (this.m_flags & 8) != 0; }
        set
        {
            if (value)
            {
                this.m_flags |= 8;
            }
            else
            {
                // -9 is ~8, so only bit 3 is cleared.
                this.m_flags &= -9;
            }
        }
    }

    public ExcelListSelectionType SelectionType
    {
        // The selection mode sits in bits 4 and 5 (mask 0x30).
        get { return (ExcelListSelectionType)((this.m_flags & 0x30) >> 4); }
        set
        {
            if (value == this.SelectionType)
            {
                return;
            }
            int num = ((int)value) << 4;
            // -49 is ~0x30, which clears the two mode bits before the new value is ORed in.
            this.m_flags &= -49;
            this.m_flags |= num;
            // Single mode keeps no per-item flags. Any other mode gets a fresh all-false array
            // sized to ItemCount, so earlier selections are lost when switching between
            // multi-select modes.
            if (value == ExcelListSelectionType.Single)
            {
                this.m_selection = null;
                return;
            }
            this.m_selection = new bool[this.ItemCount];
        }
    }

    public bool IsMultiSelect
    {
        get { return this.SelectionType != ExcelListSelectionType.Single; }
    }

    public ComboBoxObject() : base(TObjSubRecordType.ftLbsData)
    {
        this.m_linkData = new ComboLinkData();
        this.m_objectType = TObjType.otComboBox;
    }

    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data)
    {
        this.m_linkData = new ComboLinkData();
        this.m_objectType = TObjType.otComboBox;
    }

    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] data, TObjType objectType) : base(type)
    {
        this.m_linkData = new ComboLinkData();
        this.m_objectType = TObjType.otComboBox;
        this.Length = length;
        this.m_objectType = objectType;
        this.ReadBody(data);
    }

    protected override void ReadBody(byte[] data)
    {
        // The whole body is kept as a copy in m_data, which IsEnabled reads and writes later.
        this.m_data = (byte[]) data.Clone();
        int index = 0;
        // This leading value counts the bytes of the formula block that follow it, including any
        // padding byte, and zero means there is no formula.
        int formulaLength = BitConverter.ToInt16(data, index);
        index += 2;
        if (formulaLength > 0)
        {
            int size = BitConverter.ToInt16(data, index);
            index += 2;
            // This reads past a 4-byte field without using its value.
            BitConverter.ToInt32(data, index);
            index += 4;
            // The declared formula size is rejected if it is negative or runs past the end of the
            // data.
            if (size < 0 || size > data.Length - index)
            {
                throw new ArgumentOutOfRangeException("data");
            }
            byte[] buffer = new byte[size];
            Buffer.BlockCopy(this.m_data, index, buffer, 0, size);
            this.m_formula = FormulaUtil.ParseFormula(new ByteDataProvider(buffer), size, ExcelVersion.Version97to2003);
            // The jump uses the block length rather than the formula size so any padding byte is
            // skipped as well. A block length of 12 puts the item count at offset 14.
            index = formulaLength + 2;
        }
        this.m_itemCount = BitConverter.ToInt16(data, index);
        index += 2;
        this.m_columnCount = BitConverter.ToInt16(data, index);
        index += 2;
        // A body that ends after the column count is marked short, so WriteBody and GetRecordSize
        // later leave out flags, style and everything after them.
        if (index >= data.Length)
        {
            this.m_isShort = true;
            return;
        }
        this.m_flags = BitConverter.ToInt16(data, index);
        index += 2;
        this.m_style = BitConverter.ToInt16(data, index);
        index += 2;
        if (this.m_objectType == TObjType.otComboBox)
        {
            index = this.m_linkData.Parse(new ByteDataProvider(data), index);
        }
        // IsMultiSelect depends on the flags read just above, so this check has to come after
        // them.
        if (this.IsMultiSelect)
        {
            index = this.ReadSelection(data, index);
        }
    }

    private int ReadSelection(byte[] data, int offset)
    {
        // Negative counts become an empty array. If the data ends early, the remaining flags stay
        // false.
        this.m_selection = new bool[Math.Max(this.m_itemCount, 0)];
        for (int i = 0; i < this.m_itemCount && offset < data.Length; i++)
        {
            this.m_selection[i] = data[offset] != 0;
            offset++;
        }
        return offset;
    }

    private void ThrowNotSupported(byte[] data, int offset)
    {
        throw new Exception(RecordTableEnumerator.DecryptString("${7\x001DS/_D=7t#<i/T̓ߴ.\a;V\"&B]", 3));
    }

    public override object Clone()
    {
        ComboBoxObject data2 = (ComboBoxObject) base.Clone();
        // Arrays and link data are copied so that changes made through the clone leave the
        // original untouched.
        data2.m_data = ListCopier.CloneArray(this.m_data);
        data2.m_formula = ListCopier.CloneArray(this.m_formula);
        data2.m_linkData = this.m_linkData.Clone();
        data2.m_selection = ListCopier.CloneArray(this.m_selection);
        return data2;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // The formula size is rounded up to even, then 8 bytes are added for the block's header
        // fields when a formula is present. For example, a 5-byte formula becomes 6 and then 14.
        int num = FormulaSizer.GetFormulaSize(this.m_formula, ExcelVersion.Version97to2003, false);
        if (num % 2 != 0)
        {
            num++;
        }
        if (num > 0)
        {
            num += 8;
        }
        if (!this.m_isShort)
        {
            num += 6;
        }
        num += 8;
        // Link data and selection bytes add their own sizes only when WriteBody would also write
        // them.
        if (this.m_objectType == TObjType.otComboBox)
        {
            num += this.m_linkData.GetStoreSize();
        }
        if (this.m_selection != null)
        {
            num += this.m_selection.Length;
        }
        return num;
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        byte[] arrayData = (this.m_formula != null)
            ? FormulaUtil.FormulaToBytes(this.m_formula, ExcelVersion.Version97to2003)
            : new byte[0];
        int length = arrayData.Length;
        // The block length counts the 2-byte size and the 4-byte field plus the formula, then is
        // rounded up to even. A 5-byte formula gives 11, rounded to 12, and a pad byte 240 follows
        // the formula.
        int totalLength = (length > 0) ? (length + 2 + 4) : 0;
        bool isOdd = (totalLength % 2) != 0;
        if (isOdd)
        {
            totalLength++;
        }
        provider.WriteInt16(offset, (short) totalLength);
        offset += 2;
        if (length > 0)
        {
            provider.WriteInt16(offset, (short) length);
            offset += 2;
            provider.WriteInt32(offset, 0);
            offset += 4;
            provider.WriteBytes(offset, arrayData);
            offset += length;
            if (isOdd)
            {
                provider.WriteByte(offset, 240);
                offset++;
            }
        }
        provider.WriteInt16(offset, (short) this.m_itemCount);
        offset += 2;
        provider.WriteInt16(offset, (short) this.m_columnCount);
        offset += 2;
        if (this.m_isShort)
        {
            return;
        }
        provider.WriteInt16(offset, (short) this.m_flags);
        offset += 2;
        provider.WriteInt16(offset, (short) this.m_style);
        offset += 2;
        if (this.m_objectType == TObjType.otComboBox)
        {
            // The item count is copied into the link data right before serializing, so a changed
            // ItemCount is reflected there too.
            this.m_linkData.SetItemCount((short) this.m_itemCount);
            if (this.ComboType == ExcelComboType.AutoFilter)
            {
                this.m_linkData.SetFlags((short) 2);
            }
            this.m_linkData.Serialize(provider, offset);
        }
        if (this.m_selection != null)
        {
            offset = this.WriteSelection(provider, offset);
        }
    }

    private int WriteSelection(DataProvider provider, int offset)
    {
        int length = this.m_selection.Length;
        for (int i = 0; i < length; i++)
        {
            byte value = this.m_selection[i] ? ((byte) 1) : ((byte) 0);
            provider.WriteByte(offset, value);
            offset++;
        }
        return offset;
    }

    static ComboBoxObject()
    {
        // This static constructor runs once before the type is first used and fills the shared
        // s_defaultData array.
        s_defaultData = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 20, 0, 0xa2, 0 };
    }
}
