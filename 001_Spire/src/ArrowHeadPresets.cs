/*
 * Maps each combination of line-end type, length and width to a preset key and a preset value held
 * in two parallel 45-slot arrays, and maps each key back to its combination through a hashtable.
 * The static constructor fills both structures once through Register, and the getters only read
 * them afterwards. GetPresetKey and GetPresetValue find their slot through GetPresetIndex, so both
 * directions share one slot layout. ResolveArrowHead turns a key plus a measured size and path
 * back into a combination, keeping the stored preset when the size fits and otherwise estimating
 * width from size per line width and length from the path's aspect ratio.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;

internal class ArrowHeadPresets {
    // Fields
    private static string[] presetKeys = new string[45];
    /// <summary>
    /// Preset value per slot, written together with presetKeys so the same index always pairs a key
    /// with its value.
    /// </summary>
    private static string[] presetValues = new string[45];
    /// <summary>
    /// Reverse lookup from preset key to an object array of type, length and width, boxed in that
    /// order; ResolveArrowHead casts the three elements back by position.
    /// </summary>
    private static Hashtable presetsByKey = new Hashtable();
    /// <summary>
    /// Labels indexed by the numeric type minus one; GetTypeLabel range-checks against this length,
    /// so only the first five type values get their own label.
    /// </summary>
    private static string[] typeLabels = new string[] { TextLineFormatCollection.b("Ҷٕ", 17), TextLineFormatCollection.b("Ҷٕɱ", 17), TextLineFormatCollection.b("Ҷٕɰ", 17), TextLineFormatCollection.b("Ҷٕɶ", 17), TextLineFormatCollection.b("Ҷٕɶɱ", 17) };

    /// <summary>
    /// Registration order matters: a slot keeps the first key and value written to it, so
    /// reordering these calls can change what GetPresetKey and GetPresetValue return. Every key
    /// must be distinct, because Hashtable.Add throws on a duplicate and a throw here fails the
    /// type initializer.
    /// </summary>
    static ArrowHeadPresets() {
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("ҶٕԎ", 17), TextLineFormatCollection.b("Ҷٕԝ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("Ҷٕԍ", 17), TextLineFormatCollection.b("Ҷٕԟ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("ҶٕԑԉԕԖԍԜɭԇԊԙԜԞ", 17), TextLineFormatCollection.b("ҶٕԐԐɭԇԊԙԜԞ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("ҶٕԄ", 17), TextLineFormatCollection.b("Ҷٕԕ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("ҶٕԎԜԕԙԎԇԌԎԔ", 17), TextLineFormatCollection.b("ҶٕԄԄԔԍˀԏˊԑ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("ҶٕԒ", 17), TextLineFormatCollection.b("Ҷٕԛ", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Narrow, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Medium, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Short, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Medium, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.Long, Spire.Presentation.LineEndWidth.Wide, TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
        // These entries pass a null value and None for length and width. Because Register never
        // overwrites a filled slot, they only add reverse lookups unless the slot they resolve to
        // is still empty.
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.TriangleArrowHead, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Diamond, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.NoEnd, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.Oval, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
        Register(Spire.Presentation.LineEndType.StealthArrow, Spire.Presentation.LineEndLength.None, Spire.Presentation.LineEndWidth.None, null, TextLineFormatCollection.b("", 17));
    }

    // Methods
    private static int GetPresetIndex(Spire.Presentation.LineEndType type, Spire.Presentation.LineEndLength length, Spire.Presentation.LineEndWidth width) {
        // Lengths ordered below Short, and widths below Narrow just after, fall back to Medium, so
        // an unspecified size shares the slot of the medium preset.
        if (length < Spire.Presentation.LineEndLength.Short) {
            length = Spire.Presentation.LineEndLength.Medium;
        }
        if (width < Spire.Presentation.LineEndWidth.Narrow) {
            width = Spire.Presentation.LineEndWidth.Medium;
        }
        return ((((int) type) - 1) * 9) + (((int) length) * 3) + ((int) width);
    }

    /// <summary>
    /// Fills the slot only when it is empty, but always adds the reverse mapping. A combination
    /// registered twice therefore keeps its first key and value, while both keys still resolve back
    /// to it.
    /// </summary>
    private static void Register(Spire.Presentation.LineEndType type, Spire.Presentation.LineEndLength length, Spire.Presentation.LineEndWidth width, string value, string key) {
        int index = GetPresetIndex(type, length, width);
        if (presetKeys[index] == null) {
            presetKeys[index] = key;
            presetValues[index] = value;
        }
        // The key is also the Hashtable key, so a null key would throw here.
        presetsByKey.Add(key, new object[] { type, length, width });
    }

    /// <summary>
    /// Returns null when no Register call filled the slot for this combination.
    /// </summary>
    internal static string GetPresetKey(Spire.Presentation.LineEndType type, Spire.Presentation.LineEndLength length, Spire.Presentation.LineEndWidth width) {
        return presetKeys[GetPresetIndex(type, length, width)];
    }

    /// <summary>
    /// Falls back to a fixed label for any type whose numeric value minus one is negative or past
    /// the end of typeLabels.
    /// </summary>
    internal static string GetTypeLabel(Spire.Presentation.LineEndType type) {
        int index = ((int) type) - 1;
        if (index >= 0 && index < typeLabels.Length) {
            return typeLabels[index];
        }
        return TextLineFormatCollection.b("Ҷٕьࡁ", 18);
    }

    /// <summary>
    /// May return null, either for an unfilled slot or for a slot first filled by a registration
    /// that passed a null value.
    /// </summary>
    internal static string GetPresetValue(Spire.Presentation.LineEndType type, Spire.Presentation.LineEndLength length, Spire.Presentation.LineEndWidth width) {
        return presetValues[GetPresetIndex(type, length, width)];
    }

    /// <summary>
    /// Returns early with the stored combination only when the key is known and the measured size
    /// agrees with it. In every other case it keeps the stored type, or defaults to
    /// TriangleArrowHead, and re-derives width and length. Both out parameters are assigned on
    /// every path before returning.
    /// </summary>
    internal static void ResolveArrowHead(string key, string path, double lineWidth, double size, out Spire.Presentation.LineEndType type, out Spire.Presentation.LineEndLength length, out Spire.Presentation.LineEndWidth width) {
        object[] preset = (object[]) presetsByKey[key];
        // UnDefined marks "key not found" for the check that follows the early-return block.
        type = Spire.Presentation.LineEndType.UnDefined;
        if (preset != null) {
            type = (Spire.Presentation.LineEndType) preset[0];
            length = (Spire.Presentation.LineEndLength) preset[1];
            width = (Spire.Presentation.LineEndWidth) preset[2];
            // Expected size grows as one plus two to the power of the width value, times the line
            // width and 1.2. For width value 1 and line width 2, expected = (1 + 2) × 2 × 1.2 =
            // 7.2.
            double expected = (1 + (1 << Math.Max(0, (int) width))) * lineWidth * 1.2;
            // A 3% tolerance band is used. With expected 7.2, a size of 7.1 passes and keeps the
            // preset, while 7.5 falls through to estimation. When lineWidth is 0, expected is 0
            // and no size can pass.
            if (size > expected * 0.97 && size < expected * 1.03) {
                return;
            }
        }
        // Only an unknown key reaches this with UnDefined. A known key whose size missed the band
        // keeps its registered type here, and only its width and length are recomputed.
        if (type == Spire.Presentation.LineEndType.UnDefined) {
            type = Spire.Presentation.LineEndType.TriangleArrowHead;
        }
        // Size is expressed in line widths from here on. A zero lineWidth gives infinity for a
        // positive size, which lands in Wide, or NaN for a zero size, which fails both comparisons
        // and lands in Medium.
        size /= lineWidth;
        // For example, size 10 with line width 2 gives 5, above 4.5, so the width becomes Wide; a
        // ratio of exactly 2.5 or 4.5 stays Medium.
        if (size < 2.5) {
            width = Spire.Presentation.LineEndWidth.Narrow;
        } else if (size > 4.5) {
            width = Spire.Presentation.LineEndWidth.Wide;
        } else {
            width = Spire.Presentation.LineEndWidth.Medium;
        }
        // Length starts at the same numeric value as the width and is then shifted by the path's
        // shape. This relies on the two enums lining up numerically.
        length = (Spire.Presentation.LineEndLength) width;
        RectangleF bounds = PathDataWriter.ParseBounds(path);
        // Checks run from strongest to weakest, so a path that is more than 1.8 times wider than
        // tall takes the two-step shortening rather than the one-step. For example, bounds 30 × 10
        // exceed 10 × 1.8 = 18, so length drops two steps below the width value. Square-ish bounds
        // within a 1.2 ratio either way leave length equal to width.
        if (bounds.Width > bounds.Height * 1.8) {
            length = (Spire.Presentation.LineEndLength) (((int) width) - 2);
        } else if (bounds.Width > bounds.Height * 1.2) {
            length = (Spire.Presentation.LineEndLength) (((int) width) - 1);
        } else if (bounds.Height > bounds.Width * 1.8) {
            length = (Spire.Presentation.LineEndLength) (((int) width) + 2);
        } else if (bounds.Height > bounds.Width * 1.2) {
            length = (Spire.Presentation.LineEndLength) (((int) width) + 1);
        }
        // The shifts above can leave the named range, for example Narrow minus two, so the result
        // is clamped to Short through Long before returning.
        if (length < Spire.Presentation.LineEndLength.Short) {
            length = Spire.Presentation.LineEndLength.Short;
        }
        if (length > Spire.Presentation.LineEndLength.Long) {
            length = Spire.Presentation.LineEndLength.Long;
        }
    }
}
