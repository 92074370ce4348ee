/*
 * Copies a PNG-style stream to output chunk by chunk, inserting up to two extra chunks from
 * WriteChunk and one Office chunk from WriteOfficeChunk. The public override writes the eight
 * signature bytes, lets the base class drive the per-chunk callback, then writes any insertions
 * that were never reached. The callback checks the type bytes in tlu[4..7] and, depending on
 * stage, emits pending insertions before or after the current chunk. The stage field is the shared
 * counter that keeps each insertion to one occurrence and in a fixed order.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Copies a PNG stream, inserting Office-specific chunks.
/// </summary>
internal class PngChunkWriter : RecordWriterBase
{
    private byte[] officeData;
    private Stream output;
    /// <summary>
    /// Counts insertions written so far: 0 means both extra chunks are pending, 1 means one is, 2
    /// means only the Office chunk remains, and 3 or more means later chunks are copied unchanged.
    /// </summary>
    private int stage;
    ///<Summary>
    /// Constructs a new instance of the <see cref="PngChunkWriter"/> class.
    ///</Summary>
    ///<param name="data">Bytes.</param>
    ///<param name="stream">The io stream.</param>
    public PngChunkWriter(byte[] data, Stream stream)
    {
        officeData = data;
        output = stream;
    }

    public override void __n5feceb66ffc86f38d952786c(Stream input)
    {
        // The signature is staged in tlu and written before the base class reads anything from
        // input.
        tlu[0] = 137;
        tlu[1] = 80;
        tlu[2] = 78;
        tlu[3] = 71;
        tlu[4] = 13;
        tlu[5] = 10;
        tlu[6] = 26;
        tlu[7] = 10;
        output.Write(tlu, 0, tlu.Length);
        base.__n5feceb66ffc86f38d952786c(input);

        // Runs after the base call and finishes whatever stage was not reached, so input that
        // never hit an insertion point still ends with the pending chunks appended.
        switch (stage)
        {
            case 0:
                WriteChunk(RecordTableEnumerator.b(" ", 19));
                stage++;

                WriteChunk(RecordTableEnumerator.b(" ", 19));
                stage++;

                WriteOfficeChunk();
                stage++;
                break;
            case 1:
                WriteChunk(RecordTableEnumerator.b(" ", 19));
                stage++;

                WriteOfficeChunk();
                stage++;

                break;
            case 2:
                WriteOfficeChunk();
                stage++;
                break;
        }
    }
    /// <summary>
    /// Called per chunk with its header in tlu; every branch returns true.
    /// </summary>
    protected override bool __n5feceb66ffc86f38d952786c()
    {
        if (stage > 2)
        {
            CopyChunk();
            return true;
        }

        // For this type the chunk is copied first and one extra chunk follows, advancing stage by
        // one whatever its value.
        if (tlu[4] == 73 && tlu[5] == 72 && tlu[6] == 68 && tlu[7] == 82)
        {
            CopyChunk();
            WriteChunk(RecordTableEnumerator.b(" ", 6));
            stage++;
            return true;
        }

        // Copies the chunk, then tops stage up to 2 so only the Office chunk remains pending.
        if (tlu[4] == 98 && tlu[5] == 75 && tlu[6] == 71 && tlu[7] == 68)
        {
            CopyChunk();

            switch (stage)
            {
                case 0:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;

                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;
                    break;
                case 1:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;
                    break;
            }

            return true;
        }

        // Here pending extra chunks go in front of the current chunk rather than after it.
        if (tlu[4] == 99 && tlu[5] == 77 && tlu[6] == 80 && tlu[7] == 80)
        {
            switch (stage)
            {
                case 0:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;

                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;
                    break;
                case 1:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;
                    break;
            }

            CopyChunk();
            return true;
        }

        // At this type all pending insertions are finished: extra chunks before it, the Office
        // chunk right after it, leaving stage at 3.
        if (tlu[4] == 73 && tlu[5] == 68 && tlu[6] == 65 && tlu[7] == 84)
        {
            switch (stage)
            {
                case 0:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;

                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;

                    CopyChunk();
                    WriteOfficeChunk();
                    stage++;
                    break;
                case 1:
                    WriteChunk(RecordTableEnumerator.b(" ", 6));
                    stage++;

                    CopyChunk();
                    WriteOfficeChunk();
                    stage++;
                    break;
                case 2:
                    CopyChunk();
                    WriteOfficeChunk();
                    stage++;
                    break;
            }

            return true;
        }

        // Chunks of any other type pass through without changing stage.
        CopyChunk();
        return true;
    }
    private void CopyChunk()
    {
        output.Write(tlu, 0, tlu.Length);

        // The header in tlu is already written, so tly() plus four more bytes remain; for tly() of
        // 13, 17 bytes are read in pieces of up to 4096.
        long remaining = (long) tly() + 4;
        var buffer = new byte[4096];
        var data = new MemoryStream();

        while (remaining > 0)
        {
            int read = tlt.Read(buffer, 0, (int) Math.Min(remaining, buffer.Length));
            // If input ends early the method returns and the bytes buffered so far are not
            // written.
            if (read <= 0)
            {
                return;
            }

            data.Write(buffer, 0, read);
            remaining -= read;
        }

        // Writing only after the full count is read keeps partial chunk bodies out of output.
        data.WriteTo(output);
    }

    private void WriteChunk(string name)
    {
        byte[] chunk;
        string key = name;

        // A null name writes nothing, as does any name not matched below.
        if (key == null)
        {
            return;
        }

        if (key == RecordTableEnumerator.b(" ", 14))
        {
            chunk = new byte[]
                {
                    0, 0, 0, 14, 103, 73, 70, 120, 78, 69, 84, 83, 67, 65, 80, 69, 50, 46, 48, 1, 0, 0, 36, 78,
                    152, 80
                };
        }
        else if (key == RecordTableEnumerator.b(" ", 14))
        {
            chunk = new byte[] {0, 0, 0, 4, 103, 73, 70, 103, 2, 0, 0, 14, 209, 61, 225, 193};
        }
        else
        {
            return;
        }

        output.Write(chunk, 0, chunk.Length);
    }

    /// <summary>
    /// Writes the msOG chunk that holds the Office data.
    /// </summary>
    private void WriteOfficeChunk()
    {
        IndexTracker a = new IndexTracker();

        // The length field is officeData.Length plus 11, while 15 tag bytes and the data follow
        // it; 100 bytes of data give 111, then 115 bytes and a four-byte trailer.
        WriteBigEndian(officeData.Length + 11, output);

        byte[] b = new byte[] {109, 115, 79, 71, 77, 83, 79, 70, 70, 73, 67, 69, 57, 46, 48};
        output.Write(b, 0, b.Length);
        a.oox(b);

        output.Write(officeData, 0, officeData.Length);
        a.oox(officeData);

        // The trailer is the value IndexTracker accumulated over the tag bytes and officeData, in
        // the same byte order as the length.
        WriteBigEndian((int) a.oox(), output);
    }

    /// <summary>
    /// Writes the specified value to the stream, most significant byte first.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="stream">The stream.</param>
    private void WriteBigEndian(int value, Stream stream)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);

        // Writes indexes 3 down to 0 of BitConverter's result, which on a little-endian host puts
        // the high byte first, so 111 becomes 0, 0, 0, 111.
        for (int index = 3; index > -1; index--)
        {
            stream.WriteByte(bytes[index]);
        }
    }
}
