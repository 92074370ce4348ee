/*
 * Serializes a block group into an in-memory stream as a sequence of packets, then passes that
 * stream to Archive2.kem with the file name and options. The packet order is: header record,
 * optional content, an entry list bracketed by packets 345 and 346, string flags, and a closing
 * packet 344.
 */
using System.IO;
internal partial class ArchiveWriter {
    private BlockGroup blockGroup;

    private MemoryStream stream;

    private Archive2 archive;

    internal ArchiveWriter(Archive2 A_0, BlockGroup A_1) {
        this.archive = A_0;
        this.blockGroup = A_1;
        this.stream = new MemoryStream();
    }

    /// <summary>
    /// After saving, the stream is closed and the field set to null, so the writer cannot run Save
    /// a second time.
    /// </summary>
    internal void Save(string A_0, ExportOptions2 A_1) {
        this.WriteHeader();
        Archive2.kem(A_0, this.stream, A_1);
        this.stream.Close();
        this.stream = null;
    }

    internal void WriteHeader() {
        HeaderRecord2 header = new HeaderRecord2(this.blockGroup);
        header.hqr(this.stream);

        if (this.blockGroup.qiw() != null && this.blockGroup.qiw().afra() > 0) {
            ContentWriter.kfh(this.blockGroup.qiw(), this.stream);
        }

        this.WriteEntries();
        this.WriteStringFlags();

        PacketBase end = new PacketBase(344);
        end.hqr(this.stream);
    }

    private void WriteEntries() {
        int count = this.blockGroup.qhq().Count;
        // The start packet carries the entry count, which matches the number of entries the loop
        // writes.
        PacketBase start = new PacketBase(345, count);
        start.hqr(this.stream);

        for (int num = 0; num < count; num++) {
            DocumentEntry entry = this.blockGroup.qhq().aslu(num);
            this.WriteEntry(entry);
        }

        PacketBase end = new PacketBase(346);
        end.hqr(this.stream);
    }

    private void WriteEntry(DocumentEntry A_0) {
        EntryHeaderRecord header = new EntryHeaderRecord(A_0);
        header.hqr(this.stream);

        // Each entry is its header, then the byte-array and data records only when their fields
        // are non-null, then end packet 348.
        if (A_0.zmj != null) {
            ByteArrayRecord bytes = new ByteArrayRecord(A_0);
            bytes.hqr(this.stream);
        }

        if (A_0.zmk != null) {
            EntryDataRecord data = new EntryDataRecord(A_0);
            data.hqr(this.stream);
        }

        PacketBase end = new PacketBase(348);
        end.hqr(this.stream);
    }

    private void WriteStringFlags() {
        StringFlagsRecord flags = new StringFlagsRecord(this.blockGroup);
        flags.hqr(this.stream);
    }
}
