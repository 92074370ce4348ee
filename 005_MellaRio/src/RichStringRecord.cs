/*
 * Holds a cell's row, column, flags, text and formatting runs, and converts them to and from
 * record bytes. ReadFields and WriteFields use the same layout: three ushorts at 0, 2 and 4, the
 * string from offset 6, a ushort run count, then four bytes per run. runCount is kept in step with
 * the runs array by SetRuns and ReadFields.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Cell string with formatting runs.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.RString)]
internal class RichStringRecord : RecordBase2, spr5384, spr4962
{
    public struct FormatRun
    {
        public ushort Position;
        public ushort FontIndex;
    }

    private int row;
    private int column;
    private ushort flags;
    private string text;
    private ushort runCount;
    private FormatRun[] runs;

    public int Row
    {
        get { return row; }
        set { row = value; }
    }

    public int Column
    {
        get { return column; }
        set { column = value; }
    }

    public ushort Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public FormatRun[] GetRuns()
    {
        return runs;
    }

    public void SetRuns(FormatRun[] value)
    {
        runs = value;
        // WriteFields loops over runCount, so it has to match runs; a null array counts as zero
        // runs.
        runCount = value == null ? (ushort)0 : (ushort)value.Length;
    }

    public override int MinimumRecordSize
    {
        get { return 8; }
    }

    public RichStringRecord()
    {
    }

    public RichStringRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public RichStringRecord(int reserve) : base(reserve)
    {
    }

    public override void ReadFields()
    {
        row = __n6b51d431df5d7f141cbececc(0);
        column = __n6b51d431df5d7f141cbececc(2);
        flags = __n6b51d431df5d7f141cbececc(4);
        int offset = 6;
        // dtg advances offset past the string, so the count and runs follow wherever the text
        // ends.
        text = dtg(ref offset);
        runCount = __n6b51d431df5d7f141cbececc(offset);
        offset += 2;
        runs = new FormatRun[runCount];
        for (int i = 0; i < runCount; i++)
        {
            runs[i].Position = __n6b51d431df5d7f141cbececc(offset);
            runs[i].FontIndex = __n6b51d431df5d7f141cbececc(offset + 2);
            // Each run takes four bytes, position then font index: with the count at offset 20 and
            // two runs, they sit at 22 and 26.
            offset += 4;
        }
    }

    public override void WriteFields(ExcelVersion version)
    {
        AutoGrowData = true;
        // Row and column are written as 16-bit values, so only their low 16 bits are kept.
        __n5feceb66ffc86f38d952786c(0, (ushort)row);
        __n5feceb66ffc86f38d952786c(2, (ushort)column);
        __n5feceb66ffc86f38d952786c(4, flags);
        m_iLength = 6;
        __n5feceb66ffc86f38d952786c(ref m_iLength, text);
        __n5feceb66ffc86f38d952786c(m_iLength, runCount);
        m_iLength += 2;
        for (int i = 0; i < runCount; i++)
        {
            __n5feceb66ffc86f38d952786c(m_iLength, runs[i].Position);
            __n5feceb66ffc86f38d952786c(m_iLength + 2, runs[i].FontIndex);
            m_iLength += 4;
        }
    }

    string spr4962.GetText()
    {
        return GetText();
    }
}
