/*
 * Packs a worksheet's flags and values into a kind-137 record with a 30-byte payload; bytes not
 * written below stay zero.
 */
using System;
using System.Text;

internal class WindowInfoRecord : SerializableRecord
{
    internal WindowInfoRecord()
    {
        this.Kind = 137;
    }
    internal void FillWindowBytes(Worksheet2 A_0)
    {
        this.Payload = new byte[30];
        // Byte 0 takes seven flags in bits 1 to 7 and leaves bit 0 clear; for example, lop() and
        // lou() both true give 2 | 8 = 10.
        byte b = 0;
        if (A_0.lop())
        {
            b |= 2;
        }
        if (A_0.los())
        {
            b |= 4;
        }
        if (A_0.lou())
        {
            b |= 8;
        }
        if (A_0.loy())
        {
            b |= 16;
        }
        if (A_0.lpa())
        {
            b |= 32;
        }
        if (A_0.lpd())
        {
            b |= 64;
        }
        if (A_0.lrd())
        {
            b |= 128;
        }
        this.Payload[0] = b;
        b = 0;
        if (A_0.lpc())
        {
            b |= 1;
        }
        this.Payload[1] = b;
        // Three 4-byte values go at offsets 6, 10 and 14, then lrb() cast to a ushort at offset
        // 18.
        Array.Copy(BitConverter.GetBytes(A_0.lqy()), 0, this.Payload, 6, 4);
        Array.Copy(BitConverter.GetBytes(A_0.lqz()), 0, this.Payload, 10, 4);
        Array.Copy(BitConverter.GetBytes(A_0.lrg()), 0, this.Payload, 14, 4);
        Array.Copy(BitConverter.GetBytes((ushort)A_0.lrb()), 0, this.Payload, 18, 2);
        this.Payload[20] = 100;
        this.Payload[22] = 60;
        this.Payload[24] = 100;
        this.Payload[26] = 0;
    }
}
