/*
 * Serializes a font description into a record with code 49 and returns any extra properties the
 * record cannot hold. The layout is: height at offset 0, style flags at 2, color index at 4,
 * weight at 6, escapement at 8, underline at 10, family at 11, charset at 12, then name length and
 * a flag at 14 and 15. The UTF-16 name follows from offset 16. A color that is not a palette color
 * is also returned in a PropertyBag for the caller to store.
 */
using System;
using System.Text;

internal class FontRecord : RecordBase
{
    internal FontRecord()
    {
        this.SetCode((short)49);
    }

    /// <summary>
    /// An empty color yields 32767 and counts as a palette color. Otherwise the lookup uses 32767
    /// as its default.
    /// </summary>
    private int GetColorIndex(CellRecord3 font, out bool isPaletteColor)
    {
        isPaletteColor = true;
        if (font.Color.IsEmpty)
        {
            return 32767;
        }
        return font.Color.GetIndex(font.Palette, 32767, out isPaletteColor);
    }

    internal PropertyBag BuildRecord(CellRecord3 font, WorkbookContext context)
    {
        PropertyBag extra = null;
        byte[] nameBytes = Encoding.Unicode.GetBytes(font.FontName);
        int nameLength = font.FontName.Length;
        // For example, a 5-character name gives 16 + 2 × 5 = 26 bytes. The length is stored in a
        // single byte at offset 14.
        this.SetSize((short)(16 + 2 * nameLength));
        this.Data = new byte[(int)this.GetSize()];
        this.Data[14] = (byte)nameLength;
        this.Data[15] = 1;
        Array.Copy(nameBytes, 0, this.Data, 16, 2 * nameLength);
        Array.Copy(BitConverter.GetBytes((short)font.Height), 0, this.Data, 0, 2);

        // Bold sets 1, italic 2 and strikeout 8, so bold italic gives 3.
        ushort options = 0;
        if (font.IsBold)
        {
            options |= 1;
        }
        if (font.IsItalic)
        {
            options |= 2;
        }
        if (font.IsStrikeout)
        {
            options |= 8;
        }
        Array.Copy(BitConverter.GetBytes(options), 0, this.Data, 2, 2);

        bool isPaletteColor = true;
        int colorIndex = this.GetColorIndex(font, out isPaletteColor);
        if (colorIndex != -1)
        {
            Array.Copy(BitConverter.GetBytes((ushort)colorIndex), 0, this.Data, 4, 2);
        }
        else
        {
            // These bytes are the little-endian form of 32767.
            this.Data[4] = 255;
            this.Data[5] = 127;
        }
        if (!isPaletteColor)
        {
            if (extra == null)
            {
                extra = new PropertyBag();
            }
            extra.Set(PropertyKey.Color, font.Color);
        }

        Array.Copy(BitConverter.GetBytes((short)font.Weight), 0, this.Data, 6, 2);
        Array.Copy(BitConverter.GetBytes((short)font.Escapement), 0, this.Data, 8, 2);
        // Any underline kind not listed leaves byte 10 at zero.
        switch (font.Underline)
        {
            case FillKind.Single:
                this.Data[10] = 1;
                break;
            case FillKind.Double:
                this.Data[10] = 2;
                break;
            case FillKind.SingleAccounting:
                this.Data[10] = 33;
                break;
            case FillKind.DoubleAccounting:
                this.Data[10] = 34;
                break;
        }
        this.Data[11] = font.Family;
        this.Data[12] = font.Charset;
        this.Data[13] = 0;
        return extra;
    }
}
