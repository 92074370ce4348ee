/*
 * Writes one chart, or the chart of a chart sheet, as a sequence of binary records through a
 * RecordWriter. It also has static helpers that pack a ContentItem and drawing property tables
 * into byte arrays. WriteSheetBody is the entry point: it writes the header, the sheet-level
 * records, then WriteChartRecords, WriteDataColumns and WriteWindowRecords, and finally the end
 * record. WriteDataColumns reads seriesEntries, which WriteChartRecords fills, so that order must
 * hold. Nested groups are opened with a raw 0x1033 and closed with a raw 0x1034, and each writer
 * method keeps these pairs balanced.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing;

internal class SheetBiffWriter
{
    /// <summary>
    /// Cached from the context in the constructor and passed to most of the text, area and line
    /// records built here.
    /// </summary>
    private CipherMode2 cipherMode;
    private spr5433 charts;
    /// <summary>
    /// The chart being written, set at the start of WriteSheetBody; every instance method below
    /// reads it.
    /// </summary>
    private ChartHost chart;
    private RecordWriter writer;
    /// <summary>
    /// Entries returned by the series writer in WriteChartRecords; the column writers use the
    /// entries past the chart's own series count.
    /// </summary>
    private System.Collections.ArrayList seriesEntries;
    /// <summary>
    /// Set to true after the opening format record in WriteChartRecords. The layout writer receives
    /// this instance and can read or change the flag. If it is still true at the end,
    /// WriteChartRecords writes the matching closing record and clears it.
    /// </summary>
    internal bool hasPendingFormat;
    private int sheetIndex;
    private WorkbookContext context;

    /// <summary>
    /// Packs the item's text as UTF-16 into the front of the buffer, followed by a 32-byte fixed
    /// part. Those 32 bytes match the 0x20 added to the size. Bytes the code steps over are left at
    /// zero because the array is new.
    /// </summary>
    internal static byte[] BuildCellRecord(ContentItem item, int firstValue, int flagValue, int secondValue, int thirdValue, int lastValue)
    {
        int length = item.aaic().Length;
        int size = 0x20 + (length * 2);
        byte[] buffer = new byte[size];
        Array.Copy(Encoding.Unicode.GetBytes(item.aaic()), 0, buffer, 0, length * 2);
        int destinationIndex = length;
        Array.Copy(BitConverter.GetBytes(item.aaif()), 0, buffer, destinationIndex, 4);
        destinationIndex += 4;
        // Flag byte: 1 when aahq() holds, 2 when aahp() holds, 4 for any ColorKind other than
        // None, 0x80 when aahu() holds; any combination can be set.
        if (item.aahq())
        {
            buffer[destinationIndex] = (byte) (buffer[destinationIndex] | 1);
        }
        if (item.aahp())
        {
            buffer[destinationIndex] = (byte) (buffer[destinationIndex] | 2);
        }
        if (item.aaia() != ColorKind.None)
        {
            buffer[destinationIndex] = (byte) (buffer[destinationIndex] | 4);
        }
        if (item.aahu())
        {
            buffer[destinationIndex] = (byte) (buffer[destinationIndex] | 0x80);
        }
        // Bit 1 of the next byte is always set. Bit 2 is added when aaid() scaled by 96/72 is
        // below 6; for example 4 gives 5.33 and sets it, while 4.5 gives exactly 6 and does not.
        buffer[destinationIndex + 1] = 1;
        if ((item.aaid() * 96.0) / 72.0 < 6.0)
        {
            buffer[destinationIndex + 1] = (byte) (buffer[destinationIndex + 1] | 2);
        }
        destinationIndex += 2;
        Array.Copy(BitConverter.GetBytes(item.aahr()), 0, buffer, destinationIndex, 2);
        destinationIndex += 2;
        buffer[destinationIndex] = item.aahn();
        destinationIndex += 2;
        // Maps Single to 1, Double to 2, SingleAccounting to 0x21 and DoubleAccounting to 0x22;
        // None leaves the byte at zero.
        switch (item.aaia())
        {
            case ColorKind.Single:
                buffer[destinationIndex] = 1;
                break;

            case ColorKind.Double:
                buffer[destinationIndex] = 2;
                break;

            case ColorKind.SingleAccounting:
                buffer[destinationIndex] = 0x21;
                break;

            case ColorKind.DoubleAccounting:
                buffer[destinationIndex] = 0x22;
                break;
        }
        destinationIndex++;
        buffer[destinationIndex++] = item.aaib();
        buffer[destinationIndex++] = item.aahk();
        destinationIndex++;
        // Colour is stored as R, G, B followed by one zero byte.
        Color color = item.aaih();
        buffer[destinationIndex++] = color.R;
        buffer[destinationIndex++] = color.G;
        buffer[destinationIndex++] = color.B;
        destinationIndex++;
        // The five caller values follow: a 4-byte int, a single byte (only the low 8 bits of
        // flagValue survive), two 4-byte ints, then one more truncated byte.
        Array.Copy(BitConverter.GetBytes(firstValue), 0, buffer, destinationIndex, 4);
        destinationIndex += 4;
        buffer[destinationIndex++] = (byte) flagValue;
        Array.Copy(BitConverter.GetBytes(secondValue), 0, buffer, destinationIndex, 4);
        destinationIndex += 4;
        Array.Copy(BitConverter.GetBytes(thirdValue), 0, buffer, destinationIndex, 4);
        destinationIndex += 4;
        buffer[destinationIndex++] = (byte) lastValue;
        return buffer;
    }

    /// <summary>
    /// With a header, its 8 packed bytes come first. Without properties the trailer's 10 bytes
    /// follow; otherwise the extended property stream replaces the trailer entirely.
    /// </summary>
    internal static byte[] BuildSectionBytes(spr4735 header, spr4747 trailer, spr300 properties)
    {
        byte[] buffer;
        MemoryStream stream = new MemoryStream();
        if (header != null)
        {
            buffer = BuildHeaderBytes(header);
            stream.Write(buffer, 0, buffer.Length);
        }
        if (properties == null)
        {
            buffer = BuildTrailerBytes(trailer);
            stream.Write(buffer, 0, buffer.Length);
        }
        else
        {
            WriteExtendedProperties(properties, stream);
        }
        return stream.ToArray();
    }

    /// <summary>
    /// Builds 8 bytes from the header's data. The first four hold bytes 10, 4, then byte 6 plus one
    /// (255 wraps to 0 in the byte cast), then 1 if bit 0 of byte 8 is set, else 0. The last four
    /// are a copy of the data's first four bytes.
    /// </summary>
    internal static byte[] BuildHeaderBytes(spr4735 header)
    {
        byte[] buffer = header.Data();
        byte[] destinationArray = new byte[8];
        destinationArray[0] = buffer[10];
        destinationArray[1] = buffer[4];
        destinationArray[2] = (byte) (buffer[6] + 1);
        if ((buffer[8] & 1) != 0)
        {
            destinationArray[3] = 1;
        }
        Array.Copy(buffer, 0, destinationArray, 4, 4);
        return destinationArray;
    }

    /// <summary>
    /// Copies exactly the first 10 bytes of the trailer data, so shorter data makes Array.Copy
    /// throw.
    /// </summary>
    internal static byte[] BuildTrailerBytes(spr4747 trailer)
    {
        byte[] buffer = trailer.Data();
        byte[] destinationArray = new byte[10];
        Array.Copy(buffer, 0, destinationArray, 0, 10);
        return destinationArray;
    }

    /// <summary>
    /// Gathers the record's data and each of its pxy items' data, parses them into an id-to-bytes
    /// table, and writes a fixed list of keys in ascending order. Keys missing from the table are
    /// written with the default shown.
    /// </summary>
    internal static void WriteExtendedProperties(spr300 record, MemoryStream stream)
    {
        Hashtable properties;
        ArrayList list = new ArrayList();
        list.Add(record.Data());
        if (record.pxy != null)
        {
            IEnumerator enumerator = record.pxy.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    spr751 current = (spr751) enumerator.Current;
                    list.Add(current.Data());
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        properties = ParseRecordTable(list);
        WriteKeyedValue(stream, properties, 0x180, 0);
        WriteKeyedValue(stream, properties, 0x181, 0xffffff);
        WriteKeyedValue(stream, properties, 0x182, 0x10000);
        WriteKeyedValue(stream, properties, 0x183, 0xffffff);
        WriteKeyedValue(stream, properties, 0x184, 0x10000);
        WriteKeyedValue(stream, properties, 0x185, 0x20000000);
        // 390 is 0x186. When the table already holds that key, the three keys 0x186 to 0x188 are
        // all left out of the stream rather than written from the table.
        if (properties[390] == null)
        {
            WriteKeyedValue(stream, properties, 0x186, 0);
            WriteKeyedValue(stream, properties, 0x187, 0);
            WriteKeyedValue(stream, properties, 0x188, 0);
        }
        WriteKeyedValue(stream, properties, 0x189, 0);
        WriteKeyedValue(stream, properties, 0x18a, 0);
        WriteKeyedValue(stream, properties, 0x18b, 0);
        WriteKeyedValue(stream, properties, 0x18c, 0);
        WriteKeyedValue(stream, properties, 0x18d, 0);
        WriteKeyedValue(stream, properties, 0x18e, 0);
        WriteKeyedValue(stream, properties, 0x18f, 0);
        WriteKeyedValue(stream, properties, 400, 0);
        WriteKeyedValue(stream, properties, 0x191, 0);
        WriteKeyedValue(stream, properties, 0x192, 0);
        WriteKeyedValue(stream, properties, 0x193, 0);
        WriteKeyedValue(stream, properties, 0x194, 0);
        WriteKeyedValue(stream, properties, 0x195, 0);
        WriteKeyedValue(stream, properties, 0x196, 0);
        // 0x197 is written with a length prefix, not as a fixed 4-byte value.
        WriteKeyedBlock(stream, properties, 0x197);
        WriteKeyedValue(stream, properties, 0x198, 0);
        WriteKeyedValue(stream, properties, 0x199, 0);
        WriteKeyedValue(stream, properties, 410, 0);
        WriteKeyedValue(stream, properties, 0x19b, 0);
        WriteKeyedValue(stream, properties, 0x19c, 0);
        WriteKeyedValue(stream, properties, 0x19e, -1);
        WriteKeyedValue(stream, properties, 0x19f, -1);
        WriteKeyedValue(stream, properties, 0x1a0, 0x20000000);
        WriteKeyedValue(stream, properties, 0x1a1, 0);
        WriteKeyedValue(stream, properties, 0x1a2, -1);
        WriteKeyedValue(stream, properties, 0x1a3, -1);
        WriteKeyedValue(stream, properties, 420, 0x20000000);
        WriteKeyedValue(stream, properties, 0x1a5, 0);
        WriteKeyedValue(stream, properties, 0x1a6, -1);
        WriteKeyedValue(stream, properties, 0x1a7, -1);
        WriteHashtableEntries(stream, properties);
    }

    /// <summary>
    /// Writes three boolean entries with keys 0x1bb, 0x1bd and 0x1be, each as a 4-byte key and a
    /// 4-byte 0 or 1. Without key 0x1bf in the table they default to 1, 1, 0.
    /// </summary>
    internal static void WriteHashtableEntries(MemoryStream stream, Hashtable properties)
    {
        byte[] buffer = (byte[]) properties[0x1bf];
        int flags = 0;
        byte[] trueBytes = new byte[4];
        trueBytes[0] = 1;
        byte[] falseBytes = new byte[4];
        // Little-endian bytes of 0x1bb. Adding 2 to the low byte gives 0x1bd and the later
        // increment gives 0x1be.
        byte[] keyBytes = new byte[] { 0xbb, 1, 0, 0 };
        if (buffer == null)
        {
            stream.Write(keyBytes, 0, 4);
            stream.Write(trueBytes, 0, trueBytes.Length);
            keyBytes[0] = (byte) (keyBytes[0] + 2);
            stream.Write(keyBytes, 0, 4);
            stream.Write(trueBytes, 0, trueBytes.Length);
            keyBytes[0]++;
            stream.Write(keyBytes, 0, 4);
            stream.Write(falseBytes, 0, falseBytes.Length);
            return;
        }
        // Otherwise bit 0x10 of the 0x1bf value drives 0x1bb, bit 4 drives 0x1bd and bit 2 drives
        // 0x1be. For example, flags 0x12 give 1, 0, 1.
        flags = BitConverter.ToInt32(buffer, 0);
        stream.Write(keyBytes, 0, 4);
        if ((flags & 0x10) != 0)
        {
            stream.Write(trueBytes, 0, trueBytes.Length);
        }
        else
        {
            stream.Write(falseBytes, 0, falseBytes.Length);
        }
        keyBytes[0] = (byte) (keyBytes[0] + 2);
        stream.Write(keyBytes, 0, 4);
        if ((flags & 4) != 0)
        {
            stream.Write(trueBytes, 0, trueBytes.Length);
        }
        else
        {
            stream.Write(falseBytes, 0, falseBytes.Length);
        }
        keyBytes[0]++;
        stream.Write(keyBytes, 0, 4);
        if ((flags & 2) != 0)
        {
            stream.Write(trueBytes, 0, trueBytes.Length);
            return;
        }
        stream.Write(falseBytes, 0, falseBytes.Length);
    }

    /// <summary>
    /// Writes the key as 4 bytes, then the stored bytes as they are. These are 4 bytes for a simple
    /// entry, or the full data for a complex one. When absent, the 4 bytes of defaultValue are
    /// written instead.
    /// </summary>
    internal static void WriteKeyedValue(MemoryStream stream, Hashtable properties, int key, int defaultValue)
    {
        byte[] buffer = (byte[]) properties[key];
        if (buffer == null)
        {
            buffer = BitConverter.GetBytes(defaultValue);
        }
        stream.Write(BitConverter.GetBytes(key), 0, 4);
        stream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Writes the key, a 4-byte length and the data. A missing key is written as length zero with
    /// no data.
    /// </summary>
    internal static void WriteKeyedBlock(MemoryStream stream, Hashtable properties, int key)
    {
        byte[] buffer = (byte[]) properties[key];
        stream.Write(BitConverter.GetBytes(key), 0, 4);
        if (buffer == null)
        {
            stream.Write(new byte[4], 0, 4);
        }
        else
        {
            stream.Write(BitConverter.GetBytes(buffer.Length), 0, 4);
            stream.Write(buffer, 0, buffer.Length);
        }
    }

    /// <summary>
    /// The first 16-bit word of the first record, shifted right by four, gives the entry count, and
    /// an 8-byte header is skipped. Each entry is 6 bytes: a 16-bit id and a 32-bit value. Complex
    /// data starts right after the entries; for example, count 3 puts it at 8 + 18 = 26. The table
    /// keys are the id with the top two bits masked off. A repeated masked id makes Hashtable.Add
    /// throw.
    /// </summary>
    internal static Hashtable ParseRecordTable(ArrayList records)
    {
        Hashtable hashtable = new Hashtable();
        byte[] buffer = (byte[]) records[0];
        int startIndex = 0;
        BitConverter.ToUInt16(buffer, startIndex + 2);
        int count = BitConverter.ToInt16(buffer, startIndex) >> 4;
        startIndex += 8;
        int dataIndex = startIndex + (count * 6);
        int chunkIndex = 0;
        for (int i = 0; i < count; i++)
        {
            int id = BitConverter.ToUInt16(buffer, startIndex);
            int size = BitConverter.ToInt32(buffer, startIndex + 2);
            // Without the 0x8000 bit the 4 value bytes are stored directly.
            if ((id & 0x8000) == 0)
            {
                byte[] destinationArray = new byte[4];
                Array.Copy(buffer, startIndex + 2, destinationArray, 0, 4);
                hashtable.Add(id & 0x3fff, destinationArray);
            }
            else if (size != 0)
            {
                byte[] value = new byte[size];
                int[] position = spr475.asqh(value, dataIndex, records, chunkIndex);
                dataIndex = position[0];
                chunkIndex = position[1];
                hashtable.Add(id & 0x3fff, value);
            }
            startIndex += 6;
        }
        return hashtable;
    }

    /// <summary>
    /// Stores the context, sheet position, chart list and output writer, then runs PrepareCharts
    /// over the chart list.
    /// </summary>
    internal SheetBiffWriter(WorkbookContext context, int sheetIndex, spr5433 charts, RecordWriter writer)
    {
        this.cipherMode = context.hsh();
        this.charts = charts;
        this.writer = writer;
        this.context = context;
        this.sheetIndex = sheetIndex;
        this.PrepareCharts();
    }

    /// <summary>
    /// Does nothing for an empty list. On a worksheet every chart is passed to PrepareChart; on a
    /// chart sheet only the first is. Any other sheet type is skipped.
    /// </summary>
    private void PrepareCharts()
    {
        if (this.charts.Count == 0)
        {
            return;
        }
        CellFormat3 sheet = this.context.hsk(this.sheetIndex);
        switch (sheet.ffe())
        {
            case CellType.Worksheet:
                IEnumerator enumerator = this.charts.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ChartHost current = (ChartHost) enumerator.Current;
                        PrepareChart(current);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                break;

            case CellType.Chart:
                PrepareChart(this.charts.afvg(0));
                break;
        }
    }

    /// <summary>
    /// Writes one cell record per value of the source into the given column, with the value's list
    /// index as the row. Row indices are cast to ushort, so rows past 65535 wrap.
    /// </summary>
    private static void WriteSourceCells(ChartHost chart, RowSource source, int column, RecordWriter writer)
    {
        if (source == null)
        {
            return;
        }
        // Sources that are neither Literal nor DateTime are skipped when their flag is set and
        // ShapeWriter.rre rejects their reference for this chart.
        if ((source.__ne629fa6598d732768f7c726b() != spr292.Literal) && (source.__ne629fa6598d732768f7c726b() != spr292.DateTime)
            && source.__n5feceb66ffc86f38d952786c() && !ShapeWriter.rre(source.__n4b227777d4dd1fc61c6f884f(), -1, -1, chart.jqt()))
        {
            return;
        }
        ArrayList list = source.__n4e07408562bedb8b60ce05c1();
        if ((list == null) || (list.Count == 0))
        {
            return;
        }
        spr3507 labelRecord = new spr3507();
        spr1443 numberRecord = new spr1443();
        for (int i = 0; i < list.Count; i++)
        {
            // Strings that RecordCodeMapper rejects become text cells. Accepted strings become a
            // code cell whose code comes from the name table, for example "currency" gives 23. An
            // accepted name absent from the table gets code 0.
            if (list[i] is string)
            {
                if (!RecordCodeMapper.IsValidCode((string) list[i]))
                {
                    labelRecord.azgi((ushort) i, (ushort) column, 0, (string) list[i]);
                    labelRecord.__n5feceb66ffc86f38d952786c(writer);
                    continue;
                }
                spr1021 errorRecord = new spr1021();
                byte code = 0;
                string key = (string) list[i];
                if (key != null)
                {
                    Dictionary<string, int> dictionary;
                    // The name table is built once and kept in LookupTables.azwo for all later
                    // calls.
                    if (LookupTables.azwo == null)
                    {
                        dictionary = new Dictionary<string, int>(7);
                        dictionary.Add("boolean", 0);
                        dictionary.Add("datetime", 1);
                        dictionary.Add("float", 2);
                        dictionary.Add("integer", 3);
                        dictionary.Add("string", 4);
                        dictionary.Add("currency", 5);
                        dictionary.Add("percentage", 6);
                        LookupTables.azwo = dictionary;
                    }
                    int index;
                    if (LookupTables.azwo.TryGetValue(key, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                code = 42;
                                break;

                            case 1:
                                code = 7;
                                break;

                            case 2:
                                code = 29;
                                break;

                            case 3:
                                code = 0;
                                break;

                            case 4:
                                code = 36;
                                break;

                            case 5:
                                code = 23;
                                break;

                            case 6:
                                code = 15;
                                break;
                        }
                    }
                }
                // This record takes the column as a byte, so columns above 255 are truncated here.
                errorRecord.aawa((ushort) i, (byte) column, 0, code, false);
                errorRecord.__n5feceb66ffc86f38d952786c(writer);
            }
            else if (list[i] is double)
            {
                numberRecord.azgh((ushort) i, (ushort) column, 0, (double) list[i]);
                numberRecord.__n5feceb66ffc86f38d952786c(writer);
            }
        }
    }

    /// <summary>
    /// Writes the whole body for one chart. The order is header, a units record of 10, the host's
    /// own records, the source record, and two fixed six-byte raw records. After those come any
    /// sheet picture, axis records, the reference and its flags, drawing objects, chart records,
    /// data columns, window records, chart-sheet name and tab colour, trailing raw buffers and the
    /// end record.
    /// </summary>
    internal void WriteSheetBody(ChartHost chartHost)
    {
        this.chart = chartHost;
        this.WriteHeader();
        spr7351 unitsRecord = new spr7351();
        unitsRecord.xre(10);
        unitsRecord.__n5feceb66ffc86f38d952786c(this.writer);
        chartHost.jqi(this.writer);
        spr5842 sourceRecord = new spr5842(chartHost.jqy());
        sourceRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(new byte[] { 0x12, 0, 2, 0, 0, 0 });
        this.writer.adkx(new byte[] { 1, 0x10, 2, 0, 0, 0 });
        // On a chart sheet the picture is either a list of ready record buffers, written verbatim,
        // or one byte array that BitmapUploader prepares and writes.
        if (this.context.hsk(this.sheetIndex).ffe() == CellType.Chart)
        {
            object picture = this.context.hsk(this.sheetIndex).fia();
            if (picture is ArrayList)
            {
                foreach (byte[] buffer in (ArrayList) picture)
                {
                    this.writer.adkx(buffer);
                }
            }
            else if (picture is byte[])
            {
                BitmapUploader uploader = new BitmapUploader();
                uploader.PrepareImage((byte[]) picture);
                uploader.__n5feceb66ffc86f38d952786c(this.writer);
            }
        }
        if ((chartHost.jsw() != null) && (chartHost.jsw().Count != 0))
        {
            spr6309 axisRecord = new spr6309();
            foreach (spr1784 axis in chartHost.jsw())
            {
                axisRecord.aavw(axis);
                axisRecord.__n5feceb66ffc86f38d952786c(this.writer);
            }
        }
        // A reference without '[' gets a leading apostrophe, so "Sheet1" is written as "'Sheet1"
        // while "[Book]Sheet1" is kept as is; the flag buffer from jqe() always follows it.
        if ((chartHost.jqf() != null) && (chartHost.jqf() != ""))
        {
            spr7356 referenceRecord = new spr7356();
            string str = chartHost.jqf();
            if (str.IndexOf('[') == -1)
            {
                str = "'" + str;
            }
            referenceRecord.awao(str);
            referenceRecord.__n5feceb66ffc86f38d952786c(this.writer);
            FlagBuffer flagBuffer = new FlagBuffer();
            flagBuffer.UpdateFlagState(chartHost.jqe());
            flagBuffer.__n5feceb66ffc86f38d952786c(this.writer);
        }
        if ((chartHost.jqx() != null) && (chartHost.jqx().Count != 0))
        {
            spr6691 drawingWriter = new spr6691(this.context, this.context.hsk(this.sheetIndex), chartHost.jqw(), this.writer);
            drawingWriter.awba();
        }
        // WriteChartRecords must run before WriteDataColumns, because it fills seriesEntries.
        this.WriteChartRecords();
        this.WriteDataColumns();
        this.WriteWindowRecords();
        if (this.context.hsk(this.sheetIndex).ffe() == CellType.Chart)
        {
            string container = this.context.hsk(this.sheetIndex).fhx();
            if ((container != null) && (container != ""))
            {
                spr2514 nameRecord = new spr2514();
                nameRecord.agrb(container);
                nameRecord.__n5feceb66ffc86f38d952786c(this.writer);
            }
            if (!this.context.hsk(this.sheetIndex).feh.afmf())
            {
                int tabColor = this.context.hsk(this.sheetIndex).fhv();
                // A tab colour of 64 writes no record; any other value writes one.
                if (tabColor != 64)
                {
                    spr1795 tabRecord = new spr1795(tabColor, this.context.hsk(this.sheetIndex).feh);
                    tabRecord.__n5feceb66ffc86f38d952786c(this.writer);
                }
            }
        }
        // this.chart is the same object as chartHost here, since it was assigned on entry.
        if (this.chart.jqd() != null)
        {
            foreach (byte[] buffer2 in chartHost.jqa())
            {
                this.writer.adkx(buffer2);
            }
        }
        this.WriteEnd();
        // jrp(false) is called last, after the end record has been written.
        this.chart.jrp(false);
    }

    /// <summary>
    /// Writes only for a chart sheet, and only when this chart is the first in that sheet's list,
    /// so a sheet gets at most one such record. The record id is 0x23e with declared payload size
    /// 10; changing the fields after it requires changing that size.
    /// </summary>
    private void WriteWindowRecords()
    {
        if (this.context.hsk(this.sheetIndex).ffe() != CellType.Chart)
        {
            return;
        }
        if (!ReferenceEquals(this.chart, this.context.hsk(this.sheetIndex).ffv().afvg(0)))
        {
            return;
        }
        this.writer.adkw(0x23e);
        this.writer.adkw(10);
        // The option word is 0x602 when this sheet's index equals context.hsu(), otherwise 2.
        if (this.sheetIndex != this.context.hsu())
        {
            this.writer.adkw(2);
        }
        else
        {
            this.writer.adkw(0x602);
        }
        this.writer.adkx(0);
        this.writer.adkx(0);
        this.WritePane();
    }

    /// <summary>
    /// Writes the avku source of each chart series into the column of the same index. Then, for
    /// each series-writer entry past that count with aspo equal to 2 whose series reports asrp()
    /// true, it writes asrn() or asrt() depending on aspp. The column index is the entry's position
    /// in seriesEntries.
    /// </summary>
    private void WriteValueColumns()
    {
        int index;
        for (index = 0; index < this.chart.jrb().Count; index++)
        {
            RowSource source = this.chart.jrb().xid(index).avku();
            WriteSourceCells(this.chart, source, index, this.writer);
        }
        if ((this.seriesEntries == null) || (this.seriesEntries.Count <= this.chart.jrb().Count))
        {
            return;
        }
        for (index = this.chart.jrb().Count; index < this.seriesEntries.Count; index++)
        {
            spr977 entry = (spr977) this.seriesEntries[index];
            if (entry.aspo != 2)
            {
                continue;
            }
            spr27 series = (spr27) entry.aspn;
            if (!series.asrp())
            {
                continue;
            }
            if (entry.aspp)
            {
                WriteSourceCells(this.chart, series.asrn(), index, this.writer);
            }
            else
            {
                WriteSourceCells(this.chart, series.asrt(), index, this.writer);
            }
        }
    }

    /// <summary>
    /// Mirror of WriteValueColumns that uses avkw for the chart's own series and takes the extra
    /// entries whose series reports asrp() false, so each extra entry lands in exactly one of the
    /// two passes.
    /// </summary>
    private void WriteCategoryColumns()
    {
        int index;
        for (index = 0; index < this.chart.jrb().Count; index++)
        {
            RowSource source = this.chart.jrb().xid(index).avkw();
            WriteSourceCells(this.chart, source, index, this.writer);
        }
        if ((this.seriesEntries == null) || (this.seriesEntries.Count <= this.chart.jrb().Count))
        {
            return;
        }
        for (index = this.chart.jrb().Count; index < this.seriesEntries.Count; index++)
        {
            spr977 entry = (spr977) this.seriesEntries[index];
            if (entry.aspo != 2)
            {
                continue;
            }
            spr27 series = (spr27) entry.aspn;
            if (series.asrp())
            {
                continue;
            }
            if (entry.aspp)
            {
                WriteSourceCells(this.chart, series.asrn(), index, this.writer);
            }
            else
            {
                WriteSourceCells(this.chart, series.asrt(), index, this.writer);
            }
        }
    }

    /// <summary>
    /// Writes the avkz source of every chart series, but only when spr5433.afvg accepts the chart's
    /// jqz() value; otherwise nothing is written.
    /// </summary>
    internal void WriteRowHeights()
    {
        if (spr5433.afvg(this.chart.jqz()))
        {
            for (int i = 0; i < this.chart.jrb().Count; i++)
            {
                RowSource source = this.chart.jrb().xid(i).avkz();
                WriteSourceCells(this.chart, source, i, this.writer);
            }
        }
    }

    /// <summary>
    /// Each group of columns is preceded by a marker record: 2 before the categories, 1 before the
    /// values, 3 before the avkz sources.
    /// </summary>
    private void WriteDataColumns()
    {
        spr7595 columnRecord = new spr7595(2);
        columnRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.WriteCategoryColumns();
        columnRecord = new spr7595(1);
        columnRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.WriteValueColumns();
        columnRecord = new spr7595(3);
        columnRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.WriteRowHeights();
    }

    private void WriteHeader()
    {
        // The header record is marked as a chart and uses the context's hsh() value.
        CipherHeaderBuilder header = new CipherHeaderBuilder(CellType.Chart, this.context.hsh());
        header.__n5feceb66ffc86f38d952786c(this.writer);
    }

    private void WriteEnd()
    {
        EmptyRecord endRecord = new EmptyRecord();
        endRecord.__n5feceb66ffc86f38d952786c(this.writer);
    }

    /// <summary>
    /// Writes the main chart group between 0x1033 and 0x1034: layout, units, format record, raw jnx
    /// buffers, layout akpl, pane, plot growth and optional frame. These are followed by the
    /// series, two axis texts, layout akpk, the text block, the optional title, the series writer's
    /// second pass and an optional plot record.
    /// </summary>
    private void WriteChartRecords()
    {
        spr4857 layoutWriter = new spr4857(this.context, this.sheetIndex, this.chart, this, this.writer);
        layoutWriter.akpr();
        this.WriteUnits();
        this.writer.adkx(0x1033);
        spr5354 formatRecord = new spr5354();
        formatRecord.shz(13, 0, 0, 0);
        formatRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.hasPendingFormat = true;
        if (this.chart.jnx != null)
        {
            for (int i = 0; i < this.chart.jnx.Count; i++)
            {
                byte[] array = (byte[]) this.chart.jnx[i];
                this.writer.adkx(array);
            }
        }
        layoutWriter.akpl(this.chart.jrh(), this.chart.jri());
        this.WritePane();
        this.WritePlotGrowth();
        // The outline's aakz setting is updated before the frame is written. The frame is written
        // when lzq().gcq() holds, when the outline kind is not None, or when jrr() is false.
        if (this.chart.jrf().lzq().gcq() || (this.chart.jrf().lzs().aalc() != spr4936.None) || !this.chart.jrr())
        {
            this.chart.jrf().lzs().aakz(!this.chart.jrr());
            this.WriteFrame((spr3014) this.chart.jrf(), true);
        }
        spr5248 seriesWriter = new spr5248(this.writer, this.context, this.sheetIndex, this.chart);
        // Kept for WriteDataColumns, which runs after this method returns.
        this.seriesEntries = seriesWriter.akns();
        this.WriteAxisText(2);
        this.WriteAxisText(3);
        layoutWriter.akpk();
        this.WriteTextBlock();
        if (this.chart.jrt())
        {
            this.WriteTitleBlock();
        }
        seriesWriter.akns(this.chart);
        spr3418 plotFormat = this.chart.jre();
        // Flag 0x10 in jql() suppresses the plot record. Otherwise byte 12 of the shared acrv
        // array is changed in place: 0 when flag 8 is set, 1 when it is not. For example, jql() of
        // 8 gives 0 and jql() of 0 gives 1.
        bool hasFlag16 = (this.chart.jql() & 0x10) != 0;
        if ((plotFormat.acrv != null) && !hasFlag16)
        {
            bool hasFlag8 = (this.chart.jql() & 8) != 0;
            if (hasFlag8 != hasFlag16)
            {
                plotFormat.acrv[12] = 0;
            }
            else
            {
                plotFormat.acrv[12] = 1;
            }
            spr6474 plotRecord = new spr6474();
            plotRecord.SetData(plotFormat.acrv);
            plotRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }
        // Closes the format opened above unless the layout writer already cleared the flag.
        if (this.hasPendingFormat)
        {
            BinaryRecordWriter pendingRecord = new BinaryRecordWriter();
            pendingRecord.WriteRectangle(13, 0, 0, 0);
            pendingRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.hasPendingFormat = false;
        }
        this.writer.adkx(0x1034);
    }

    /// <summary>
    /// A font takes precedence and supplies its own index. With no font and an index of -1 nothing
    /// is written. Without runs only the index record is written. With runs, a result other than -1
    /// from ajhx is written as the index and the run record is left out. A result of -1 writes the
    /// given index followed by the run record.
    /// </summary>
    private void WriteFontIndex(ContentItem font, int fontIndex, int length, ArrayList runs)
    {
        if (font != null)
        {
            fontIndex = font.aahj();
        }
        else if (fontIndex == -1)
        {
            return;
        }
        if (runs == null)
        {
            spr1857 indexRecord = new spr1857(fontIndex);
            indexRecord.__n5feceb66ffc86f38d952786c(this.writer);
            return;
        }
        spr1732 runRecord = new spr1732();
        int result = runRecord.ajhx(length, fontIndex, runs);
        if (result != -1)
        {
            spr1857 resultRecord = new spr1857(result);
            resultRecord.__n5feceb66ffc86f38d952786c(this.writer);
            return;
        }
        spr1857 fallbackRecord = new spr1857(fontIndex);
        fallbackRecord.__n5feceb66ffc86f38d952786c(this.writer);
        runRecord.__n5feceb66ffc86f38d952786c(this.writer);
    }

    /// <summary>
    /// Builds the title as three nested groups: position, then layout, then text with font index
    /// and link. An optional frame group with area and line records follows when the title has an
    /// asst() value whose gcr() is false. The three closing 0x1034 writes match the three 0x1033
    /// opens.
    /// </summary>
    private void WriteTitleBlock()
    {
        spr2359 title = this.chart.jrn();
        spr4414 positionRecord = new spr4414();
        if (title != null)
        {
            positionRecord.xrf(title);
        }
        positionRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        spr7658 layoutRecord = new spr7658(this.cipherMode);
        layoutRecord.kbg();
        layoutRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        ContentItem font = null;
        // The text record is given the jro() item's font and, when jro() exists, also its assm()
        // value.
        if (this.chart.jro() != null)
        {
            font = this.chart.jro().assi();
        }
        spr7256 textRecord = new spr7256(this.cipherMode);
        textRecord.aavo(font);
        if (this.chart.jro() != null)
        {
            textRecord.aavo(this.chart.jro().assm());
        }
        textRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        this.WriteFontIndex(font, title.assj(), 0, null);
        spr1354 linkRecord = new spr1354();
        linkRecord.adkt();
        linkRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1034);
        if ((title != null) && (title.asst() != null) && !title.asst().gcr())
        {
            spr4858 frameRecord = new spr4858(3);
            frameRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.adkx(0x1033);
            spr4735 areaRecord = new spr4735(this.context.hsh(), this.context.hsi());
            areaRecord.aqeq(title.asso(), false);
            areaRecord.__n5feceb66ffc86f38d952786c(this.writer);
            spr4747 lineRecord = new spr4747(this.context.hsh(), this.context.hsi());
            lineRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.adkx(0x1034);
        }
        this.writer.adkx(0x1034);
        this.writer.adkx(0x1034);
    }

    /// <summary>
    /// Does nothing without text. Text with a non-empty string also writes its font runs, sized to
    /// the string length, and a string record after the link; an empty or null string writes
    /// neither. A frame is added only when afrl() is false and afro() is true.
    /// </summary>
    private void WriteTextBlock()
    {
        spr3947 text = this.chart.jrd();
        if (text == null)
        {
            return;
        }
        spr7256 textRecord = new spr7256(this.cipherMode);
        textRecord.aavo(text);
        textRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        if ((text.afrg() != null) && (text.afrg() != ""))
        {
            spr3300 positionRecord = new spr3300(false);
            positionRecord.azgg(text);
            positionRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.WriteFontIndex(text.lzu(), text.lzv(), text.afrg().Length, text.afre());
            spr1354 linkRecord = new spr1354();
            linkRecord.adks(text.afqt);
            linkRecord.__n5feceb66ffc86f38d952786c(this.writer);
            spr4240 stringRecord = new spr4240(this.cipherMode, text.afrg());
            stringRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }
        else
        {
            spr3300 positionRecord = new spr3300(false);
            positionRecord.azgg(text);
            positionRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.WriteFontIndex(text.lzu(), text.lzv(), 0, null);
            spr1354 linkRecord = new spr1354();
            linkRecord.adks(text.afqt);
            linkRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }
        if (!text.afrl() && text.afro())
        {
            this.WriteFrame((spr3014) text, false);
        }
        spr6072 endRecord = new spr6072();
        endRecord.aavq(1);
        endRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1034);
    }

    /// <summary>
    /// Unlike WriteFontIndex, always writes the run record and ignores the value ajhx returns.
    /// </summary>
    private void WriteRuns(int length, int fontIndex, ArrayList runs)
    {
        spr1732 runRecord = new spr1732();
        runRecord.ajhx(length, fontIndex, runs);
        runRecord.__n5feceb66ffc86f38d952786c(this.writer);
    }

    private void WriteUnits()
    {
        spr3210 unitsRecord = new spr3210(this.chart);
        unitsRecord.__n5feceb66ffc86f38d952786c(this.writer);
    }

    /// <summary>
    /// A chart sheet uses its own pane record from fhr(). Any other sheet writes a fixed record
    /// with id 160, size 4 and value 0x10001.
    /// </summary>
    private void WritePane()
    {
        if (this.context.hsk(this.sheetIndex).ffe() == CellType.Chart)
        {
            PaneRecord pane = new PaneRecord(this.context.hsk(this.sheetIndex).fhr());
            pane.__n5feceb66ffc86f38d952786c(this.writer);
        }
        else
        {
            this.writer.adkw(160);
            this.writer.adkw(4);
            this.writer.adkx(0x10001);
        }
    }

    /// <summary>
    /// Builds a 12-byte record: bytes 0 to 1 form the id 0x1064 and bytes 2 to 3 the size 8. Two
    /// fixed-point values follow, each with the fraction as a 16-bit word times 65536 and then the
    /// integer part. For example, 1.5 gives fraction 0x8000 and integer 1. Only integer parts 0 to
    /// 65535 fit the ushort cast.
    /// </summary>
    private void WritePlotGrowth()
    {
        byte[] buffer = new byte[12];
        buffer[0] = 100;
        buffer[1] = 0x10;
        buffer[2] = 8;
        int startIndex = 4;
        double value = this.chart.jta();
        if ((value - ((int) value)) != 0.0)
        {
            Array.Copy(BitConverter.GetBytes((ushort) ((value - ((int) value)) * 65536.0)), 0, buffer, startIndex, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort) value), 0, buffer, startIndex + 2, 2);
        startIndex += 4;
        value = this.chart.jtb();
        if ((value - ((int) value)) != 0.0)
        {
            Array.Copy(BitConverter.GetBytes((ushort) ((value - ((int) value)) * 65536.0)), 0, buffer, startIndex, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort) value), 0, buffer, startIndex + 2, 2);
        startIndex += 4;
        this.writer.adkx(buffer);
    }

    /// <summary>
    /// Uses frame variant 3 only when useDefault is false and the area's mae() holds, otherwise 2.
    /// The area and outline records are written inside their own 0x1033/0x1034 group.
    /// </summary>
    private void WriteFrame(spr3014 area, bool useDefault)
    {
        spr4858 frameRecord;
        if (!useDefault && area.mae())
        {
            frameRecord = new spr4858(3);
        }
        else
        {
            frameRecord = new spr4858(2);
        }
        frameRecord.adkh(area);
        frameRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        spr4735 areaRecord = new spr4735(this.cipherMode, this.context.hsi());
        areaRecord.aqeq(area.lzq(), false);
        areaRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.WriteOutline(area.lzs());
        this.writer.adkx(0x1034);
    }

    /// <summary>
    /// Writes nothing for a null layer. After the line record, extended properties are built from
    /// aale() when aakv() holds, otherwise from the layer itself when the line record's atlo()
    /// reports they are needed.
    /// </summary>
    private void WriteOutline(OutlineLayer layer)
    {
        if (layer == null)
        {
            return;
        }
        spr4747 lineRecord = new spr4747(this.cipherMode, this.context.hsi());
        lineRecord.atlm(layer);
        lineRecord.__n5feceb66ffc86f38d952786c(this.writer);
        if (layer.aakv())
        {
            spr300 properties = new spr300();
            properties.pxz(layer.aale());
            properties.__n5feceb66ffc86f38d952786c(this.writer);
        }
        else if (lineRecord.atlo())
        {
            spr300 properties = new spr300();
            properties.pxz(layer);
            properties.__n5feceb66ffc86f38d952786c(this.writer);
        }
    }

    /// <summary>
    /// Writes a kind record (2 or 3) followed by a text group for it. When lze() holds, the font
    /// index comes from the source or from the axis list. For example, kind 3 with no lzu() font,
    /// aaoq() of -1 and two axes uses the second axis's akqe. With no usable choice the index stays
    /// 0.
    /// </summary>
    private void WriteAxisText(short kind)
    {
        this.WriteTextKind(kind);
        spr7256 textRecord = new spr7256(this.cipherMode);
        textRecord.aavo((spr3014) this.chart.jrf());
        textRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.adkx(0x1033);
        spr3300 positionRecord = new spr3300(false);
        positionRecord.__n5feceb66ffc86f38d952786c(this.writer);
        if (!this.chart.jrf().lze())
        {
            this.WriteFontIndex(this.chart.jrf().lzu(), this.chart.jrf().lzv(), 0, null);
        }
        else
        {
            int fontIndex = 0;
            spr8271 source = this.chart.jrf();
            switch (kind)
            {
                case 2:
                    if ((source.lzu() == null) && (source.lzv() != -1))
                    {
                        fontIndex = source.lzv();
                    }
                    else if (this.chart.jsw().Count > 0)
                    {
                        spr1784 axis = (spr1784) this.chart.jsw()[0];
                        fontIndex = axis.akqe;
                    }
                    break;

                case 3:
                    if ((source.lzu() == null) && (source.aaoq() != -1))
                    {
                        fontIndex = source.aaoq();
                    }
                    else if (this.chart.jsw().Count > 1)
                    {
                        spr1784 axis = (spr1784) this.chart.jsw()[1];
                        fontIndex = axis.akqe;
                    }
                    break;
            }
            this.WriteFontIndex(null, fontIndex, 0, null);
        }
        this.writer.adkw(0x1051);
        this.writer.adkw(8);
        this.writer.adkw(0x100);
        this.writer.adkx(0);
        this.writer.adkw(0);
        this.writer.adkx(0x1034);
    }

    /// <summary>
    /// Record 0x1024 with a 2-byte payload holding the kind.
    /// </summary>
    private void WriteTextKind(short kind)
    {
        this.writer.adkw(0x1024);
        this.writer.adkw(2);
        this.writer.adkx(kind);
    }

    private static void PrepareChart(ChartHost chartHost)
    {
    }
}
