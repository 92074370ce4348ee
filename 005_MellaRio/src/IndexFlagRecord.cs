/*
 * Creates a five-byte record of kind 0x16b: a 32-bit index, then 1 or 0 for isSet.
 */
using System;

internal class IndexFlagRecord : SerializableRecord
{
    internal IndexFlagRecord(int index, bool isSet)
    {
        base.Kind = 0x16b;
        base.Payload = new byte[5];
        Array.Copy(BitConverter.GetBytes(index), 0, base.Payload, 0, 4);
        base.Payload[4] = isSet ? (byte) 1 : (byte) 0;
    }
}
