[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewItem)]
[System.CLSCompliant(false)]
internal partial class PivotViewItem : BiffDataRecord
{
    /// <summary>
    /// Holds a PivotViewKind2 value as a raw ushort; PivotViewKind and ViewKind cast between the
    /// two.
    /// </summary>
    private ushort viewKind;
    private ushort itemCount;
    /// <summary>
    /// The four flags are bits 0 to 3 of the same 16-bit word at offset 2 that also supplies
    /// itemCount.
    /// </summary>
    private bool bitFlag0;
    private bool bitFlag1;
    private bool bitFlag2;
    private bool bitFlag3;
    private ushort extraValue;
    /// <summary>
    /// 65535 marks a null name, and Deserialize then reads no string.
    /// </summary>
    private ushort nameLength;
    private string name;

    public PivotViewItem()
    {
    }

    public PivotViewItem(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotViewItem(int recordLength) : base(recordLength)
    {
    }

    public PivotViewItem.PivotViewKind2 PivotViewKind()
    {
        return (PivotViewItem.PivotViewKind2)viewKind;
    }

    public void ViewKind(PivotViewItem.PivotViewKind2 value)
    {
        viewKind = (ushort)value;
    }

    public ushort ItemCount()
    {
        return itemCount;
    }

    public bool BitFlag0()
    {
        return bitFlag0;
    }

    public void SetBitFlag0(bool value)
    {
        bitFlag0 = value;
    }

    public bool BitFlag1()
    {
        return bitFlag1;
    }

    public void SetBitFlag1(bool value)
    {
        bitFlag1 = value;
    }

    public bool BitFlag2()
    {
        return bitFlag2;
    }

    public void SetBitFlag2(bool value)
    {
        bitFlag2 = value;
    }

    public bool BitFlag3()
    {
        return bitFlag3;
    }

    public void SetBitFlag3(bool value)
    {
        bitFlag3 = value;
    }

    public ushort ExtraValue()
    {
        return extraValue;
    }

    public void SetExtraValue(ushort value)
    {
        extraValue = value;
    }

    public ushort NameLength()
    {
        return nameLength;
    }

    public string Name()
    {
        return name;
    }

    public void SetName(string value)
    {
        // Null stores the 65535 marker; a string over 65535 characters throws
        // ArgumentOutOfRangeException and neither field changes.
        if (value == null)
        {
            nameLength = 65535;
        }
        else if (value.Length <= 65535)
        {
            nameLength = (ushort)value.Length;
        }
        else
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        name = value;
    }

    public override void Deserialize()
    {
        // Fixed layout: kind at 0, count and flags at 2, extra value at 4, name length at 6, and
        // the name from 8.
        viewKind = GetUInt16(0);
        itemCount = GetUInt16(2);
        bitFlag0 = GetBit(2, 0);
        bitFlag1 = GetBit(2, 1);
        bitFlag2 = GetBit(2, 2);
        bitFlag3 = GetBit(2, 3);
        extraValue = GetUInt16(4);
        nameLength = GetUInt16(6);
        name = null;
        if (nameLength != 65535)
        {
            name = GetString(8, nameLength);
        }
    }

    public override void Serialize(MellaRio.ExcelVersion version)
    {
        // The fixed part is 8 bytes, and the byte count SetString returns for the name is added on
        // top.
        m_iLength = 8;
        RecordData = new byte[m_iLength];
        SetUInt16(0, viewKind);
        SetUInt16(2, itemCount);
        // The flag bits are written over the low bits of itemCount, which is why that word is
        // stored first.
        SetBit(2, bitFlag0, 0);
        SetBit(2, bitFlag1, 1);
        SetBit(2, bitFlag2, 2);
        SetBit(2, bitFlag3, 3);
        SetUInt16(4, extraValue);
        SetUInt16(6, nameLength);
        if (name != null)
        {
            m_iLength += SetString(8, name);
        }
    }
}
