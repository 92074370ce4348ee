/*
 * Builds a worksheet's record lists from the workbook's cell style table. Two default string
 * entries and one default format entry are added first, then each style becomes a CellRecord8. The
 * record goes to ValueRecords when apbe returns false and to BlankRecords otherwise. String and
 * format data are looked up in shared lists by linear search, so equal styles share an index.
 * Records in ValueRecords can also get a LabelRecord, and records in BlankRecords can refer back
 * to one through RecordIndexMap.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
internal class WorksheetRecordBuilder 
{
    internal ArrayList StringEntries = new ArrayList();

    internal ArrayList FormatEntries = new ArrayList();

    internal ArrayList ValueRecords = new ArrayList();

    internal ArrayList BlankRecords = new ArrayList();

    internal ArrayList LabelRecords = new ArrayList();

    internal Hashtable CellIndexMap = new Hashtable();

    internal Hashtable RecordIndexMap = new Hashtable();

    private Workbook5 workbook;
    
    internal static WorksheetRecordBuilder Create(Workbook5 sourceWorkbook)
    {
        WorksheetRecordBuilder builder = new WorksheetRecordBuilder();
        builder.workbook = sourceWorkbook;
        builder.AddDefaultStrings();
        builder.AddDefaultFormat();
        // Styles 0 and 15 are written first, so that RecordIndexMap already holds them when later
        // styles look up their apbg reference.
        CellTable table = sourceWorkbook.absh.afnh().tdl();
        CellStyle4 style = table.aaxz(0);
        style.apbf(false);
        builder.WriteCell(style, 0);
        style = table.aaxz(15);
        style.apbf(true);
        builder.WriteCell(style, 15);
        // Starts at 1 and skips 15 because both were written above. Writing either again would
        // make Hashtable.Add throw on the duplicate styleIndex key.
        for (int i = 1;i < table.Count;i++)
        {
            if (i == 15)
            {
                continue;
            }
            style = table.aaxz(i);
            builder.WriteCell(style, i);
        }
        return builder;
    }

    /// <summary>
    /// Fills positions 0 and 1, so index 0 is occupied before GetStringIndex returns 0 for styles
    /// without string data.
    /// </summary>
    internal void AddDefaultStrings()
    {
        int num = 7;
        SharedStringEntry firstEntry = new SharedStringEntry();
        firstEntry.Text = new UnicodeString();
        firstEntry.Text.aeyu = RecordTableEnumerator.b("", num);
        firstEntry.Index = StringEntries.Add(firstEntry);
        SharedStringEntry secondEntry = new SharedStringEntry();
        secondEntry.Text = new UnicodeString();
        secondEntry.Text.aeyu = RecordTableEnumerator.b("", num);
        secondEntry.Index = StringEntries.Add(secondEntry);
    }

    /// <summary>
    /// Places one empty format at index 0, the value GetFormatIndex returns when apbd is false.
    /// </summary>
    internal void AddDefaultFormat()
    {
        FormatRecord format = new FormatRecord();
        format.mzh = new FormatRecordPart();
        format.mzj = new FormatRecordPart();
        format.mzg = new FormatRecordPart();
        format.mzi = new FormatRecordPart();
        format.mzk = new FormatRecordPart();
        format.mzf = FormatEntries.Add(format);
    }

    internal void WriteCell(CellStyle4 style, int styleIndex)
    {
        int num = 7;
        CellRecord8 record = new CellRecord8();
        record.htz = style;
        record.htj = style.apbe();
        // An apcc value of -1 or 0 leaves htt unset, yet htm below still receives the value.
        if (style.apcc() != -1 && style.apcc() != 0)
        {
            record.htt = true;
        }
        record.htm = (short)style.apcc();
        if (style.apbu() != null)
        {
            record.htn = (short)style.apbv().xpc();
            record.htu = true;
        }
        // This is the same test GetStringIndex uses to decide between index 0 and a lookup.
        if ((int)style.apay() != 0 || style.apck())
        {
            record.hto = GetStringIndex(style);
            record.htv = true;
        }
        if (style.apaz() != null)
        {
            record.htp = GetFormatIndex(style);
            record.htw = true;
        }
        record.htk = Cache2.apqs(style);
        if (record.htk != null)
        {
            record.htx = true;
        }
        record.htl = Logger.abrp(style);
        if (record.htl != null)
        {
            record.hty = true;
        }
        record.htr = (short)styleIndex;
        if (!style.apbe())
        {
            int num2 = ValueRecords.Add(record);
            record.hti = num2;
            RecordIndexMap.Add(styleIndex, num2);
            // Style 0 always gets a label with the default text, while other styles get one only
            // when apav is non-null.
            if (styleIndex == 0)
            {
                AddStringRecord(style, RecordTableEnumerator.b("", num), record.hti);
            }
            else if (style.apav() != null)
            {
                AddStringRecord(style, style.apav(), record.hti);
            }
            return;
        }
        // An apbg of 0 means no reference. A referenced style that has not been written yet is not
        // in RecordIndexMap, so htq stays unset.
        if (style.apbg() != 0 && RecordIndexMap.ContainsKey(style.apbg()))
        {
            record.htq = IndexConverter.kbj((int)RecordIndexMap[style.apbg()]);
        }
        int blankIndex = BlankRecords.Add(record);
        record.hti = blankIndex;
        // When absy is set, the stored value is the list position passed through
        // ValueFormatter.anha instead of the raw position.
        if (!workbook.absy)
        {
            CellIndexMap.Add(styleIndex, blankIndex);
        }
        else
        {
            CellIndexMap.Add(styleIndex, ValueFormatter.anha(blankIndex));
        }
    }

    internal void AddStringRecord(CellStyle4 style, string text, int recordIndex)
    {
        LabelRecord label = new LabelRecord();
        label.kpz = text;
        label.kqa = recordIndex;
        LabelRecords.Add(label);
    }

    private short GetStringIndex(CellStyle4 style)
    {
        SharedStringEntry entry = null;
        if ((int)style.apay() == 0 && !style.apck())
        {
            return 0;
        }
        entry = SharedStringEntry.FromCell(style);
        // A match returns the existing entry's index. Otherwise the new entry is appended and its
        // list position becomes its Index.
        for (int i = 0;i < StringEntries.Count;i++)
        {
            SharedStringEntry existing = (SharedStringEntry)StringEntries[i];
            if (SharedStringEntry.IsSameEntry(entry, existing))
            {
                return (short)existing.Index;
            }
        }
        int num;
        num = StringEntries.Add(entry);
        entry.Index = num;
        return (short)num;
    }

    private short GetFormatIndex(CellStyle4 style)
    {
        if (!style.apbd())
        {
            return 0;
        }
        FormatRecord format = null;
        format = FormatRecord.mzp(style);
        // This works the same way as GetStringIndex: the first equal entry wins, and a new format
        // takes its list position as mzf.
        for (int i = 0;i < FormatEntries.Count;i++)
        {
            FormatRecord existing = (FormatRecord)FormatEntries[i];
            if (FormatRecord.mzp(format, existing))
            {
                return (short)existing.mzf;
            }
        }
        int num;
        num = FormatEntries.Add(format);
        format.mzf = num;
        return (short)num;
    }
}
