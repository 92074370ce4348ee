/*
 * Reads, edits, clones and writes a list-box or combo-box data sub-record. A record consists of an
 * optional formula block, item count, formula length, a 16-bit flags word, a second value, list
 * data for combo boxes, and one byte per item for selection states. The flags word packs an enable
 * bit (bit 0), an editable bit (bit 3), the selection type (bits 4-5) and the combo type (bits
 * 8-15). The selectedStates array is kept in step by SetItemCount and SetSelectionType and is read
 * and written only when it exists. isParsed is set when a parsed buffer ends right after the
 * formula length, and the writer then stops at the same point.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecord, ICloneable
{
    public byte[] GetRawData()
    {
        return rawData;
    }

    public void SetRawData(byte[] value)
    {
        rawData = value;
    }

    /// <summary>
    /// Reads from rawData rather than flags, and WriteRecordData never reads rawData, so this bit
    /// reflects only the stored copy of the parsed bytes.
    /// </summary>
    public bool GetIsLocked()
    {
        return BiffRecordRaw.GetBit(rawData, 10, 3);
    }

    public void SetIsLocked(bool value)
    {
        BiffRecordRaw.SetBit(rawData, 10, value, 3);
    }

    public int GetItemCount()
    {
        return itemCount;
    }

    public void SetItemCount(int value)
    {
        // Returning early on an unchanged count keeps existing selection states from being
        // reallocated.
        if (itemCount == value)
        {
            return;
        }
        itemCount = value;
        if (selectedStates == null)
        {
            return;
        }
        bool[] oldStates = selectedStates;
        selectedStates = new bool[value];
        // Keeps the leading states. For example, going from 5 to 3 items keeps the first 3, and
        // going from 5 to 7 keeps all 5 and leaves the 2 new entries false.
        Buffer.BlockCopy(oldStates, 0, selectedStates, 0, Math.Min(oldStates.Length, value));
    }

    public Ptg[] GetFormulaTokens()
    {
        return formulaTokens;
    }

    public void SetFormulaTokens(Ptg[] value)
    {
        formulaTokens = value;
    }

    public int GetFormulaLength()
    {
        return formulaLength;
    }

    public void SetFormulaLength(int value)
    {
        formulaLength = value;
    }

    public int GetFlags()
    {
        return flags;
    }

    public void SetFlags(int value)
    {
        flags = value;
    }

    public int GetSecondValue()
    {
        return secondValue;
    }

    public void SetSecondValue(int value)
    {
        secondValue = value;
    }

    public ListDataBlock GetListData()
    {
        return listData;
    }

    public bool GetIsEnabled()
    {
        return (flags & 1) != 0;
    }

    public void SetIsEnabled(bool value)
    {
        if (value)
        {
            flags |= 1;
        }
        else
        {
            flags &= ~1;
        }
    }

    public ExcelComboType GetComboType()
    {
        // With the enable bit clear, the type bits are ignored.
        if (!GetIsEnabled())
        {
            return ExcelComboType.Regular;
        }
        return (ExcelComboType)((flags & 0xFF00) >> 8);
    }

    public void SetComboType(ExcelComboType value)
    {
        // For example, type value 3 gives 0x0300, and SetIsEnabled then adds bit 0, so flags end
        // up holding 0x0301 in those bits.
        int shifted = (int)value << 8;
        flags &= ~0xFF00;
        flags |= shifted;
        SetIsEnabled(value != ExcelComboType.Regular);
    }

    public bool GetIsEditable()
    {
        return (flags & 0x8) != 0;
    }

    public void SetIsEditable(bool value)
    {
        if (value)
        {
            flags |= 0x8;
        }
        else
        {
            flags &= ~0x8;
        }
    }

    public ExcelListSelectionType GetSelectionType()
    {
        // Mask 48 is 0x30, so only bits 4 and 5 are read.
        return (ExcelListSelectionType)((flags & 48) >> 4);
    }

    public void SetSelectionType(ExcelListSelectionType value)
    {
        // Skipping an unchanged type keeps the current selection states.
        if (value == GetSelectionType())
        {
            return;
        }
        int shifted = (int)value << 4;
        flags &= ~48;
        flags |= shifted;
        // Any type other than Single gets a fresh all-false array sized to the item count, which
        // discards previous states. Single drops the array, so no state bytes are written.
        if (value != ExcelListSelectionType.Single)
        {
            selectedStates = new bool[GetItemCount()];
        }
        else
        {
            selectedStates = null;
        }
    }

    public bool GetIsSingleSelection()
    {
        // Returns true when the selection type is anything other than Single. Parsing uses this to
        // decide whether state bytes follow.
        return GetSelectionType() != ExcelListSelectionType.Single;
    }

    public ComboBoxObject() : base(TObjSubRecordType.ftLbsData)
    {
        listData = new ListDataBlock();
        objectType = TObjType.otComboBox;
    }

    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] buffer) : base(type, length, buffer)
    {
        listData = new ListDataBlock();
        objectType = TObjType.otComboBox;
    }

    /// <summary>
    /// objectType is overwritten with objType before ParseRecordData runs, because parsing reads
    /// objectType to decide whether list data is present.
    /// </summary>
    public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] buffer, TObjType objType) : base(type)
    {
        listData = new ListDataBlock();
        objectType = TObjType.otComboBox;
        hiw(length);
        objectType = objType;
        ParseRecordData(buffer);
    }

    protected override void ParseRecordData(byte[] data)
    {
        rawData = (byte[])data.Clone();
        int offset = 0;
        // The block size counts the formula-size field, the 4 skipped bytes, the formula and any
        // padding. Jumping to formulaBlockSize + 2 below therefore lands past the padding byte.
        int formulaBlockSize = BitConverter.ToInt16(data, offset);
        offset += 2;
        if (formulaBlockSize > 0)
        {
            int formulaSize = BitConverter.ToInt16(data, offset);
            offset += 2;
            BitConverter.ToInt32(data, offset);
            offset += 4;
            // This rejects a negative size or one that runs past the buffer before any bytes are
            // copied.
            if (formulaSize < 0 || formulaSize > data.Length - offset)
            {
                ThrowInvalidData(data, offset);
            }
            byte[] formulaBytes = new byte[formulaSize];
            Buffer.BlockCopy(rawData, offset, formulaBytes, 0, formulaSize);
            formulaTokens = FormulaUtil.cij(new ByteArrayDataProvider(formulaBytes), formulaSize, ExcelVersion.Version97to2003);
            offset = formulaBlockSize + 2;
        }
        itemCount = BitConverter.ToInt16(data, offset);
        offset += 2;
        formulaLength = BitConverter.ToInt16(data, offset);
        offset += 2;
        // A buffer that ends here is marked as parsed. WriteRecordData then emits only the fields
        // read so far.
        if (offset >= data.Length)
        {
            isParsed = true;
            return;
        }
        flags = BitConverter.ToInt16(data, offset);
        offset += 2;
        secondValue = BitConverter.ToInt16(data, offset);
        offset += 2;
        if (objectType == TObjType.otComboBox)
        {
            offset = listData.alvm(new ByteArrayDataProvider(data), offset);
        }
        if (GetIsSingleSelection())
        {
            offset = ParseSelectedStates(data, offset);
        }
    }

    private int ParseSelectedStates(byte[] data, int offset)
    {
        // A negative count cannot size an array, so it is rejected.
        if (itemCount < 0)
        {
            ThrowInvalidData(data, offset);
        }
        selectedStates = new bool[itemCount];
        // Reading stops at the end of the buffer. Any items without a byte stay false.
        for (int index = 0; index < itemCount && offset < data.Length; index++)
        {
            selectedStates[index] = data[offset] != 0;
            offset++;
        }
        return offset;
    }

    /// <summary>
    /// This method always throws. It is called for sizes or counts that do not fit the buffer.
    /// </summary>
    private void ThrowInvalidData(byte[] data, int offset)
    {
        throw new Exception(FilePassRecord.b("", 0));
    }

    public override object CloneRecord()
    {
        // The arrays and listData are replaced on the clone with copies made by ArrayCopier.ezz
        // and listData.alvo.
        ComboBoxObject clone = (ComboBoxObject)base.Clone();
        clone.rawData = ArrayCopier.ezz(rawData);
        clone.formulaTokens = ArrayCopier.ezz(formulaTokens);
        clone.listData = listData.alvo();
        clone.selectedStates = ArrayCopier.ezz(selectedStates);
        return clone;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        int size = ValidationRecord.GetFormulaSize(formulaTokens, ExcelVersion.Version97to2003, false);
        // The formula length is rounded up to even to match the padding byte the writer adds. For
        // example, a 5-byte formula counts as 6, and then adding 8 gives 14.
        if (size % 2 != 0)
        {
            size++;
        }
        if (size > 0)
        {
            size += 8;
        }
        if (!isParsed)
        {
            size += 6;
        }
        size += 8;
        if (objectType == TObjType.otComboBox)
        {
            size += listData.alvq();
        }
        if (selectedStates != null)
        {
            size += selectedStates.Length;
        }
        return size;
    }

    protected override void WriteRecordData(DataProvider provider, int offset)
    {
        byte[] formulaBytes = formulaTokens != null
            ? FormulaUtil.cij(formulaTokens, ExcelVersion.Version97to2003)
            : new byte[0];
        int formulaSize = formulaBytes.Length;
        // For example, a 5-byte formula gives 5 + 2 + 4 = 11. That is odd, so the block becomes 12
        // and one 0xF0 pad byte is written after the formula.
        int blockSize = formulaSize > 0 ? formulaSize + 2 + 4 : 0;
        bool needsPadding = blockSize % 2 != 0;
        if (needsPadding)
        {
            blockSize++;
        }
        // A zero block size is written when there is no formula. The reader then skips straight to
        // the item count.
        provider.WriteInt16(offset, (short)blockSize);
        offset += 2;
        if (formulaSize > 0)
        {
            provider.WriteInt16(offset, (short)formulaSize);
            offset += 2;
            provider.WriteInt32(offset, 0);
            offset += 4;
            if (formulaSize > 0)
            {
                provider.WriteBytes(offset, formulaBytes);
                offset += formulaSize;
            }
            if (needsPadding)
            {
                provider.WriteByte(offset, 0xF0);
                offset++;
            }
        }
        provider.WriteInt16(offset, (short)itemCount);
        offset += 2;
        provider.WriteInt16(offset, (short)formulaLength);
        offset += 2;
        if (isParsed)
        {
            return;
        }
        provider.WriteInt16(offset, (short)flags);
        offset += 2;
        provider.WriteInt16(offset, (short)secondValue);
        offset += 2;
        if (objectType == TObjType.otComboBox)
        {
            // Before the list data is written, it is given the current item count, and for
            // AutoFilter combos it is also passed the value 2.
            listData.alvo((short)itemCount);
            if (GetComboType() == ExcelComboType.AutoFilter)
            {
                listData.alvm((short)2);
            }
            listData.alvl(provider, offset);
        }
        if (selectedStates != null)
        {
            offset = WriteSelectedStates(provider, offset);
        }
    }

    private int WriteSelectedStates(DataProvider provider, int offset)
    {
        for (int index = 0; index < selectedStates.Length; index++)
        {
            provider.WriteByte(offset, (byte)(selectedStates[index] ? 1 : 0));
            offset++;
        }
        return offset;
    }

    /// <summary>
    /// Fills the shared defaultTemplate once, before the type is first used.
    /// </summary>
    static ComboBoxObject()
    {
        defaultTemplate = new byte[] { 0x00, 0x00, 0x08, 0x00, 0x04, 0x00, 0x01, 0x03, 0x00, 0x00, 0x02, 0x00, 0x14, 0x00, 0xA2, 0x00 };
    }
}
