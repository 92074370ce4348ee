/*
 * Serializes a font description into a record with code 49: a 16-byte fixed header followed by the
 * font name in UTF-16. BuildRecord writes height, style flags, color index, weight, escapement,
 * underline, family and character set at fixed offsets. It returns extra entries only when the
 * font color could not be matched exactly to the palette.
 */
using System;
using System.Text;

internal class StringRecordWriter : PacketBase
{
    internal StringRecordWriter()
    {
        SetCode(49);
    }

    /// <summary>
    /// Automatic color becomes 32767 and counts as exact. Otherwise the palette search decides,
    /// with 32767 passed as its fallback and isExact reporting whether the match was inexact.
    /// </summary>
    private int GetColorIndex(FontInfo4 font, out bool isExact)
    {
        isExact = true;
        if (font.Color.IsAutomatic())
        {
            return 32767;
        }
        return font.Color.FindIndex(font.Palette, 32767, out isExact);
    }

    internal EntryCollection BuildRecord(FontInfo4 font, BlockKind3 blockKind)
    {
        EntryCollection entries = null;
        byte[] nameBytes = Encoding.Unicode.GetBytes(font.GetName());
        int nameLength = font.GetName().Length;
        // The length is 16 bytes plus two per name character, so a five-character name gives 26
        // bytes. Byte 14 holds the character count and the name starts at byte 16.
        SetLength((short)(16 + 2 * nameLength));
        this.data = new byte[GetLength()];
        this.data[14] = (byte)nameLength;
        this.data[15] = 1;
        Array.Copy(nameBytes, 0, this.data, 16, 2 * nameLength);
        Array.Copy(BitConverter.GetBytes((short)font.GetHeight()), 0, this.data, 0, 2);

        // Flag bits are bold 1, italic 2 and strikeout 8, so a bold italic font writes 3.
        ushort options = 0;
        if (font.IsBold())
        {
            options |= 1;
        }
        if (font.IsItalic())
        {
            options |= 2;
        }
        if (font.IsStrikeout())
        {
            options |= 8;
        }
        Array.Copy(BitConverter.GetBytes(options), 0, this.data, 2, 2);

        bool isExact = true;
        int colorIndex = this.GetColorIndex(font, out isExact);
        // An index of -1 is written as bytes FF 7F, which reads back as 32767, the same value used
        // for automatic color.
        if (colorIndex != -1)
        {
            Array.Copy(BitConverter.GetBytes((ushort)colorIndex), 0, this.data, 4, 2);
        }
        else
        {
            this.data[4] = byte.MaxValue;
            this.data[5] = 127;
        }
        // An inexact match carries the original color out in the returned collection; otherwise
        // the method returns null.
        if (!isExact)
        {
            entries = new EntryCollection();
            entries.AddValue(FieldKind.Color, font.Color);
        }

        Array.Copy(BitConverter.GetBytes((short)font.GetWeight()), 0, this.data, 6, 2);
        Array.Copy(BitConverter.GetBytes((short)font.GetEscapement()), 0, this.data, 8, 2);
        // Underline styles not listed leave byte 10 at zero from the freshly allocated array.
        switch (font.GetUnderline())
        {
            case ColorKind.Single:
                this.data[10] = 1;
                break;
            case ColorKind.Double:
                this.data[10] = 2;
                break;
            case ColorKind.SingleAccounting:
                this.data[10] = 33;
                break;
            case ColorKind.DoubleAccounting:
                this.data[10] = 34;
                break;
        }
        this.data[11] = font.GetFamily();
        this.data[12] = font.GetCharSet();
        this.data[13] = 0;
        return entries;
    }
}
