/// <summary>
/// Builds a record of kind 639 from the properties: a 14-byte header (three 4-byte ints and a flag
/// byte), then an optional string, then either a raw byte block or a second string. The payload is
/// sized exactly before anything is written, and the same tests pick the parts in both passes.
/// </summary>
internal class ArrayDataChunk : SerializableRecord
{
    internal ArrayDataChunk(DocumentProperties2 properties)
    {
        Kind = 639;
        // 14 covers the header: bytes 0–11 hold three ints, byte 12 the flag byte, and byte 13
        // stays zero.
        int size = 14;
        byte[] data = null;
        byte flags;
        if (properties.ahou.akaw())
        {
            data = properties.ahou.akav();
        }
        if (properties.ahou.akbl() != null && properties.ahou.akbl().Length > 0)
        {
            // A string is sized as 4 bytes plus 2 per char, so a 5-char string adds 14; an absent
            // or empty one still reserves 4 bytes.
            size += 4 + properties.ahou.akbl().Length * 2;
        }
        else
        {
            size += 4;
        }
        if (properties.ahou.akaw())
        {
            // The raw block is counted by its plain length, with no extra bytes, unlike the string
            // alternative.
            size += data.Length;
        }
        else
        {
            size += 4 + properties.ahow.Length * 2;
        }
        Payload = new byte[size];
        int value;
        if (!properties.ahou.akax())
        {
            value = 1;
        }
        else
        {
            value = 0;
        }
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, Payload, 0, 4);
        int second = 0;
        if (properties.ahou.akbp())
        {
            second = 1;
        }
        System.Array.Copy(System.BitConverter.GetBytes(second), 0, Payload, 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(CodeTranslator.anin(properties.ahov)), 0, Payload, 8, 4);
        flags = 0;
        // Bit 0x1 of byte 12 records which tail follows: it is set for the raw block and clear for
        // the string.
        if (properties.ahou.akaw())
        {
            flags |= 0x1;
        }
        Payload[12] = flags;
        int offset = 14;
        if (properties.ahou.akbl() != null && properties.ahou.akbl().Length > 0)
        {
            BinarySerializer.WriteString(Payload, ref offset, properties.ahou.akbl());
        }
        else
        {
            // Moving past the reserved 4 bytes leaves them zero, matching the 4 counted in size.
            offset += 4;
        }
        if (properties.ahou.akaw())
        {
            System.Array.Copy(data, 0, Payload, offset, data.Length);
        }
        else
        {
            BinarySerializer.WriteString(Payload, ref offset, properties.ahow);
        }
    }
}
