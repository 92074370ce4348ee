/*
 * Produces count chart colours for a chart style. ᜀ reads six base colours from book.okp, picks
 * one or all six by chartStyle % 8, and hands them to ExpandColors to spread over count entries.
 * MakeOpaque then sets each colour's alpha to 255. Every colour beyond the base set comes from
 * sg.hxq or sg.hxp at a computed ratio.
 */
using System;
using System.Linq;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class sprᭃ
{
    /// <summary>
    /// Returns null when count is zero or negative, or when ExpandColors returns null.
    /// </summary>
    internal static Color[] ᜀ(asb book, int chartStyle, int count)
    {
        if (count <= 0)
        {
            return null;
        }

        Color[] baseColors = new Color[6];
        // Keys are the same prefix followed by 1 through 6, stored at indexes 0 through 5.
        for (int number = 1; number < 7; number++)
        {
            baseColors[number - 1] = book.okp.ᜀ(string.Concat(RecordTableEnumerator.b(">i", 9), number));
        }

        // A negative chartStyle gives a negative remainder. That case falls to default, and
        // ExpandColors then returns null.
        int style = chartStyle % 8;
        Color[] result;
        switch (style)
        {
            case 0:
                result = ExpandColors(new Color[] { baseColors[5] }, style, count);
                break;
            case 1:
                {
                    Color baseColor = book.okp.ᜀ(RecordTableEnumerator.b(">i", 9));
                    // Only chartStyle 41 takes this branch; for example, 9 % 8 is also 1 but uses
                    // the ratios below.
                    if (chartStyle == 41)
                    {
                        double[] shades = new double[] { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };
                        for (int index = 0; index < 6; index++)
                        {
                            baseColors[index] = sg.hxp(baseColor, shades[index]);
                        }
                        return ExpandColors(baseColors, style, count);
                    }

                    double[] tints = new double[] { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };
                    for (int index = 0; index < 6; index++)
                    {
                        baseColors[index] = sg.hxp(baseColor, tints[index]);
                    }
                    result = ExpandColors(baseColors, style, count);
                    break;
                }
            case 2:
                result = ExpandColors(baseColors, style, count);
                break;
            case 3:
                result = ExpandColors(new Color[] { baseColors[0] }, style, count);
                break;
            case 4:
                result = ExpandColors(new Color[] { baseColors[1] }, style, count);
                break;
            case 5:
                result = ExpandColors(new Color[] { baseColors[2] }, style, count);
                break;
            case 6:
                result = ExpandColors(new Color[] { baseColors[3] }, style, count);
                break;
            case 7:
                result = ExpandColors(new Color[] { baseColors[4] }, style, count);
                break;
            default:
                result = ExpandColors(baseColors, style, count);
                break;
        }

        MakeOpaque(result);
        return result;
    }

    /// <summary>
    /// Accepts exactly six colours for style 1 or 2, and exactly one for style 0 or above 2; any
    /// other mix returns null.
    /// </summary>
    private static Color[] ExpandColors(Color[] baseColors, int style, int count)
    {
        Color[] result = new Color[count];
        int index = 0;

        if (style == 1 || style == 2)
        {
            if (baseColors.Length != 6)
            {
                return null;
            }
        }
        else if (style == 0 || style > 2)
        {
            if (baseColors.Length != 1)
            {
                return null;
            }
        }
        else
        {
            return null;
        }

        if (baseColors.Length == 6)
        {
            // With fewer requests than base colours, the first count base colours are returned
            // unchanged.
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
            result[0] = baseColors[0];
            return result;
        }

        // Each level yields one pass over the base set. For six colours and count 14: levels = 3
        // and half = 2, so two sg.hxq passes fill 12 entries and one sg.hxp pass fills 2.
        int levels = baseColors.Length == 6 ? count / 6 + 1 : count;
        int half = (int)(levels / 2.0 + 0.5);
        int step = 1;

        for (; step < half + 1 && index < count; step++)
        {
            // The ratio rises with step. With levels 3, step 1 gives floor(65)/100 = 0.65 and step
            // 2 gives 1.00.
            double darkRatio = Math.Floor(30.0 + 140.0 * step / (levels + 1.0)) / 100.0;
            if (baseColors.Length != 6)
            {
                result[index] = sg.hxq(baseColors[0], darkRatio);
                index++;
            }
            else
            {
                for (int colorIndex = 0; colorIndex < 6 && index < count; colorIndex++)
                {
                    result[index] = sg.hxq(baseColors[colorIndex], darkRatio);
                    index++;
                }
            }
        }

        // Continues from the step where the first loop stopped, so sg.hxp ratios fall from there.
        // With levels 3, step 3 gives ceil(65)/100 = 0.65.
        for (; step < levels + 1 && index < count; step++)
        {
            double lightRatio = Math.Ceiling(170.0 - 140.0 * step / (levels + 1.0)) / 100.0;
            if (baseColors.Length != 6)
            {
                result[index] = sg.hxp(baseColors[0], lightRatio);
                index++;
            }
            else
            {
                for (int colorIndex = 0; colorIndex < 6 && index < count; colorIndex++)
                {
                    result[index] = sg.hxp(baseColors[colorIndex], lightRatio);
                    index++;
                }
            }
        }

        return result;
    }

    private static void MakeOpaque(Color[] colors)
    {
        if (colors == null)
        {
            return;
        }
        for (int index = 0; index < colors.Length; index++)
        {
            Color color = colors[index];
            // Keeps the RGB channels and replaces only the alpha.
            colors[index] = Color.FromArgb(255, color);
        }
    }
}
