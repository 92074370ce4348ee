/*
 * Holds one color as a 24-bit value in rawValue plus a flags byte. The low nibble of flags selects
 * the kind (none, RGB, theme, palette index, automatic), and bit 0x10 chooses how brightness is
 * stored. An optional list of modifier stops rides along. ToColor resolves the value through the
 * workbook's theme or palette and then applies the stops; ToRgbValue and ToPackedRgb reduce that
 * result to integers for palette lookup and cross-workbook comparison. IsSameAs/IsNotSameAs
 * compare stored bits, while IsSameIn/DiffersIn resolve colors when kinds or workbooks differ.
 */
using System;
using System.Drawing;

internal partial class ColorValue {
    /// <summary>
    /// The low 24 bits hold the RGB value, theme index or palette index, depending on the kind.
    /// SetColor keeps the high byte, and every read masks it off.
    /// </summary>
    private uint rawValue;
    /// <summary>
    /// Bits 0-3 hold the kind decoded by ColorModel, and bit 0x10 is read by HasAlpha. Each setter
    /// masks out only its own part, so the other part survives.
    /// </summary>
    private byte flags;
    /// <summary>
    /// Only stored and read here; it takes no part in comparisons, and CopyFrom does not copy it.
    /// </summary>
    private bool pinned;
    /// <summary>
    /// Modifier stops applied after resolution. ToColor and HasSameStops treat null and empty
    /// alike, and Stops() creates the list on demand.
    /// </summary>
    private spr203 stops;

    /// <summary>
    /// Only the 0x10 bit is set, so a new instance starts with kind None and a zero value.
    /// </summary>
    internal ColorValue(bool hasAlpha) {
        this.SetHasAlpha(hasAlpha);
    }

    /// <summary>
    /// None gives defaultIndex, and Automatic and Indexed return the stored low 24 bits without
    /// searching. Other kinds are packed and matched against palette entries 8-63 first, then 0-7,
    /// so a color found in both ranges yields the higher index. On a miss, found is false and
    /// defaultIndex is returned.
    /// </summary>
    internal int LookupIndex(SheetContext3 context, int defaultIndex, out bool found) {
        found = true;
        switch (this.ColorModel()) {
            case DeviceMode.None:
                return defaultIndex;

            case DeviceMode.Automatic:
            case DeviceMode.Indexed:
                return this.Rgb();
        }
        int packed = this.ToPackedRgb(context.tby());
        ColorMapper palette = context.tbx();
        for (int index = 8; index <= 63; index++) {
            if (packed == (int) palette.rbj()[index]) {
                return index;
            }
        }
        for (int index = 0; index < 8; index++) {
            if (packed == (int) palette.rbj()[index]) {
                return index;
            }
        }
        found = false;
        return defaultIndex;
    }

    /// <summary>
    /// Runs the same search as LookupIndex. On a miss it still sets found to false, but it returns
    /// palette.rbn's result for the packed value instead of defaultIndex.
    /// </summary>
    internal int LookupIndexFallback(SheetContext3 context, int defaultIndex, out bool found) {
        found = true;
        switch (this.ColorModel()) {
            case DeviceMode.None:
                return defaultIndex;

            case DeviceMode.Automatic:
            case DeviceMode.Indexed:
                return this.Rgb();
        }
        int packed = this.ToPackedRgb(context.tby());
        ColorMapper palette = context.tbx();
        for (int index = 8; index <= 63; index++) {
            if (packed == (int) palette.rbj()[index]) {
                return index;
            }
        }
        for (int index = 0; index < 8; index++) {
            if (packed == (int) palette.rbj()[index]) {
                return index;
            }
        }
        found = false;
        return palette.rbn(packed);
    }

    /// <summary>
    /// True for None and Automatic, the kinds with no concrete color, and false for RGB, theme and
    /// indexed.
    /// </summary>
    internal bool IsOpaque() {
        if (this.ColorModel() != DeviceMode.None) {
            return this.ColorModel() == DeviceMode.Automatic;
        }
        return true;
    }

