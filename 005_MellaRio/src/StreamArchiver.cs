/*
 * Wraps a PackageWriter over a stream: WriteEntry opens an entry, copies the source stream in 1 KB
 * chunks and then calls axps, while Finish flushes and calls axpr.
 */
using System;
using System.IO;
internal class StreamArchiver
{
    private readonly RecordCollection4 records;
    private readonly PackageWriter writer;
    internal StreamArchiver(Stream A_0)
    {
        writer = new PackageWriter(A_0);
        writer.axov(CompressionLevel2.axps);
    }
    internal void WriteEntry(string A_0, Stream A_1)
    {
        ArchiveEntry entry = writer.axov(A_0);
        entry.gtc(DateTime.Now);
        byte[] buffer = new byte[1024];
        int num1;
        do
        {
            // The final zero-length read is also passed to Write before the loop stops.
            num1 = A_1.Read(buffer, 0, buffer.Length);
            writer.Write(buffer, 0, num1);
        }
        while (num1 > 0);
        writer.Flush();
        writer.axps();
    }

    public void Finish()
    {
        writer.Flush();
        writer.axpr();
    }

    public void SetCompression(int A_0)
    {
        writer.axov((BuiltInNameKind) A_0);
    }
}
