/*
 * Builds fixed-size binary payloads in the inherited hqq/hqp pair. The constructor sets hqq to 0,
 * and each Write method replaces hqp with a new array, so only the layout from the last call
 * remains. Values are copied in through BitConverter, so byte order follows the platform. Where an
 * int goes into a two-byte slot, only the first two bytes that BitConverter returns are kept.
 */
#region

using System;
using System.Collections;

#endregion

internal class CommandPacket : PacketBase
{
    internal CommandPacket()
    {
        hqq = 0;
    }

    internal void WriteCommand(int id, int shortValue, int midValue, int lastValue)
    {
        hqp = new byte[21];
        Array.Copy(BitConverter.GetBytes(id), 0, hqp, 0, 4);
        Array.Copy(BitConverter.GetBytes(15), 0, hqp, 4, 4);
        Array.Copy(BitConverter.GetBytes(shortValue), 0, hqp, 8, 2);
        Array.Copy(BitConverter.GetBytes(midValue), 0, hqp, 13, 4);
        Array.Copy(BitConverter.GetBytes(lastValue), 0, hqp, 4, 4);
    }

    /// <summary>
    /// Fills 25 bytes: cursor.aiyv at 0, the map value for cursor.aizq() at 4, aizr() at 8, a flag
    /// byte at 11, the constant 1 at 13, then first at 17 and second at 21.
    /// </summary>
    internal void WriteObjectCommand(CellCursor cursor, int first, int second, Hashtable map)
    {
        hqp = new byte[25];

        Array.Copy(BitConverter.GetBytes(cursor.aiyv), 0, hqp, 0, 4);

        // A key missing from map gives null, and the unboxing cast then throws, so every aizq()
        // result must already be in map.
        int num = (int) map[cursor.aizq()];
        Array.Copy(BitConverter.GetBytes(num), 0, hqp, 4, 4);

        Array.Copy(BitConverter.GetBytes(cursor.aizr()), 0, hqp, 8, 2);

        // aizi() fills the low bits, then aizs adds 8, aizf adds 0x10, a false aizy adds 0x20 and
        // aizv adds 0x40. For example, aizi 2 with aizs and aizy true and the rest false gives
        // 0x0A.
        byte num2 = 0;

        if (cursor.aizi() > 0)
        {
            num2 |= cursor.aizi();
        }

        if (cursor.aizs())
        {
            num2 |= 8;
        }

        if (cursor.aizf())
        {
            num2 |= 0x10;
        }

        if (!cursor.aizy())
        {
            num2 |= 0x20;
        }

        if (cursor.aizv())
        {
            num2 |= 0x40;
        }
        hqp[11] = num2;

        Array.Copy(BitConverter.GetBytes(1), 0, hqp, 13, 4);
        Array.Copy(BitConverter.GetBytes(first), 0, hqp, 17, 4);
        Array.Copy(BitConverter.GetBytes(second), 0, hqp, 21, 4);
    }
}
