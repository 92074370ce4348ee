using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant( false )]
internal partial class ObjRawSubRecord : ComboBoxItem, ICloneable
{
    #region Properties

    public byte[] RawBytes()
    {
        return m_rawData;
    }

    #endregion

    #region Constructors

    [CLSCompliant( false )]
    public ObjRawSubRecord( TObjSubRecordType eType, ushort usLength, byte[] bRawData )
        : base( eType, usLength, bRawData )
    {
    }

    #endregion

    #region Methods

    protected override void SetRawBytes( byte[] bData )
    {
        // Stores a copy, so the caller may reuse its array without changing this record.
        m_rawData = (byte[]) bData.Clone();
    }

    /// <summary>
    /// Layout: 2-byte type, 2-byte length, then the raw bytes; the length field is the array size.
    /// </summary>
    public override void WriteTo( MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset )
    {
        provider.WriteInt16( iOffset, (Int16) GetRecordType() );
        iOffset += 2;
        provider.WriteInt16( iOffset, (Int16) m_rawData.Length );
        iOffset += 2;

        provider.WriteBytes( iOffset, m_rawData, 0, m_rawData.Length );
    }

    #endregion

    #region ICloneable Members

    public override object CloneRecord()
    {
        ObjRawSubRecord copy = (ObjRawSubRecord) base.Clone();
        copy.m_rawData = ArrayCopier.CopyArray( m_rawData );
        return copy;
    }

    #endregion

    #region Code Size

    /// <summary>
    /// Gets record size (in bytes) including record code and length fields.
    /// </summary>
    public override int GetRecordSize(MellaRio.ExcelVersion version)
    {
        // The data bytes plus 2 for the type and 2 for the length.
        return m_rawData.Length + 4;
    }

    #endregion
}
