/*
 * Builds a font record (record code 49) from a FontInfo2 and lays out its fields in a byte buffer.
 * The buffer holds 16 fixed bytes, then the font name in UTF-16. SerializeRecord returns an
 * EntryCollection3 holding the font's color only when the palette lookup was inexact, and null
 * otherwise.
 */
using System;
using System.Text;

internal class PathRecordSerializer : BiffRecord3
{
    private const int AutomaticColor = 32767;

    internal PathRecordSerializer()
    {
        SetRecordCode((short)49);
    }

    /// <summary>
    /// Automatic colors skip the palette lookup and always report an exact match.
    /// </summary>
    private int GetColorIndex(FontInfo2 font, out bool isExact)
    {
        isExact = true;
        if (font.Color.IsAutomatic())
        {
            return AutomaticColor;
        }
        return font.Color.GetPaletteIndex(font.Workbook, AutomaticColor, out isExact);
    }

    internal EntryCollection3 SerializeRecord(FontInfo2 font, Session session)
    {
        EntryCollection3 extraEntries = null;

        byte[] nameBytes = Encoding.Unicode.GetBytes(font.GetName());
        int nameLength = font.GetName().Length;
        // Two bytes per UTF-16 code unit follow the 16-byte header, so "Arial" gives 16 + 10 = 26
        // bytes.
        SetLength((short)(16 + 2 * nameLength));
        buffer = new byte[(int)GetLength()];
        // The name length is stored in characters, not bytes.
        buffer[14] = (byte)nameLength;
        buffer[15] = 1;
        Array.Copy(nameBytes, 0, buffer, 16, 2 * nameLength);
        Array.Copy(BitConverter.GetBytes((short)font.GetHeight()), 0, buffer, 0, 2);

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
        Array.Copy(BitConverter.GetBytes(options), 0, buffer, 2, 2);

        bool isExact = true;
        int colorIndex = GetColorIndex(font, out isExact);
        // The bytes 255 and 127, read little-endian, make 0x7FFF, which is the same 32767 used for
        // AutomaticColor.
        if (colorIndex != -1)
        {
            Array.Copy(BitConverter.GetBytes((ushort)colorIndex), 0, buffer, 4, 2);
        }
        else
        {
            buffer[4] = 255;
            buffer[5] = 127;
        }

        // When the palette match is inexact, the caller gets the original color back through the
        // returned collection.
        if (!isExact)
        {
            if (extraEntries == null)
            {
                extraEntries = new EntryCollection3();
            }
            extraEntries.AddValue(EntryKey.FontColor, (object)font.Color);
        }

        Array.Copy(BitConverter.GetBytes((short)font.GetWeight()), 0, buffer, 6, 2);
        Array.Copy(BitConverter.GetBytes((short)font.GetEscapement()), 0, buffer, 8, 2);

        TokenKind underline = font.GetUnderline();
        // Any other underline value leaves byte 10 at zero, as set by the new array.
        switch (underline)
        {
            case TokenKind.Single:
                buffer[10] = 1;
                break;
            case TokenKind.Double:
                buffer[10] = 2;
                break;
            case TokenKind.SingleAccounting:
                buffer[10] = 33;
                break;
            case TokenKind.DoubleAccounting:
                buffer[10] = 34;
                break;
        }

        buffer[11] = font.GetFamily();
        buffer[12] = font.GetCharSet();
        buffer[13] = 0;
        return extraEntries;
    }
}
