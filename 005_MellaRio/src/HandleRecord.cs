using System;
using System.Collections;
internal class HandleRecord : TaggedPayload
{
    private ArrayList properties;

    internal HandleRecord()
    {
        typeCode = 507;
    }

    internal void WriteRecords(CellStyle5 style, bool hasFlag, EvaluationContext context)
    {
        CellData3 font;
        FormulaPattern gradient;
        int stopCount;
        int stopIndex;
        int patternStyle;
        int rotation;
        SlotHolder borders;
        BorderSide border;
        int offset;
        IEnumerator sizeEnumerator;
        IEnumerator copyEnumerator;
        IDisposable copyDisposable;
        int size;
        int formatIndex;
        OutputChannel channel;
        byte[] sizeItem;
        byte[] copyItem;
        IDisposable sizeDisposable;
        properties = new ArrayList();
        size = 6;
        if (style.apck() != null && style.apbg(RecordFlag.Font))
        {
            font = style.apcl();
            if (style.apbg(RecordFlag.FontColor))
            {
                properties.Add(CreateProperty(5, font.Format, font.GetRowCount(), false, context));
            }
            if (style.apbg(RecordFlag.FontName) && font.GetFontName() != null)
            {
                properties.Add(CreateProperty(24, font.GetFontName()));
            }
            if (style.apbg(RecordFlag.FontWeight))
            {
                properties.Add(CreateProperty(25, (ushort)font.GetWeight()));
            }
            if (style.apbg(RecordFlag.Underline))
            {
                properties.Add(CreateProperty(26, (ushort)Checksum.bble(font.GetScript())));
            }
            if (style.apbg(RecordFlag.FontScript))
            {
                properties.Add(CreateProperty(27, (ushort)font.GetTintKind()));
            }
            if (style.apcl().GetLabel() != null)
            {
                properties.Add(CreateProperty(37, Checksum.bble(style.apcl().GetLabel())));
            }
            if (style.apbg(RecordFlag.Italic))
            {
                properties.Add(CreateProperty(28, font.IsStrikeout()));
            }
            if (style.apbg(RecordFlag.Strikeout))
            {
                properties.Add(CreateProperty(29, font.IsTopAligned()));
            }
            if (style.apbg(RecordFlag.FontFamily))
            {
                properties.Add(CreateProperty(35, font.GetCharset()));
            }
            if (style.apbg(RecordFlag.FontSize))
            {
                properties.Add(CreateProperty(36, font.GetRawWidth()));
            }
        }
        if (style.apbg(RecordFlag.NumberFormat))
        {
            formatIndex = style.apcs();
            properties.Add(CreateProperty(38, style.apcu()));
            properties.Add(CreateProperty(41, (ushort)formatIndex));
        }
        if (style.apbg(RecordFlag.PatternStyle) || style.apbg(RecordFlag.PatternColor) || style.apbg(RecordFlag.PatternBackColor) || style.apda())
        {
            if (style.apda())
            {
                channel = OutputChannel.ysf(style);
                gradient = channel.yse;
                properties.Add(CreateProperty(3, gradient));
                if (gradient.Weights != null)
                {
                    stopCount = gradient.Weights.Length;
                    stopIndex = 0;
                    while (stopIndex < stopCount)
                    {
                        properties.Add(CreateProperty(4, gradient.Weights[stopIndex], gradient.Tokens[stopIndex], context));
                        stopIndex++;
                    }
                }
            }
            else
            {
                patternStyle = Checksum.bble(style.apbo());
                if (style.apbg(RecordFlag.PatternStyle))
                {
                    properties.Add(CreateProperty(0, (byte)patternStyle));
                }
                if (style.apbg(RecordFlag.PatternColor))
                {
                    properties.Add(CreateProperty(1, style.apap, style.apbk(), false, context));
                }
                if (style.apbg(RecordFlag.PatternBackColor))
                {
                    properties.Add(CreateProperty(2, style.apao, style.apbh(), false, context));
                }
            }
        }
        if (style.apbg(RecordFlag.Alignment))
        {
            properties.Add(CreateProperty(15, (byte)Checksum.bble(style.apcp())));
            properties.Add(CreateProperty(16, (byte)Checksum.bblf(style.apco())));
            rotation = style.apcm();
            if (rotation < 0)
            {
                rotation = 90 - rotation;
            }
            properties.Add(CreateProperty(17, (byte)rotation));
            properties.Add(CreateProperty(18, (ushort)style.apcj()));
            if (style.apcy() == ValueKind2.LeftToRight)
            {
                properties.Add(CreateProperty(19, (byte)1));
            }
            else if (style.apcy() == ValueKind2.RightToLeft)
            {
                properties.Add(CreateProperty(19, (byte)2));
            }
            properties.Add(CreateProperty(20, style.apcq()));
            properties.Add(CreateProperty(22, style.apbz()));
        }
        if (style.apbg(RecordFlag.Border) && style.apbp() != null)
        {
            borders = style.apbp();
            border = borders.aazn(BorderSide2.Top);
            if (style.apbg(RecordFlag.TopBorder))
            {
                properties.Add(CreateProperty(6, BorderSide2.Top, border, style, false, context));
            }
            border = borders.aazn(BorderSide2.Bottom);
            if (style.apbg(RecordFlag.BottomBorder))
            {
                properties.Add(CreateProperty(7, BorderSide2.Bottom, border, style, false, context));
            }
            border = borders.aazn(BorderSide2.Left);
            if (style.apbg(RecordFlag.LeftBorder))
            {
                properties.Add(CreateProperty(8, BorderSide2.Left, border, style, false, context));
            }
            border = borders.aazn(BorderSide2.Right);
            if (style.apbg(RecordFlag.RightBorder))
            {
                properties.Add(CreateProperty(9, BorderSide2.Right, border, style, false, context));
            }
            border = borders.aazn(BorderSide2.DiagonalUp);
            if (style.apbg(RecordFlag.DiagonalUpBorder))
            {
                properties.Add(CreateProperty(13, BorderSide2.DiagonalUp, border, style, false, context));
            }
            border = borders.aazn(BorderSide2.DiagonalDown);
            if (style.apbg(RecordFlag.DiagonalDownBorder))
            {
                properties.Add(CreateProperty(14, BorderSide2.DiagonalDown, border, style, false, context));
            }
        }
        if (style.apbg(RecordFlag.Protection))
        {
            properties.Add(CreateProperty(43, style.apct()));
            properties.Add(CreateProperty(44, style.apbg()));
        }
        sizeEnumerator = properties.GetEnumerator();
        try
        {
            while (sizeEnumerator.MoveNext())
            {
                sizeItem = (byte[])sizeEnumerator.Current;
                size += sizeItem.Length;
            }
        }
        finally
        {
            sizeDisposable = sizeEnumerator as IDisposable;
            if (sizeDisposable != null)
            {
                sizeDisposable.Dispose();
            }
        }
        payload = new byte[size];
        if (hasFlag)
        {
            payload[0] = 64;
        }
        offset = 2;
        if (!style.apbu())
        {
            payload[1] = 128;
        }
        offset += 2;
        System.Array.Copy(System.BitConverter.GetBytes(properties.Count), 0, payload, offset, 2);
        offset += 2;
        copyEnumerator = properties.GetEnumerator();
        try
        {
            while (copyEnumerator.MoveNext())
            {
                copyItem = (byte[])copyEnumerator.Current;
                System.Array.Copy(copyItem, 0, payload, offset, copyItem.Length);
                offset += copyItem.Length;
            }
        }
        finally
        {
            copyDisposable = copyEnumerator as IDisposable;
            if (copyDisposable != null)
            {
                copyDisposable.Dispose();
            }
        }
    }

