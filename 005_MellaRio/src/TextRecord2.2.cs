/*
 * WriteText sizes hsw at 8 bytes plus two per character of args.qto, puts args.qtn in the first
 * four bytes, then writes the string from byte 4 through StringCodec.auav.
 */
using System;

internal class TextRecord2 : EncoderFlagsBase
{
    internal TextRecord2()
    {
        hsx = 371;
    }

    internal void WriteText(RecordArgs args)
    {
        string stringInRecord = (string)args.qto;
        hsw = new byte[8 + stringInRecord.Length * 2];
        Array.Copy(BitConverter.GetBytes(args.qtn), 0, hsw, 0, 4);
        int index = 4;
        StringCodec.auav(hsw, ref index, stringInRecord);
    }
}
