#region Namespaces

using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
#endregion

///<summary>
/// Subrecord that holds the state of a check box.
///</summary>
[CLSCompliant(false)]
internal class CheckBoxLinkRecord : ObjSubRecord
{
    #region Fields

    byte m_status = 0;

    #endregion

    #region Properties

    ///<summary>
    /// Default status of the check box.
    ///</summary>
    public CheckState Status
    {
        get { return (CheckState)m_status; }
        set { m_status = (byte)value; }
    }

    #endregion

    #region .ctor

    ///<summary>
    /// Object constructor.
    ///</summary>
    public CheckBoxLinkRecord()
        : base(TObjSubRecordType.ftCbls)
    {

    }

    ///<summary>
    /// Object constructor.
    ///</summary>
    ///<param name="type">Type of the subrecord.</param>
    ///<param name="dataSize">Size of data.</param>
    ///<param name="data">Data.</param>
    public CheckBoxLinkRecord(TObjSubRecordType type, ushort dataSize, byte[] data)
        : base(type, dataSize, data)
    {

    }

    #endregion

    #region Methods

    ///<summary>
    /// Reads object data.
    ///</summary>
    ///<param name="data">Data array.</param>
    protected override void ParseData(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(FilePassRecord.sprBIFF___);
        m_status = data[0];
    }

    /// <summary>
    /// Writes subrecord data to stream provider.
    /// </summary>
    /// <param name="provider">Stream provider.</param>
    /// <param name="iOffset">Offset value.</param>
    public override void WriteRecord(DataProvider provider, int iOffset)
    {
        provider.WriteInt16(iOffset, (short)Id);
        iOffset += 2;
        short dataSize = (short)(GetRecordSize(ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(iOffset, dataSize);
        iOffset += 2;
        provider.WriteByte(iOffset, m_status);
        iOffset += 1;
        provider.WriteInt32(iOffset, 0);
        iOffset += 4;
        provider.WriteInt32(iOffset, 0);
        iOffset += 4;
        provider.WriteByte(iOffset, 0);
        iOffset += 1;
        provider.WriteByte(iOffset, 0x03);
        iOffset += 1;
        provider.WriteByte(iOffset, 0);
        iOffset += 1;
    }

    /// <summary>
    /// Gets store size
    /// </summary>
    public override int GetRecordSize(ExcelVersion version)
    {
        return 4 + 12;
    }

    #endregion
}
