/*
 * Serializes workbook-level data into an in-memory stream, then hands the buffered bytes to an
 * archive as one named entry. Save drives WriteContent, which writes an opening record, then the
 * strings, font infos, fonts, formats, cell formats, borders, names, styles, chart formats and
 * palette sections in that fixed order, then a closing record. Most list sections are a begin
 * record carrying the item count, one record per item, and a matching end record. A section with
 * an empty list is left out entirely, except chart formats, which is skipped only when null. Every
 * writer appends to the shared stream field, so the call order in WriteContent is the order of the
 * output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class ProjectWriter
{
    /// <summary>
    /// Source of the serializer whose font, format, cell-format, border and name lists feed those
    /// sections.
    /// </summary>
    private WorkbookWriter2 writer;
    /// <summary>
    /// Taken from the workbook writer once at construction. It supplies the workbook for strings,
    /// font infos, styles, chart formats and the palette, and some record builders take it as an
    /// argument.
    /// </summary>
    private WorkbookContext3 context;
    /// <summary>
    /// Buffer that every section appends to. The constructor creates it and Save closes and clears
    /// it, so an instance writes its content once.
    /// </summary>
    private MemoryStream stream;
    private ArchiveWriter archiveWriter;

    internal ProjectWriter(ArchiveWriter archive, WorkbookWriter2 workbookWriter)
    {
        this.writer = workbookWriter;
        this.archiveWriter = archive;
        this.context = workbookWriter.Context;
        this.stream = new MemoryStream();
    }

    /// <summary>
    /// Builds the full content first, then writes the buffered stream into package as the entry
    /// called name. The stream is closed and set to null afterwards, so a second Save on the same
    /// instance would have no buffer to write to.
    /// </summary>
    internal void Save(string name, PackageWriter package)
    {
        this.WriteContent();
        ArchiveWriter.WriteEntry(name, this.stream, package);
        this.stream.Close();
        this.stream = null;
    }

    private void WriteContent()
    {
        // Opening record of the whole content. Its counterpart is written after the palette, so
        // any new section belongs between the two.
        SerializableRecord startRecord = new SerializableRecord(278);
        startRecord.WriteTo(this.stream);
        // Sections come out in exactly this order, and reordering these calls changes the byte
        // layout of the entry.
        this.WriteStrings();
        this.WriteFontInfos();
        this.WriteFonts(this.writer.Serializer);
        this.WriteFormats(this.writer.Serializer);
        this.WriteCellFormats(this.writer.Serializer);
        this.WriteBorders(this.writer.Serializer);
        this.WriteNames(this.writer.Serializer);
        this.WriteStyles();
        this.WriteChartFormats();
        this.WritePalette();
        SerializableRecord endRecord = new SerializableRecord(0x117);
        endRecord.WriteTo(this.stream);
    }

    private void WritePalette()
    {
        // Unlike the list sections, the palette has no empty check and is written on every save.
        // It is a begin record, a list record, 64 colour records and two closing records, 68
        // records in total.
        SerializableRecord beginRecord = new SerializableRecord(0x1d9);
        beginRecord.WriteTo(this.stream);
        SerializableRecord listRecord = new SerializableRecord(0x235);
        listRecord.WriteTo(this.stream);
        // 0x40 is 64, so the workbook palette must return a colour for each index from 0 through
        // 63.
        for (int index = 0; index < 0x40; index++)
        {
            Color color = this.context.GetWorkbook().GetPalette().GetColor(index);
            // Each colour is stored as four bytes in the order alpha, red, green, blue.
            QuadByteRecord colorRecord = new QuadByteRecord(color.A, color.R, color.G, color.B);
            colorRecord.WriteTo(this.stream);
        }
        SerializableRecord listEndRecord = new SerializableRecord(0x236);
        listEndRecord.WriteTo(this.stream);
        SerializableRecord endRecord = new SerializableRecord(0x1da);
        endRecord.WriteTo(this.stream);
    }

    private void WriteChartFormats()
    {
        CellList2 formats = this.context.GetWorkbook().GetChartFormats();
        // A null collection skips the section. An empty but non-null one still writes the count
        // record and the end record with nothing between them.
        if (formats == null)
        {
            return;
        }
        int count = formats.Count;
        // The count record is built from the collection itself, not from the count variable.
        CountRecord countRecord = new CountRecord(formats);
        countRecord.WriteTo(this.stream);
        for (int index = 0; index < count; index++)
        {
            this.WriteChartFormat(formats.GetFormat(index));
        }
        SerializableRecord endRecord = new SerializableRecord(0x1fd);
        endRecord.WriteTo(this.stream);
    }

    private void WriteChartFormat(ChartFormat format)
    {
        // Each chart format is its own group: a header, one record per binding slot, then the
        // closing record, so slots stay nested under their format.
        GroupHeader header = new GroupHeader(format);
        header.WriteTo(this.stream);
        int count = format.GetSlots().Count;
        for (int index = 0; index < count; index++)
        {
            BindingSlot slot = format.GetSlots().GetSlot(index);
            RecordHeader slotRecord = new RecordHeader(slot);
            slotRecord.WriteTo(this.stream);
        }
        SerializableRecord endRecord = new SerializableRecord(0x1ff);
        endRecord.WriteTo(this.stream);
    }

    private void WriteStrings()
    {
        ArrayList list = this.context.GetWorkbook().GetStrings();
        // With no strings, neither the begin record nor the end record is written, rather than an
        // empty pair. The same rule holds for every section below.
        if (list.Count == 0)
        {
            return;
        }
        // The second argument is the item count, which tells a reader how many records follow.
        // With three strings this writes the begin record with 3, three message records, then the
        // end record.
        SerializableRecord beginRecord = new SerializableRecord(0x267, list.Count);
        beginRecord.WriteTo(this.stream);
        for (int index = 0; index < list.Count; index++)
        {
            StringRecord2 item = (StringRecord2) list[index];
            StringRequestMessage message = new StringRequestMessage();
            // Each entry carries its own stored index along with its text, so the index written
            // comes from the record and not from its position in the list.
            message.WriteCodeAndText(item.GetIndex(), item.GetText());
            message.WriteTo(this.stream);
        }
        SerializableRecord endRecord = new SerializableRecord(0x268);
        endRecord.WriteTo(this.stream);
    }

    private void WriteFontInfos()
    {
        ArrayList list = this.context.GetWorkbook().GetFontInfos();
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x263, list.Count);
        beginRecord.WriteTo(this.stream);
        // The explicit enumerator with a finally block behaves like foreach. The enumerator is
        // disposed when it supports IDisposable, even if loading or writing a record throws.
        IEnumerator enumerator = list.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontInfo4 current = (FontInfo4) enumerator.Current;
                EntityRecord record = new EntityRecord();
                // The record needs the context as well as the font info to build its content.
                record.Load(current, this.context);
                record.WriteTo(this.stream);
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
        SerializableRecord endRecord = new SerializableRecord(0x264);
        endRecord.WriteTo(this.stream);
    }

    private void WriteFonts(SheetSerializer serializer)
    {
        // Unlike strings and font infos, this section and the next four read their lists from the
        // serializer passed in rather than from the workbook.
        ArrayList list = serializer.fonts;
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x25b, list.Count);
        beginRecord.WriteTo(this.stream);
        IEnumerator enumerator = list.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontRecord3 current = (FontRecord3) enumerator.Current;
                LinkRecord record = new LinkRecord(this.context);
                record.SetFont(current);
                record.WriteTo(this.stream);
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
        SerializableRecord endRecord = new SerializableRecord(0x25c);
        endRecord.WriteTo(this.stream);
    }

    private void WriteFormats(SheetSerializer serializer)
    {
        ArrayList list = serializer.formats;
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x265, list.Count);
        beginRecord.WriteTo(this.stream);
        IEnumerator enumerator = list.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                // Items in the formats list must be CellBorders, because any other type throws
                // InvalidCastException on this cast.
                CellBorders current = (CellBorders) enumerator.Current;
                PageSetupRecord record = new PageSetupRecord();
                record.WriteOptions(current);
                record.WriteTo(this.stream);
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
        SerializableRecord endRecord = new SerializableRecord(0x266);
        endRecord.WriteTo(this.stream);
    }

    private void WriteCellFormats(SheetSerializer serializer)
    {
        ArrayList list = serializer.cellFormats;
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x272, list.Count);
        beginRecord.WriteTo(this.stream);
        for (int index = 0; index < list.Count; index++)
        {
            // Cell formats and borders write the same packet type for each item. They differ only
            // in their source list and their bracketing record ids.
            CellRecord13 item = (CellRecord13) list[index];
            StatusPacket2 packet = new StatusPacket2();
            packet.SetRecord(item);
            packet.WriteTo(this.stream);
        }
        SerializableRecord endRecord = new SerializableRecord(0x273);
        endRecord.WriteTo(this.stream);
    }

    private void WriteBorders(SheetSerializer serializer)
    {
        ArrayList list = serializer.borders;
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x269, list.Count);
        beginRecord.WriteTo(this.stream);
        for (int index = 0; index < list.Count; index++)
        {
            CellRecord13 item = (CellRecord13) list[index];
            StatusPacket2 packet = new StatusPacket2();
            packet.SetRecord(item);
            packet.WriteTo(this.stream);
        }
        SerializableRecord endRecord = new SerializableRecord(0x26a);
        endRecord.WriteTo(this.stream);
    }

    private void WriteNames(SheetSerializer serializer)
    {
        ArrayList list = serializer.names;
        if (list.Count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x26b, list.Count);
        beginRecord.WriteTo(this.stream);
        for (int index = 0; index < list.Count; index++)
        {
            // Each name entry is a cell address, which is set on a new record for each item.
            CellAddress address = (CellAddress) list[index];
            TagRecord record = new TagRecord();
            record.SetAddress(address);
            record.WriteTo(this.stream);
        }
        // This end record id is written in decimal, unlike the hex ids of the other end records.
        SerializableRecord endRecord = new SerializableRecord(620);
        endRecord.WriteTo(this.stream);
    }

    private void WriteStyles()
    {
        NodeCollection2 styles = this.context.GetWorkbook().GetStyles();
        // The begin record uses the count captured here, while the loop rereads styles.Count. The
        // two agree only as long as the collection does not change during the loop.
        int count = styles.Count;
        if (count == 0)
        {
            return;
        }
        SerializableRecord beginRecord = new SerializableRecord(0x1f9, count);
        beginRecord.WriteTo(this.stream);
        for (int index = 0; index < styles.Count; index++)
        {
            CellStyle2 style = styles.GetStyle(index);
            RecordListWriter styleWriter = new RecordListWriter();
            // Fill takes the style, the false flag and the context and produces the records for
            // one style, which are then written out.
            styleWriter.Fill(style, false, this.context);
            styleWriter.WriteTo(this.stream);
        }
        SerializableRecord endRecord = new SerializableRecord(0x1fa);
        endRecord.WriteTo(this.stream);
    }
}
