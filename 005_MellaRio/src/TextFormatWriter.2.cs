/// <summary>
/// Builds a record of type 2155 that describes a CellFormat3's text options. ConfigureTextOptions
/// first adds a flag chosen by the format's border set. It then sizes the byte body from GetLength
/// and packs five boolean options into byte 12. For every border set except None it also fills
/// bytes 14 to 19.
/// </summary>
internal class TextFormatWriter : RecordBase
{
    internal TextFormatWriter()
    {
        SetType(2155);
    }

    internal void ConfigureTextOptions(CellFormat3 format)
    {
        switch (format.Borders())
        {
            case BorderSet.None:
                AddFlag(16);
                break;
            case BorderSet.Scope:
            case BorderSet.EndOfCategory:
                AddFlag(19);
                break;
            case BorderSet.Collate:
            case BorderSet.Consolidate:
            case BorderSet.FirstInCategory:
                AddFlag(21);
                break;
        }

        // Bytes not written below stay zero.
        Bytes = new byte[(int)GetLength()];
        Bytes[0] = 107;
        Bytes[1] = 8;
        Bytes[12] = 0;

        // The bit values are locked 1, shrink 2, bold 4, italic 8 and strikethrough 16, so a
        // locked italic format stores 9.
        if (format.ResolveLocked())
        {
            Bytes[12] |= 1;
        }
        if (format.ResolveShrinkToFit())
        {
            Bytes[12] |= 2;
        }
        if (format.ResolveBold())
        {
            Bytes[12] |= 4;
        }
        if (format.ResolveItalic())
        {
            Bytes[12] |= 8;
        }
        if (format.ResolveStrikethrough())
        {
            Bytes[12] |= 16;
        }

        if (format.Borders() == BorderSet.None)
        {
            return;
        }

        Bytes[16] = 1;
        // Scope and EndOfCategory set byte 14 to 1 and write only byte 17; the other three set it
        // to 2 and also write 32 at byte 19.
        switch (format.Borders())
        {
            case BorderSet.Scope:
                Bytes[14] = 1;
                Bytes[17] = 32;
                break;
            case BorderSet.Collate:
                Bytes[14] = 2;
                Bytes[17] = 44;
                Bytes[19] = 32;
                break;
            case BorderSet.Consolidate:
                Bytes[14] = 2;
                Bytes[17] = 59;
                Bytes[19] = 32;
                break;
            case BorderSet.FirstInCategory:
                Bytes[14] = 2;
                Bytes[17] = 46;
                Bytes[19] = 32;
                break;
            case BorderSet.EndOfCategory:
                Bytes[14] = 1;
                Bytes[17] = 10;
                break;
        }
    }
}
