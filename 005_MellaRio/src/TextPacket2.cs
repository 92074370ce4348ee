/*
 * Writes a NameValidator-encoded string as a type-519 text record: a 7-byte header holding byte
 * length plus 3, character count and a flag set when byte and character counts differ, then the
 * bytes, spilling into 5-byte-header continuation records once the total reaches 8224.
 */
using System;

internal class TextPacket2 : PacketBase
{
    private int charCount;
    private bool isCompressed = true;
    internal TextPacket2(string text)
    {
        SetType((short)519);
        Data = NameValidator.GetBytes(text);
        charCount = text.Length;
        if (Data != null)
        {
            isCompressed = Data.Length == text.Length;
        }
    }

    internal override void Serialize(ByteSink sink)
    {
        // With no encoded bytes, a lone header goes out whose length field reads 3 and count 0.
        if (Data == null)
        {
            Data = new byte[7];
            Data[0] = 7;
            Data[1] = 2;
            Data[2] = 3;
            sink.Write(Data);
            return;
        }

        int totalLength = 3 + Data.Length;
        byte[] header = new byte[7];
        header[0] = 7;
        header[1] = 2;
        Array.Copy((Array)BitConverter.GetBytes(charCount), 0, (Array)header, 4, 2);
        if (!isCompressed)
        {
            header[6] = 1;
        }

        if (totalLength < 8224)
        {
            Array.Copy((Array)BitConverter.GetBytes(3 + Data.Length), 0, (Array)header, 2, 2);
            sink.Write(header);
            sink.Write(Data);
            return;
        }

        // Example: 10000 one-byte characters send 8221 bytes here, then 1779 in one continuation.
        int chunk = isCompressed ? 8221 : 8220;
        Array.Copy((Array)BitConverter.GetBytes(3 + chunk), 0, (Array)header, 2, 2);
        sink.Write(header);
        sink.Write(Data, 0, chunk);
        int offset = chunk;

        chunk = isCompressed ? 8223 : 8222;
        byte[] continueHeader = new byte[5];
        continueHeader[0] = 60;
        if (!isCompressed)
        {
            continueHeader[4] = 1;
        }

        while (offset < Data.Length)
        {
            // Shrinking the final chunk to what remains ends the loop exactly at Data.Length.
            if (chunk > Data.Length - offset)
            {
                chunk = Data.Length - offset;
            }
            Array.Copy((Array)BitConverter.GetBytes(1 + chunk), 0, (Array)continueHeader, 2, 2);
            sink.Write(continueHeader);
            sink.Write(Data, offset, chunk);
            offset += chunk;
        }
    }
}
