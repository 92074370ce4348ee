/*
 * Writes a kind 44 record payload holding a 16-bit tag followed by the name string from offset 2.
 */
using System;
using System.Text;

internal class StringRequestMessage : SerializableRecord
{
    internal StringRequestMessage()
    {
        this.Kind = 44;
    }

    internal void WriteCodeAndText(int tag, string name)
    {
        int buffer = 6 + name.Length * 2;
        Payload = new byte[buffer];

        // The cast keeps only the low 16 bits of the tag.
        Array.Copy(BitConverter.GetBytes((UInt16)tag), 0, Payload, 0, 2);
        int offset = 2;
        BinarySerializer.WriteString(Payload, ref offset, name);
    }
}
