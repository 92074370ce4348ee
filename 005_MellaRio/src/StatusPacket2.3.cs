/*
 * Builds a packet tagged 2130 whose body is made by one of three setters. Each setter builds a new
 * 12-byte body with bytes 0-1 set to 82 and 8 and fills bytes 4-11, so only the last call counts.
 * SetFields stores four 16-bit values; SetCommand and SetMode write fixed patterns for 1 and 2 and
 * leave bytes 4-11 zero for any other value.
 */
using System;
using System.Text;
using MellaRio;

internal class StatusPacket2 : PacketBase
{
    internal StatusPacket2() : base()
    {
        foq((short)2130);
    }

    internal void SetFields(int first, int second, int third, int fourth)
    {
        fom(12);
        foi = new byte[(int)fol()];
        foi[(0)] = 82;
        foi[(1)] = 8;
        Array.Copy(BitConverter.GetBytes((ushort)first), 0, foi, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)second), 0, foi, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)third), 0, foi, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)fourth), 0, foi, 10, 2);
    }

    internal void SetCommand(int command)
    {
        fom(12);
        foi = new byte[(int)fol()];
        foi[(0)] = 82;
        foi[(1)] = 8;
        switch (command)
        {
            case 1:
                foi[4] = 13;
                break;
            case 2:
                foi[4] = 2;
                foi[6] = 5;
                // Bytes 8-9 together form 0xFFFF.
                foi[8] = 255;
                foi[9] = 255;
                break;
        }
    }

    internal void SetMode(int mode)
    {
        fom(12);
        foi = new byte[(int)fol()];
        foi[(0)] = 82;
        foi[(1)] = 8;
        switch (mode)
        {
            case 1:
                foi[4] = 13;
                break;
            case 2:
                foi[4] = 4;
                foi[8] = 1;
                break;
        }
    }
}
