using System;
using System.IO;

/// <summary>
/// Specifies a PivotViewItem record.
/// </summary>
[RecordTypeAttribute2(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord : BiffRecordBase
{
    #region DefineConstructors
    /// <summary>
    /// Creates a new record object.
    /// </summary>
    public PivotViewItemRecord()
    {
    }

    /// <summary>
    /// Creates a new record object.
    /// </summary>
    /// <param name="stream">Input stream to read record from.</param>
    /// <param name="bytesLeft">[out] Number of bytes left in the reader.</param>
    public PivotViewItemRecord(Stream stream, out int bytesLeft)
        : base(stream, out bytesLeft)
    {
    }

    /// <summary>
    /// Creates a new record object.
    /// </summary>
    /// <param name="recordCode">Actual record code</param>
    public PivotViewItemRecord(int recordCode)
        : base(recordCode)
    {
    }
    #endregion

    #region DefineProperties
    /// <summary>
    /// Gets and sets the type of the item.
    /// </summary>
    public ItemTypes ItemType
    {
        get { return (ItemTypes)itemType; }
        set { itemType = (ushort)value; }
    }

    /// <summary>
    /// Gets the raw option flags.
    /// </summary>
    public ushort Options
    {
        get { return options; }
    }

    public bool IsDefault
    {
        get { return isDefault; }
        set { isDefault = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public bool IsCollapsed
    {
        get { return isCollapsed; }
        set { isCollapsed = value; }
    }

    public bool HasChildren
    {
        get { return hasChildren; }
        set { hasChildren = value; }
    }

    public ushort Index
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// Gets the length of Text. If there is no text, this value is 65535.
    /// </summary>
    public ushort TextLength
    {
        get { return textLength; }
    }

    /// <summary>
    /// Gets and sets the name of the item.
    /// </summary>
    public string Text
    {
        get { return text; }
        set
        {
            if (value == null)
            {
                textLength = 65535;
            }
            else
            {
                if (value.Length > 65535)
                    throw new ArgumentOutOfRangeException("value");
                textLength = (ushort)value.Length;
            }
            text = value;
        }
    }
    #endregion

    #region DefineMethods
    /// <summary>
    /// Fills the internal structures with data from the record.
    /// </summary>
    public override void Initialize()
    {
        itemType = ReadUInt16(0);
        options = ReadUInt16(2);
        isDefault = ReadBool(2, 0);
        isSelected = ReadBool(2, 1);
        isCollapsed = ReadBool(2, 2);
        hasChildren = ReadBool(2, 3);
        index = ReadUInt16(4);
        textLength = ReadUInt16(6);
        text = null;
        if (textLength != 65535)
            text = ReadString(8, textLength);
    }

    /// <summary>
    /// Writes the record fields into the record data.
    /// </summary>
    public override void Serialize(MellaRio.ExcelVersion version)
    {
        m_iLength = 8;
        m_data = new byte[m_iLength];
        WriteUInt16(0, itemType);
        WriteUInt16(2, options);
        WriteUInt16(2, isDefault, 0);
        WriteUInt16(2, isSelected, 1);
        WriteUInt16(2, isCollapsed, 2);
        WriteUInt16(2, hasChildren, 3);
        WriteUInt16(4, index);
        WriteUInt16(6, textLength);
        if (text != null)
            m_iLength += FillString(8, text);
    }
    #endregion
}
