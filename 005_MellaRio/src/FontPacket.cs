/*
 * Fills the body of record type 49 from a CellFormat9. A 16-byte header holds height, style bits,
 * colour index, weight, escapement, underline, family and charset, and the font name follows as
 * UTF-16 text. When the colour cannot be matched exactly to a palette index, Build returns an
 * EntryCollection holding a TextColor entry for the caller to write elsewhere; otherwise it
 * returns null.
 */
using System;
using System.Text;

/// <summary>
/// Builds the font record data.
/// </summary>
internal class FontPacket : PacketBase
{
    #region Constructor

    internal FontPacket()
    {
        ResetTypeID((short)49);
    }

    #endregion

    #region Methods

    private int ResolveColorIndex(CellFormat9 font, out bool isExact)
    {
        // An automatic colour counts as exact and uses 32767, the same value GetIndex is given as
        // its fallback.
        isExact = true;
        if (font.FontColor.IsAutomatic())
            return 32767;
        return font.FontColor.GetIndex(font.Palette, 32767, out isExact);
    }

    internal EntryCollection Build(CellFormat9 font, FontContext context)
    {
        EntryCollection extensions = null;
        byte[] nameBytes = Encoding.Unicode.GetBytes(font.FontName);
        int nameLength = font.FontName.Length;
        // Each character takes two bytes, so "Arial" gives 16 + 2 * 5 = 26 bytes.
        setValueSize((short)(16 + 2 * nameLength));
        m_data = new byte[getValueSize()];
        // Byte 14 holds the character count and byte 15 is set to 1 alongside the
        // two-byte-per-character name.
        m_data[14] = (byte)nameLength;
        m_data[15] = 1;
        Array.Copy(nameBytes, 0, m_data, 16, 2 * nameLength);
        Array.Copy(BitConverter.GetBytes((short)font.Height), 0, m_data, 0, 2);

        // The style bits combine, so bold plus italic gives 1 | 2 = 3.
        ushort options = 0;
        if (font.IsBold)
            options |= 1;
        if (font.IsItalic)
            options |= 2;
        if (font.IsStrikeout)
            options |= 8;
        Array.Copy(BitConverter.GetBytes(options), 0, m_data, 2, 2);

        bool isExact = true;
        int colorIndex = ResolveColorIndex(font, out isExact);
        // An index of -1 is written as bytes 255, 127, which is 32767 in little-endian order, the
        // same value used for automatic colour.
        if (colorIndex != -1)
        {
            Array.Copy(BitConverter.GetBytes((ushort)colorIndex), 0, m_data, 4, 2);
        }
        else
        {
            m_data[4] = 255;
            m_data[5] = 127;
        }

        // A non-exact match still keeps the nearest palette index at bytes 4–5; the full colour
        // travels in the returned entry.
        if (!isExact)
        {
            if (extensions == null)
                extensions = new EntryCollection();
            extensions.Add(AttributeKind.TextColor, font.FontColor);
        }

        Array.Copy(BitConverter.GetBytes((short)font.Weight), 0, m_data, 6, 2);
        Array.Copy(BitConverter.GetBytes((short)font.Escapement), 0, m_data, 8, 2);
        AlignmentKind2 underline = font.Underline;
        // Any underline kind not listed, including none, leaves byte 10 at its allocated value of
        // 0.
        switch (underline)
        {
            case AlignmentKind2.Single:
                m_data[10] = 1;
                break;
            case AlignmentKind2.Double:
                m_data[10] = 2;
                break;
            case AlignmentKind2.SingleAccounting:
                m_data[10] = 33;
                break;
            case AlignmentKind2.DoubleAccounting:
                m_data[10] = 34;
                break;
        }

        m_data[11] = font.Family;
        m_data[12] = font.CharSet;
        m_data[13] = 0;
        return extensions;
    }

    #endregion
}
