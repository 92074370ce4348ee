/*
 * Packs a property set into a 16-byte packet with code 0x236. It holds two 16-bit range values,
 * two range values cut to one byte each, omw at byte 6, and 16-bit values from byte 8 on.
 */
using System;
using System.Text;

class ScreenStatePacket : PacketBase
{
    internal ScreenStatePacket(CellPropertySet properties)
    {
        fye((short)0x236);
        fxw = new byte[16];
        fya(16);

        CellRange4 range = properties.omq;

        Array.Copy(BitConverter.GetBytes((UInt32)range.aedv), 0, fxw, 0, 2);
        Array.Copy(BitConverter.GetBytes((UInt32)range.aedw), 0, fxw, 2, 2);
        fxw[4] = (byte)range.aedx;
        fxw[5] = (byte)range.aedy;
        fxw[6] = properties.omw();
        // With onc, all of omr, oms, omt and omu fill bytes 8 to 15. Otherwise omz picks omr and
        // oms, else omt and omu, for bytes 8 to 11, and bytes 12 to 15 stay zero.
        if (properties.onc())
        {
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omr), 0, fxw, 8, 2);
            Array.Copy(BitConverter.GetBytes((UInt32)properties.oms), 0, fxw, 10, 2);
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omt), 0, fxw, 12, 2);
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omu), 0, fxw, 14, 2);
        }
        else if (properties.omz())
        {
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omr), 0, fxw, 8, 2);
            Array.Copy(BitConverter.GetBytes((UInt32)properties.oms), 0, fxw, 10, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omt), 0, fxw, 8, 2);
            Array.Copy(BitConverter.GetBytes((UInt32)properties.omu), 0, fxw, 10, 2);
        }
    }
}
