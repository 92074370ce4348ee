/*
 * Serializes the formula cache into a private memory stream. The stream gets a header pair, then
 * one record block per cache entry, then an end record of kind 160. FlushPart runs this and hands
 * the stream to ArchiveWriter under sheetName. It then closes and drops the stream, so each
 * instance can be flushed only once.
 */
using System.IO;

internal class RecordSetWriter
{
    private WorkbookContext3 context;
    private MemoryStream stream;
    private ArchiveWriter archive;

    internal RecordSetWriter(ArchiveWriter archive, WorkbookContext3 context)
    {
        this.archive = archive;
        this.context = context;
        this.stream = new MemoryStream();
    }

    internal void FlushPart(string sheetName, PackageWriter writer)
    {
        this.WriteRecords();
        ArchiveWriter.WriteMemoryStream(sheetName, this.stream, writer);
        this.stream.Close();
        // After this, a later WriteRecords or FlushPart has no stream to write to.
        this.stream = null;
    }

    internal void WriteRecords()
    {
        FormulaCache cache = this.context.afos().tas;
        PairPayload header = new PairPayload();
        // The header pairs aszh with zero; the loop count comes from aszi instead.
        header.WritePair(cache.aszh(), 0);
        header.WriteTo(this.stream);
        RecordBlockWriter layoutMachine = new RecordBlockWriter();
        int length = cache.aszi();
        int num2 = 0;
        while (num2 < length)
        {
            CellReference3 reference = cache.aszc[num2];
            // Plain entries pass akej. Others are treated as Formula2 themselves and need the
            // context.
            if (!reference.aken())
            {
                layoutMachine.aynj(reference.akej);
            }
            else
            {
                layoutMachine.aynj((Formula2)(object)reference, this.context);
            }
            // The same block writer is reused, so each entry is written before the next one is
            // loaded.
            layoutMachine.WriteTo(this.stream);
            num2++;
        }
        SerializableRecord endRecord = new SerializableRecord(160);
        endRecord.WriteTo(this.stream);
    }
}
