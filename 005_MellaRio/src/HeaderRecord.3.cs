/*
 * Fills a fixed 20-byte record body from a cell format. The constructor seeds default bytes, and
 * Serialize overwrites the 4-byte fields at offsets 0, 4, 8 and 12 and ORs bit flags into byte 18.
 * Finish and SetOption rewrite byte 16 afterwards, and SetOption can also clear the bit that
 * Serialize sets for aafz.
 */
using System;

internal class HeaderRecord : BiffRecord3
{
    internal HeaderRecord(Session session)
    {
        fwg((short)4117);
        fvx = session;
        fwc(20);
        buffer = new byte[20]
        {
            103, 13, 0, 0, 251, 5, 0, 0, 24, 2,
            0, 0, 94, 2, 0, 0, 3, 1, 31, 0
        };
    }

    internal void Finish()
    {
        buffer[16] = 7;
    }

    internal void Serialize(CellFormat5 format)
    {
        Array.Copy(BitConverter.GetBytes(format.__n19581e27de7ced00ff1ce50b()), 0, buffer, 0, 4);
        Array.Copy(BitConverter.GetBytes(format.__n2c624232cdd221771294dfbb()), 0, buffer, 4, 4);

        // A nonzero rau() wins, else 532 when raj() holds, else 0; for example, rau()=0 with raj()
        // true writes 532 into bytes 8 to 11.
        int value = 0;
        if (format.rau() != 0)
        {
            value = format.rau();
        }
        else if (format.raj())
        {
            value = 532;
        }

        Array.Copy(BitConverter.GetBytes(value), 0, buffer, 8, 4);

        value = 0;
        if (format.rar() != 0)
        {
            value = format.rar();
        }
        else if (format.raj())
        {
            value = 323;
        }

        Array.Copy(BitConverter.GetBytes(value), 0, buffer, 12, 4);

        if (!format.rae())
        {
            buffer[18] = 2;
            buffer[16] = 7;
            if (format.raf())
            {
                buffer[18] |= 4;
            }

            if (format.rah())
            {
                buffer[18] |= 8;
            }
        }

        if (format.aafz())
        {
            buffer[18] |= 16;
        }
    }

    internal void SetOption(byte value)
    {
        buffer[16] = value;
        if (value == 0 || value == 2)
        {
            buffer[18] &= 239;
        }
    }
}
