/// <summary>
/// Fills a 30-byte record buffer with chart text-style data: the constructor passes 4126 and 30 to
/// the base-class methods fwg and fwc and seeds default bytes, and WriteStyleData then overwrites
/// parts of that buffer from a ShapeProperties. Horizontal alignment, vertical alignment and
/// orientation go into bytes 0 to 2, and values from the reader returned by PeekChildren set the
/// font colour, the rotation and the flag bits in bytes 24 and 25. Only bytes that a matched case
/// touches change, so any enum value without a case keeps the earlier byte.
/// </summary>
internal class DataFormatRecord : BiffRecord3
{
    internal DataFormatRecord(Session session)
    {
        this.fwg(4126);
        this.fvx = session;
        this.fwc(30);
        this.buffer = new byte[30];
        this.buffer[26] = 77;
        this.buffer[24] = 35;
        this.buffer[0] = 1;
        this.buffer[2] = 1;
        this.buffer[3] = 1;
    }
    internal void WriteStyleData(ShapeProperties properties)
    {
        switch (properties.HorizontalAlign)
        {
            case Alignment4.Cross:
                this.buffer[0] = 3;
                break;
            case Alignment4.Inside:
                this.buffer[0] = 1;
                break;
            case Alignment4.None:
                this.buffer[0] = 0;
                break;
            case Alignment4.Outside:
                this.buffer[0] = 2;
                break;
        }
        switch (properties.VerticalAlign)
        {
            case Alignment4.Cross:
                this.buffer[1] = 3;
                break;
            case Alignment4.Inside:
                this.buffer[1] = 1;
                break;
            case Alignment4.None:
                this.buffer[1] = 0;
                break;
            case Alignment4.Outside:
                this.buffer[1] = 2;
                break;
        }
        switch (properties.Orientation)
        {
            case BorderStyle6.High:
                this.buffer[2] = 2;
                break;
            case BorderStyle6.Low:
                this.buffer[2] = 1;
                break;
            case BorderStyle6.NextToAxis:
                this.buffer[2] = 3;
                break;
            case BorderStyle6.None:
                this.buffer[2] = 0;
                break;
        }
        // When PeekChildren returns null, the method stops here, so only bytes 0 to 2 have been
        // updated and the font, rotation and flag bytes keep their defaults.
        CellValueReader reader = properties.PeekChildren();
        if (reader == null)
        {
            return;
        }
        FontInfo2 font = reader.ajoc();
        // The font is written only when wub is non-negative and not 32767 or 32759, and aexx
        // rejects the colour; otherwise bytes 3 to 6 and 26 to 27 keep their defaults.
        if (font != null && font.wub() >= 0 && font.wub() != 32767 && font.wub() != 32759 && !ColorUtil.aexx(font.wux()))
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)font.wub()), 0, this.buffer, 26, 2);
            this.buffer[3] = 1;
            System.Drawing.Color color = font.wux();
            this.buffer[4] = color.R;
            this.buffer[5] = color.G;
            this.buffer[6] = color.B;
            // Mask 254 clears bit 0 of byte 24, which starts set because the default byte is 35.
            this.buffer[24] &= 254;
        }
        int rotation = reader.ajok();
        // Values outside -90 to 90 other than 255 leave byte 28 unchanged.
        if ((rotation >= -90 && rotation <= 90) || rotation == 255)
        {
            if (rotation >= 0)
            {
                this.buffer[28] = (byte)rotation;
            }
            else
            {
                // Negative angles are stored as 90 minus the angle, so -30 becomes 120 and -90
                // becomes 180, while 0 to 90 and 255 are stored as they are.
                this.buffer[28] = (byte)(90 - rotation);
            }
        }
        // Bits 2 and 3 of byte 24 encode the rotation: 90 sets 8, 255 sets 4 and -90 sets both
        // (12). Mask 223 clears bit 5 in every case except 0 when ajon is true.
        switch (reader.ajok())
        {
            case 90:
                this.buffer[24] |= 8;
                this.buffer[24] &= 223;
                break;
            case 255:
                this.buffer[24] |= 4;
                this.buffer[24] &= 223;
                break;
            case -90:
                this.buffer[24] |= 12;
                this.buffer[24] &= 223;
                break;
            case 0:
                this.buffer[24] &= 243;
                if (!reader.ajon())
                {
                    this.buffer[24] &= 223;
                }
                break;
            default:
                this.buffer[24] &= 243;
                this.buffer[24] &= 223;
                break;
        }
        // LeftToRight sets bit 6 and RightToLeft sets bit 7 of byte 25, and other values leave it
        // untouched.
        switch (reader.ajop())
        {
            case ColorMode.LeftToRight:
                this.buffer[25] |= 64;
                break;
            case ColorMode.RightToLeft:
                this.buffer[25] |= 128;
                break;
        }
        // Both handled scopes clear bit 1 of byte 24 (mask 253) and differ only in byte 3, which
        // is 2 for Opaque and 1 for Transparent.
        switch (reader.ajoi())
        {
            case ContainerScope.Opaque:
                this.buffer[24] &= 253;
                this.buffer[3] = 2;
                break;
            case ContainerScope.Transparent:
                this.buffer[24] &= 253;
                this.buffer[3] = 1;
                break;
        }
    }
}
