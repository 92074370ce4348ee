/*
 * Holds a 12-entry colour palette and derives graded colour schemes from it. The constructor fills
 * every slot with defaults parsed from hex text. SetFromColors can replace slots, and name lookups
 * map a name onto a slot index. BuildScheme reads six named base colours and picks a source set by
 * index modulo 8. ExpandColors then spreads that set over the requested count with a darkening
 * pass and a lightening pass, both done in linear-light sRGB.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ColorPalette2 {
    /// <summary>
    /// Slot storage, indexed 0–11. GetDefaultColor, GetIndexByName and the Slot accessors all
    /// assume exactly this length.
    /// </summary>
    private Color[] colors = new Color[12];

    public ColorPalette2() {
        this.ResetToDefaults();}

    private void ResetToDefaults() {
        for (int i = 0; i < colors.Length; i++) {
            colors[i] = this.GetDefaultColor(i);
        }
    }

    /// <summary>
    /// Index 11 and any index outside 0–11 fall to the last two branches.
    /// </summary>
    private Color GetDefaultColor(int index) {
        switch (index) {
            case 0:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 1:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 2:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 3:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 4:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 5:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 6:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 7:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 8:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 9:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 10:
                return FromHex(RecordTableEnumerator.b("", 8));
            case 11:
                return FromHex(RecordTableEnumerator.b("", 8));
            default:
                return FromHex(RecordTableEnumerator.b("", 8));
        }
    }

    /// <summary>
    /// Color.FromArgb(int) takes alpha from the top byte, so six-digit text yields alpha 0; the
    /// second FromArgb forces alpha 255. Text that is not hex makes int.Parse throw
    /// FormatException.
    /// </summary>
    private static Color FromHex(string hex) {
        int value = int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        Color color = Color.FromArgb(value);
        color = Color.FromArgb(255, color);
        return color;
    }

    /// <summary>
    /// A null or empty source leaves the palette unchanged. Entries past index 11 are ignored.
    /// Slots that the source does not reach are reset to defaults, so a 3-entry source resets slots
    /// 3–11.
    /// </summary>
    public void SetFromColors(Color[] source) {
        if (source == null) {
            return;
        }
        if (source.Length == 0) {
            return;
        }
        int i = 0;
        for (; i < source.Length && i < colors.Length; i++) {
            // Entries for which ColorCheck.afyi is true get that slot's default; other entries
            // keep their RGB with alpha forced to 255.
            if (ColorCheck.afyi(source[i])) {
                colors[i] = this.GetDefaultColor(i);
            }
            else {
                colors[i] = Color.FromArgb(255, source[i].R, source[i].G, source[i].B);
            }
        }
        for (; i < colors.Length; i++) {
            colors[i] = this.GetDefaultColor(i);
        }
    }

    internal Color GetColorByName(string name) {
        int index = GetIndexByName(name);
        return colors[index];
    }

    /// <summary>
    /// The first four slots each accept either of two names, and slots 4–10 accept one name each.
    /// Any unmatched name returns 11, and a null name throws from Equals.
    /// </summary>
    private int GetIndexByName(string name) {
        if (name.Equals(RecordTableEnumerator.b("", 4)) || name.Equals(RecordTableEnumerator.b("", 4))) {
            return 0;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4)) || name.Equals(RecordTableEnumerator.b("", 4))) {
            return 1;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4)) || name.Equals(RecordTableEnumerator.b("", 4))) {
            return 2;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4)) || name.Equals(RecordTableEnumerator.b("", 4))) {
            return 3;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 4;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 5;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 6;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 7;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 8;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 9;
        }
        if (name.Equals(RecordTableEnumerator.b("", 4))) {
            return 10;
        }
        return 11;
    }

    /// <summary>
    /// Returns null for a non-positive count, and also when ExpandColors rejects the source. A
    /// negative index gives a negative remainder, which reaches default and then null.
    /// </summary>
    public Color[] BuildScheme(int index, int count) {
        if (count <= 0) {
            return null;
        }
        Color[] baseColors = new Color[6];
        for (int i = 1; i < 7; i++) {
            // Base colours come from the names formed by appending 1 through 6 to one prefix; mode
            // 1 looks up the prefix alone.
            baseColors[i - 1] = GetColorByName(RecordTableEnumerator.b("", 13) + i);
        }
        int mode = index % 8;
        Color[] result;
        switch (mode) {
            case 0:
                result = ExpandColors(new Color[] { baseColors[5] }, mode, count);
                break;
            case 1: {
                Color baseColor = GetColorByName(RecordTableEnumerator.b("", 13));
                // Index 41 is the only index in mode 1 that uses the dark factor table; it returns
                // without calling MakeOpaque.
                if (index == 41) {
                    double[] darkFactors = { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };
                    for (int i = 0; i < 6; i++) {
                        baseColors[i] = this.AdjustLightness(baseColor, darkFactors[i]);
                    }
                    return ExpandColors(baseColors, mode, count);
                }
                double[] lightFactors = { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };
                for (int i = 0; i < 6; i++) {
                    baseColors[i] = this.AdjustLightness(baseColor, lightFactors[i]);
                }
                result = ExpandColors(baseColors, mode, count);
                break;
            }
            case 2:
                result = ExpandColors(baseColors, mode, count);
                break;
            case 3:
                result = ExpandColors(new Color[] { baseColors[0] }, mode, count);
                break;
            case 4:
                result = ExpandColors(new Color[] { baseColors[1] }, mode, count);
                break;
            case 5:
                result = ExpandColors(new Color[] { baseColors[2] }, mode, count);
                break;
            case 6:
                result = ExpandColors(new Color[] { baseColors[3] }, mode, count);
                break;
            case 7:
                result = ExpandColors(new Color[] { baseColors[4] }, mode, count);
                break;
            default:
                result = ExpandColors(baseColors, mode, count);
                break;
        }
        MakeOpaque(result);
        return result;
    }

    /// <summary>
    /// Only two inputs are accepted: six colours in mode 1 or 2, or one colour in mode 0 or modes
    /// above 2. Any other combination returns null.
    /// </summary>
    private Color[] ExpandColors(Color[] source, int mode, int count) {
        Color[] result = new Color[count];
        int filled = 0;
        bool fullSet = (mode == 1 || mode == 2) && source.Length == 6;
        if (!fullSet) {
            if (mode != 0 && mode <= 2) {
                return null;
            }
            if (source.Length != 1) {
                return null;
            }
        }
        // With six colours and a count below 6, the first count colours are copied unchanged.
        if (source.Length == 6) {
            if (count < source.Length) {
                for (; filled < count; filled++) {
                    result[filled] = source[filled];
                }
                return result;
            }
        }
        else if (mode > 2 && count == 1) {
            result[0] = source[0];
            return result;
        }
        // Six colours advance six results per step, so steps is count/6+1; a single colour uses
        // one step per result. The first half of the steps darken with AdjustSaturation and the
        // rest lighten with AdjustLightness. For one colour and count 3, steps=3 and half=2. That
        // gives factors 0.65 and 1.00 from the darkening pass, then 0.65 in the lightening pass.
        int steps = source.Length == 6 ? count / 6 + 1 : count;
        int half = (int)(steps / 2d + 0.5);
        int step;
        for (step = 1; step < half + 1 && filled < count; step++) {
            // Factors rise from about 0.30 toward 1.70, floored to hundredths; for steps 2 and
            // step 1, floor(76.67)/100 = 0.76.
            double factor = Math.Floor(30d + 140d * step / (steps + 1d)) / 100d;
            if (source.Length != 6) {
                result[filled] = AdjustSaturation(source[0], factor);
                filled++;
            }
            else {
                for (int i = 0; i < 6 && filled < count; i++) {
                    result[filled] = AdjustSaturation(source[i], factor);
                    filled++;
                }
            }
        }
        for (; step < steps + 1 && filled < count; step++) {
            // Factors fall from about 1.70 toward 0.30, ceiled to hundredths; for steps 2 and step
            // 2, ceil(76.67)/100 = 0.77.
            double factor = Math.Ceiling(170d - 140d * step / (steps + 1d)) / 100d;
            if (source.Length != 6) {
                result[filled] = this.AdjustLightness(source[0], factor);
                filled++;
            }
            else {
                for (int i = 0; i < 6 && filled < count; i++) {
                    result[filled] = this.AdjustLightness(source[i], factor);
                    filled++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scales each linear channel by factor and clamps the result to [0,1]. A factor below 1
    /// darkens. For example, channel 255 with factor 0.65 gives linear 0.65, which becomes about
    /// 211.
    /// </summary>
    internal Color AdjustSaturation(Color color, double factor) {
        int[] channels = new int[3];
        channels[0] = color.R;
        channels[1] = color.G;
        channels[2] = color.B;
        for (int i = 0; i < 3; i++) {
            double linear = ToLinear(channels[i]);
            double value = linear * factor;
            if (value < 0d) {
                value = 0d;
            }
            else if (value > 1d) {
                value = 1d;
            }
            channels[i] = ToSrgb(value);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// For a positive factor, each linear channel is blended toward white as linear*factor +
    /// (1-factor). Black with factor 0.88 becomes linear 0.12, about 97 per channel. For factor ≤
    /// 0, the channel is multiplied by 2-factor and then clamped by ToSrgb.
    /// </summary>
    internal Color AdjustLightness(Color color, double factor) {
        int[] channels = new int[3];
        channels[0] = color.R;
        channels[1] = color.G;
        channels[2] = color.B;
        for (int i = 0; i < 3; i++) {
            double linear = ToLinear(channels[i]);
            double value = linear * (1d + (1d - factor));
            if (factor > 0d) {
                value = linear * (1d - (1d - factor)) + (1d - factor);
            }
            channels[i] = ToSrgb(value);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// This is the sRGB decoding curve: linear below 0.04045 and a 2.4 power above it. Out-of-range
    /// input clamps to 0 or 1.
    /// </summary>
    private double ToLinear(int channel) {
        double value = channel / 255d;
        double result = 0d;
        if (value < 0d) {
            result = 0d;
        }
        else if (value <= 0.04045) {
            result = value / 12.92;
        }
        else if (value <= 1d) {
            result = Math.Pow((value + 0.055) / 1.055, 2.4);
        }
        else {
            result = 1d;
        }
        return result;
    }

    /// <summary>
    /// This is the inverse sRGB curve, with exponent 1/2.4. Input is clamped to [0,1] and rounded
    /// half away from zero onto 0–255.
    /// </summary>
    private int ToSrgb(double linear) {
        double value = 0d;
        if (linear < 0d) {
            value = 0d;
        }
        else if (linear <= 0.0031308) {
            value = linear * 12.92;
        }
        else if (linear < 1d) {
            value = 1.055 * Math.Pow(linear, 0.4166666666666667) - 0.055;
        }
        else {
            value = 1d;
        }
        return (int)Math.Round(value * 255d, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Keeps RGB and sets alpha to 255 in place. A null array, as ExpandColors can return, is
    /// skipped.
    /// </summary>
    private void MakeOpaque(Color[] items) {
        if (items == null) {
            return;
        }
        for (int i = 0; i < items.Length; i++) {
            Color color = items[i];
            items[i] = Color.FromArgb(255, color);
        }
    }

    /// <summary>
    /// Slots 0–3 each have a plain and an Alt accessor that return the same entry; slots 4–11 have
    /// one accessor each.
    /// </summary>
    internal Color Slot0() {
        return colors[0];
    }

    internal Color Slot0Alt() {
        return colors[0];
    }

    internal Color Slot1() {
        return colors[1];
    }

    internal Color Slot1Alt() {
        return colors[1];
    }

    internal Color Slot2() {
        return colors[2];
    }

    internal Color Slot2Alt() {
        return colors[2];
    }

    internal Color Slot3() {
        return colors[3];
    }

    internal Color Slot3Alt() {
        return colors[3];
    }

    internal Color Slot4() {
        return colors[4];
    }

    internal Color Slot5() {
        return colors[5];
    }

    internal Color Slot6() {
        return colors[6];
    }

    internal Color Slot7() {
        return colors[7];
    }

    internal Color Slot8() {
        return colors[8];
    }

    internal Color Slot9() {
        return colors[9];
    }

    internal Color Slot10() {
        return colors[10];
    }

    internal Color Slot11() {
        return colors[11];
    }
}
