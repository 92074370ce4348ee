/*
 * Builds record type 573, an 18-byte payload with the collection's count at offset 14.
 */
using System;

internal class CountRecord : TaggedPayload
{
    internal CountRecord()
        : base()
    {
        typeCode = 573;
    }

    internal void WriteCount(CollectionRecord A_0)
    {
        payload = new byte[18];
        Array.Copy(BitConverter.GetBytes(A_0.Count), 0, payload, 14, 4);
    }
}
