/*
 * Keeps a 64-entry palette in a SortedList keyed by index, with each value packing red in the low
 * byte, green in the next and blue in the third. Colors go in through SetEntry and SetCustomColor
 * and come out through GetColor, LookupColor and the two nearest-match searches. Entries 0–7 start
 * as a copy of 8–15, and CopyFrom, CustomColors and the searches favor entries 8–63. A lazily
 * built Color array mirrors entries 8–63. SetCustomColor updates that array and CopyFrom drops it
 * so it is rebuilt.
 */
using System;
using System.Collections;
using System.Drawing;


[Serializable]
internal class ColorMapper {
    /// <summary>
    /// Keyed by int index and holding boxed ints, so every read casts back, and a read of a key
    /// that isn't there fails on that cast.
    /// </summary>
    private SortedList colorTable;
    /// <summary>
    /// Cache of entries 8–63 at positions 0–55; it stays null until CustomColors is first read.
    /// </summary>
    private Color[] customColors;

    internal ColorMapper() {
        colorTable = new SortedList();
        // Entries 0–7 hold the same values as 8–15, so each of those values is found at two
        // indexes.
        colorTable[0] = 0;
        colorTable[1] = 16777215;
        colorTable[2] = 255;
        colorTable[3] = 65280;
        colorTable[4] = 16711680;
        colorTable[5] = 65535;
        colorTable[6] = 16711935;
        colorTable[7] = 16776960;
        colorTable[8] = 0;
        colorTable[9] = 16777215;
        colorTable[10] = 255;
        colorTable[11] = 65280;
        colorTable[12] = 16711680;
        colorTable[13] = 65535;
        colorTable[14] = 16711935;
        colorTable[15] = 16776960;
        colorTable[16] = 128;
        colorTable[17] = 32768;
        colorTable[18] = 8388608;
        colorTable[19] = 32896;
        colorTable[20] = 8388736;
        colorTable[21] = 8421376;
        colorTable[22] = 12632256;
        colorTable[23] = 8421504;
        colorTable[24] = 16751001;
        colorTable[25] = 6697881;
        colorTable[26] = 13434879;
        colorTable[27] = 16777164;
        colorTable[28] = 6684774;
        colorTable[29] = 8421631;
        colorTable[30] = 13395456;
        colorTable[31] = 16764108;
        colorTable[32] = 8388608;
        colorTable[33] = 16711935;
        colorTable[34] = 65535;
        colorTable[35] = 16776960;
        colorTable[36] = 8388736;
        colorTable[37] = 128;
        colorTable[38] = 8421376;
        colorTable[39] = 16711680;
        colorTable[40] = 16763904;
        colorTable[41] = 16777164;
        colorTable[42] = 13434828;
        colorTable[43] = 10092543;
        colorTable[44] = 16764057;
        colorTable[45] = 13408767;
        colorTable[46] = 16751052;
        colorTable[47] = 10079487;
        colorTable[48] = 16737843;
        colorTable[49] = 13421619;
        colorTable[50] = 52377;
        colorTable[51] = 52479;
        colorTable[52] = 39423;
        colorTable[53] = 26367;
        colorTable[54] = 10053222;
        colorTable[55] = 9868950;
        colorTable[56] = 6697728;
        colorTable[57] = 6723891;
        colorTable[58] = 13056;
        colorTable[59] = 13107;
        colorTable[60] = 13209;
        colorTable[61] = 6697881;
        colorTable[62] = 10040115;
        colorTable[63] = 3355443;
    }

    /// <summary>
    /// Returns the live list, not a copy: changes made through it alter this mapper but don't reach
    /// the custom color cache.
    /// </summary>
    internal SortedList Palette
    {
        get
        {
            return colorTable;
        }
    }

    /// <summary>
    /// Searches 63 down to 8 first and 0–7 last, so a duplicated value resolves to its highest
    /// index in 8–63, and the base entries are returned only when no upper entry matches. For
    /// example, 16711935 sits at 6, 14 and 33 and yields 33. Returns -1 when nothing matches.
    /// </summary>
    private int FindIndex(int value)
    {
        int index;
        for (index = 63; index >= 8; index--)
        {
            if (value == (int)(colorTable[index]))
            {
                return index;
            }
        }
        for (index = 0; index < 8; index++)
        {
            if (value == (int)(colorTable[index]))
            {
                return index;
            }
        }
        return -1;
    }

    internal int IndexOf(Color color)
    {
        // Packs as R + G·256 + B·65536, the layout the table uses, and ignores alpha; for example,
        // R=1, G=2, B=3 gives 197121.
        int value = color.R + (color.G << 8) + (color.B << 16);
        return FindIndex(value);
    }

    internal void SetEntry(int value, int index)
    {
        colorTable[index] = value;
    }

    /// <summary>
    /// When the cache exists, index must be 8 or more, because the cache slot is index - 8.
    /// </summary>
    internal void SetCustomColor(Color color, int index)
    {
        int value = color.R + (color.G << 8) + (color.B << 16);
        SetEntry(value, index);
        if (customColors != null)
        {
            customColors[index - 8] = color;
        }
    }

    /// <summary>
    /// Copies only entries 8–63, so entries 0–7 keep this mapper's values; clearing the cache makes
    /// CustomColors rebuild it from the copied entries.
    /// </summary>
    internal void CopyFrom(ColorMapper other)
    {
        for (int index = 8; index < 64; index++)
        {
            colorTable[index] = other.colorTable[index];
        }
        customColors = null;
    }

