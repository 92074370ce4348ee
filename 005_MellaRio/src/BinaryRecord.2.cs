/*
 * Fills a BinaryRecord's byte buffer from a SourceRecord at fixed offsets, growing it by four
 * bytes when record.anhh() is true.
 */
using System;

internal partial class BinaryRecord : BiffRecord2
{
    internal BinaryRecord(SourceRecord record)
    {
        fvk(240);
        fvg(8);
        if (record.anhh())
        {
            fvg((short)(fvf() + 4));
        }

        fvc = new byte[fvf()];
        fvc[0] = record.angu;
        fvc[1] = record.angv;
        Array.Copy(BitConverter.GetBytes(record.angw), 0, fvc, 2, 2);
        // Bytes 4 and 5 are never written, and bytes 6 and 7 stay zero when angy is null.
        if (record.angy != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort)record.angy.Count), 0, fvc, 6, 2);
        }

        if (record.anhh())
        {
            fvc[8] = record.angz;
            fvc[9] = record.anha;
            fvc[10] = record.anhb;
            fvc[11] = record.anhc;
        }
    }
}
