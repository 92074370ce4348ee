/*
 * Builds a palette of count colors from six colors fetched by bbnf under the names Accent1 to
 * Accent6, or from LightenLinear tints of BackgroundColor, chosen by style modulo 8. ExpandPalette
 * turns one color or a set of six into a ScaleLinear run and then a LightenLinear run until count
 * slots are filled. MakeOpaque then sets alpha to 255 on each entry.
 */
using System;
using System.Drawing;

internal class PaletteBuilder
{
	internal static Color[] GeneratePalette(WorkbookContext3 context, int style, int count)
	{
		// A non-positive count yields null, not an empty array.
		if (count <= 0)
		{
			return null;
		}
		Color[] accents = new Color[6];
		for (int index = 1; index < 7; index++)
		{
			accents[index - 1] = context.afnz.bbnf("Accent" + index);
		}
		// A negative style gives a negative remainder that lands in default, and ExpandPalette
		// returns null for negative variants.
		int variant = style % 8;
		Color[] palette;
		switch (variant)
		{
		case 0:
			palette = ExpandPalette(new Color[1] { accents[5] }, variant, count);
			break;
		case 1:
		{
			Color baseColor = context.afnz.bbnf("BackgroundColor");
			// Style 41 is the one case-1 style (41 % 8 == 1) with different first and fourth
			// factors.
			if (style == 41)
			{
				double[] darkFactors = new double[6];
				darkFactors[0] = 0.05;
				darkFactors[1] = 0.55;
				darkFactors[2] = 0.78;
				darkFactors[3] = 0.15;
				darkFactors[4] = 0.7;
				darkFactors[5] = 0.3;
				for (int i = 0; i < 6; i++)
				{
					accents[i] = ColorAdjustments.LightenLinear(baseColor, darkFactors[i]);
				}
				return ExpandPalette(accents, variant, count);
			}
			double[] factors = new double[6];
			factors[0] = 0.88;
			factors[1] = 0.55;
			factors[2] = 0.78;
			factors[3] = 0.92;
			factors[4] = 0.7;
			factors[5] = 0.3;
			for (int i = 0; i < 6; i++)
			{
				accents[i] = ColorAdjustments.LightenLinear(baseColor, factors[i]);
			}
			palette = ExpandPalette(accents, variant, count);
			break;
		}
		case 2:
			palette = ExpandPalette(accents, variant, count);
			break;
		case 3:
			palette = ExpandPalette(new Color[1] { accents[0] }, variant, count);
			break;
		case 4:
			palette = ExpandPalette(new Color[1] { accents[1] }, variant, count);
			break;
		case 5:
			palette = ExpandPalette(new Color[1] { accents[2] }, variant, count);
			break;
		case 6:
			palette = ExpandPalette(new Color[1] { accents[3] }, variant, count);
			break;
		case 7:
			palette = ExpandPalette(new Color[1] { accents[4] }, variant, count);
			break;
		default:
			palette = ExpandPalette(accents, variant, count);
			break;
		}
		MakeOpaque(palette);
		return palette;
	}

	private static Color[] ExpandPalette(Color[] source, int variant, int count)
	{
		Color[] result = new Color[count];
		int filled = 0;
		// Variants 1 and 2 require exactly six source colors, and other non-negative variants
		// require exactly one.
		bool supported = (variant == 1 || variant == 2) ? source.Length == 6 : (variant >= 0 && source.Length == 1);
		if (!supported)
		{
			return null;
		}
		if (source.Length == 6)
		{
			// Fewer than six requested colors are copied unmodified from the source.
			if (count < source.Length)
			{
				for (; filled < count; filled++)
				{
					result[filled] = source[filled];
				}
				return result;
			}
		}
		else if (variant > 2 && count == 1)
		{
			// Variant 0 skips this shortcut and still shades its single color, with factor 1.0.
			result[0] = source[0];
			return result;
		}
		// Example: six sources and count 14 give steps 3 and half 2, so the factors are 0.65, then
		// 1.0, then lighten 0.65, cut off at 14 of 18 slots.
		int steps = (source.Length == 6) ? (count / 6 + 1) : count;
		int half = (int)((double)steps / 2.0 + 0.5);
		int step = 1;
		for (; step <= half; step++)
		{
			if (filled >= count)
			{
				break;
			}
			double darken = Math.Floor(30.0 + 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
			if (source.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					if (filled >= count)
					{
						break;
					}
					result[filled] = ColorAdjustments.ScaleLinear(source[i], darken);
					filled++;
				}
			}
			else
			{
				result[filled] = ColorAdjustments.ScaleLinear(source[0], darken);
				filled++;
			}
		}
		// Step keeps its value from the first run, so lighten factors continue from half+1 and
		// fall toward 0.30.
		for (; step <= steps; step++)
		{
			if (filled >= count)
			{
				break;
			}
			double lighten = Math.Ceiling(170.0 - 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
			if (source.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					if (filled >= count)
					{
						break;
					}
					result[filled] = ColorAdjustments.LightenLinear(source[i], lighten);
					filled++;
				}
			}
			else
			{
				result[filled] = ColorAdjustments.LightenLinear(source[0], lighten);
				filled++;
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
		for (int i = 0; i < colors.Length; i++)
		{
			Color color = colors[i];
			colors[i] = Color.FromArgb(255, color);
		}
	}
}
