/*
 * Streams each source into an ArchiveStream wrapped around the output, one named entry at a time,
 * flushing after every entry. Finish flushes once more before calling awih.
 */
using System;
using System.IO;
internal partial class ArchiveWriter {
    private readonly ArchiveHeader header;
    private readonly ArchiveStream archive;
    internal ArchiveWriter(System.IO.Stream output) {
        archive = new ArchiveStream(output);
        archive.awhm(StartMode.Defl);
    }
    internal void AddEntry(string name, System.IO.Stream source) {
        ArchiveEntry entry = archive.awhq(name);
        entry.gsp(System.DateTime.Now);
        byte[] buffer = new byte[1024];
        int count = 0;
        // Copies in 1024-byte chunks until Read returns 0. A 5000-byte source takes four full
        // reads, one read of 904 bytes, then a final pass with a count of 0.
        do {
            count = source.Read(buffer, 0, buffer.Length);
            archive.Write(buffer, 0, count);
        } while (count > 0);
        archive.Flush();
        archive.awii();
    }
    public void Finish() {
        archive.Flush();
        archive.awih();
    }
    public void SetCompression(int level) {
        archive.awhm((CompressionLevel)level);
    }
}
