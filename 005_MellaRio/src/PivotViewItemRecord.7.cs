/*
 * Holds one PivotViewItem BIFF record: an item type, an options word whose low four bits are also
 * exposed as separate flags, a parent index, and an optional item name with its length. ReadData
 * fills everything from fixed offsets, and WriteData writes the same 8-byte header followed by the
 * name. A length word of 0xFFFF marks a missing name, and the length changes only through the
 * ItemName setter or ReadData.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// PivotViewItem record
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.PivotViewItem)]
internal partial class PivotViewItemRecord : RawDataRecord
{
    #region Fields
    ushort m_itemType;
    ushort m_options;
    bool m_isDefault;
    bool m_isDrillable;
    bool m_isFiltered;
    bool m_isCalculated;
    ushort m_parentIndex;
    ushort m_itemCount;
    string m_itemName;
    #endregion

    #region Constructors
    public PivotViewItemRecord()
    {
    }

    public PivotViewItemRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotViewItemRecord(int size) : base(size)
    {
    }
    #endregion

    #region Methods
    public ItemTypes ItemType
    {
        get { return (ItemTypes)m_itemType; }
        set { m_itemType = (ushort)value; }
    }

    /// <summary>
    /// Read-only; setting a flag property does not change this value, and WriteData writes it first
    /// and then writes the flags over its low bits.
    /// </summary>
    public ushort Options
    {
        get { return m_options; }
    }

    public bool IsDefault
    {
        get { return m_isDefault; }
        set { m_isDefault = value; }
    }

    public bool IsDrillable
    {
        get { return m_isDrillable; }
        set { m_isDrillable = value; }
    }

    public bool IsFiltered
    {
        get { return m_isFiltered; }
        set { m_isFiltered = value; }
    }

    public bool IsCalculated
    {
        get { return m_isCalculated; }
        set { m_isCalculated = value; }
    }

    public ushort ParentIndex
    {
        get { return m_parentIndex; }
        set { m_parentIndex = value; }
    }

    public ushort ItemCount
    {
        get { return m_itemCount; }
    }

    public string ItemName
    {
        get { return m_itemName; }
        set
        {
            // Null stores the 0xFFFF marker, and a name longer than 0xFFFF characters is rejected
            // before any field changes. Otherwise the length is the character count, so "Total"
            // gives 5.
            if (value == null)
                m_itemCount = 0xFFFF;
            else if (value.Length > 0xFFFF)
                throw new ArgumentOutOfRangeException("value");
            else
                m_itemCount = (ushort)value.Length;
            m_itemName = value;
        }
    }

    /// <summary>
    /// Parse record's data.
    /// </summary>
    public override void ReadData()
    {
        m_itemType = ReadUInt16(0);
        m_options = ReadUInt16(2);
        // The flags are bits 0 to 3 of the same word at offset 2 that Options holds.
        m_isDefault = ReadBit(2, 0);
        m_isDrillable = ReadBit(2, 1);
        m_isFiltered = ReadBit(2, 2);
        m_isCalculated = ReadBit(2, 3);
        m_parentIndex = ReadUInt16(4);
        m_itemCount = ReadUInt16(6);
        // The name is cleared first so that a record reread with the 0xFFFF marker does not keep
        // an old name.
        m_itemName = null;
        if (m_itemCount != 0xFFFF)
            m_itemName = ReadChars(8, m_itemCount);
    }

    /// <summary>
    /// Serialize record's data.
    /// </summary>
    public override void WriteData(ExcelVersion version)
    {
        m_iLength = 8;
        Data = new byte[m_iLength];

        WriteUInt16(0, m_itemType);
        WriteUInt16(2, m_options);
        // The flag bits are written after the options word, so they override whatever bits 0 to 3
        // of Options held.
        WriteBit(2, m_isDefault, 0);
        WriteBit(2, m_isDrillable, 1);
        WriteBit(2, m_isFiltered, 2);
        WriteBit(2, m_isCalculated, 3);
        WriteUInt16(4, m_parentIndex);
        WriteUInt16(6, m_itemCount);

        if (m_itemName != null)
            m_iLength += WriteAsciiString(8, m_itemName);
    }
    #endregion
}
