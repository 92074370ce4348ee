/*
 * Holds one pivot view item as a fixed 8-byte block followed by an optional name. ReadFrom decodes
 * the type, index, four flag bits, order index and name length from the raw data, and reads the
 * name only when the length is not 0xFFFF. WriteTo rebuilds the same layout into a fresh buffer.
 * SetName keeps the stored length consistent with the name, using 0xFFFF for a null name.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Paraent Pivot View item class.
/// Express a field or an item in the Pivot Table.
/// </summary>
[BiffRecordType(TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord : BiffRecordBase2
{
    #region Constructors

    public PivotViewItemRecord()
    { }

    public PivotViewItemRecord(Stream iStream, out Int32 recordLength)
        : base(iStream, out recordLength)
    { }

    public PivotViewItemRecord(int dataSize)
        : base(dataSize)
    { }

    #endregion

    #region Properties

    /// <summary>
    /// Specified the type.
    /// </summary>
    [SpecialName]
    public ItemTypes GetItemType()
    {
        return (ItemTypes)m_itmType;
    }

    [SpecialName]
    public void SetItemType(ItemTypes value)
    {
        m_itmType = (UInt16)value;
    }

    [SpecialName]
    public UInt16 GetItemIndex()
    {
        return m_itemIndex;
    }

    [SpecialName]
    public bool IsDefault()
    {
        return m_fDefault;
    }

    [SpecialName]
    public void SetDefault(bool value)
    {
        m_fDefault = value;
    }

    /// <summary>
    /// When This Field is 1, the item or the field is hidden entirely.
    /// </summary>
    [SpecialName]
    public bool IsHidden()
    {
        return m_fHidden;
    }

    [SpecialName]
    public void SetHidden(bool value)
    {
        m_fHidden = value;
    }

    [SpecialName]
    public bool IsDetailHidden()
    {
        return m_fHideDetail;
    }

    [SpecialName]
    public void SetDetailHidden(bool value)
    {
        m_fHideDetail = value;
    }

    [SpecialName]
    public bool IsCalculated()
    {
        return m_fCalculated;
    }

    [SpecialName]
    public void SetCalculated(bool value)
    {
        m_fCalculated = value;
    }

    [SpecialName]
    public UInt16 GetOrderIndex()
    {
        return m_orderIndex;
    }

    [SpecialName]
    public void SetOrderIndex(UInt16 value)
    {
        m_orderIndex = value;
    }

    /// <summary>
    /// Specified the length of the item name.
    /// when it is 0xFFFF, the item has no name of its own.
    /// </summary>
    [SpecialName]
    public UInt16 GetNameLength()
    {
        return m_wNameLen;
    }

    [SpecialName]
    public string GetName()
    {
        return m_strName;
    }

    [SpecialName]
    public void SetName(string value)
    {
        // A null name is stored as length 0xFFFF, and longer names throw. Any other name of up to
        // 0xFFFF characters records its actual length.
        const int defNullNameLength = 0xFFFF;

        if (value == null)
        {
            m_wNameLen = defNullNameLength;
        }
        else
        {
            if (value.Length > defNullNameLength)
                throw new ArgumentOutOfRangeException("value.Length", "Value cannot be greater DataItemRecord.DEF_NULL_NAME_LENGTH");

            m_wNameLen = (ushort)value.Length;
        }

        m_strName = value;
    }

    #endregion

    #region Methods

    #region Public

    public override void ReadFrom()
    {
        m_itmType = ReadUInt16(0);
        m_itemIndex = ReadUInt16(2);
        // The four flags are bits 0 to 3 of the same 16-bit value at offset 2 that supplies the
        // item index.
        m_fDefault = GetBit(2, 0);
        m_fHidden = GetBit(2, 1);
        m_fHideDetail = GetBit(2, 2);
        m_fCalculated = GetBit(2, 3);
        m_orderIndex = ReadUInt16(4);
        m_wNameLen = ReadUInt16(6);

        // The name is reset first, so a record without its own name does not keep one from an
        // earlier read.
        m_strName = null;

        if (m_wNameLen != 65535)
        {
            m_strName = ReadUnicodeString(8, m_wNameLen);
        }
    }

    public override void WriteTo(ExcelVersion version)
    {
        m_iLength = 8;
        // The buffer is recreated at the 8-byte fixed size on every write, which discards earlier
        // raw bytes.
        m_arrRawData = new byte[m_iLength];

        WriteUInt16(0, m_itmType);
        WriteUInt16(2, m_itemIndex);
        // These bits are written to offset 2 after the index is written there, so they override
        // the index's low four bits. Writing them first would lose the flags to the index.
        WriteBit(2, m_fDefault, 0);
        WriteBit(2, m_fHidden, 1);
        WriteBit(2, m_fHideDetail, 2);
        WriteBit(2, m_fCalculated, 3);
        WriteUInt16(4, m_orderIndex);
        WriteUInt16(6, m_wNameLen);

        // A null name writes nothing after the header, and the length stays 8. Otherwise
        // WriteString's returned byte count is added to the length.
        if (m_strName != null)
        {
            m_iLength += WriteString(8, m_strName);
        }
    }
    #endregion

    #endregion
}
