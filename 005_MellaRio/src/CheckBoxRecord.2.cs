using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System.Runtime.CompilerServices;

/// <summary>
/// CBls sub record
/// </summary>
[CLSCompliant(false)]
internal partial class CheckBoxRecord : ObjSubRecord
{
    #region Properties

    /// <summary>
    /// Accessor methods for the state of the checkbox.<br />
    /// </summary>
    public CheckState State
    {
        get { return (CheckState)m_wCheckBoxState; }
        set { m_wCheckBoxState = (byte)value; }
    }

    public bool IsChecked
    {
        // IsChecked does not use State; it maps to the flag byte read from offset 6.
        get { return m_bRequired; }
        set { m_bRequired = value; }
    }

    #endregion


    #region Constructor

    public CheckBoxRecord()
        : base(TObjSubRecordType.ftCblsData)
    {
    }

    /// <summary>
    /// construct a CblsData 
    /// </summary>
    /// <param name="subRecordType">the subrecord id</param>
    /// <param name="subRecordLength">sub record size</param>
    /// <param name="data">biff data</param>
    public CheckBoxRecord(TObjSubRecordType subRecordType, UInt16 subRecordLength, byte[] data)
        : base(subRecordType, subRecordLength, data)
    {
    }

    #endregion


    #region Overrides
    /// <summary>
    /// fill the object from data
    /// </summary>
    /// <param name="data">data</param>
    protected override void ReadData(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("buffer");
        }

        m_wCheckBoxState = data[0];
        // A byte value of 3 means false, and any other value means true. WriteData writes 2 for
        // true.
        m_bRequired = data[6] == 3 ? false : true;
    }

    public override void WriteData(DataProvider dataProvider, int offset)
    {
        // Layout: 2-byte sub-record id, 2-byte length without those 4 header bytes, then the
        // 8-byte body, 12 bytes in all.
        dataProvider.WriteInt16(offset, (Int16)this.SubRecordIndex);       //0
        offset += 2;
        // GetSize returns 12, so the written length is 8.
        Int16 subRecLength = (Int16)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        dataProvider.WriteInt16(offset, subRecLength); //2
        offset += 2;
        dataProvider.WriteByte(offset, m_wCheckBoxState);    //4
        offset++;
        dataProvider.WriteInt32(offset, 0);                       //5
        offset += 4;
        dataProvider.WriteByte(offset, 0);                   //9
        offset++;
        // The encoded flag lands at body offset 6, the same byte ReadData checks.
        byte required = (byte)(m_bRequired ? 2 : 3);
        dataProvider.WriteByte(offset, required);                   //10
        offset++;
        dataProvider.WriteByte(offset, 0);                   //11

        offset++;
    }

    /// <summary>
    /// Get content size
    /// </summary>
    /// <param name="officeVersion">the biff version</param>
    /// <returns></returns>
    public override int GetSize(ExcelVersion officeVersion)
    {
        return 12;
    }

    #endregion


}
