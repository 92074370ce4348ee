/*
 * Keeps a BIFF record with an unhandled code as raw bytes: its code, its length and its payload,
 * read from a stream or reader or given a code directly. It reports the stored length as its size
 * for every Excel version and does nothing when a version is applied. Its payload can be
 * snapshotted into a write cache, and clones get their own copy of that cache.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.Unknown)]
internal class RawRecord : BiffRecordRawWithArray, ICloneable
{
    /// <summary>
    /// One instance shared by all callers of GetSharedInstance.
    /// </summary>
    private static RawRecord s_instance = new RawRecord();

    public static BiffRecordRaw GetSharedInstance()
    {
        return s_instance;
    }

    public RawRecord()
    {
    }

    public RawRecord(Stream iStream, out int iReadLength)
        :base(iStream, out iReadLength)
    {

    }

    public RawRecord(BinaryReader iReader, out int iReadLength)
    {
        // Reads a 2-byte signed code and a 2-byte signed length, then that many payload bytes.
        m_iCode = iReader.ReadInt16();
        m_iLength = iReader.ReadInt16();
        m_arrData = new byte[m_iLength];
        iReader.BaseStream.Read(m_arrData, 0, m_iLength);
        // Reports only the payload length, without the four header bytes.
        iReadLength = m_iLength;
    }

    public RawRecord(int recordCode)
        :base(recordCode)
    { }

    public override bool IsWriteCache
    {
        get
        {
            return true;
        }
    }

    #region IWriteable Members

    public int GetCode()
    {
        return RecordCode;
    }

    public void SetCode(int value)
    {
        m_iCode = value;
    }

    public int GetLength()
    {
        return m_iLength;
    }

    public void SetLength(int value)
    {
        m_iLength = value;
    }

    public override void CopyPayload()
    {
        // Snapshots the current payload into the write cache so later edits to the data array do
        // not change it.
        m_arrData_cache = new byte[m_arrData.Length];
        m_arrData.CopyTo(m_arrData_cache, 0);
    }

    #endregion

    public override void ApplyVersion(ExcelVersion version)
    {
    }

    public override int GetSizeForVersion(ExcelVersion version)
    {
        // The stored length is used whatever the version, since the raw bytes are never converted.
        return m_iLength;
    }

    #region ICloneable Members

    /// <summary>
    /// Hides rather than overrides the base Clone, so a call through a base-typed reference does
    /// not copy the cache.
    /// </summary>
    public new object Clone()
    {
        RawRecord obj = (RawRecord)base.Clone();
        if (m_arrData_cache != null)
            obj.m_arrData_cache = ArrayCloner.CloneArray(m_arrData_cache);

        return obj;
    }

    #endregion
}
