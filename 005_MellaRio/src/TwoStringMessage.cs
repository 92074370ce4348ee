/*
 * Builds a kind 644 record: a 4-byte number converted from TextOne, then the source string and the
 * second string.
 */
using System.Text;
using System;

internal class TwoStringMessage : SerializableRecord
{
    internal TwoStringMessage(TextHolder args)
    {
        this.Kind = 644;
        int cub = args.SourceStr.Length;
        int tuple = args.TextTwo.Length;
        Payload = new byte[12 + cub * 2 + tuple * 2];

        // The converted value fills the first 4 bytes; both strings follow from offset 4.
        Array.Copy(BitConverter.GetBytes(CodeTranslator.PerformCLSCompliantCast(args.TextOne)), 0, Payload, 0, 4);

        int offset = 4;
        BinarySerializer.WriteString(Payload, ref offset, args.SourceStr);
        BinarySerializer.WriteString(Payload, ref offset, args.TextTwo);
    }
}
