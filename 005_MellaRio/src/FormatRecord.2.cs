internal partial class FormatRecord : PacketBase
{
    internal FormatRecord()
    {
        SetCode((short)2155);
    }

    internal void ApplyFormatFlags(BorderRecord2 options)
    {
        // The record length depends on the separator: 0x10 bytes with none, 0x13 for space or
        // newline, and 0x15 for comma, semicolon or period. A one-character separator needs fewer
        // bytes than a character followed by a space.
        HAlignment2 separator = options.GetSeparator();
        switch (separator)
        {
            case HAlignment2.None: SetLength(0x10); break;
            case HAlignment2.Space:
            case HAlignment2.NewLine: SetLength(0x13); break;
            case HAlignment2.Comma:
            case HAlignment2.Semicolon:
            case HAlignment2.Period: SetLength(0x15); break;
        }

        Data = new byte[(int)GetLength()];
        Data[0] = 0x6b;
        Data[1] = 0x08;
        // Byte 12 gets one bit per shown part: series name 0x01, category 0x02, value 0x04,
        // percentage 0x08, bubble size 0x10. For example, value plus percentage gives 0x0C.
        Data[12] = 0x00;
        if (options.IsSeriesNameShown())
            Data[12] |= 0x01;
        if (options.IsCategoryNameShown())
            Data[12] |= 0x02;
        if (options.IsValueShown())
            Data[12] |= 0x04;
        if (options.IsPercentageShown())
            Data[12] |= 0x08;
        if (options.IsBubbleSizeShown())
            Data[12] |= 0x10;

        if (options.GetSeparator() == HAlignment2.None)
            return;

        // Byte 14 holds the character count. Characters sit in two-byte slots at 17 and 19, with
        // bytes 18 and 20 left zero.
        Data[16] = 0x01;
        switch (options.GetSeparator())
        {
            case HAlignment2.Space: Data[14] = 0x01; Data[17] = (byte)' '; break;
            case HAlignment2.Comma: Data[14] = 0x02; Data[17] = (byte)','; Data[19] = (byte)' '; break;
            case HAlignment2.Semicolon: Data[14] = 0x02; Data[17] = (byte)';'; Data[19] = (byte)' '; break;
            case HAlignment2.Period: Data[14] = 0x02; Data[17] = (byte)'.'; Data[19] = (byte)' '; break;
            case HAlignment2.NewLine: Data[14] = 0x01; Data[17] = (byte)'\n'; break;
        }
    }
}
