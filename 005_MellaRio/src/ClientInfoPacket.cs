/*
 * Builds a 6-byte payload under type code 4123 describing a drawing object for a connection: a
 * fixed short form for kinds matched by AttributeRules.amno, otherwise spacing, an anchor code and
 * a bit set.
 */
using System;
using System.Text;

class ClientInfoPacket : PacketBase
{
    internal ClientInfoPacket(Connection A_0, DrawingObject A_1)
    {
        fye((short)4123);
        fxv = A_0;
        fya(6);
        fxw = new byte[6];
        if (AttributeRules.amno(A_1.ObjectKind()))
        {
            // Matched kinds get 100 in byte 0 and 1 in byte 2, while byte 4 stays 0.
            fxw[0] = 100;
            fxw[2] = 1;
            return;
        }
        Array.Copy(BitConverter.GetBytes((ushort)A_1.Spacing()), 0, fxw, 0, 2);
        // Anchor values other than these two leave byte 2 at 0.
        switch (A_1.Anchor())
        {
        case AnchorPosition.const_1:
            fxw[2] = 2;
            break;
        case AnchorPosition.const_0:
            fxw[2] = 1;
            break;
        }
        // Bit 1 is always set here; hidden adds 2 and updating adds 4, so a hidden, updating
        // object gives 7.
        fxw[4] = 1;
        if (A_1.IsHidden())
        {
            fxw[4] |= 2;
        }
        if (A_1.IsUpdating())
        {
            fxw[4] |= 4;
        }
    }
}