    /// <summary>
    /// Clearing the low nibble makes the kind None and keeps the 0x10 bit. Passing false then marks
    /// the kind as RGB over the existing rawValue, so IsOpaque afterwards returns the value passed.
    /// </summary>
    internal void SetOpaque(bool value) {
        this.flags = (byte) (this.flags & 0xf0);
        if (!value) {
            this.flags = (byte) (this.flags | 1);
        }
    }

    /// <summary>
    /// Kinds 5-15 are never written by SetColor and decode as None.
    /// </summary>
    internal DeviceMode ColorModel() {
        switch (this.flags & 15) {
            case 0:
                return DeviceMode.None;

            case 1:
                return DeviceMode.Rgb;

            case 2:
                return DeviceMode.Theme;

            case 3:
                return DeviceMode.Indexed;

            case 4:
                return DeviceMode.Automatic;

            default:
                return DeviceMode.None;
        }
    }

    internal bool HasAlpha() {
        return (this.flags & 0x10) != 0;
    }

    internal void SetHasAlpha(bool value) {
        this.flags = (byte) (this.flags & 0xef);
        if (value) {
            this.flags = (byte) (this.flags | 0x10);
        }
    }

    /// <summary>
    /// Returns the stored low 24 bits whatever the kind, so for theme and indexed colors the result
    /// is an index.
    /// </summary>
    internal int Rgb() {
        return (int) this.rawValue & 0xffffff;
    }

    internal bool Pinned() {
        return this.pinned;
    }

    internal void SetPinned(bool value) {
        this.pinned = value;
    }

    /// <summary>
    /// Returns -1 for None and Automatic. Otherwise it swaps the low and high bytes of the resolved
    /// 0xRRGGBB value: 0xFF0000 gives 0x0000FF, and 0x123456 gives 0x563412. LookupIndex compares
    /// this form against palette entries.
    /// </summary>
    internal int ToPackedRgb(Workbook3 workbook) {
        int kind = this.flags & 15;
        if (kind == 0 || kind == 4) {
            return -1;
        }
        int rgb = this.ToRgbValue(workbook);
        int red = rgb & 0xff;
        int green = (rgb & 0xff00) >> 8;
        int blue = (rgb & 0xff0000) >> 0x10;
        return (red << 0x10) + (green << 8) + blue;
    }

    /// <summary>
    /// The kind is resolved before the stops are applied, so the modifiers act on the theme or
    /// palette color, not on the stored index.
    /// </summary>
    internal Color ToColor(Workbook3 workbook) {
        DeviceMode model = this.ColorModel();
        if (model == DeviceMode.None || model == DeviceMode.Automatic) {
            return Color.Empty;
        }
        Color color = Color.Empty;
        int rgb = (int) this.rawValue & 0xffffff;
        switch (this.flags & 15) {
            case 0:
            case 4:
                return Color.Empty;

            case 1:
                // The masked value has a zero top byte, so this Color has alpha zero. ToRgbValue
                // and the comparisons keep only the low 24 bits.
                color = Color.FromArgb(rgb);
                break;

            case 2:
                color = workbook.afmo.bblt(rgb);
                break;

            case 3:
                color = workbook.afnh().tbx().rbl(rgb);
                break;
        }
        // The 0x10 bit is passed along, so the same stops can transform the color differently
        // depending on that flag.
        if (this.stops == null || this.stops.Count == 0) {
            return color;
        }
        return this.stops.adtq(color, this.HasAlpha());
    }

    /// <summary>
    /// Drops the alpha byte, leaving 0xRRGGBB; None and Automatic give 0 via Color.Empty.
    /// </summary>
    internal int ToRgbValue(Workbook3 workbook) {
        return this.ToColor(workbook).ToArgb() & 0xffffff;
    }

    internal void ClearStops() {
        this.stops = null;
    }

