/*
 * Reads and writes a BIFF index record body: four 32-bit values at offsets 0, 4, 8 and 12,
 * followed by a variable run of 32-bit stream positions whose count comes from the record length.
 * Parsing checks that length before reading anything. Writing through the class's own FillStream
 * first copies each StreamPos from StreamEntries into the positions array by index, then hands off
 * to the base FillStream. InfillInternalData sets the length to match the body it writes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// This record stores the stream positions of the records that belong to a sheet.
/// </summary>
[BiffRecord(TBIFFRecord.Index)]
internal class IndexRecord : BiffRecordRaw, IRecordStorage
{
    #region Const

    /// <summary>
    /// This is the fixed part of the body, four 4-byte values; any stream positions follow it.
    /// </summary>
    private const int DEF_RECORD_SIZE = 16;
    
    /// <summary>
    /// The tail length divided by this gives the position count.
    /// </summary>
    private const int DEF_STREAM_POS_SIZE = 4;
    #endregion

    #region Fields

    [BiffField(0, 4, true)]
    private Int32 m_firstValue;

    [BiffField(4, 4, true)]
    private int m_secondValue;

    [BiffField(8, 4, true)]
    private int m_thirdValue;
    
    [BiffField(12, 4, true)]
    private int m_fourthValue;



    // must calculate length in runtime
    private int[] m_streamPositions;

    /// <summary>
    /// RebuildStreamPositions copies each entry's StreamPos into the positions array at the same
    /// index. When this list is null, the array is left untouched.
    /// </summary>
    private List<RecordType215> m_streamEntries;

    #endregion

    #region Other proerties

    public int SecondValue
    {
        get { return this.m_secondValue; }
        set { this.m_secondValue = value; }
    }


    public int ThirdValue
    {
        get { return this.m_thirdValue; }
        set { this.m_thirdValue = value; }
    }


    public int[] StreamPositions
    {
        get { return this.m_streamPositions; }
        set
        {
            // Null throws ArgumentNullException and more than 2048 entries throws
            // ArgumentOutOfRangeException. An accepted array is stored by reference, so later
            // changes to it show up on write.
            if (value == null)
                throw new ArgumentNullException();

            if (value.Length > 2048)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));

            this.m_streamPositions = value;
        }
    }

    
    public int FirstValue
    {
        get { return this.m_firstValue; }
    }


    public int FourthValue
    {
        get { return this.m_fourthValue; }
    }


    public override int GetDataSize()
    {
        // Covers only the fixed 16-byte part; GetStoreSize adds 4 bytes per stream position.
        return DEF_RECORD_SIZE;
    }


    /// <summary>
    /// Gets or sets the records whose stream positions are stored
    /// </summary>
    internal List<RecordType215> StreamEntries
    {
        get { return this.m_streamEntries; }
        set { this.m_streamEntries = value; }
    }

    #endregion

    #region .ctor
    public IndexRecord()
        :base ()
    {
    }


    public IndexRecord (Stream stream, out int recordSize)
        : base (stream, out recordSize)
    {
    }

    public IndexRecord (int size)
        : base (size)
    {
    }
    #endregion


    #region IRecordStorage Members

    public override int FillStream(BinaryWriter writer, DataProvider helper, IEncryptor encryptor, int iOffset)
    {
        // Positions are refreshed from StreamEntries before the base class writes the record.
        RebuildStreamPositions();
        return base.FillStream(writer, helper, encryptor, iOffset);
    }

    int IRecordStorage.FillStream(BinaryWriter writer, DataProvider helper, IEncryptor encryptor, int iOffset)
    {
        // Calls made through IRecordStorage skip RebuildStreamPositions and write the positions
        // array as it stands.
        return base.FillStream(writer, helper, encryptor, iOffset);
    }


    public override void ParseStructure(DataProvider helper, int iOffset, int iLength, ExcelVersion version)
    {
        // Lengths under 16 or not a multiple of 4 raise BiffFormatException before any read.
        ValidateLength();

        this.m_firstValue = helper.ReadInt32(iOffset);
        iOffset += 4;
        this.m_secondValue = helper.ReadInt32(iOffset);
        iOffset += 4;
        this.m_thirdValue = helper.ReadInt32(iOffset);
        iOffset += 4;
        m_fourthValue = helper.ReadInt32(iOffset);
        iOffset += 4;

        // The count comes from the inherited m_iLength, not the iLength argument. For example, 28
        // gives (28 - 16) / 4 = 3 positions.
        m_streamPositions = new int[ (m_iLength - DEF_RECORD_SIZE) / DEF_STREAM_POS_SIZE];

        for (int i = 0; i < m_streamPositions.Length; i++)
        {
            m_streamPositions[i] = helper.ReadInt32(iOffset);
            iOffset += 4;
        }
    }


    public override void InfillInternalData(DataProvider helper, int iOffset, ExcelVersion version)
    {
        // m_iLength is updated first so it matches what follows: 16 bytes plus 4 per position.
        m_iLength = GetStoreSize(version);

        helper.WriteInt32(iOffset, this.m_firstValue);
        iOffset += 4;
        helper.WriteInt32(iOffset, this.m_secondValue);
        iOffset += 4;
        helper.WriteInt32(iOffset, this.m_thirdValue);
        iOffset += 4;
        helper.WriteInt32(iOffset, this.m_fourthValue);
        iOffset += 4;


        // With no positions array, only the 16-byte fixed part is written.
        if (m_streamPositions != null)
        {
            for (int i = 0; i < m_streamPositions.Length; i++)
            {
                helper.WriteInt32(iOffset, m_streamPositions[i]);
                iOffset += 4;
            }
        }
    }

    #endregion


    private void ValidateLength()
    {
        if (m_iLength < DEF_RECORD_SIZE || m_iLength % 4 != 0)
        {
            throw new BiffFormatException(RecordTableEnumerator.b("", 6));
        }
    }


    /// <summary>
    /// Recalculates all sheet's stream positions
    /// </summary>
    public void RebuildStreamPositions()
    {
        int i, len;
        RecordType215 record;
        long streamPos;

        if (this.m_streamEntries != null)
        {
            i = 0;
            len = m_streamEntries.Count;

            // Positions are overwritten in place, and the array is not resized. It must already
            // hold at least as many slots as StreamEntries has items. Each long StreamPos is
            // narrowed to int.
            while (i < len)
            {
                record = m_streamEntries[i];
                streamPos = record.StreamPos;
                m_streamPositions[i] = (int)streamPos;
                i++;
            }
        }
    }


    /// <summary>
    /// Gets the size of the array
    /// </summary>
    /// <param name="version">The current excel version</param>
    /// <returns>The counted size of representing record</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        int size;

        // A null array counts as zero positions, giving 16 bytes. Three positions give 16 + 3 * 4
        // = 28.
        if (m_streamPositions == null)
        {
            size = 0;
        }
        else
        {
            size = m_streamPositions.Length;
        }
        return DEF_RECORD_SIZE + size * DEF_STREAM_POS_SIZE;
    }
    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        // Through IRecordStorage the base class size is returned instead of the computed one.
        return base.GetStoreSize(version);
    }
}
