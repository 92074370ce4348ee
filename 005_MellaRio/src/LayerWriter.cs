/*
 * Creates a kind 0x227 record sized four bytes plus two per character and writes code from offset
 * 0; a null code throws.
 */
using System.Runtime.CompilerServices;

internal class LayerWriter : SerializableRecord
{
    internal LayerWriter(string code)
    {
        base.Kind = 0x227;
        base.Payload = new byte[4 + (code.Length * 2)];
        int startIndex = 0;
        BinarySerializer.WriteString(base.Payload, ref startIndex, code);
    }
}
