/*
 * Serializes a path's segments into a payload with type code 359: a four-byte segment count, then
 * each segment via PacketSerializer.WriteString, sized at two bytes per character plus four per
 * segment.
 */
using System;
class ArrayPacket : TaggedPayload
{
    internal ArrayPacket(PathValue crn_indexes)
    {
        typeCode = 359;
        int count = crn_indexes.Segments().Length;
        int size = 4;
        for (int i = 0; i < count; i++)
        {
            size += crn_indexes.Segments()[i].Length * 2 + 4;
        }

        payload = new byte[size];
        System.Array.Copy(System.BitConverter.GetBytes(count), 0, this.payload, 0, 4);
        int pos = 4;
        for (int j = 0; j < count; j++)
        {
            PacketSerializer.WriteString(payload, ref pos, crn_indexes.Segments()[j]);
        }
    }
}
