/*
 * Reads and writes a shared string table record, which holds a total count and a unique count as
 * two 32-bit values, followed by the strings. Each string is kept either as a plain string or as
 * an XlsString that carries formatting runs. ReadRecordData parses the entries one after another
 * through ReadString, moving forward by the size of each entry, and stores them in Items.
 * WriteRecordData first sizes the byte provider with EnsureBufferCapacity, then writes every entry
 * through a RecordWriter, with WriteString and WriteBytes splitting character data and run data
 * across continuation breaks, and fills Offsets and Buckets with where each string starts.
 * GetRecordSize runs the infill step once whenever NeedInfill is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
///     <para>The SST record specifies all of the unique strings used in the workbook.</para>
///     <para>SST = Shared String Table</para>
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.SST)]
internal class SharedStringTable : BiffRecord3
{
    /// <summary>
    /// Number of entries in strData; the Items setter keeps it equal to the array length, and
    /// ReadRecordData overwrites it.
    /// </summary>
    private uint stringsCount;
    private object[] strData;
    private int[] offsets;
    private int[] buckets;
    /// <summary>
    /// Starts true in the constructor and is read and written only through InfillRequired.
    /// </summary>
    private bool infillRequired;

    /// <value>A <see cref="T:System.UInt32">UInt32</see> value.</value>
    public uint TotalCount
    {
        get;
        set;
    }

    /// <value>A <see cref="T:System.UInt32">UInt32</see> value.</value>
    public uint UniqueCount
    {
        get
        {
            return stringsCount;
        }
    }

    /// <summary>
    ///     <para>Gets or sets a strings' list.</para>
    /// </summary>
    /// <value>A <see cref="T:System.Object">Object[]</see> value.</value>
    public object[] Items
    {
        get { return strData; }
        set
        {
            // Null is rejected so stringsCount can be taken from Length; an empty array gives a
            // UniqueCount of 0.
            if (value == null)
                throw new ArgumentNullException("}");
            strData = value;
            stringsCount = (uint)strData.Length;
        }
    }

    /// <value>A <see cref="T:System.Int32">Int32[]</see> value.</value>
    public int[] Offsets
    {
        get
        {
            return offsets;
        }
    }

    /// <value>A <see cref="T:System.Int32">Int32[]</see> value.</value>
    public int[] Buckets
    {
        get
        {
            return buckets;
        }
    }

    /// <value>A <see cref="T:System.Boolean">Boolean</see> value.</value>
    public bool InfillRequired
    {
        get
        {
            return infillRequired;
        }
        set
        {
            infillRequired = value;
        }
    }

    /// <summary>
    /// Returns true so the record's data may run on into continuation records, whose positions
    /// ReadString receives through m_continuePositions.
    /// </summary>
    public override bool IsContinuable
    {
        get
        {
            return true;
        }
    }

    public SharedStringTable()
    {
        infillRequired = true;
    }

    public override void ReadRecordData()
    {
        TotalCount = byteProvider.ReadUInt32(0);
        stringsCount = byteProvider.ReadUInt32(4);

        // Every entry takes at least three bytes (character count and option flags).
        if (stringsCount > (uint)Math.Max(0, m_iLength - 8) / 3)
            throw new InvalidRecordStateException("Unexpected end of record data.");

        strData = new object[stringsCount];
        int pos = 8, strCurrentIndex = 0;
        int read = m_continuePositions.Count;
        int rep = 0;
        // A blank XlsString that is cloned only for entries with formatting runs; entries without
        // runs stay plain strings.
        XlsString template = new XlsString(0);

        while (strCurrentIndex < stringsCount)
        {
            if (pos + 3 > m_iLength)
                throw new InvalidRecordStateException("Unexpected end of record data.");

            int addrIndex;
            byte[] runs;
            byte[] extended;
            // ReadString reports in addrIndex how far pos must move past this entry; rep is passed
            // by reference so its state carries over from one entry to the next.
            string value = ReadString(pos, (IList<int>)m_continuePositions, read, ref rep, out addrIndex, out runs, out extended);
            object item = value;
            if (runs != null && runs.Length > 0)
            {
                XlsString isstring = template.Clone();
                isstring.Value = value;
                isstring.SetFormattingRuns(runs);
                item = isstring;
            }
            strData[strCurrentIndex] = item;
            pos += addrIndex;
            strCurrentIndex++;
        }


        this.OnReadCompleted(pos);
        // Clears the raw bytes once every entry is held in strData.
        byteProvider.Clear();
    }

    /// <summary>
    ///     <para>Serializes this record data.</para>
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override void WriteRecordData(ExcelVersion version)
    {
        // Drops positions left from an earlier read or write before the writer records new ones.
        m_continuePositions.Clear();
        this.EnsureBufferCapacity();


        // Default values
        TotalCount = stringsCount;
        // TotalCount has just been reset to the unique count, so both header fields hold the same
        // number on write.
        byteProvider.WriteUInt32(0, TotalCount);
        byteProvider.WriteUInt32(4, stringsCount);
        m_iLength = 8;
        offsets = new int[stringsCount];
        buckets = new int[stringsCount];


        byte[] bits = null;
        byte[] buffer = null;
        RecordWriter writer = new RecordWriter(this, 4);

        int indexStr = 0;

        while (indexStr < stringsCount)
        {
            object obj = strData[indexStr];
            XlsString isstring = obj as XlsString;


            string value;
            XlsString.StringType stringType;
            int addresses = 0;
            Encoding enc;



            // Each entry starts as 16-bit Unicode; an XlsString may replace the type, and a
            // compressible value then clears the Unicode flag.
            stringType = XlsString.StringType.Unicode;
            enc = Encoding.Unicode;



            if (isstring != null)
            {
                value = isstring.Value;
                addresses = isstring.Addresses;
                stringType = isstring.Type;
            }
            else
                value = (string)obj;

            if (BiffRecordBase2.IsCompressible(value))
            {
                // The 0xfe mask clears only the lowest bit of the type and keeps its other flags;
                // the encoding switches to UTF8.
                stringType = (XlsString.StringType)(((byte)stringType & 0xfe));
                enc = Encoding.UTF8;
            }

            // charCount is the UTF-16 length, while byteCount is the encoded size that WriteString
            // uses to split the data.
            ushort charCount = (ushort)value.Length;
            int byteCount = enc.GetByteCount(value);
            int initLength = byteCount + 3;

            // Both buffers are reused across entries and only grow, so they can be longer than the
            // current data; byteCount and addresses limit what is written from them.
            ResizeBuffer(ref bits, initLength);
            ResizeBuffer(ref buffer, addresses);

            enc.GetBytes(value, 0, charCount, bits, 0);

            // addresses is nonzero only when obj is an XlsString, so isstring is non-null here.
            if (addresses > 0)
                isstring.CopyFormattingRuns(buffer, 0, false);

            // Records where each entry starts: the stream position plus 4, and the position inside
            // the current record.
            offsets[indexStr] = writer.StreamPosition + 4;
            buckets[indexStr] = writer.RecordPosition;

            // With fewer than 20 bytes left, a new continuation begins, so the character count,
            // header byte and run count are written together.
            if (writer.AvailableSpace < 20)
                writer.FinishContinue();

            writer.Write(charCount);

            // Writes one string.
            this.WriteString(writer, stringType, addresses, byteCount, bits);
            this.WriteBytes(writer, buffer, addresses);
            indexStr++;
        }

        // Creates record data.
        m_iLength = writer.Position;
        m_provider = writer.Provider;
        writer.Dispose();
        writer = null;
    }

    /// Serializes one string.
    private void WriteString(RecordWriter writer,
        XlsString.StringType header, int runsSize, int byteCount, byte[] bits)
    {
        // Counts the bytes of bits already written.
        int position = 0;
        while (true)
        {
            // Every segment begins with a header byte: the full type the first time, then only the
            // width flag after each break.
            writer.WriteByte((byte)header);
            // The run count is written once, in the first segment, as runsSize / 4, since each run
            // takes four bytes.
            if (position == 0 && runsSize > 0)
                writer.Write((ushort)(runsSize / 4));

            int preCopy;
            int countToCopy;
            if ((header & XlsString.StringType.Unicode) != 0)
                preCopy = Math.Min(writer.AvailableSpace, byteCount - position) / 2 * 2;
            else
                preCopy = Math.Min(writer.AvailableSpace, byteCount - position);

            countToCopy = preCopy;
            writer.Write(bits, position, countToCopy);
            position += countToCopy;

            if (position >= byteCount)
                break;
            writer.FinishContinue();
            if ((header & XlsString.StringType.Unicode) != 0)
                header = XlsString.StringType.Unicode;
            else
                header = XlsString.StringType.NonUnicode;
        }
    }

    private void WriteBytes(RecordWriter writer, byte[] buffer, int addrCount)
    {
        // Run bytes go out in multiples of four so a run never straddles a continuation, and
        // FinishFormattingRun is called after every block.
        int position = 0;
        if (addrCount > 0)
        {
            while (true)
            {
                int block = Math.Min(writer.AvailableSpace, addrCount - position);
                block = block / 4 * 4;
                writer.Write(buffer, position, block);
                writer.FinishFormattingRun();
                position += block;
                if (position >= addrCount)
                    break;
                writer.FinishContinue();
            }
        }
    }

    private void EnsureBufferCapacity()
    {
        int size = 0;
        int index = 0;
        while (index < stringsCount)
        {
            object obj = strData[index];
            XlsString isstring = obj as XlsString;
            string value;
            if (isstring != null)
            {
                value = isstring.Value;
                int runsCount = isstring.RunsCount;
                if (runsCount > 0)
                    size += runsCount * 4 + 2;
            }
            else
                value = (string)obj;

            // Estimates the worst case: two bytes per character plus three for count and header,
            // and four bytes per run plus two for the run count. For example, "ab" with no runs
            // and "xyz" with one run give 7 + 15 = 22.
            size += value.Length * 2 + 3;
            index++;
        }

        // Adds a tenth of a percent of slack, which is 0 for 22, plus the 8-byte count header, so
        // the example asks for a capacity of 30.
        size += size / 1000;
        byteProvider.EnsureCapacity(8 + size);
    }

    /// <summary>
    ///     <para>Updates the record buffer size.</para>
    /// </summary>
    public static void ResizeBuffer(ref byte[] b, int MinCapacity)
    {
        int length = b == null ? 0 : b.Length;
        // Only grows and never shrinks; when it grows, a new array replaces the old one without
        // copying its contents.
        if (length < MinCapacity)
            b = new byte[MinCapacity];
    }

    private void OnReadCompleted(int position)
    {
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // Infill runs once each time the flag is raised, and the stored m_iLength is then
        // returned.
        if (NeedInfill)
        {
            InfillInternalData(version);
            NeedInfill = false;
        }

        return m_iLength;
    }
}
