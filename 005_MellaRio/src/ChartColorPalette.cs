/*
 * Produces fully opaque chart colours from a workbook theme and a style number. GetColors reads
 * six colours from the theme colour scheme. According to style modulo 8, it picks one of them, all
 * six, or six tints of the scheme's tx1 colour. BuildVariations either returns those colours
 * directly or spreads them into darker shades followed by lighter tints until the requested count
 * is filled. MakeOpaque then sets every alpha to 255.
 */
using System;
using System.Drawing;

internal class ChartColorPalette
{
    internal static Color[] GetColors(WorkbookTheme theme, int style, int count)
    {
        Color[] accents;
        Color[] result;
        int variant;

        // A zero or negative count gives null rather than an empty array.
        if (count <= 0)
            return null;

        accents = new Color[6];
        // The keys end in the index 1 to 6, so accents[0] holds the colour for index 1.
        for (int index = 1; index < 7; index++)
        {
            accents[index - 1] = theme.ColorScheme.GetColor(
                string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 14), index));
        }

        // Styles repeat every 8: style 11 behaves as style 3 and uses only the first theme colour.
        variant = style % 8;
        switch (variant)
        {
            case 0:
                result = BuildVariations(new Color[] { accents[5] }, variant, count);
                break;

            case 1:
                {
                    Color baseColor = theme.ColorScheme.GetColor("tx1");

                    // Style 41 also falls in variant 1 but gets its own tint factors for the six
                    // derived colours.
                    if (style == 41)
                    {
                        double[] factors = new double[6] { .05, .55, .78, .15, .7, .3 };
                        for (int index = 0; index < 6; index++)
                            accents[index] = ColorTransform.ApplyTint(baseColor, factors[index]);
                        return BuildVariations(accents, variant, count);
                    }

                    double[] levels = new double[6] { .88, .55, .78, .92, .7, .3 };
                    for (int index = 0; index < 6; index++)
                        accents[index] = ColorTransform.ApplyTint(baseColor, levels[index]);
                    result = BuildVariations(accents, variant, count);
                    break;
                }

            case 2:
                result = BuildVariations(accents, variant, count);
                break;

            case 3:
                result = BuildVariations(new Color[] { accents[0] }, variant, count);
                break;

            case 4:
                result = BuildVariations(new Color[] { accents[1] }, variant, count);
                break;

            case 5:
                result = BuildVariations(new Color[] { accents[2] }, variant, count);
                break;

            case 6:
                result = BuildVariations(new Color[] { accents[3] }, variant, count);
                break;

            case 7:
                result = BuildVariations(new Color[] { accents[4] }, variant, count);
                break;

            default:
                result = BuildVariations(accents, variant, count);
                break;
        }

        MakeOpaque(result);
        return result;
    }

    private static Color[] BuildVariations(Color[] colors, int variant, int count)
    {
        Color[] result = new Color[count];
        int filled = 0;
        int steps;
        int darkSteps;
        int step;

        // With six base colours and fewer than six requested, the first count colours are returned
        // in order without shading.
        if ((variant == 1 || variant == 2) && colors.Length == 6)
        {
            if (count < colors.Length)
            {
                for (; filled < count; filled++)
                    result[filled] = colors[filled];
                return result;
            }
        }
        else
        {
            // Otherwise a single base colour is required, and a variant above 2 asking for one
            // colour gets it unchanged.
            if (variant != 0 && variant <= 2)
                return null;
            if (colors.Length != 1)
                return null;
            if (variant > 2 && count == 1)
            {
                result[0] = colors[0];
                return result;
            }
        }

        // steps is the number of shading levels: one per requested colour for a single base
        // colour, or count / 6 + 1 rounds of six. The first half, rounded up, are shades and the
        // rest are tints.
        if (colors.Length == 6)
            steps = count / 6 + 1;
        else
            steps = count;
        darkSteps = (int)(steps / 2d + 0.5);

        for (step = 1; step < darkSteps + 1 && filled < count; step++)
        {
            // Shade levels rise from about 0.3 toward 1. For a single colour with count 4, steps
            // is 4 and darkSteps is 2, giving shades at 0.58 and 0.86.
            double level = Math.Floor(30d + 140d * step / (steps + 1d)) / 100d;
            if (colors.Length == 6)
            {
                for (int index = 0; index < 6 && filled < count; index++)
                    result[filled++] = ColorTransform.ApplyShade(colors[index], level);
            }
            else
            {
                result[filled++] = ColorTransform.ApplyShade(colors[0], level);
            }
        }

        for (; step < steps + 1 && filled < count; step++)
        {
            // Tint levels fall back symmetrically: continuing that example, steps 3 and 4 give
            // tints at 0.86 and 0.58. For six colours and count 8, steps is 2, giving six shades
            // at 0.76 and then two tints at 0.77.
            double level = Math.Ceiling(170d - 140d * step / (steps + 1d)) / 100d;
            if (colors.Length == 6)
            {
                for (int index = 0; index < 6 && filled < count; index++)
                    result[filled++] = ColorTransform.ApplyTint(colors[index], level);
            }
            else
            {
                result[filled++] = ColorTransform.ApplyTint(colors[0], level);
            }
        }

        return result;
    }

    /// <summary>
    /// Makes every colour in the given colour collection fully opaque.
    /// </summary>
    /// <param name="colors">Colour collection.</param>
    private static void MakeOpaque(Color[] colors)
    {
        int index;
        Color color;

        if (colors == null)
            return;
        for (index = 0; index < colors.Length; index++)
        {
            color = colors[index];
            colors[index] = Color.FromArgb(byte.MaxValue, color);
        }
    }
}
