/*
 * Builds a message tagged 371 whose body starts with value.qfv in four bytes, followed by the text
 * written by BinaryHelper.atjh from offset 4; space is 8 bytes plus two per character.
 */
using System;
using System.Text;
using MellaRio;

internal class StringPacket : MessageBase
{
    internal StringPacket() : base()
    {
        hjc = 371;
    }

    internal void WriteString(CellValue4 value)
    {
        string text = (string)value.qfw;
        hjb = new byte[(8 + (text.Length * 2))];
        Array.Copy(BitConverter.GetBytes(value.qfv), 0, hjb, 0, 4);
        int offset = 4;
        BinaryHelper.atjh(hjb, ref offset, text);
    }
}
