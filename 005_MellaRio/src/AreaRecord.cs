/*
 * Builds a 12-byte record whose setters each replace the whole buffer with the same two leading
 * bytes, so only the last setter's fields remain. SetFlag and SetMode each store one byte at
 * offset 4.
 */
using System;

internal class AreaRecord : PacketBase
{
    internal AreaRecord()
    {
        this.SetType((short)2131);
    }

    internal void SetBounds(int intNumeratorPart, int _Denom, int _MinN, int _MaxN)
    {
        this.SetLength(12);
        this.Data = new byte[(int)this.GetLength()];
        this.Data[0] = 83;
        this.Data[1] = 8;
        // Values are cast to ushort before packing, so inputs above 65535 or below zero wrap into
        // 16 bits.
        Array.Copy(BitConverter.GetBytes((ushort)intNumeratorPart), 0, this.Data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)_Denom), 0, this.Data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)_MinN), 0, this.Data, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)_MaxN), 0, this.Data, 10, 2);
    }
    internal void SetFlag(int byDefType)
    {
        this.SetLength(12);
        this.Data = new byte[(int)this.GetLength()];
        this.Data[0] = 83;
        this.Data[1] = 8;
        this.Data[4] = (byte)byDefType;
    }
    internal void SetMode(int intHtReqs)
    {
        this.SetLength(12);
        this.Data = new byte[(int)this.GetLength()];
        this.Data[0] = 83;
        this.Data[1] = 8;
        this.Data[4] = (byte)intHtReqs;
    }
}
