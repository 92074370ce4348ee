/*
 * Builds one binary document in an in-memory stream and then passes that stream, with a name and
 * options, to ArchiveFile.kmo. WriteDocument writes an outer tag pair around a fixed series of
 * blocks. Each block usually has an opening tag carrying the item count, one record per item, and
 * a closing tag. The evaluation context supplies most of the source lists, and the context's absz
 * table supplies five of them. The stream is created in the constructor and dropped after Save, so
 * each instance saves once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class SceneSerializer
{
    private ExportContext2 context;
    private EvaluationContext evaluationContext;
    /// <summary>
    /// Collects every record until Save hands it on. It is null after Save, so a second
    /// WriteDocument call on the same instance would fail.
    /// </summary>
    private MemoryStream stream;
    private ArchiveFile archive;

    /// <summary>
    /// Keeps A_1.absw as the evaluation context, because most writers read their lists and colours
    /// through it rather than through the export context.
    /// </summary>
    internal SceneSerializer(ArchiveFile A_0, ExportContext2 A_1)
    {
        this.context = A_1;
        this.archive = A_0;
        this.evaluationContext = A_1.absw;
        this.stream = new MemoryStream();
    }

    /// <summary>
    /// The whole document is built in memory before kmo receives the stream, and the stream is
    /// closed only after kmo returns.
    /// </summary>
    internal void Save(string A_0, WriteOptions A_1)
    {
        this.WriteDocument();
        ArchiveFile.kmo(A_0, this.stream, A_1);
        this.stream.Close();
        this.stream = null;
    }

    /// <summary>
    /// Blocks are written in this fixed order between tags 278 and 279, so a reader expecting this
    /// sequence depends on any reordering being mirrored there.
    /// </summary>
    private void WriteDocument()
    {
        new TaggedPayload(278).WriteTo(this.stream);
        this.WriteStrings();
        this.WriteShapes();
        // The same absz table feeds these five writers, each reading a different list from it.
        this.WriteSections(this.context.absz);
        this.WritePageSetups(this.context.absz);
        this.WriteNotes(this.context.absz);
        this.WriteSecondaryNotes(this.context.absz);
        this.WriteKeyHeaders(this.context.absz);
        this.WriteHandles();
        this.WriteItemCollections();
        this.WritePalette();
        new TaggedPayload(279).WriteTo(this.stream);
    }

    /// <summary>
    /// Unlike the count-prefixed blocks, the palette is always written, as exactly 64 colour
    /// records nested inside two tag pairs (473/565 ... 566/474).
    /// </summary>
    private void WritePalette()
    {
        new TaggedPayload(473).WriteTo(this.stream);
        new TaggedPayload(565).WriteTo(this.stream);
        for (int i = 0; i < 64; i++)
        {
            Color d = this.evaluationContext.afnx().tcm().rcd(i);
            // The components are passed in A, R, G, B order, so opaque red (255, 255, 0, 0) is
            // written as alpha first.
            new ColorRecord(d.A, d.R, d.G, d.B).WriteTo(this.stream);
        }
        new TaggedPayload(566).WriteTo(this.stream);
        new TaggedPayload(474).WriteTo(this.stream);
    }

    /// <summary>
    /// A null collection writes only the single tag 509 in place of the block, while a non-null but
    /// empty one still writes its header record and no items.
    /// </summary>
    private void WriteItemCollections()
    {
        ItemCollection items;
        int num2;
        ItemCollectionRecord recordforStyle;
        int index;

        items = evaluationContext.afnx().tez();
        if (items != null)
        {
            num2 = items.Count;

            // The header record is built from the whole collection and precedes the per-item
            // records.
            recordforStyle = new ItemCollectionRecord(items);
            recordforStyle.WriteTo(this.stream);

            for (index = 0; index < num2; index++)
                this.WriteItemCollection(items.attk(index));
            return;
        }
        new TaggedPayload(509).WriteTo(this.stream);
    }

    /// <summary>
    /// Each item is an ItemHeader, one HeaderPacket per chunk from akij(), and a closing 511 tag,
    /// with no opening count tag of its own.
    /// </summary>
    private void WriteItemCollection(PivotTableStyle A_0)
    {
        new ItemHeader(A_0).WriteTo(this.stream);

        int Count = A_0.akij().Count;
        for (int i = 0; i < Count; i++)
        {
            DataChunk chunk = A_0.akij().axao(i);

            new HeaderPacket(chunk).WriteTo(this.stream);
        }
        new TaggedPayload(511).WriteTo(this.stream);
    }

    private void WriteStrings()
    {
        ArrayList arrayList;
        StringRecord ti;
        StringMessagePacket packet;
        int i;
        arrayList = evaluationContext.afnx().tdy();
        // An empty list writes nothing at all, not even the surrounding tags, and the same holds
        // for every count-prefixed block below.
        if (arrayList.Count == 0)
            return;
        TaggedPayload parity = new TaggedPayload(615, arrayList.Count);
        parity.WriteTo(this.stream);

        for (i = 0; i < arrayList.Count; ++i)
        {
            ti = (StringRecord)arrayList[i];
            packet = new StringMessagePacket();
            // The character count and the text are passed separately to the coded-string writer,
            // one packet per string.
            packet.WriteCodedString(ti.CharCount(), ti.Text());
            packet.WriteTo(this.stream);
        }
        new TaggedPayload(616).WriteTo(this.stream);
    }

    private void WriteShapes()
    {
        ArrayList arrayList = this.evaluationContext.afnx().tbm();
        if (arrayList.Count == 0)
            return;

        TaggedPayload parity = new TaggedPayload(611, arrayList.Count);
        parity.WriteTo(this.stream);
        // The foreach casts each element to CellData3, so any other element type throws
        // InvalidCastException.
        foreach (CellData3 cellData in arrayList)
        {
            ShapeRecord3 shape = new ShapeRecord3();
            // Shape content also needs the evaluation context, not just the cell data.
            shape.WriteContent(cellData, this.evaluationContext);
            shape.WriteTo(this.stream);
        }
        new TaggedPayload(612).WriteTo(this.stream);
    }

    private void WriteSections(SharedStringTable A_0)
    {
        ArrayList fonts = A_0.yrs;
        if (fonts.Count == 0)
            return;
        TaggedPayload parity = new TaggedPayload(603, fonts.Count);
        parity.WriteTo(this.stream);

        foreach (OutputChannel channel in fonts)
        {
            SectionEntryRecord entry = new SectionEntryRecord(this.evaluationContext);
            entry.hsw(channel);
            entry.WriteTo(this.stream);
        }
        new TaggedPayload(604).WriteTo(this.stream);
    }

    private void WritePageSetups(SharedStringTable A_0)
    {
        ArrayList savchartForms = A_0.yrt;
        if (savchartForms.Count == 0)
            return;
        TaggedPayload parity = new TaggedPayload(613, savchartForms.Count);
        parity.WriteTo(this.stream);
        foreach (BorderStyle3 style in savchartForms)
        {
            PageSetupRecord pageSetup = new PageSetupRecord();
            pageSetup.WritePageSetup(style);
            pageSetup.WriteTo(this.stream);
        }
        new TaggedPayload(614).WriteTo(this.stream);
    }

    private void WriteNotes(SharedStringTable A_0)
    {
        ArrayList datepane = A_0.yru;
        if (datepane.Count == 0)
            return;

        TaggedPayload parity = new TaggedPayload(626, datepane.Count);
        parity.WriteTo(this.stream);

        for (int i = 0; i < datepane.Count; ++i)
        {
            // Elements must be CellRecord9, or the explicit cast throws.
            CellRecord9 Fkey = (CellRecord9)datepane[i];
            NoteRecord note = new NoteRecord();
            note.rzj(Fkey);
            note.WriteTo(this.stream);
        }
        new TaggedPayload(627).WriteTo(this.stream);
    }

    /// <summary>
    /// The logic matches WriteNotes, but reads the yrv list and uses the 617/618 tag pair instead.
    /// </summary>
    private void WriteSecondaryNotes(SharedStringTable A_0)
    {
        ArrayList datepane = A_0.yrv;
        if (datepane.Count == 0)
            return;

        TaggedPayload parity = new TaggedPayload(617, datepane.Count);
        parity.WriteTo(this.stream);
        for (int i = 0; i < datepane.Count; ++i)
        {
            CellRecord9 Fkey = (CellRecord9)datepane[i];
            NoteRecord note = new NoteRecord();
            note.rzj(Fkey);
            note.WriteTo(this.stream);
        }
        new TaggedPayload(618).WriteTo(this.stream);
    }

    private void WriteKeyHeaders(SharedStringTable A_0)
    {
        ArrayList names = A_0.yrw;
        if (names.Count == 0)
            return;

        TaggedPayload parity = new TaggedPayload(619, names.Count);
        parity.WriteTo(this.stream);
        for (int i = 0; i < names.Count; ++i)
        {
            // Each defined name gets its own encoder instance, written immediately after it is
            // filled.
            DefinedName2 name = (DefinedName2)names[i];
            KeyHeaderEncoder encoder = new KeyHeaderEncoder();
            encoder.WriteKeyHeader(name);
            encoder.WriteTo(this.stream);
        }
        new TaggedPayload(620).WriteTo(this.stream);
    }

    private void WriteHandles()
    {
        // Items are read by index through ager, and the count is taken once before the loop.
        HandleList cellStyleXfs = evaluationContext.afnx().tdz();
        int count = cellStyleXfs.Count;
        if (count == 0)
            return;

        TaggedPayload parity = new TaggedPayload(505, count);
        parity.WriteTo(this.stream);

        for (int index = 0; index < count; ++index)
        {
            CellStyle5 cellXf = cellStyleXfs.ager(index);
            HandleRecord handle = new HandleRecord();
            // Every handle is filled with false as its second argument and with the shared
            // evaluation context.
            handle.yjb(cellXf, false, this.evaluationContext);
            handle.WriteTo(this.stream);
        }
        new TaggedPayload(506).WriteTo(this.stream);
    }
}