    /// <summary>
    /// Keeps the 0x10 bit and the high byte of rawValue, stores value and the new kind, and leaves
    /// the stops untouched. The value is ORed in unmasked, so bits above 24 also land in the kept
    /// high byte. For None the value is stored but the kind stays 0.
    /// </summary>
    internal void SetColor(DeviceMode model, int value) {
        this.flags = (byte) (this.flags & 240);
        this.rawValue = (uint) (this.rawValue & 0xff000000);
        switch (model) {
            case DeviceMode.Theme:
                this.rawValue = (uint) (this.rawValue | ((uint) value));
                this.flags = (byte) (this.flags | 2);
                break;

            case DeviceMode.Rgb:
                this.rawValue = (uint) (this.rawValue | ((uint) value));
                this.flags = (byte) (this.flags | 1);
                break;

            case DeviceMode.Indexed:
                this.rawValue = (uint) (this.rawValue | ((uint) value));
                this.flags = (byte) (this.flags | 3);
                break;

            case DeviceMode.None:
                this.rawValue = (uint) (this.rawValue | ((uint) value));
                break;

            case DeviceMode.Automatic:
                this.rawValue = (uint) (this.rawValue | ((uint) value));
                this.flags = (byte) (this.flags | 4);
                break;
        }
    }

    /// <summary>
    /// A negative amount scales the channel toward 0, a positive one toward 255, and zero returns
    /// it unchanged; results are truncated. For example, 200 with -0.25 gives 150, and 100 with 0.5
    /// gives 50 + 127.5, truncated to 177.
    /// </summary>
    internal static int AdjustChannel(int channel, double amount) {
        if (amount < 0) {
            return (int) (channel * (1 + amount));
        }
        if (amount > 0) {
            return (int) (channel * (1 - amount) + (255 - 255 * (1 - amount)));
        }
        return channel;
    }

