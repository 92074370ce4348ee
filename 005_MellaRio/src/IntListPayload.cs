/*
 * Packs a list of integers into a byte buffer, two bytes per value, after setting a 245 code and
 * the content length.
 */
using System;

internal class IntListPayload : PacketBase
{
    internal IntListPayload(System.Collections.ArrayList values) : base()
    {
        fyz((short) 245);
        int lenContent;
        lenContent = 2 * values.Count;
        fyv((short) lenContent);
        fyr = new byte[fyu()];
        int length;
        length = 0;
        int loc;
        for (loc = 0; loc < values.Count; loc++)
        {
            // Each value is unboxed as int, narrowed by ValueConverter3.ToInt16, and its two bytes
            // are copied in the machine's byte order; three values give six bytes.
            Array.Copy(BitConverter.GetBytes(ValueConverter3.ToInt16((int) values[loc])), 0, fyr, length, 2);
            length += 2;
        }
    }
}
