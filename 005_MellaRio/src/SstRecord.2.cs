/*
 * Holds a table of unique strings in which each entry is either a plain string or a
 * RichTextString2 with formatting data. Read takes the two counts from ezk and then parses the
 * strings one after another. A helper returns each string's byte length, and block progress
 * carries over from one string to the next. Write does the reverse: CalculateIndexTable first
 * reserves space in ezk, then each string's header, characters and formatting bytes go through a
 * BiffWriter, and the offset and length of each string are recorded. GetRecordSize runs Write only
 * when NeedInfill is set and otherwise returns the cached length.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.SST)]
internal class SstRecord : EncryptedBlockRecord
{
    #region Fields

    /// <summary>
    /// Read takes this from offset 0, and Write overwrites it with the unique count before writing.
    /// </summary>
    private uint m_uiSSTCount;
    private uint m_uiUniqueCount;
    /// <summary>
    /// Each element is a string or a RichTextString2; the array length becomes UniqueCount when the
    /// Strings setter is used.
    /// </summary>
    private object[] m_arrStrings;
    /// <summary>
    /// Filled only by Write and null before the first Write; each entry is ypa() plus 4, taken just
    /// before that string is written.
    /// </summary>
    private int[] m_arrOffsets;
    private int[] m_arrLengths;
    private bool m_bIsCompact;

    #endregion

    #region Properties

    public uint TotalCount
    {
        get { return m_uiSSTCount; }
        set { m_uiSSTCount = value; }
    }

    public uint UniqueCount
    {
        get { return m_uiUniqueCount; }
    }

    public object[] Strings
    {
        get { return m_arrStrings; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

            m_arrStrings = value;
            // Replacing the array also resets UniqueCount, so Write always covers exactly the
            // array that was assigned.
            m_uiUniqueCount = (uint)m_arrStrings.Length;
        }
    }

    public int[] StreamOffsets
    {
        get { return m_arrOffsets; }
    }

    public int[] StringLengths
    {
        get { return m_arrLengths; }
    }

    public bool IsCompact
    {
        get { return m_bIsCompact; }
        set { m_bIsCompact = value; }
    }

    #endregion

    #region Methods

    public override bool CanContinue()
    {
        return true;
    }

    /// <summary>
    /// Compact mode is on by default; nothing else in this class reads the flag.
    /// </summary>
    public SstRecord()
    {
        m_bIsCompact = true;
    }

    public override void Read()
    {
        m_uiSSTCount = ezk.ReadUInt32(0);
        m_uiUniqueCount = ezk.ReadUInt32(4);

        // Each string needs at least 3 bytes after the 8-byte counts, so 10 unique strings require
        // a record of at least 38 bytes; the cast to long keeps a large count from overflowing.
        if (8 + (long)m_uiUniqueCount * 3 > m_iLength)
            throw new InvalidRecordException(RecordTableEnumerator.b("", 1));

        m_arrStrings = new object[m_uiUniqueCount];

        int iStartPos = 8;
        int iBlockCount = blockOffsets.Count;
        int iBlockIndex = 0;

        RichTextString2 tempString = new RichTextString2(0);

        for (int counter = 0; counter < m_uiUniqueCount; counter++)
        {
            // Checked again per string, because earlier strings may have used more than their
            // 3-byte minimum.
            if (3 + iStartPos > m_iLength)
                throw new InvalidRecordException(RecordTableEnumerator.b("", 1));

            int iStringLength;
            byte[] arrFormatting;
            byte[] arrExtended;
            // iBlockIndex is passed by ref so that the helper's position in blockOffsets carries
            // over to the next string instead of restarting at block 0.
            string strContent = __n5feceb66ffc86f38d952786c(iStartPos, blockOffsets, iBlockCount,
                ref iBlockIndex, out iStringLength, out arrFormatting, out arrExtended);

            object objCurrent;
            // A string without formatting bytes is stored as a plain string; otherwise a
            // RichTextString2 from tempString.iki() takes both the text and the formatting.
            if (arrFormatting == null || arrFormatting.Length <= 0)
                objCurrent = strContent;
            else
            {
                RichTextString2 strRich = tempString.iki();
                strRich.ijx(strContent);
                strRich.iju(arrFormatting);
                objCurrent = strRich;
            }

            m_arrStrings[counter] = objCurrent;
            iStartPos += iStringLength;
        }

        ezk.Clear();
    }

    public override void Write(ExcelVersion version)
    {
        // Old block offsets are cleared, because Write rebuilds them from scratch through the
        // BiffWriter.
        blockOffsets.Clear();
        CalculateIndexTable();

        m_uiSSTCount = m_uiUniqueCount;

        ezk.WriteUInt32(0, m_uiSSTCount);
        ezk.WriteUInt32(4, m_uiUniqueCount);

        m_iLength = 8;

        m_arrOffsets = new int[m_uiUniqueCount];
        m_arrLengths = new int[m_uiUniqueCount];

        byte[] arrStringData = null;
        byte[] arrData = null;

        BiffWriter enumerator = new BiffWriter(this, 4);

        //Write down the strings:
        for (int i = 0; i < m_uiUniqueCount; i++)
        {
            object current = m_arrStrings[i];
            RichTextString2 strRich = current as RichTextString2;
            int iDataToWrite = 0;

            RichTextString2.StringType type = RichTextString2.StringType.Unicode;
            Encoding encoding = Encoding.Unicode;

            string strWrite;
            if (strRich != null)
            {
                strWrite = strRich.ijw();
                iDataToWrite = strRich.ikg();
                type = strRich.ikh();
            }
            else
            {
                strWrite = (string)current;
            }

            // When this check passes, bit 0 of the type is cleared and the text is encoded as
            // UTF-8 instead of UTF-16.
            if (BiffRecordBase3.__n5feceb66ffc86f38d952786c(strWrite))
            {
                type = (RichTextString2.StringType)((byte)type & 254);
                encoding = Encoding.UTF8;
            }

            ushort shCount = (ushort)strWrite.Length;
            int iBytesCount = encoding.GetByteCount(strWrite);
            int iStringLengthRes = iBytesCount + 3;

            // Both buffers are reused across strings and only grow, so bytes beyond the current
            // string's size can be left over from an earlier one.
            ResizeBuffer(ref arrStringData, iStringLengthRes);
            ResizeBuffer(ref arrData, iDataToWrite);
            encoding.GetBytes(strWrite, 0, shCount, arrStringData, 0);

            if (iDataToWrite > 0)
                strRich.ijx(arrData, 0, false);

            m_arrOffsets[i] = enumerator.ypa() + 4;
            m_arrLengths[i] = enumerator.ypc();

            // When yox() is below 20, ypb() is called before the character count, so the count and
            // the header are written after that call.
            if (enumerator.yox() < 20)
                enumerator.ypb();

            enumerator.yox(shCount);

            this.WriteOneString(enumerator, type, iDataToWrite, iBytesCount, arrStringData);
            this.WriteOneData(enumerator, arrData, iDataToWrite);
        }

        // The final length and formatIndex come from the writer once every string has been
        // emitted; the writer is then disposed.
        m_iLength = enumerator.yoy();
        formatIndex = enumerator.ypg();

        enumerator.Dispose();
        enumerator = null;
    }

    private void WriteOneString(BiffWriter TEnumerator, RichTextString2.StringType strUnicode,
        int iDataToWrite, int iStringLength, byte[] arrStringData)
    {
        int iData = 0;

        do
        {
            // The type byte is written at the start of every pass, so a string split by ypb()
            // repeats its type byte after each split.
            TEnumerator.yox((byte)strUnicode);

            // Only the first pass writes the run count, which is the formatting byte count divided
            // by 4.
            if (iData == 0 && iDataToWrite > 0)
                TEnumerator.yox((ushort)(iDataToWrite / 4));

            int iDataSize;
            // For two-byte text the chunk is rounded down to an even size so that no character is
            // split: with yox() at 7 and 10 bytes left, 6 bytes are written.
            if (((byte)strUnicode & 1) != 0)
                iDataSize = System.Math.Min(TEnumerator.yox(), iStringLength - iData) / 2 * 2;
            else
                iDataSize = System.Math.Min(TEnumerator.yox(), iStringLength - iData);

            TEnumerator.yox(arrStringData, iData, iDataSize);
            iData += iDataSize;

            if (iData < iStringLength)
                TEnumerator.ypb();

            // Passes after the first write only Unicode or NonUnicode, chosen by bit 0, so any
            // other bits of the original type byte appear only on the first pass.
            if (((byte)strUnicode & 1) == 0)
                strUnicode = RichTextString2.StringType.NonUnicode;
            else
                strUnicode = RichTextString2.StringType.Unicode;
        }
        while (iData < iStringLength);
    }

    private void WriteOneData(BiffWriter TEnumerator, byte[] arrData, int iDataToWrite)
    {
        int iLength = 0;

        if (iDataToWrite > 0)
        {
            while (iLength < iDataToWrite)
            {
                // Formatting data moves in whole 4-byte runs: with yox() at 10 and 12 bytes left,
                // 8 bytes go in this pass.
                int iDataSize = System.Math.Min(TEnumerator.yox(), iDataToWrite - iLength) / 4 * 4;

                TEnumerator.yox(arrData, iLength, iDataSize);
                TEnumerator.yoz();
                iLength += iDataSize;

                if (iLength < iDataToWrite)
                    TEnumerator.ypb();
            }
        }
    }

    private void CalculateIndexTable()
    {
        int iDataLength = 0;

        for (int iCounter = 0; iCounter < m_uiUniqueCount; iCounter++)
        {
            object current = m_arrStrings[iCounter];
            RichTextString2 strRich = current as RichTextString2;

            string str;
            if (strRich != null)
            {
                str = strRich.ijw();
                int iRunCount = strRich.ikb();
                if (iRunCount > 0)
                    iDataLength += strRich.ikb() * 4 + 2;
            }
            else
            {
                str = (string)current;
            }

            // Two bytes per character plus a 3-byte header is the worst case; "abc" counts as 9
            // bytes, and each formatting run adds 4 more, plus 2 for the run count.
            iDataLength += str.Length * 2 + 3;
        }

        // About 0.1% is added as a margin: an estimate of 2000 becomes 2002, and with the 8-byte
        // counts ezk is asked for 2010.
        iDataLength += iDataLength / 1000;
        ezk.EnsureCapacity(8 + iDataLength);
    }

    public static void ResizeBuffer(ref byte[] arrData, int iSize)
    {
        // A null buffer counts as length 0; a larger replacement array starts zeroed and does not
        // keep the old contents.
        int iLength = arrData == null ? 0 : arrData.Length;

        if (iLength < iSize)
            arrData = new byte[iSize];
    }

    #endregion

    public override int GetRecordSize(ExcelVersion version)
    {
        // Clearing NeedInfill after the write means later calls return the cached length without
        // rebuilding the data.
        if (NeedInfill)
        {
            Write(version);
            NeedInfill = false;
        }

        return m_iLength;
    }
}