    internal Color GetColor(int index)
    {
        int value = (int)(colorTable[index]);
        // Unpacks with the same byte layout as IndexOf; the three-argument FromArgb gives a fully
        // opaque color.
        int red = value & 0xff;
        int green = (value & 0xff00) >> 8;
        int blue = (value & 0xff0000) >> 16;
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Swaps the red and blue bytes and keeps bits 8–15 and 24–31; for example, 0x00112233 becomes
    /// 0x00332211.
    /// </summary>
    internal int ToBgrValue(int index)
    {
        int value = (int)(colorTable[index]);
        int red = value & 0xff;
        int blue = (value & 0xff0000) >> 16;
        value = (int)(value & 0xff00ff00L);
        value |= red << 16;
        value |= blue;
        return value;
    }

    /// <summary>
    /// Returns the entry with the smallest squared RGB distance. Entries 8–63 are scanned first,
    /// and only a strictly smaller distance replaces the best, so ties keep the lowest upper index
    /// and entries 0–7 win only when strictly closer. For inputs in 0–255 the largest distance is
    /// 195075, so the first entry always replaces the int.MaxValue start.
    /// </summary>
    internal int FindNearestIndex(int red, int green, int blue)
    {
        int index;
        int value;
        int distance;
        int entryRed, entryGreen, entryBlue;
        int bestIndex = -1;
        int bestDistance = int.MaxValue;
        for (index = 8; index <= 63; index++)
        {
            value = (int)(colorTable[index]);
            entryRed = value & 0xff;
            entryGreen = (value & 0xff00) >> 8;
            entryBlue = (value & 0xff0000) >> 16;
            distance = (red - entryRed) * (red - entryRed) +
                (blue - entryBlue) * (blue - entryBlue) +
                (green - entryGreen) * (green - entryGreen);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestIndex = index;
            }
        }
        for (index = 0; index < 8; index++)
        {
            value = (int)(colorTable[index]);
            entryRed = value & 0xff;
            entryGreen = (value & 0xff00) >> 8;
            entryBlue = (value & 0xff0000) >> 16;
            distance = (red - entryRed) * (red - entryRed) +
                (blue - entryBlue) * (blue - entryBlue) +
                (green - entryGreen) * (green - entryGreen);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestIndex = index;
            }
        }
        return bestIndex;
    }

    /// <summary>
    /// Same search as FindNearestIndex, but the target comes as one packed value split by the same
    /// masks; for example, 0x00030201 gives red 1, green 2 and blue 3.
    /// </summary>
    internal int FindClosestIndex(int rgb)
    {
        int red = rgb & 0xff;
        int green = (rgb & 0xff00) >> 8;
        int blue = (rgb & 0xff0000) >> 16;
        int bestIndex = -1;
        int bestDistance = int.MaxValue;
        int distance = 0;
        int value;
        int entryRed;
        int entryGreen;
        int entryBlue;
        for (int index = 8; index <= 63; index++)
        {
            value = (int)(colorTable[index]);
            entryRed = value & 0xff;
            entryGreen = (value & 0xff00) >> 8;
            entryBlue = (value & 0xff0000) >> 16;
            distance =
                (red - entryRed) * (red - entryRed) +
                (blue - entryBlue) * (blue - entryBlue) +
                (green - entryGreen) * (green - entryGreen);
            if (distance >= bestDistance)
            {
                continue;
            }
            bestDistance = distance;
            bestIndex = index;
        }
        for (int index = 0; index < 8; index++)
        {
            value = (int)(colorTable[index]);
            entryRed = value & 0xff;
            entryGreen = (value & 0xff00) >> 8;
            entryBlue = (value & 0xff0000) >> 16;
            distance =
                (red - entryRed) * (red - entryRed) +
                (blue - entryBlue) * (blue - entryBlue) +
                (green - entryGreen) * (green - entryGreen);
            if (distance >= bestDistance)
            {
                continue;
            }
            bestDistance = distance;
            bestIndex = index;
        }
        return bestIndex;
    }

    private Color ToColor(int value)
    {
        int red = value & 0xff;
        int green = (value & 0xff00) >> 8;
        int blue = (value & 0xff0000) >> 16;
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Indexes 64, 65, 67, 77–79, 81 and 32767 give Color.Empty and 80 gives a fixed color. The
    /// case list handles index 64, which equals the entry count and so would pass the check below.
    /// </summary>
    internal Color LookupColor(int index)
    {
        int value;
        switch (index)
        {
            case 64:
            case 65:
            case 67:
            case 77:
            case 78:
            case 79:
            case 81:
            case 32767:
                return Color.Empty;
            case 80:
                return Color.FromArgb(255, 255, 225);
        }
        // Catches 66 and 68–76 with the usual 64 entries, since they exceed the count.
        if (index > colorTable.Count)
        {
            return Color.Empty;
        }
        value = (int)(colorTable[index]);
        return ToColor(value);
    }

    /// <summary>
    /// Built on first read from entries 8–63 and then returned as the same array, so a caller that
    /// writes into it changes the cache but not the table.
    /// </summary>
    internal Color[] CustomColors
    {
        get
        {
            int index;
            if (customColors == null)
            {
                customColors = new Color[56];
                for (index = 0; index < 56; index++)
                {
                    customColors[index] = GetColor(index + 8);
                }
            }
            return customColors;
        }
    }

    /// <summary>
    /// Uses the same packing as IndexOf but scans every key from 0 to Count-1, base entries
    /// included.
    /// </summary>
    internal bool ContainsColor(Color color)
    {
        int index;
        int value = color.R + (color.G << 8) + (color.B << 16);
        for (index = 0; index < colorTable.Count; index++)
        {
            if (value == (int)(colorTable[index]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Indexes of 64 and up read as 0 instead of failing.
    /// </summary>
    internal int GetValue(int index)
    {
        if (index >= 64)
        {
            return 0;
        }
        return (int)(colorTable[index]);
    }
}
