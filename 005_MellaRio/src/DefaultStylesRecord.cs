/*
 * Creates a 48-byte record of kind 0x80. Its first 16 bytes stay zero, and four empty strings
 * follow, written one after another from offset 16.
 */
using System.Runtime.CompilerServices;

internal class DefaultStylesRecord : SerializableRecord
{
    internal DefaultStylesRecord()
    {
        int startIndex;
        base.Kind = 0x80;
        base.Payload = new byte[0x30];
        // startIndex is passed by ref, so each write continues where the previous one ended.
        startIndex = 0x10;
        BinarySerializer.WriteString(base.Payload, ref startIndex, string.Empty);
        BinarySerializer.WriteString(base.Payload, ref startIndex, string.Empty);
        BinarySerializer.WriteString(base.Payload, ref startIndex, string.Empty);
        BinarySerializer.WriteString(base.Payload, ref startIndex, string.Empty);
    }
}
