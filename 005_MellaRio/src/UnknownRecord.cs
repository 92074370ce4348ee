/*
 * Carries a BIFF record of unrecognized type as an opaque byte block, keeping its code and length
 * so it can pass through unchanged. Its data size is the stored length, whatever the version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Unknown)]
internal partial class UnknownRecord : BiffRecordBase3, ICloneable
{
    /// <summary>
    /// A single shared instance that DefaultInstance returns on every call, so changes to it are
    /// seen by all callers.
    /// </summary>
    public static UnknownRecord s_empty = new UnknownRecord();

    /// <summary>
    /// Gets empty Record instance.
    /// </summary>
    public static BiffRecordRaw DefaultInstance()
    {
        return s_empty;
    }

    public UnknownRecord()
    {
    }

    public UnknownRecord( Stream stream, out int iLength )
        : base( stream, out iLength )
    {
    }

    /// <summary>
    /// Reads a 2-byte code and a 2-byte length, then that many data bytes; iLength returns the data
    /// length without the 4 header bytes.
    /// </summary>
    public UnknownRecord( BinaryReader reader, out int iLength )
    {
        m_iCode = reader.ReadInt16(); // read record identificator
        m_iLength = reader.ReadInt16(); // read data length

        m_data = new byte[m_iLength];
        reader.BaseStream.Read( m_data, 0, m_iLength );
        iLength = m_iLength;
    }


    public UnknownRecord( int progID ) : base( progID )
    {
    }


    public override bool NeedsDataArray()
    {
        return true;
    }

    public Int32 GetCode()
    {
        return RecordCode;
    }

    public void SetCode(int value)
    {
        m_iCode = value;
    }

    /// <summary>
    /// Gets size of all record.
    /// </summary>
    public int GetLength()
    {
        return m_iLength;
    }

    /// <summary>
    /// Sets size of all record.
    /// </summary>
    public void SetLength( int iSize )
    {
        m_iLength = iSize;
    }


    /// <summary>
    /// Gives m_recordData its own copy of m_data, so later changes to one buffer do not affect the
    /// other.
    /// </summary>
    public override void CopyRawData()
    {
        m_recordData = new byte[m_data.Length];
        m_data.CopyTo( m_recordData, 0 );
    }

    public override void ApplyExcelVersion( ExcelVersion version )
    {
    }

    /// <summary>
    /// Gets size of the record data.
    /// </summary>
    public override int GetDataSize( ExcelVersion version )
    {
        return m_iLength;
    }

    #region ICloneable Members

    /// <summary>
    /// The clone gets its own copy of m_recordData when one exists, so edits to either record's
    /// bytes stay separate.
    /// </summary>
    public object Clone()
    {
        UnknownRecord retObj = (UnknownRecord)base.Clone();
        if (m_recordData != null)
        {
            retObj.m_recordData = ArrayCopier.CopyArray(m_recordData);
        }
        return retObj;
    }

    #endregion
}
