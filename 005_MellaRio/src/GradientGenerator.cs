/*
 * BuildGradient reads six base colors from the workbook and picks one of them, all six, or six
 * colors blended from a separate base color, depending on style modulo 8. It passes that choice to
 * ExpandPalette. ExpandPalette stretches the base colors to count entries: it runs them through
 * ColorBlender.mtp with rising factors for the first half of the steps, then ColorBlender.mto with
 * falling factors for the rest. MakeOpaque sets alpha to 255 in place before the final return.
 * Null comes back for a non-positive count, a negative style, or a palette of the wrong size.
 */
using System;
using System.Drawing;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal class GradientGenerator
{
    internal static Color[] BuildGradient(Workbook2 workbook, int style, int count)
    {
        // A count of zero or less yields null rather than an empty array.
        if (count <= 0)
        {
            return null;
        }
        Color[] colors = new Color[6];
        int index = 1;
        // Fills colors[0..5] by combining indexes 1 to 6 with the same RecordTableEnumerator.b
        // result, so colors[k] holds lookup k+1.
        while (index < 7)
        {
            colors[index - 1] = workbook.adae.ayoz(RecordTableEnumerator.b("\u0003\u0007\u0005\u0003\u0003\u0007", 11) + index);
            index++;
        }
        // Styles 8 apart pick the same case. A negative style gives a negative remainder that
        // falls to default, where ExpandPalette returns null for it.
        int variant = style % 8;
        Color[] result;
        switch (variant)
        {
            case 0:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[5]
                }, variant, count);
                break;
            case 1:
                {
                    // This lookup has no index, so case 1 replaces the six colors read above with
                    // one base color blended by fixed factors.
                    Color baseColor = workbook.adae.ayoz(RecordTableEnumerator.b("\u0003\u0007\u0005\u0003\u0003\u0007", 11));
                    // Style 41 (41 % 8 = 1) differs from the other case-1 styles only in the first
                    // and fourth factors, and it returns from here, ahead of MakeOpaque.
                    if (style == 41)
                    {
                        double[] factors = new double[]
                        {
                            0.05,
                            0.55,
                            0.78,
                            0.15,
                            0.7,
                            0.3
                        };
                        for (int i = 0; i < 6; i++)
                        {
                            colors[i] = ColorBlender.mto(baseColor, factors[i]);
                        }
                        return GradientGenerator.ExpandPalette(colors, variant, count);
                    }
                    double[] tints = new double[]
                    {
                        0.88,
                        0.55,
                        0.78,
                        0.92,
                        0.7,
                        0.3
                    };
                    for (int i = 0; i < 6; i++)
                    {
                        colors[i] = ColorBlender.mto(baseColor, tints[i]);
                    }
                    result = GradientGenerator.ExpandPalette(colors, variant, count);
                }
                break;
            case 2:
                result = GradientGenerator.ExpandPalette(colors, variant, count);
                break;
            // Variants 3 to 7 each expand one workbook color, colors[0] through colors[4], and
            // variant 0 uses colors[5].
            case 3:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[0]
                }, variant, count);
                break;
            case 4:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[1]
                }, variant, count);
                break;
            case 5:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[2]
                }, variant, count);
                break;
            case 6:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[3]
                }, variant, count);
                break;
            case 7:
                result = GradientGenerator.ExpandPalette(new Color[]
                {
                    colors[4]
                }, variant, count);
                break;
            // Only negative variants reach this branch, and ExpandPalette returns null for them.
            default:
                result = GradientGenerator.ExpandPalette(colors, variant, count);
                break;
        }
        GradientGenerator.MakeOpaque(result);
        return result;
    }

    /// <summary>
    /// Returns null when variant is negative, or unless baseColors holds six entries for variants 1
    /// and 2 and one entry otherwise.
    /// </summary>
    private static Color[] ExpandPalette(Color[] baseColors, int variant, int count)
    {
        Color[] array = new Color[count];
        int index = 0;
        if (variant == 1 || variant == 2)
        {
            if (baseColors.Length != 6)
            {
                return null;
            }
            // Fewer than six requested colors are the first count base colors unchanged, so count
            // 4 gives baseColors[0..3].
            if (count < baseColors.Length)
            {
                while (index < count)
                {
                    array[index] = baseColors[index];
                    index++;
                }
                return array;
            }
        }
        else
        {
            if (variant < 0)
            {
                return null;
            }
            if (baseColors.Length != 1)
            {
                return null;
            }
            // For variants 3 to 7 a single requested color is the base color itself, while variant
            // 0 still goes through the blending below.
            if (variant > 2 && count == 1)
            {
                array[0] = baseColors[0];
                return array;
            }
        }
        // With six colors each step fills up to six entries, so count 10 gives steps 10/6+1 = 2.
        // With one color each step fills one entry.
        int steps = baseColors.Length == 6 ? count / 6 + 1 : count;
        // Rounds steps/2 up: steps 2 gives half 1, steps 3 gives half 2.
        int half = (int)((double)steps / 2.0 + 0.5);
        int step = 1;
        while (step < half + 1 && index < count)
        {
            // The factor rises with step. For steps 3, step 1 gives floor(65)/100 = 0.65 and step
            // 2 gives 1.00. For count 10 with six colors, step 1 gives 0.76 for entries 0 to 5.
            double shade = Math.Floor(30.0 + 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
            if (baseColors.Length == 6)
            {
                // The index < count guard stops partway through the six when count is not a
                // multiple of six.
                for (int i = 0; i < 6 && index < count; i++)
                {
                    array[index] = ColorBlender.mtp(baseColors[i], shade);
                    index++;
                }
            }
            else
            {
                array[index] = ColorBlender.mtp(baseColors[0], shade);
                index++;
            }
            step++;
        }
        // The remaining steps use a falling factor. For steps 2, step 2 gives ceil(76.67)/100 =
        // 0.77 for entries 6 to 9; for steps 3, step 3 gives 0.65.
        while (step < steps + 1 && index < count)
        {
            double tint = Math.Ceiling(170.0 - 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
            if (baseColors.Length == 6)
            {
                for (int i = 0; i < 6 && index < count; i++)
                {
                    array[index] = ColorBlender.mto(baseColors[i], tint);
                    index++;
                }
            }
            else
            {
                array[index] = ColorBlender.mto(baseColors[0], tint);
                index++;
            }
            step++;
        }
        return array;
    }

    /// <summary>
    /// Keeps each entry's RGB and sets alpha to 255, leaving a null array from ExpandPalette
    /// untouched.
    /// </summary>
    private static void MakeOpaque(Color[] colors)
    {
        if (colors == null)
        {
            return;
        }
        for (int i = 0; i < colors.Length; i++)
        {
            Color color = colors[i];
            colors[i] = Color.FromArgb(255, color);
        }
    }
}