    /// <summary>
    /// Compares stored bits without a workbook: None and Automatic equal each other, and otherwise
    /// the kind, low 24 bits and stops must all match. A palette index and an RGB value that show
    /// the same color therefore differ here.
    /// </summary>
    internal bool IsSameAs(ColorValue other) {
        if (this.IsOpaque()) {
            return other.IsOpaque();
        }
        if (other.IsOpaque()) {
            return false;
        }
        if (this.ColorModel() != other.ColorModel()) {
            return false;
        }
        if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
            return false;
        }
        return this.HasSameStops(other);
    }

    /// <summary>
    /// RGB and indexed colors are compared by resolved value when their kinds differ, or when both
    /// are indexed but come from different workbooks. Two indexed colors in the same workbook
    /// compare indices only and ignore stops. Theme colors match only theme colors with the same
    /// index and stops.
    /// </summary>
    internal bool IsSameIn(ColorValue other, Workbook3 workbook, Workbook3 otherWorkbook) {
        DeviceMode model = this.ColorModel();
        DeviceMode otherModel = other.ColorModel();
        switch (model) {
            case DeviceMode.None:
            case DeviceMode.Automatic:
                return otherModel == DeviceMode.None || otherModel == DeviceMode.Automatic;

            case DeviceMode.Rgb:
                switch (otherModel) {
                    case DeviceMode.Rgb:
                        if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
                            return false;
                        }
                        return this.HasSameStops(other);

                    case DeviceMode.Indexed:
                        // ToRgbValue includes the stops, so here they are compared through the
                        // resolved color.
                        return this.ToRgbValue(workbook) == other.ToRgbValue(otherWorkbook);

                    default:
                        return false;
                }

            case DeviceMode.Indexed:
                switch (otherModel) {
                    case DeviceMode.Rgb:
                        return this.ToRgbValue(workbook) == other.ToRgbValue(otherWorkbook);

                    case DeviceMode.Indexed:
                        if (workbook != otherWorkbook) {
                            return this.ToRgbValue(workbook) == other.ToRgbValue(otherWorkbook);
                        }
                        return (this.rawValue & 0xffffff) == (other.rawValue & 0xffffff);

                    default:
                        return false;
                }

            case DeviceMode.Theme:
                if (otherModel != DeviceMode.Theme) {
                    return false;
                }
                if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
                    return false;
                }
                return this.HasSameStops(other);

            default:
                return true;
        }
    }

    /// <summary>
    /// A null list equals an empty one. When both lists hold stops, the list's adtq overload
    /// decides.
    /// </summary>
    internal bool HasSameStops(ColorValue other) {
        if (this.stops == null || this.stops.Count == 0) {
            return other.stops == null || other.stops.Count == 0;
        }
        if (other.stops == null || other.stops.Count == 0) {
            return false;
        }
        return this.stops.adtq(other.stops);
    }

    /// <summary>
    /// For None or Automatic, an empty color matches, and otherwise Color's == compares color with
    /// otherColor. For the other kinds, the resolved low 24 bits are compared with color, or with
    /// otherColor when color is empty.
    /// </summary>
    internal bool ColorsMatch(Color color, Color otherColor, Workbook3 workbook) {
        if (this.IsOpaque()) {
            if (color.IsEmpty) {
                return true;
            }
            return color == otherColor;
        }
        Color resolved = this.ToColor(workbook);
        if (!color.IsEmpty) {
            return (resolved.ToArgb() & 0xffffff) == (color.ToArgb() & 0xffffff);
        }
        return (resolved.ToArgb() & 0xffffff) == (otherColor.ToArgb() & 0xffffff);
    }

    /// <summary>
    /// Negates IsSameAs branch for branch.
    /// </summary>
    internal bool IsNotSameAs(ColorValue other) {
        if (this.IsOpaque()) {
            return !other.IsOpaque();
        }
        if (other.IsOpaque()) {
            return true;
        }
        if (this.ColorModel() != other.ColorModel()) {
            return true;
        }
        if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
            return true;
        }
        return !this.HasSameStops(other);
    }

    /// <summary>
    /// Negates IsSameIn branch for branch, including the same-workbook indexed shortcut that
    /// ignores stops.
    /// </summary>
    internal bool DiffersIn(ColorValue other, Workbook3 workbook, Workbook3 otherWorkbook) {
        DeviceMode model = this.ColorModel();
        DeviceMode otherModel = other.ColorModel();
        switch (model) {
            case DeviceMode.None:
            case DeviceMode.Automatic:
                return otherModel != DeviceMode.None && otherModel != DeviceMode.Automatic;

            case DeviceMode.Rgb:
                switch (otherModel) {
                    case DeviceMode.Rgb:
                        if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
                            return true;
                        }
                        return !this.HasSameStops(other);

                    case DeviceMode.Indexed:
                        return this.ToRgbValue(workbook) != other.ToRgbValue(otherWorkbook);

                    default:
                        return true;
                }

            case DeviceMode.Indexed:
                switch (otherModel) {
                    case DeviceMode.Rgb:
                        return this.ToRgbValue(workbook) != other.ToRgbValue(otherWorkbook);

                    case DeviceMode.Indexed:
                        if (workbook != otherWorkbook) {
                            return this.ToRgbValue(workbook) != other.ToRgbValue(otherWorkbook);
                        }
                        return (this.rawValue & 0xffffff) != (other.rawValue & 0xffffff);

                    default:
                        return true;
                }

            case DeviceMode.Theme:
                if (otherModel != DeviceMode.Theme) {
                    return true;
                }
                if ((this.rawValue & 0xffffff) != (other.rawValue & 0xffffff)) {
                    return true;
                }
                return !this.HasSameStops(other);

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns 0 if no list exists, without creating one. With bit 0x10 set, the result is derived
    /// from the luminance stops; otherwise it is the Tint stop over 100000, so 25000 reads as 0.25.
    /// </summary>
    internal double Brightness() {
        if (this.stops == null) {
            return 0;
        }
        if (this.HasAlpha()) {
            return this.ComputeBrightness();
        }
        return this.Stops().adtr(SheetBinding.Tint) / 100000f;
    }

    /// <summary>
    /// The Tint path adds 0.5 before truncating, so 0.333337 becomes 33334.2 and is stored as
    /// 33334.
    /// </summary>
    internal void SetBrightness(double value) {
        if (this.HasAlpha()) {
            this.ApplyBrightness(value);
            return;
        }
        this.Stops().adtr(SheetBinding.Tint, (int) (value * 100000 + 0.5));
    }

    /// <summary>
    /// Two shapes are recognized; anything else returns 0. A lone LumMod stop gives (apct -
    /// Alignment.mid) / Alignment.mid. A LumMod stop paired with a LumOff stop must have apct
    /// values summing to Alignment.mid, and gives (Alignment.mid - LumMod) / Alignment.mid.
    /// </summary>
    internal double ComputeBrightness() {
        spr203 list = this.Stops();
        if (list.Count == 1) {
            SlotLocation first = list.adtq(0);
            if (first.apcs != SheetBinding.LumMod) {
                return 0;
            }
            return (first.apct - Alignment.mid) * 1d / Alignment.mid;
        }
        if (list.Count != 2) {
            return 0;
        }
        SlotLocation modulation = null;
        SlotLocation offset = null;
        for (int index = 0; index < list.Count; index++) {
            SlotLocation stop = list.adtq(index);
            if (stop.apcs == SheetBinding.LumMod) {
                modulation = stop;
            } else if (stop.apcs == SheetBinding.LumOff) {
                offset = stop;
            }
        }
        if (modulation == null || offset == null) {
            return 0;
        }
        if (modulation.apct + offset.apct != Alignment.mid) {
            return 0;
        }
        return (Alignment.mid - modulation.apct) * 1d / Alignment.mid;
    }

    /// <summary>
    /// Sets bit 0x10 so Brightness and SetBrightness use this form afterwards. It then removes
    /// every lightness-related stop, so the new stops replace the old ones instead of stacking on
    /// them.
    /// </summary>
    internal void ApplyBrightness(double value) {
        this.SetHasAlpha(true);
        spr203 list = this.Stops();
        for (int index = 0; index < list.Count; index++) {
            SlotLocation stop = list.adtq(index);
            if (stop.apcs == SheetBinding.Lum
                || stop.apcs == SheetBinding.Gamma
                || stop.apcs == SheetBinding.LumMod
                || stop.apcs == SheetBinding.LumOff
                || stop.apcs == SheetBinding.Shade
                || stop.apcs == SheetBinding.Tint) {
                // Stepping the index back keeps the loop from skipping the stop that moves into
                // the freed slot.
                list.RemoveAt(index--);
            }
        }
        if (value == 0) {
            return;
        }
        // A value of 0.4 gives LumMod 60000 and LumOff 40000; the two always sum to 100000. A
        // negative value writes only LumMod, so -0.25 gives 75000.
        if (value > 0) {
            list.adtq(SheetBinding.LumMod, 100000 - ((int) (value * 100000)));
            list.adtq(SheetBinding.LumOff, (int) (value * 100000));
            return;
        }
        list.adtq(SheetBinding.LumMod, 100000 - ((int) (Math.Abs(value) * 100000)));
    }

    /// <summary>
    /// Unlike Stops(), this may return null and creates nothing.
    /// </summary>
    internal spr203 PeekStops() {
        return this.stops;
    }

    internal spr203 Stops() {
        if (this.stops == null) {
            this.stops = new spr203();
        }
        return this.stops;
    }

    /// <summary>
    /// Copies the kind, bit 0x10 and the full 32-bit value. The stops go into a new list filled by
    /// adtr, so adding to or removing from one list leaves the other unchanged.
    /// </summary>
    internal void CopyFrom(ColorValue other) {
        this.rawValue = other.rawValue;
        this.flags = other.flags;
        if (other.stops != null) {
            this.stops = new spr203();
            this.stops.adtr(other.stops);
        } else {
            this.stops = null;
        }
    }
}
