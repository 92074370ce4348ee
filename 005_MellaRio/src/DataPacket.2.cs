/*
 * Builds a record of type 2146 from an integer and a PropertyBag, 20 bytes normally or 40 when the
 * color kind is Custom, with the extra bytes filled by PacketWriter from offset 24.
 */
using System;

internal class DataPacket : BiffRecord3
{
    public DataPacket(int A_0, PropertyBag A_1)
    {
        SetRecordType((short)2146);
        if (A_1.GetColorKind() != ColorKind2.Custom)
        {
            SetDataSize(20);
            buffer = new byte[20];
            buffer[12] = 20;
        }
        else
        {
            SetDataSize(40);
            buffer = new byte[40];
            buffer[12] = 40;
            // Only the low byte of A_0 fits here; the full value goes to offset 16 below.
            buffer[20] = (byte)A_0;
        }
        buffer[0] = 98;
        buffer[1] = 8;
        // BitConverter uses the machine's byte order.
        Array.Copy(BitConverter.GetBytes(A_0), 0, buffer, 16, 4);
        if (A_1.GetColorKind() == ColorKind2.Custom)
        {
            PacketWriter.WriteProperties(A_1, buffer, 24);
        }
    }
}
