/*
 * Builds a tagged message around a byte array from the source: a 4-byte length at offset 1, then
 * the bytes, then four trailing bytes.
 */
using System;

internal class BlobMessage : TaggedPayload
{
    internal BlobMessage(BlobSource source)
    {
        base.typeCode = 0x15e;
        int length = 0;
        if (source.aaim != null)
        {
            length = source.aaim.Length;
        }
        // A 10-byte array gives 5 + 10 + 4 = 19 bytes; a null array leaves a 9-byte all-zero
        // payload.
        this.payload = new byte[(5 + length) + 4];
        if (source.aaim != null)
        {
            Array.Copy(BitConverter.GetBytes(length), 0, this.payload, 1, 4);
            Array.Copy(source.aaim, 0, this.payload, 5, length);
        }
    }
}
