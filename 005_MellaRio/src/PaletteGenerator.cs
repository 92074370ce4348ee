/*
 * Builds a color palette of the requested size, either from six accent colors read from the
 * evaluation context or from lightened copies of a base color. GeneratePalette picks one of eight
 * variants from the style and passes ExpandPalette either six colors or a single one.
 * ExpandPalette grows these into darker scaled shades followed by lighter tints. On most paths the
 * result is then made fully opaque.
 */
using System;
using System.Drawing;

internal class PaletteGenerator
{
    internal static Color[] GeneratePalette(EvaluationContext context, int style, int count)
    {
        if (count <= 0)
        {
            return null;
        }

        // Index 0 holds the color for key "1", so the single-color cases 3 to 7 use keys "1" to
        // "5" and case 0 uses key "6".
        Color[] accents = new Color[6];
        for (int b = 1; b < 7; b++)
        {
            accents[b - 1] = context.afne.bbmk("" + b);
        }

        // A negative style gives a negative remainder and lands in the default case. ExpandPalette
        // rejects negative styles, so the result is null.
        int variant = style % 8;
        Color[] palette;
        switch (variant)
        {
            case 0:
                palette = ExpandPalette(new Color[] { accents[5] }, variant, count);
                break;
            case 1:
            {
                Color baseColor = context.afne.bbmk("");
                // 41 % 8 is 1, so style 41 reaches this case but uses its own tint table and
                // returns straight from ExpandPalette.
                if (style == 41)
                {
                    double[] tints = new double[] { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };
                    for (int i = 0; i < 6; i++)
                    {
                        accents[i] = ColorAdjuster.LightenLinear(baseColor, tints[i]);
                    }
                    return ExpandPalette(accents, variant, count);
                }

                double[] levels = new double[] { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };
                for (int n = 0; n < 6; n++)
                {
                    accents[n] = ColorAdjuster.LightenLinear(baseColor, levels[n]);
                }
                palette = ExpandPalette(accents, variant, count);
                break;
            }
            case 2:
                palette = ExpandPalette(accents, variant, count);
                break;
            case 3:
                palette = ExpandPalette(new Color[] { accents[0] }, variant, count);
                break;
            case 4:
                palette = ExpandPalette(new Color[] { accents[1] }, variant, count);
                break;
            case 5:
                palette = ExpandPalette(new Color[] { accents[2] }, variant, count);
                break;
            case 6:
                palette = ExpandPalette(new Color[] { accents[3] }, variant, count);
                break;
            case 7:
                palette = ExpandPalette(new Color[] { accents[4] }, variant, count);
                break;
            default:
                palette = ExpandPalette(accents, variant, count);
                break;
        }

        MakeOpaque(palette);
        return palette;
    }

    private static Color[] ExpandPalette(Color[] baseColors, int style, int count)
    {
        Color[] result = new Color[count];
        int index = 0;

        // Styles 1 and 2 need exactly six colors. Other styles must be 0 or above 2 and need
        // exactly one color; anything else yields null.
        if (style == 1 || style == 2)
        {
            if (baseColors.Length != 6)
            {
                return null;
            }
        }
        else
        {
            if (style != 0 && style <= 2)
            {
                return null;
            }
            if (baseColors.Length != 1)
            {
                return null;
            }
        }

        if (baseColors.Length == 6)
        {
            // A six-color request for fewer than six entries returns the base colors unchanged.
            if (count < baseColors.Length)
            {
                for (; index < count; index++)
                {
                    result[index] = baseColors[index];
                }
                return result;
            }
        }
        else if (style > 2 && count == 1)
        {
            // Style 0 skips this shortcut, so its single entry goes through the loop scaled by
            // 1.0.
            result[0] = baseColors[0];
            return result;
        }

        // Each step emits one color per base color. For six colors, count 14 gives 3 steps, enough
        // for 18 slots.
        int steps = baseColors.Length == 6 ? count / 6 + 1 : count;
        // Rounds half up, so 3 steps give 2 darkening steps.
        int darkSteps = (int)(steps / 2d + 0.5);
        int step = 1;

        for (; step < darkSteps + 1 && index < count; step++)
        {
            // Factors rise toward 1.0. With 3 steps, step 1 gives 0.65 for indices 0 to 5, and
            // step 2 gives 1.00 for indices 6 to 11.
            double factor = Math.Floor(30d + 140d * step / (steps + 1d)) / 100d;
            if (baseColors.Length != 6)
            {
                result[index] = ColorAdjuster.ScaleLinear(baseColors[0], factor);
                index++;
            }
            else
            {
                for (int i = 0; i < 6 && index < count; i++)
                {
                    result[index] = ColorAdjuster.ScaleLinear(baseColors[i], factor);
                    index++;
                }
            }
        }

        for (; step < steps + 1 && index < count; step++)
        {
            // Mirrors the darkening factors. With 3 steps, step 3 gives 0.65, and filling stops
            // once count entries exist.
            double factor = Math.Ceiling(170d - 140d * step / (steps + 1d)) / 100d;
            if (baseColors.Length != 6)
            {
                result[index] = ColorAdjuster.LightenLinear(baseColors[0], factor);
                index++;
            }
            else
            {
                for (int r = 0; r < 6 && index < count; r++)
                {
                    result[index] = ColorAdjuster.LightenLinear(baseColors[r], factor);
                    index++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps each RGB value, sets alpha to 255 in place, and ignores a null array.
    /// </summary>
    private static void MakeOpaque(Color[] colors)
    {
        if (colors != null)
        {
            for (int b = 0; b < colors.Length; b++)
            {
                Color color = colors[b];
                colors[b] = Color.FromArgb(255, color);
            }
        }
    }
}
