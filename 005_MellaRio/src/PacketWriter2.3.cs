/*
 * Fills an 18-byte record buffer from a sheet's view settings, for the stream given at
 * construction.
 */
using System;

internal class PacketWriter2 : BaseRecord
{
    internal PacketWriter2(BiffStream stream)
    {
        fyn((short)574);
        fye = stream;
        fyj(18);
        fyf = new byte[18];
    }

    private void SetTopRow(int value)
    {
        // Offsets 2-3 hold an unsigned 16-bit value, so larger rows are capped at 65535 rather
        // than wrapping.
        if (value > 65535)
        {
            value = 65535;
        }
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, fyf, 2, 2);
    }

    private void SetLeftColumn(int value)
    {
        fyf[4] = (byte)value;
    }

    internal void WriteHeader(SheetModel sheet)
    {
        Array.Copy(BitConverter.GetBytes(sheet.lib()), 0, fyf, 0, 2);
        if (!sheet.lkk())
        {
            SetTopRow(sheet.lkf());
            SetLeftColumn(sheet.lkg());
            int num = sheet.lkp();
            if (num != -1)
            {
                fyf[6] = (byte)num;
            }
            else
            {
                fyf[6] = 64;
            }
        }
        // This must come after the two-byte write to offset 0, which would otherwise overwrite
        // this bit in byte 1.
        fyf[1] |= 8;
        Array.Copy(BitConverter.GetBytes(sheet.lkh()[1]), 0, fyf, 10, 2);
        Array.Copy(BitConverter.GetBytes(sheet.lkh()[0]), 0, fyf, 12, 2);
    }
}
