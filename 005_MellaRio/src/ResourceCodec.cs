/*
 * Converts packed byte records of colour stops into ColorList2 lists, and matches an existing list
 * back to a ColorKind. A record holds a 16-bit stop count at byte 0 and a 16-bit entry size at
 * byte 4. From byte 6 on, each stop takes eight bytes: three colour bytes and a skipped fourth
 * byte, then a 16.16 position. BuildFromBytes decodes a record and can reverse or mirror its
 * stops. ReadPaletteKind compares a list against the record of every ColorKind, and
 * GetResourceBytes maps an ElementStyle number to a record.
 */
using System;
using System.Drawing;

internal class ResourceCodec
{
    internal static ColorKind ReadPaletteKind(EvaluationContext context, ColorList2 colors)
    {
        foreach (ColorKind kind in Enum.GetValues(typeof(ColorKind)))
        {
            byte[] data = RecordBuilder.jdt(kind);
            int count = BitConverter.ToUInt16(data, 0);
            int entrySize = BitConverter.ToUInt16(data, 4);
            // A record is skipped only when its entry size is not 8 and the count times the entry
            // size also differs from the bytes after the 6-byte header.
            if (entrySize != 8 && count * entrySize != data.Length - 6)
            {
                continue;
            }
            // The stop counts must be equal before the stops are compared one by one.
            if (count != colors.Count)
            {
                continue;
            }

            bool matches = true;
            int offset = 6;
            for (int index = 0; index < count; index++)
            {
                CellFill2 fill = colors.apib(index);
                // Color.FromArgb with three arguments gives alpha 255, so the stored colour is
                // compared as an opaque ARGB value.
                Color color = Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
                int argb = color.ToArgb();
                offset += 4;
                // Position is a 16.16 fixed-point value: the low two bytes are the fraction and
                // the third byte is the whole part, so 0x8000 with whole part 0 gives 0.5, scaled
                // by 100 as BuildFromBytes stores it.
                double position = (double)((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f);
                // With a tolerance of double.Epsilon, the positions must match exactly; the first
                // stop that differs ends the check for this kind.
                if (Math.Abs(position - fill.Ratio()) > double.Epsilon || fill.Effects.gzl(context) != argb)
                {
                    matches = false;
                    break;
                }
                offset += 4;
            }

            if (matches)
            {
                return kind;
            }
        }
        // Returned when no kind's record matches the list in count, colour and position.
        return ColorKind.None;
    }

    internal static ColorList2 BuildFromKind(ColorScaleModel model, ColorKind kind, bool reverse, bool mirror)
    {
        byte[] data = RecordBuilder.jdt(kind);
        return BuildFromBytes(model, data, reverse, mirror);
    }

    internal static ColorList2 BuildFromBytes(ColorScaleModel model, byte[] data, bool reverse, bool mirror)
    {
        int count = BitConverter.ToUInt16(data, 0);
        int entrySize = BitConverter.ToUInt16(data, 4);
        if (entrySize != 8 && count * entrySize != data.Length - 6)
        {
            // Returns null, not an empty list, when the layout check fails.
            return null;
        }

        int offset = 6;
        ColorList2 list = new ColorList2(model);
        for (int index = 0; index < count; index++)
        {
            CellFill2 fill = new CellFill2(list);
            // Packs the bytes as 0xRRGGBB, so bytes 0xFF, 0x80, 0x00 give 0xFF8000.
            fill.Effects.gzm(AttributeId.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
            offset += 4;
            fill.Ratio((double)((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f));
            offset += 4;
            if (!reverse)
            {
                list.apib(fill);
            }
            else
            {
                // Each reversed stop is flipped (30 becomes 70) and put at the front, so the last
                // stop read ends up first.
                fill.Ratio(100d - fill.Ratio());
                list.apib(0, fill);
            }
        }

        if (!mirror)
        {
            return list;
        }

        // Mirroring squeezes the original stops into 0–50 and adds a reflected copy above 50. For
        // example, 80 becomes 40 with a copy at 60. A stop at 100 becomes 50 and gets no copy,
        // because it is its own reflection.
        for (int index = 0; index < count; index++)
        {
            // Only indexes below count are read, and every copy is inserted at index count or
            // later, so this loop sees only the original stops.
            CellFill2 existing = list.apib(index);
            existing.Ratio(existing.Ratio() / 2d);
            if (100d - existing.Ratio() == existing.Ratio())
            {
                continue;
            }
            CellFill2 copy = new CellFill2(list);
            copy.Ratio(100d - existing.Ratio());
            copy.Effects.gzm(existing.Effects);
            // Each copy is inserted at index count, ahead of the copies added earlier, so the
            // reflected stops end up in ascending order.
            list.apib(count, copy);
        }
        return list;
    }

    internal static byte[] GetResourceBytes(ElementStyle style)
    {
        // ElementStyle values 0 to 23 each map to one record; any other value returns null.
        switch ((int)style)
        {
            case 0:
                return RecordBuilder.jhj();
            case 1:
                return RecordBuilder.jhm();
            case 2:
                return RecordBuilder.jhh();
            case 3:
                return RecordBuilder.jho();
            case 4:
                return RecordBuilder.jdy();
            case 5:
                return RecordBuilder.jhp();
            case 6:
                return RecordBuilder.jgz();
            case 7:
                return RecordBuilder.jhi();
            case 8:
                return RecordBuilder.jhf();
            case 9:
                return RecordBuilder.jdq();
            case 10:
                return RecordBuilder.jhb();
            case 11:
                return RecordBuilder.jdt();
            case 12:
                return RecordBuilder.jel();
            case 13:
                return RecordBuilder.jhn();
            case 14:
                return RecordBuilder.jhd();
            case 15:
                return RecordBuilder.jhk();
            case 16:
                return RecordBuilder.jhl();
            case 17:
                return RecordBuilder.jhc();
            case 18:
                return RecordBuilder.jef();
            case 19:
                return RecordBuilder.jhe();
            case 20:
                return RecordBuilder.jdv();
            case 21:
                return RecordBuilder.jgx();
            case 22:
                return RecordBuilder.jhg();
            case 23:
                return RecordBuilder.jej();
            default:
                return null;
        }
    }

    public ResourceCodec()
    {
    }
}
