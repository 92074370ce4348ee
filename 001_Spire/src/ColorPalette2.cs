/// <summary>
/// Keeps an ordered list of colors packed as integers, red in the lowest byte, then green, then
/// blue, under consecutive keys from 0. The constructor can put 14 basic colors first, then adds
/// either the caller's colors or a built-in set of 56, so the list is never empty. GetColor wraps
/// its index around the list and unpacks the entry. SetColors overwrites or appends entries from a
/// given key.
/// </summary>
internal class ColorPalette2
{
    private System.Collections.SortedList colors;
    /// <summary>
    /// Keys count up from 0 in insertion order, so when the basic block is present it holds keys 0
    /// to 13 and later colors start at 14.
    /// </summary>
    internal ColorPalette2(System.Collections.SortedList customColors, bool prependBasicColors)
    {
        this.colors = new System.Collections.SortedList();
        int num = 0;
        if (prependBasicColors)
        {
            this.colors[num++] = 255;
            this.colors[num++] = 65280;
            this.colors[num++] = 16711680;
            this.colors[num++] = 65535;
            this.colors[num++] = 16711935;
            this.colors[num++] = 16776960;
            this.colors[num++] = 128;
            this.colors[num++] = 32768;
            this.colors[num++] = 8388608;
            this.colors[num++] = 32896;
            this.colors[num++] = 8388736;
            this.colors[num++] = 8421376;
            this.colors[num++] = 12632256;
            this.colors[num++] = 8421504;
        }
        // A null or empty custom list falls back to the built-in set, so with prependBasicColors
        // the list ends with 70 entries.
        if (customColors == null || customColors.Count == 0)
        {
            this.colors[num++] = 16751001;
            this.colors[num++] = 6697881;
            this.colors[num++] = 13434879;
            this.colors[num++] = 16777164;
            this.colors[num++] = 6684774;
            this.colors[num++] = 8421631;
            this.colors[num++] = 13395456;
            this.colors[num++] = 16764108;
            this.colors[num++] = 8388608;
            this.colors[num++] = 16711935;
            this.colors[num++] = 65535;
            this.colors[num++] = 16776960;
            this.colors[num++] = 8388736;
            this.colors[num++] = 128;
            this.colors[num++] = 8421376;
            this.colors[num++] = 16711680;
            this.colors[num++] = 16763904;
            this.colors[num++] = 16777164;
            this.colors[num++] = 13434828;
            this.colors[num++] = 10092543;
            this.colors[num++] = 16764057;
            this.colors[num++] = 13408767;
            this.colors[num++] = 16751052;
            this.colors[num++] = 10079487;
            this.colors[num++] = 16737843;
            this.colors[num++] = 13421619;
            this.colors[num++] = 52377;
            this.colors[num++] = 52479;
            this.colors[num++] = 39423;
            this.colors[num++] = 26367;
            this.colors[num++] = 10053222;
            this.colors[num++] = 9868950;
            this.colors[num++] = 6697728;
            this.colors[num++] = 6723891;
            this.colors[num++] = 13056;
            this.colors[num++] = 13107;
            this.colors[num++] = 13209;
            this.colors[num++] = 6697881;
            this.colors[num++] = 10040115;
            this.colors[num++] = 3355443;
            this.colors[num++] = 0;
            this.colors[num++] = 16777215;
            this.colors[num++] = 255;
            this.colors[num++] = 65280;
            this.colors[num++] = 16711680;
            this.colors[num++] = 65535;
            this.colors[num++] = 16711935;
            this.colors[num++] = 16776960;
            this.colors[num++] = 128;
            this.colors[num++] = 32768;
            this.colors[num++] = 8388608;
            this.colors[num++] = 32896;
            this.colors[num++] = 8388736;
            this.colors[num++] = 8421376;
            this.colors[num++] = 12632256;
            this.colors[num++] = 8421504;
            return;
        }
        // customColors is read by key, not by position, so its entries must be keyed 0 to Count −
        // 1.
        for (int i = 0; i < customColors.Count; i++)
        {
            this.colors[num++] = customColors[i];
        }
    }
    // GetColor under the names the bar layouts use.
    internal System.Drawing.Color pao(int index) => GetColor(index);
    internal System.Drawing.Color par(int index) => GetColor(index);

    /// <summary>
    /// With 70 entries, index 75 reads entry 5. Whatever the local names say, the lowest byte goes
    /// to FromArgb's red argument, the middle byte to green and the highest to blue, at full
    /// opacity: 197121, which is 1 + 2×256 + 3×65536, gives R 1, G 2, B 3.
    /// </summary>
    internal System.Drawing.Color GetColor(int index)
    {
        int num = (int)this.colors[index % this.colors.Count];
        int alpha = num & 255;
        int green = (num & 65280) >> 8;
        int red = (num & 16711680) >> 16;
        return System.Drawing.Color.FromArgb(alpha, green, red);
    }
    /// <summary>
    /// Returns 0 for an index at or past the entry count, where GetColor would wrap instead.
    /// </summary>
    private int GetRawColor(int index)
    {
        if (index < this.colors.Count)
        {
            return (int)this.colors[index];
        }
        return 0;
    }
    private void SetRawColor(int value, int index)
    {
        this.colors[index] = value;
    }
    private void SetColor(System.Drawing.Color color, int index)
    {
        // Packs red into the lowest byte, the inverse of GetColor. Alpha is dropped.
        int rgb = color.R + (color.G << 8) + (color.B << 16);
        this.SetRawColor(rgb, index);
    }
    /// <summary>
    /// Null or empty input changes nothing. Writes start at key 14, just past the basic block, or
    /// at 0. Existing keys are overwritten and missing ones are added, so three colors written
    /// after the basic block replace keys 14, 15 and 16.
    /// </summary>
    internal void SetColors(System.Drawing.Color[] newColors, bool afterBasicColors)
    {
        if (newColors == null || newColors.Length == 0)
        {
            return;
        }
        int num = 0;
        if (afterBasicColors)
        {
            num = 14;
        }
        for (int i = 0; i < newColors.Length; i++)
        {
            int rgb = newColors[i].R + (newColors[i].G << 8) + (newColors[i].B << 16);
            this.SetRawColor(rgb, num);
            num++;
        }
    }
}
