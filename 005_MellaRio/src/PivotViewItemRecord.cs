using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the PivotViewItem record.
/// </summary>
[RecordType(TBIFFRecord.PivotViewItem)]
[System.CLSCompliant(false)]
internal partial class PivotViewItemRecord : RawDataRecord
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewItemRecord"/> class with default values. 
    /// </summary>
    public PivotViewItemRecord()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewItemRecord"/> class. 
    /// Used to parse raw data.
    /// </summary>
    /// <param name="data">Raw data.</param>
    /// <param name="offset">Raw data start offset. </param>
    public PivotViewItemRecord(Stream data, out int offset)
        : base(data, out offset)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewItemRecord"/> class.
    /// </summary>
    /// <param name="iRecordCode">The BIFF record code.</param>
    public PivotViewItemRecord(int iRecordCode)
        : base(iRecordCode)
    {
    }

    #endregion Constructors

    #region RecordElement

    /// <summary>
    /// Gets the type of this item.
    /// </summary>
    public fp GetItemType()
    {
        return (fp)azxh;
    }

    /// <summary>
    /// Sets the type of this item.
    /// </summary>
    public void SetItemType(fp value)
    {
        azxh = (ushort)value;
    }

    /// <summary>
    /// Gets the option flags of this item.
    /// </summary>
    public ushort GetOptions()
    {
        return azxi;
    }

    /// <summary>
    /// Gets a value indicating whether this item is hidden.
    /// </summary>
    public bool GetIsHidden()
    {
        return azxj;
    }

    /// <summary>
    /// Sets a value indicating whether this item is hidden.
    /// </summary>
    public void SetIsHidden(bool value)
    {
        azxj = value;
    }

    /// <summary>
    /// Gets a value indicating whether the details of this item are shown.
    /// </summary>
    public bool GetShowDetail()
    {
        return azxk;
    }

    /// <summary>
    /// Sets a value indicating whether the details of this item are shown.
    /// </summary>
    public void SetShowDetail(bool value)
    {
        azxk = value;
    }

    /// <summary>
    /// Gets a value indicating whether this item is collapsed.
    /// </summary>
    public bool GetIsCollapsed()
    {
        return azxl;
    }

    /// <summary>
    /// Sets a value indicating whether this item is collapsed.
    /// </summary>
    public void SetIsCollapsed(bool value)
    {
        azxl = value;
    }

    /// <summary>
    /// Gets a value indicating whether this item can be dragged to the row area.
    /// </summary>
    public bool GetIsDragToRow()
    {
        return azxm;
    }

    /// <summary>
    /// Sets a value indicating whether this item can be dragged to the row area.
    /// </summary>
    public void SetIsDragToRow(bool value)
    {
        azxm = value;
    }

    /// <summary>
    /// Gets the index of this item.
    /// </summary>
    public ushort GetIndex()
    {
        return azxn;
    }

    /// <summary>
    /// Sets the index of this item.
    /// </summary>
    public void SetIndex(ushort value)
    {
        azxn = value;
    }

    /// <summary>
    /// Gets the length of the name, or 0xFFFF when there is no name.
    /// </summary>
    public ushort GetNameLength()
    {
        return azxo;
    }

    /// <summary>
    /// Gets the name that is displayed for this item.
    /// </summary>
    public string GetName()
    {
        return azxp;
    }

    /// <summary>
    /// Sets the name that is displayed for this item.
    /// </summary>
    public void SetName(string value)
    {
        if (value == null)
        {
            azxo = (ushort)0xFFFF;
        }
        else
        {
            if (value.Length > 0xFFFF)
            {
                throw new System.ArgumentOutOfRangeException("value.Length", "Value can not be greater than 255. ");
            }

            azxo = (ushort)value.Length;
        }
        azxp = value;
    }

    #endregion RecordElement

    #region Methods

    /// <summary>
    /// Update class variables from raw data.
    /// </summary>
    public override void Read()
    {
        azxh = ReadUInt16(0);
        azxi = ReadUInt16(2);
        azxj = ReadBit(2, 0);
        azxk = ReadBit(2, 1);
        azxl = ReadBit(2, 2);
        azxm = ReadBit(2, 3);
        azxn = ReadUInt16(4);
        azxo = ReadUInt16(6);
        azxp = null;

        if (azxo != 0xFFFF)
        {
            azxp = ReadStringAt(8, azxo);
        }
    }

    /// <summary>
    /// Update raw data from class variables value.
    /// </summary>
    public override void Write(MellaRio.ExcelVersion iVersion)
    {
        m_iLength = 8;
        RecordBytes = new byte[m_iLength];

        __n5feceb66ffc86f38d952786c(0, azxh);
        __n5feceb66ffc86f38d952786c(2, azxi);
        __n5feceb66ffc86f38d952786c(2, azxj, 0);
        __n5feceb66ffc86f38d952786c(2, azxk, 1);
        __n5feceb66ffc86f38d952786c(2, azxl, 2);
        __n5feceb66ffc86f38d952786c(2, azxm, 3);
        __n5feceb66ffc86f38d952786c(4, azxn);
        __n5feceb66ffc86f38d952786c(6, azxo);

        if (azxp != null)
        {
            m_iLength += WriteCompressedString(8, azxp);
        }
    }
    #endregion Methods
}
