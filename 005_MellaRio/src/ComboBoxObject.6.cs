/*
 * Models a list or combo box object sub-record. ReadContent turns the raw bytes into formula
 * tokens, an item count, a drop-down line count, two flag words, a list-data block and optional
 * per-item selection bytes, and WriteContent writes the same fields back in that order. The flags
 * word packs several settings: bit 0 is displayed, bit 3 is filtered, bits 4-5 are the selection
 * type and bits 8-15 are the combo type. A selection array exists only when the selection type is
 * not Single, and the ItemCount and SelectionType setters keep it in step.
 */
using System;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecord, ICloneable
{
    public byte[] RawData
    {
        get
        {
            return rawData;
        }
        set
        {
            rawData = value;
        }
    }
    public bool IsLocked
    {
        get
        {
            // Reads from rawData rather than from the flags field, so it needs ReadContent or the
            // RawData setter to have supplied a buffer first.
            return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBit(rawData, 10, 3);
        }
        set
        {
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBit(rawData, 10, value, 3);
        }
    }
    public int ItemCount
    {
        get
        {
            return itemCount;
        }
        set
        {
            if (itemCount == value)
                return;
            itemCount = value;
            // Resizes the selection array only when one exists. BlockCopy counts bytes, and a bool
            // occupies one byte, so the count equals the number of elements: shrinking from 5 to 3
            // keeps the first three entries, and growing from 3 to 5 adds two false entries.
            if (selectedItems != null)
            {
                bool[] oldItems = selectedItems;
                selectedItems = new bool[value];
                System.Buffer.BlockCopy(oldItems, 0, selectedItems, 0, Math.Min(oldItems.Length, value));
            }
        }
    }
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] FormulaTokens
    {
        get
        {
            return formulaTokens;
        }
        set
        {
            formulaTokens = value;
        }
    }
    public int DropDownLines
    {
        get
        {
            return dropDownLines;
        }
        set
        {
            dropDownLines = value;
        }
    }
    public int Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }
    public int ExtraFlags
    {
        get
        {
            return extraFlags;
        }
        set
        {
            extraFlags = value;
        }
    }
    public LbsDataBlock LbsData
    {
        get
        {
            return lbsData;
        }
    }
    public bool IsDisplayed
    {
        get
        {
            return (flags & 0x1) != 0;
        }
        set
        {
            flags = (value ? flags | 0x1 : flags & ~0x1);
        }
    }
    public MellaRio.ExcelComboType ComboType
    {
        get
        {
            // When the displayed bit is clear, this returns Regular whatever bits 8-15 hold.
            if (!IsDisplayed)
                return MellaRio.ExcelComboType.Regular;
            return (MellaRio.ExcelComboType)((flags & 0xff00) >> 8);
        }
        set
        {
            int shifted = (int)value << 8;
            flags &= ~0xff00;
            flags |= shifted;
            // Keeps the displayed bit consistent with the stored type, so that any type other than
            // Regular reads back through the getter.
            IsDisplayed = !(value == MellaRio.ExcelComboType.Regular);
        }
    }
    public bool IsFiltered
    {
        get
        {
            return (flags & 0x8) != 0;
        }
        set
        {
            if (value)
                flags |= 0x8;
            else
                flags &= ~0x8;
        }
    }
    public ExcelListSelectionType SelectionType
    {
        get
        {
            // Bits 4-5 give the selection type; for example, flags 0x20 yields 2.
            return (ExcelListSelectionType)((flags & 0x30) >> 4);
        }
        set
        {
            if (value == SelectionType)
                return;
            // Changing the type discards the existing selections: Single drops the array, and any
            // other type allocates a new all-false array of ItemCount entries.
            if (value == ExcelListSelectionType.Single)
                selectedItems = null;
            else
                selectedItems = new bool[ItemCount];
            int shifted = (int)value << 4;
            flags &= ~0x30;
            flags |= shifted;
        }
    }
    public bool AllowsMultipleSelection
    {
        get
        {
            return SelectionType != ExcelListSelectionType.Single;
        }
    }
    public ComboBoxObject() : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftLbsData)
    {
        lbsData = new LbsDataBlock();
        objType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
    }
    public ComboBoxObject(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data)
    {
        lbsData = new LbsDataBlock();
        objType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
    }
    public ComboBoxObject(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] data, MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType objectType) : base(type)
    {
        lbsData = new LbsDataBlock();
        // objType is first set to the combo box type and then overwritten with the caller's
        // objectType before the data is read, so ReadContent's checks see the caller's type.
        objType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
        dlb(length);
        objType = objectType;
        __n5feceb66ffc86f38d952786c(data);
    }
    protected override void ReadContent(byte[] data)
    {
        rawData = (byte[])data.Clone();
        int offset = 0;
        // The first field is the byte size of the formula block that follows it; zero means there
        // is no formula.
        int formulaSize = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        if (formulaSize > 0)
        {
            int tokensSize = System.BitConverter.ToInt16(data, offset);
            offset += 2;
            // Skips a four-byte field without using its value.
            System.BitConverter.ToInt32(data, offset);
            offset += 4;
            byte[] dataStorage = new byte[tokensSize];
            System.Buffer.BlockCopy(rawData, offset, dataStorage, 0, tokensSize);
            formulaTokens = MellaRio.Core.Spreadsheet.FormulaUtil.bagl(new ByteArrayDataProvider(dataStorage), tokensSize, MellaRio.ExcelVersion.Version97to2003);
            // Jumps past the whole formula block, including any padding byte. For example, 5 token
            // bytes give a block size of 12, the tokens end at offset 13, and the next field
            // starts at offset 14.
            offset = formulaSize + 2;
        }
        itemCount = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        dropDownLines = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        // A record that ends after the drop-down line count is flagged as isParsed. GetRecordSize
        // and WriteContent then treat it as the short layout.
        if (offset >= data.Length)
        {
            isParsed = true;
            return;
        }
        flags = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        extraFlags = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        if (objType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
        {
            // The list-data block is read only for combo box objects; its reader returns the
            // offset just past the block.
            offset = lbsData.acgu(new ByteArrayDataProvider(data), offset);
        }
        // Selection bytes are present only when the selection type decoded from flags is not
        // Single.
        if (AllowsMultipleSelection)
        {
            offset = ReadSelectedItems(data, offset);
        }
    }
    private int ReadSelectedItems(byte[] data, int offset)
    {
        selectedItems = new bool[itemCount];
        // Stops at the end of the data, so any items missing from the buffer stay unselected.
        for (int i = 0; i < itemCount && offset < data.Length; i++)
        {
            selectedItems[i] = !(data[offset] == 0);
            offset++;
        }
        return offset;
    }
    public override object Clone()
    {
        // Reassigns each array and the list-data block on the copy returned by base.Clone, so that
        // the copy does not keep the original's references.
        ComboBoxObject clone = (ComboBoxObject)base.Clone();
        clone.rawData = ArrayCloner.qox(rawData);
        clone.formulaTokens = ArrayCloner.qox(formulaTokens);
        clone.lbsData = lbsData.acgs();
        clone.selectedItems = ArrayCloner.qox(selectedItems);
        return clone;
    }
    public override int GetRecordSize(MellaRio.ExcelVersion version)
    {
        int num = FormulaSizer.awmh(formulaTokens, MellaRio.ExcelVersion.Version97to2003, false);
        // Rounds the formula part up to an even length and then adds 8 when a formula exists. For
        // example, a token size of 5 becomes 6 and then 14, which is the 2-byte size field plus
        // the 12-byte block WriteContent emits.
        if ((num % 2) != 0)
            num++;
        if (num > 0)
            num += 8;
        if (!isParsed)
            num += 6;
        // Counts the item count, the drop-down lines and the two flag words, two bytes each.
        num += 8;
        if (objType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
            num += lbsData.acgw();
        // Each selection takes one byte.
        if (selectedItems != null)
            num += selectedItems.Length;
        return num;
    }
    protected override void WriteContent(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        byte[] formulaData;
        int num;
        int num2;
        if (formulaTokens == null)
        {
            formulaData = new byte[0];
        }
        else
        {
            formulaData = MellaRio.Core.Spreadsheet.FormulaUtil.bagl(formulaTokens, MellaRio.ExcelVersion.Version97to2003);
        }
        num = formulaData.Length;
        // The block size covers the 2-byte token length, the 4-byte field and the tokens, and it
        // is rounded up to an even value.
        num2 = num > 0 ? num + 2 + 4 : 0;
        bool needsPadding = (num2 % 2) != 0;
        if (needsPadding)
        {
            num2++;
        }
        provider.WriteInt16(offset, (short)num2);
        offset += 2;
        if (num > 0)
        {
            provider.WriteInt16(offset, (short)num);
            offset += 2;
            provider.WriteInt32(offset, 0);
            offset += 4;
            provider.WriteBytes(offset, formulaData);
            offset += num;
            if (needsPadding)
            {
                // The padding byte after the tokens keeps the item count at an even offset,
                // matching the rounded size written above.
                provider.WriteByte(offset, 0xF0);
                offset++;
            }
        }
        provider.WriteInt16(offset, (short)itemCount);
        offset += 2;
        provider.WriteInt16(offset, (short)dropDownLines);
        offset += 2;
        // Short-layout records stop here, mirroring the early return in ReadContent.
        if (isParsed)
            return;
        provider.WriteInt16(offset, (short)flags);
        offset += 2;
        provider.WriteInt16(offset, (short)extraFlags);
        offset += 2;
        if (objType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
        {
            // Passes the current item count to the list-data block before the block is written,
            // and an AutoFilter combo also passes 2.
            lbsData.acgt((short)itemCount);
            if (ComboType == MellaRio.ExcelComboType.AutoFilter)
            {
                lbsData.acgs((short)2);
            }
            lbsData.acgs(provider, offset);
        }
        if (selectedItems != null)
        {
            offset = WriteSelectedItems(provider, offset);
        }
    }
    private int WriteSelectedItems(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        int index = 0;
        int count = selectedItems.Length;
        while (index < count)
        {
            // Writes one byte per item, 1 for selected and 0 otherwise, in item order.
            byte value = selectedItems[index] ? (byte)1 : (byte)0;
            provider.WriteByte(offset, value);
            index++;
            offset++;
        }
        return offset;
    }

    static ComboBoxObject()
    {
        // Runs once, before the type is first used, and sets the shared defaultHeader used by all
        // instances.
        defaultHeader = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 0x14, 0, 0xA2, 0 };
    }
}
