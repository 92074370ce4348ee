/*
 * Encodes a StyleCode into a 21-byte record of type 171. It writes a converted 32-bit ayvg, a flag
 * byte set when ayvf exists, then ayvh and the optional ayvf as doubles.
 */
using System;

internal class ValueEncoder : RecordBase
{
    internal ValueEncoder() : base()
    {
        base.gkz = 171;
    }

    internal void Encode(StyleCode code)
    {
        gky = new byte[21];
        Array.Copy(BitConverter.GetBytes(NumberConverter.pyy(code.ayvg())), 0, gky, 0, 4);
        if (code.ayvf() != null)
        {
            gky[4] = 1;
        }
        Array.Copy(BitConverter.GetBytes((double)code.ayvh()), 0, gky, 5, 8);
        if (code.ayvf() != null)
        {
            Array.Copy(BitConverter.GetBytes((double)code.ayvf()), 0, gky, 13, 8);
        }
    }
}
