internal class PngImageWriter : ChunkReader
{
    /// <summary>
    /// Picture bytes stored in the private Office chunk
    /// </summary>
    private byte[] data;

    /// <summary>
    /// The output stream with which we write to the "document"
    /// </summary>
    private System.IO.Stream output;

    /// <summary>
    /// Number of extra chunks written so far, so that each is written once
    /// </summary>
    private int state;

    /// <summary>
    /// Create a new PNG class
    /// </summary>
    /// <param name="data_">picture bytes to store in the private Office chunk</param>
    /// <param name="output_">a stream into which we will write the PNG image according to PNG chunk formats</param>
    public PngImageWriter(byte[] data_, System.IO.Stream output_)
    {
        this.data = data_;
        this.output = output_;
    }

    /// <summary>
    /// Write the PNG signature, copy the chunks of the input and add the extra chunks
    /// that were not written while copying
    /// </summary>
    /// <param name="input">the PNG image to copy</param>
    public override void __n5feceb66ffc86f38d952786c(System.IO.Stream input)
    {
        var initial = 13;
        headerBuffer[0] = 0x89;
        headerBuffer[1] = 0x50;
        headerBuffer[2] = 0x4e;
        headerBuffer[3] = 0x47;
        headerBuffer[4] = 0x0d;
        headerBuffer[5] = 0x0a;
        headerBuffer[6] = 0x1a;
        headerBuffer[7] = 0x0a;

        output.Write(headerBuffer, 0, headerBuffer.Length);

        base.__n5feceb66ffc86f38d952786c(input);

        switch (state)
        {
            case 0:
                WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));

                state++;

                WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));

                state++;

                WriteDataChunk();

                state++;
                break;
            case 1:
                WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                state++;

                WriteDataChunk();
                state++;
                break;

            case 2:
                WriteDataChunk();
                state++;
                break;
        }
    }

    /// <summary>
    /// Handle the PNG chunk whose header was just read: copy it to <see cref="output"/> and
    /// insert the extra chunks that belong next to it
    /// </summary>
    protected override bool __n5feceb66ffc86f38d952786c()
    {
        var initial = 12;

        if (state > 2)
        {
            CopyChunk();
            return true;
        }

        // IHDR
        if (headerBuffer[4] == 0x49 && headerBuffer[5] == 0x48 && headerBuffer[6] == 0x44 && headerBuffer[7] == 0x52)
        {
            CopyChunk();
            WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
            state++;
            return true;
        }

        // bKGD
        if (headerBuffer[4] == 0x62 && headerBuffer[5] == 0x4b && headerBuffer[6] == 0x47 && headerBuffer[7] == 0x44)
        {
            CopyChunk();
            switch (state)
            {
                case 0:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    break;
                case 1:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    break;
            }

            return true;
        }

        // cMPP
        if (headerBuffer[4] == 0x63 && headerBuffer[5] == 0x4d && headerBuffer[6] == 0x50 && headerBuffer[7] == 0x50)
        {
            switch (state)
            {
                case 0:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    break;
                case 1:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    break;
            }

            CopyChunk();
            return true;
        }

        // Start of IDAT (part of) PNG Image Data chunk
        if (headerBuffer[4] == 0x49 && headerBuffer[5] == 0x44 && headerBuffer[6] == 0x41 && headerBuffer[7] == 0x54)
        {
            switch (state)
            {
                case 0:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    CopyChunk();
                    WriteDataChunk();
                    state++;
                    break;
                case 1:
                    WriteGifChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", initial));
                    state++;
                    CopyChunk();
                    WriteDataChunk();
                    state++;
                    break;
                case 2:
                    CopyChunk();
                    WriteDataChunk();
                    state++;
                    break;
            }

            return true;
        }

        // Remaining chunks are passed on.
        CopyChunk();
        return true;
    }

    /// <summary>
    /// Copy the current chunk (header, data and CRC) from the input to the output stream
    /// </summary>
    private void CopyChunk()
    {
        output.Write(headerBuffer, 0, headerBuffer.Length);

        int length = ReadBigEndianInt();
        if (length < 0)
        {
            return;
        }

        long remaining = (long)length + 4;
        byte[] buffer = new byte[(int)System.Math.Min(remaining, 81920L)];

        using (var chunk = new System.IO.MemoryStream())
        {
            while (remaining > 0)
            {
                int read = BaseStream.Read(buffer, 0, (int)System.Math.Min(remaining, (long)buffer.Length));
                if (read <= 0)
                {
                    return;
                }

                chunk.Write(buffer, 0, read);
                remaining -= read;
            }

            chunk.WriteTo(output);
        }
    }

    /// <summary>
    /// Write the GIF extension chunk that belongs to the given name, if any
    /// </summary>
    /// <param name="name">name of the chunk to write</param>
    private void WriteGifChunk(string name)
    {
        byte[] chunk;

        if (name == null)
        {
            return;
        }

        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㡧㥩㡫㥭㥯", 7))
        {
            chunk = new byte[] {0x00, 0x00, 0x00, 0x0E, 0x67, 0x49, 0x46, 0x78, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 0x01, 0x00, 0x00, 0x24, 0x4E, 0x98, 0x50};
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㉸㉺㉼㉾", 7))
        {
            chunk = new byte[] {0x00, 0x00, 0x00, 0x04, 0x67, 0x49, 0x46, 0x67, 0x02, 0x00, 0x00, 0x0E, 0xD1, 0x3D, 0xE1, 0xC1};
        }
        else
        {
            return;
        }

        output.Write(chunk, 0, chunk.Length);
    }

    /// <summary>
    /// Write the private Office chunk that holds the picture bytes, followed by its checksum
    /// </summary>
    private void WriteDataChunk()
    {
        ChecksumCalculator bef = new ChecksumCalculator();

        writeNetworkOrder(data.Length + 0x0B, output);

        byte[] magic = { 0x6D, 0x73, 0x4F, 0x47, 0x4D, 0x53, 0x4F, 0x46, 0x46, 0x49, 0x43, 0x45, 0x39, 0x2E, 0x30 };

        output.Write(magic, 0, magic.Length);
        bef.oqi(magic);

        output.Write(data, 0, data.Length);
        bef.oqi(data);

        writeNetworkOrder((int)bef.oqi(), output);
    }

    /// <summary>
    /// Write an 32-bit integer to the stream, in network byte order (most significant byte first)
    /// </summary>
    /// <param name="data_">32-bit integer to write in network byte order to the parameter stream</param>
    /// <param name="output_">stream in which to write 4 bytes in there</param>
    private void writeNetworkOrder(int data_, System.IO.Stream output_)
    {
        var array = System.BitConverter.GetBytes(data_);
        for (var num = 3; num > -1; num--)
        {
            output_.WriteByte(array[num]);
        }
    }
}
