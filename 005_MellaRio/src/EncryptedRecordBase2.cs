/*
 * Reads a record whose data is followed by extra records, merges their data into one buffer, and
 * later writes the merged buffer back out, encrypting it if an encryptor is given. FillRecord
 * creates the RecordStreamReader that LoadRecords (run from SyncLength) walks through
 * ReparseContinue and DecodeContinue. These append each extra record's data to RecordBytes and log
 * the running end offsets in recordOffsets. Serialize first calls ForClone, which builds a
 * RecordCache whose event can set m_iContiniousOffset. It then writes a 4-byte header, encrypts
 * the bytes between the logged offsets, and writes RecordBytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Security;
using System.Collections.Generic;
using MellaRio.Core.IO;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal abstract class EncryptedRecordBase2 : RawDataRecord, ICloneable
{
	#region Fields
    /// <summary>
    /// Ends of the data blocks inside RecordBytes, as running totals; Serialize treats each entry
    /// as a boundary followed by 4 bytes it does not encrypt.
    /// </summary>
    protected internal List<int> recordOffsets = new List<int>();

    protected RecordStreamReader recordReader;

    private RecordCache m_dataAhalyzer;

    /// <summary>
    /// -1 means unset; once the cache event sets it, Serialize writes it in the header's length
    /// field in place of m_iLength.
    /// </summary>
    private int m_iContiniousOffset = -1;
	#endregion

	#region Properties

    protected RecordCache GetCache
    {
        get
        {
            // Throws until ForClone has created the cache.
            if (m_dataAhalyzer == null)
                throw new ArgumentNullException("DataAnalyzer");
            return m_dataAhalyzer;
        }
    }
	#endregion

	#region Constructors
	protected EncryptedRecordBase2() : base()
	{
	}

    protected EncryptedRecordBase2(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    protected EncryptedRecordBase2(int iRecord)
        : base(iRecord)
    {
    }
	#endregion

	#region Methods

    public override void SyncLength()
    {
        LoadRecords();
    }

    public override void ForClone(ExcelVersion iVersion)
    {
        // Each call replaces any earlier cache with a new one.
        AutoGrowData = true;

        m_dataAhalyzer = CreateCache();
    }

    protected virtual RecordCache CreateCache()
    {
        RecordCache retval = new RecordCache(this);
        // The handler unsubscribes itself when it runs, so it fires at most once per cache.
        retval.ContinueStartOffsetCalculated += new EventHandler(DataAnalyzer_ContinueStartOffsetCalculated);
        return retval;
    }

    public override int FillRecord(BinaryReader reader, DataProvider iDataProvider, IDecryptor iDecryptor, byte[] iBuffer)
    {
        // A new list, so offsets from an earlier fill do not carry over.
        recordOffsets = new List<int>();

        recordReader = new RecordStreamReader(reader, iDecryptor, iDataProvider);

        return base.FillRecord(reader, iDataProvider, iDecryptor, iBuffer);
    }

    public override int Serialize(BinaryWriter iWriter, IEncryptor iEncryptor, int iOffset)
    {
        if (iWriter == null) throw new ArgumentNullException("iWriter");

        // prepare for analysing data
        ForClone(ExcelVersion.Version97to2003);

        // Checked after ForClone, because the header below needs a known length.
        if (m_iLength < 0) throw new ApplicationException("BiffRecordRawWithArraySupport::Serialize - length is not set");

        // Write header
        iWriter.Write((UInt16)m_iCode);

        if (m_iContiniousOffset >= 0)
            iWriter.Write((UInt16)m_iContiniousOffset);
        else
            iWriter.Write((UInt16)m_iLength);

        // The header is two UInt16 values, the record code and the length, so the data starts 4
        // bytes later.
        iOffset += 4;

        if (RecordBytes.Length < m_iLength) throw new ApplicationException("BiffRecordRawWithArraySupport::Serialize - array size is less than length: " + this.GetType().Name);

        if (iEncryptor != null)
        {
            int iArrayPos = StartDecodingOffset;

            int iArrayMaxPos = recordOffsets.Count;

            BiffDataBuffer parser = new BiffDataBuffer(RecordBytes);

            // With no logged offsets, one span is encrypted, from StartDecodingOffset to
            // m_iLength.
            if (iArrayMaxPos > 0)
            {
                // Adding m_iLength makes the last span run to the end of the data; this entry
                // stays in the list after Serialize.
                recordOffsets.Add(m_iLength);
                iArrayMaxPos++;

                int iDecOffset = StartDecodingOffset;

                for (int i = 0; i < iArrayMaxPos; ++i)
                {
                    int iArrayNextReg = recordOffsets[i];
                    int iEncryptDataLen = iArrayNextReg - iDecOffset;
                    iEncryptor.Encrypt(parser, iDecOffset, iEncryptDataLen, iOffset);
                    iOffset += iEncryptDataLen + 4;
                    // Example: StartDecodingOffset 0, offsets [10] and m_iLength 30 give [10,30];
                    // bytes 0-10 are encrypted, then bytes 14-30 at a stream offset 14 further on,
                    // and bytes 10-14 stay plain.
                    iDecOffset = iArrayNextReg + 4;
                }
            }
            else
            {
                // just encrypt
                iEncryptor.Encrypt(parser, iArrayPos, m_iLength - iArrayPos, iOffset + iArrayPos);
            }
        }

        // then write from array 
        iWriter.Write(RecordBytes, 0, m_iLength);

        // Bytes written, the 4-byte header included.
        return m_iLength + 4;
    }


    /// <summary>
    /// Make analysis of data and fill list of secured offsets
    /// </summary>
    protected virtual bool LoadRecords()
    {
        byte[] newBuffer = null;

        int iAllRecLength;

        int iLengthToWrite;

        // FillRecord must have run first, since it creates recordReader.
        if (recordReader == null) throw new ArgumentNullException("m_dataAhalyzer");

        int iLen = 0;
        int iWritten = 0;

        recordReader.Initialize();

        iLen = RecordBytes.Length;

        // ask for offsets
        recordOffsets.Clear();
        // The first entry is the buffer length before any blocks are appended; ReparseContinue
        // adds the running ends after it.
        recordOffsets.Add(iLen);

        ((IEnumerator)recordReader).Reset();

        // prepare array for offsets
        List<byte[]> arrRawRecords = ReparseContinue(out iAllRecLength, ref iLen);

        // amount of records
        int iMaxArr = arrRawRecords.Count;

        if (iMaxArr > 0)
        {
            // create array
            newBuffer = new byte[iAllRecLength + m_iLength];
            // New layout: the first m_iLength original bytes, then every collected block in read
            // order.
            System.Buffer.BlockCopy(RecordBytes, 0, newBuffer, 0, m_iLength);

            // and copy records data
            iWritten = m_iLength;


            for (int i = 0; i < iMaxArr; ++i)
            {
                // next record data
                byte[] arrRawRecord = arrRawRecords[i];
                iLengthToWrite = arrRawRecord.Length;

                // write it
                System.Buffer.BlockCopy(arrRawRecord, 0, newBuffer, iWritten, iLengthToWrite);

                iWritten += iLengthToWrite;
            }

            // save file as primary array
            RecordBytes = newBuffer;
        }

        // True only when at least one block was appended and RecordBytes was replaced.
        return iMaxArr > 0;
    }

    /// <summary>
    /// Recalculate offsets of secured parts
    /// </summary>
    /// <param name="iAllReqLength">Summary length of continue blocks</param>
    /// <param name="iLen">Full array size</param>
    /// <returns></returns>
    protected List<byte[]> ReparseContinue(out int iAllReqLength, ref int iLen)
    {
        ((IEnumerator)recordReader).Reset();

        List<byte[]> arrRetval = new List<byte[]>();
        iAllReqLength = 0;

        while (((IEnumerator)recordReader).MoveNext())
        {
            // Example: with iLen 20 and blocks of 8 and 5 bytes, the entries 28 and 33 are logged
            // and iAllReqLength ends at 13.
            int iLength = DecodeContinue(arrRetval, recordReader.Record);
            // register string - one string
            iLen += iLength;
            iAllReqLength += iLength;
            recordOffsets.Add(iLen);
        }

        // return
        return arrRetval;
    }

    /// <summary>
    /// The default keeps a record's data unchanged; subclasses can override this to transform it
    /// before it is stored.
    /// </summary>
    protected virtual int DecodeContinue(List<byte[]> iResultStore, BiffRecordRaw iRecord)
    {
        if (iResultStore == null) throw new ArgumentNullException("iResultStore");
        if (iRecord == null) throw new ArgumentNullException("iRecord");

        byte[] bufData = iRecord.Data;
        iResultStore.Add(bufData);

        return bufData.Length;
    }

    /// <summary>
    /// Update offsets
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void DataAnalyzer_ContinueStartOffsetCalculated(object sender, EventArgs e)
    {
        RecordCache analyzer = (RecordCache)sender;
        analyzer.ContinueStartOffsetCalculated -= new EventHandler(DataAnalyzer_ContinueStartOffsetCalculated);

        // This value is what Serialize puts in the header's length field.
        m_iContiniousOffset = analyzer.MaxPossibleOffsetBeforeRecord;
    }

    protected void AddRecord(TBIFFRecord iCode)
    {
        recordReader.AddRecord(iCode);
    }

    public override object Clone()
    {
        EncryptedRecordBase2 retVal = (EncryptedRecordBase2)base.Clone();
        // The clone's offset list comes from CloneHelper.CloneBiffRecords over this record's list.
        retVal.recordOffsets = CloneHelper.CloneBiffRecords<int>(recordOffsets);

        return retVal;
    }
    #endregion
}
