/*
 * Holds a title and three integer dimensions that are read from and written to a stream in the
 * same order: title, width, height, depth. Output from WriteTo can therefore be read back by the
 * stream constructor. Without a stream, width defaults to 16, depth to 4 and height to 0.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StreamHeader 
{
    private string title;

    private int width = 16;

    private int height;

    private int depth = 4;

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public int Width
    {
        get { return width; }
        set { width = value; }
    }

    public int Height
    {
        get { return height; }
    }

    public int Depth
    {
        get { return depth; }
    }

    public StreamHeader()
    {
    }

    public StreamHeader(Stream stream)
    {
        byte[] buffer;

        if (stream == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        // A single four-byte buffer is reused for all three integer reads.
        buffer = new byte[4];

        title = BinaryStreamWriter.awls(stream);

        width = BinaryStreamWriter.awlr(stream, buffer);
        height = BinaryStreamWriter.awlr(stream, buffer);
        depth = BinaryStreamWriter.awlr(stream, buffer);
    }

    public void WriteTo(Stream stream)
    {
        if (stream == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        BinaryStreamWriter.awls(stream, title);

        BinaryStreamWriter.awlr(stream, width);
        BinaryStreamWriter.awlr(stream, height);
        BinaryStreamWriter.awlr(stream, depth);
    }
}