    private byte[] CreateProperty(int propertyType, double position, ThemeColor color, EvaluationContext context)
    {
        byte[] data = new byte[22];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        data[2] = 22;
        System.Array.Copy(System.BitConverter.GetBytes(position), 0, data, 6, 8);
        WriteOperandValue(data, 14, color, 64, context);
        return data;
    }

    private byte[] CreateProperty(int propertyType, FormulaPattern pattern)
    {
        byte[] data = new byte[48];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        data[2] = 48;
        if (pattern.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            System.Array.Copy(System.BitConverter.GetBytes(1), 0, data, 4, 4);
        }
        System.Array.Copy(System.BitConverter.GetBytes((double)pattern.Angle), 0, data, 8, 8);
        System.Array.Copy(System.BitConverter.GetBytes((double)pattern.Weight), 0, data, 16, 8);
        System.Array.Copy(System.BitConverter.GetBytes((double)pattern.Offset), 0, data, 24, 8);
        System.Array.Copy(System.BitConverter.GetBytes((double)pattern.Scale), 0, data, 32, 8);
        System.Array.Copy(System.BitConverter.GetBytes((double)pattern.Factor), 0, data, 40, 8);
        return data;
    }

    private byte[] CreateProperty(int propertyType, bool value)
    {
        return CreateProperty(propertyType, (byte)(value ? 1 : 0));
    }

    private byte[] CreateProperty(int propertyType, byte value)
    {
        byte[] data = new byte[5];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        data[2] = 5;
        data[4] = value;
        return data;
    }

    private byte[] CreateProperty(int propertyType, ushort value)
    {
        byte[] data = new byte[6];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        data[2] = 6;
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 4, 2);
        return data;
    }

    private byte[] CreateProperty(int propertyType, int value)
    {
        byte[] data = new byte[8];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        data[2] = 8;
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 4, 4);
        return data;
    }

    private byte[] CreateProperty(int propertyType, ThemeColor color, int colorIndex, bool isAutomatic, EvaluationContext context)
    {
        payload = new byte[12];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, payload, 0, 2);
        payload[2] = 12;
        if (isAutomatic)
        {
            payload[4] = 4;
            return payload;
        }
        WriteOperandValue(payload, 4, color, 64, context);
        return payload;
    }

    private byte[] CreateProperty(int propertyType, string text)
    {
        byte[] data = new byte[6 + text.Length * 2];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, data, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)data.Length), 0, data, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, data, 4, 2);
        byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
        System.Array.Copy(textBytes, 0, data, 6, textBytes.Length);
        return data;
    }

    private byte[] CreateProperty(int propertyType, BorderSide2 side, BorderSide border, CellStyle5 style, bool isAutomatic, EvaluationContext context)
    {
        payload = new byte[14];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)propertyType), 0, payload, 0, 2);
        payload[2] = 14;
        if (isAutomatic)
        {
            payload[4] = 4;
        }
        else
        {
            WriteOperandValue(payload, 4, border.ColorState, 64, context);
        }
        int lineStyle = Checksum.bble(border.Border);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)lineStyle), 0, payload, 12, 2);
        return payload;
    }
}
