/*
 * Holds a workbook's shared strings as an array whose entries are plain strings or CellAttributes,
 * together with a total count and a unique count. Load reads both counts from the first eight
 * bytes of fbb, then reads m_iUniqueStringCount entries in turn, wrapping an entry that carries
 * formatting bytes in a CellAttributes copy. Write first sizes fbb through ReserveDataCapacity,
 * then writes the counts and streams every entry through a ContinuedRecordWriter, recording
 * per-entry values in mArrPositions and mArrContinues. GetRecordSize returns m_iLength.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

///<summary>
///Represents shared string collection.
///</summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.SST)]
internal class SharedStringTableRecord : BiffRecordBase
{
    #region Properties

    /// <summary>
    /// Total number of strings in this workbook.
    /// </summary>
    public uint GetTotalCount()
    {
        return m_iStringCount;
    }

    /// <summary>
    /// Sets the total number of strings in this workbook.
    /// </summary>
    public void SetTotalCount(uint value)
    {
        m_iStringCount = value;
    }

    /// <summary>
    /// Number of unique strings in this workbook.
    /// </summary>
    public uint GetUniqueCount()
    {
        return m_iUniqueStringCount;
    }

    public object[] GetEntries()
    {
        return m_arrStrings;
    }

    public void SetEntries(object[] value)
    {
        // Replacing the entries also resets the unique count to the array length, while the total
        // count stays as it is until Write copies the unique count into it.
        if (value == null)
            throw new ArgumentNullException("StringList");

        m_arrStrings = value;
        m_iUniqueStringCount = (uint)m_arrStrings.Length;
    }

    public int[] GetEntryOffsets()
    {
        return mArrPositions;
    }

    public int[] GetEntrySizes()
    {
        return mArrContinues;
    }

    public bool IsRebuildPending()
    {
        return m_bParseStrings;
    }

    public void SetRebuildPending(bool value)
    {
        m_bParseStrings = value;
    }

    public override bool IsFixedLength()
    {
        return true;
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the SST class.
    /// </summary>
    public SharedStringTableRecord()
    {
        m_bParseStrings = true;
    }
    #endregion

    #region Methods

    #region Parse
    /// <summary>
    /// Parses BiffSST record
    /// </summary>
    public override void Load()
    {
        // The two counts occupy bytes 0 to 7, so string data starts at offset 8.
        m_iStringCount = fbb.ReadUInt32(0);
        m_iUniqueStringCount = fbb.ReadUInt32(4);

        List<object> arrStrings = new List<object>();
        int iPosition = 8;

        int iContinueCount = fbd.Count;

        int iContinuePosition = 0;

        CellAttributes astr = new CellAttributes(0);

        for (int i = 0; i < m_iUniqueStringCount; ++i)
        {
            // An exception is thrown before reading an entry if fewer than three bytes remain
            // between iPosition and m_iLength.
            if (3 + iPosition > m_iLength)
                throw new InvalidRecordException(RecordTableEnumerator.b("", 9));

            int iCurrentSize;
            byte[] arrFormats;
            byte[] arrExtended;
            // iContinuePosition is passed by ref so it carries across entries, and iCurrentSize
            // moves iPosition past the entry just read.
            string sStr = __n5feceb66ffc86f38d952786c(iPosition, fbd, iContinueCount, ref iContinuePosition, out iCurrentSize, out arrFormats, out arrExtended);

            object objData;
            if (arrFormats == null || arrFormats.Length <= 0)
                objData = sStr;
            else
            {
                // Each formatted entry gets its own copy from astr.iqy(), so entries never share
                // one CellAttributes instance.
                CellAttributes astrTemp = astr.iqy();
                astrTemp.iqn(sStr);
                astrTemp.iqj(arrFormats);
                objData = astrTemp;
            }

            arrStrings.Add(objData);
            iPosition += iCurrentSize;
        }

        m_arrStrings = arrStrings.ToArray();
        fbb.Clear();
    }

    #endregion

    #region ConvertToBiff

    public override void Write(ExcelVersion version)
    {
        fbd.Clear();
        ReserveDataCapacity();

        // The written header therefore always has the total count equal to the unique count.
        m_iStringCount = m_iUniqueStringCount;

        fbb.WriteUInt32(0, m_iStringCount); //cstTotal
        fbb.WriteUInt32(4, m_iUniqueStringCount);	//cstUnique

        m_iLength = 8;

        mArrPositions = new int[m_iUniqueStringCount];
        mArrContinues = new int[m_iUniqueStringCount];

        byte[] arrBuffLength = null;
        byte[] arrBuffFormattings = null;

        ContinuedRecordWriter writer = new ContinuedRecordWriter(this, 4);

        for (int i = 0; i < m_iUniqueStringCount; i++)
        {
            object objData = m_arrStrings[i];

            CellAttributes table = objData as CellAttributes;
            int iFormattingSize = 0;
            CellAttributes.StringFlags options = CellAttributes.StringFlags.Unicode;
            Encoding encoding = Encoding.Unicode;

            string str;
            if (table != null)
            {
                str = table.iqm();
                iFormattingSize = table.iqx();
                options = table.iql();
            }
            else
                str = (string)objData;

            // When this check on str is true, the Unicode flag is cleared and the text is encoded
            // as UTF-8 instead of UTF-16.
            if (SpreadsheetRecordBase.__n5feceb66ffc86f38d952786c(str))
            {
                options &= ~CellAttributes.StringFlags.Unicode;
                encoding = Encoding.UTF8;
            }

            ushort iCharCount = (ushort)str.Length;
            int characters = encoding.GetByteCount(str);

            // Three extra bytes are reserved; for example "abc" in UTF-16 gives 6 bytes and a
            // 9-byte requirement.
            int iDataLength = characters + 3;

            // Both buffers are reused across entries and only grow, so they can be longer than the
            // current entry, which is why byte counts are passed separately below.
            EnsureBuffer(ref arrBuffLength, iDataLength);
            EnsureBuffer(ref arrBuffFormattings, iFormattingSize);

            encoding.GetBytes(str, 0, iCharCount, arrBuffLength, 0);

            if (iFormattingSize > 0)
                table.iqn(arrBuffFormattings, 0, false);

            // Both values are taken before writer.zlg() may be called for this entry, one pair per
            // entry.
            mArrPositions[i] = writer.zkz() + 4;
            mArrContinues[i] = writer.zlb();

            // If writer.zkx() is below 20, writer.zlg() is called before the character count of
            // this entry is written.
            if (writer.zkx() < 20)
                writer.zlg();

            //Write string head
            writer.zkz(iCharCount);

            //Write string
            WriteStringData(writer, options, iFormattingSize, characters, arrBuffLength);
            //Write formattings
            WriteFormattingRuns(writer, arrBuffFormattings, iFormattingSize);
        }

        m_iLength = writer.zky();
        fbe = writer.zlf();
        writer.Dispose();
        writer = null;
    }

    private void WriteStringData(ContinuedRecordWriter writer, CellAttributes.StringFlags options, int iFormattingSize, int iByteCount, byte[] arrData)
    {
        int iOffset = 0;

        do
        {
            // The flag byte is written at the start of every chunk, not only the first.
            writer.zkz((byte)options);

            // The run count appears only in the first chunk; 12 formatting bytes give a count of
            // 3.
            if (iOffset == 0 && iFormattingSize > 0)
                writer.zkz((ushort)(iFormattingSize / 4));

            int iChunk;
            // In Unicode mode the chunk is rounded down to an even size, so each two-byte
            // character stays within one chunk.
            if ((options & CellAttributes.StringFlags.Unicode) != 0)
                iChunk = Math.Min(writer.zkx(), iByteCount - iOffset) / 2 * 2;
            else
                iChunk = Math.Min(writer.zkx(), iByteCount - iOffset);

            writer.zkz(arrData, iOffset, iChunk);
            iOffset += iChunk;

            if (iOffset < iByteCount)
                writer.zlg();

            // After the first chunk, the flag byte keeps only the Unicode bit, dropping any other
            // flags.
            if ((options & CellAttributes.StringFlags.Unicode) == 0)
                options = CellAttributes.StringFlags.None;
            else
                options = CellAttributes.StringFlags.Unicode;
        }
        while (iOffset < iByteCount);
    }

    private void WriteFormattingRuns(ContinuedRecordWriter writer, byte[] arrFormattings, int iSize)
    {
        if (iSize <= 0)
            return;

        int iOffset = 0;

        do
        {
            // Chunks are rounded down to multiples of four so each four-byte run stays whole.
            int iChunk = Math.Min(writer.zkx(), iSize - iOffset) / 4 * 4;
            writer.zkz(arrFormattings, iOffset, iChunk);
            writer.zlh();
            iOffset += iChunk;

            if (iOffset < iSize)
                writer.zlg();
        }
        while (iOffset < iSize);
    }

    private void ReserveDataCapacity()
    {
        int iSize = 0;

        for (int i = 0; i < m_iUniqueStringCount; i++)
        {
            object objData = m_arrStrings[i];
            CellAttributes rich = objData as CellAttributes;

            string str;
            if (rich != null)
            {
                str = rich.iqm();
                int iRuns = rich.iqr();

                // A rich entry adds four bytes per run plus two; with 2 runs that is 10 bytes.
                if (iRuns > 0)
                    iSize += rich.iqr() * 4 + 2;
            }
            else
                str = (string)objData;

            // Each string is estimated at two bytes per character plus three, so "abc" adds 9.
            iSize += str.Length * 2 + 3;
        }

        // One thousandth is added as headroom; an estimate of 1000 becomes 1001, and capacity is
        // ensured for 1009 including the eight header bytes.
        iSize += iSize / 1000;
        fbb.EnsureCapacity(8 + iSize);
    }

    public static void EnsureBuffer(ref byte[] buffer, int iSize)
    {
        // A new array is allocated only when the current one is null or too short, and its old
        // contents are not kept.
        int iLength = buffer != null ? buffer.Length : 0;

        if (iLength < iSize)
            buffer = new byte[iSize];
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // The helper runs only while NeedInfill is set, and clearing the flag keeps later calls
        // from repeating it.
        if (NeedInfill)
        {
            __n5feceb66ffc86f38d952786c(version);
            NeedInfill = false;
        }

        return m_iLength;
    }

    #endregion
    #endregion

    #region Help Methods
    private uint m_iUniqueStringCount;
    private uint m_iStringCount;
    /// <summary>
    /// Each element is either a string or a CellAttributes; any other type makes the casts in Write
    /// and ReserveDataCapacity throw InvalidCastException.
    /// </summary>
    private object[] m_arrStrings;

    private int[] mArrPositions;
    private int[] mArrContinues;

    private bool m_bParseStrings;
    #endregion
}
