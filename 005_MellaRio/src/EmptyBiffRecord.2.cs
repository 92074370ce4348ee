/*
 * Represents a record, tagged with the Begin type, that carries no payload: it reports a store
 * size of zero, reads nothing when parsed, and sets its length to zero when rebuilt from the
 * model.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute2( TBIFFRecord.Begin )]
[CLSCompliant ( false )]
internal class EmptyBiffRecord : BiffRecordBase
{
    #region Constructors

    public EmptyBiffRecord()
    {
    }

    public EmptyBiffRecord( Stream arrData, out int iOffset )
        :base( arrData, out iOffset )
    {
    }

    public EmptyBiffRecord( int iBIFF8Version  )
        :base( iBIFF8Version )
    {
    }
    #endregion


    #region BiffRecordBase Members

    public override int GetStoreSize()
    {
        // Zero matches the length that ParseViaModel sets, so both always agree.
        return 0;
    }

    public override void ParseStructure(DataProvider provider, int iOffset, int iCount, ExcelVersion version)
    {
    }

    public override void Reset()
    {
    }

    public override void ParseViaModel(ExcelVersion version)
    {
        m_iLength = 0;
    }

    #endregion
}
