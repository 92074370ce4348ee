/*
 * Stores a single 32-bit index for one LabelSST record, read from and written to a DataProvider at
 * the offset it is given. The static ReadSstIndex and WriteSstIndex work on a provider directly,
 * without creating an instance. They find the value 10 bytes past the given offset, or 14 bytes
 * for any version other than 97 to 2003, and GetStoreSize reports the same 10 or 14.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordAttribute(TBIFFRecord.LabelSST)]
[CLSCompliant(false)]
internal class LabelSstRecord : BaseRecord, ICloneable
{
    /// <summary>
    /// Signed 32-bit value; the property setter accepts any int without a range check.
    /// </summary>
    private int m_iSSTIndex;

    #region HiddenConstructors

    public LabelSstRecord()
    {
    }

    #endregion

    #region SSTIndex
    public int SstIndex
    {
        get { return m_iSSTIndex; }
        set { m_iSSTIndex = value; }
    }
    #endregion

    public override int DataSize2
    {
        get { return 10; }
    }

    public override int DataSize
    {
        get { return 10; }
    }

    public override int MaxColumnSize 
    {
        get { return 10; }
    }

    protected override void ReadRecordData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_iSSTIndex = provider.ReadInt32(iOffset);
    }

    protected override void WriteRecordData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteInt32(iOffset, m_iSSTIndex);
    }

    #region BiffRecordRaw methods

    /// <summary>
    /// Returns 10 for 97 to 2003 and 14 for every other version, the same 4-byte increase that
    /// ReadSstIndex and WriteSstIndex apply to their offset.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        int iSize = 10;

        if (version != ExcelVersion.Version97to2003)
        {
            iSize += 4;
        }

        return iSize;
    }

    /// <summary>
    /// Writes the index without an instance. With iOffset 100 the value goes to 110 in a 97 to 2003
    /// file and to 114 in a 2007 file. A null provider throws ArgumentNullException before anything
    /// is written.
    /// </summary>
    public static void WriteSstIndex(DataProvider provider, int iOffset,
        int iIndex, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException("provider");
        }

        iOffset += 10;

        if (version != ExcelVersion.Version97to2003)
        {
            iOffset += 4;
        }

        provider.WriteInt32(iOffset, iIndex);
    }

    /// <summary>
    /// Reads the 32-bit value from the same position that WriteSstIndex computes, so the two stay
    /// paired for every version.
    /// </summary>
    public static int ReadSstIndex(DataProvider provider, int iOffset, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException("provider");
        }

        iOffset += 10;

        if (version != ExcelVersion.Version97to2003)
        {
            iOffset += 4;
        }

        return provider.ReadInt32(iOffset);
    }
    #endregion
}
