/*
 * Derives count colors from the workbook theme for a table or chart style. The value style % 8
 * picks a scheme: 0 and 3 to 7 use a single accent color, 1 uses six tints of dk1, and other
 * schemes use all six accents. BuildVariants fills the list with shaded and then tinted variants
 * of the base colors. Null comes back when count is not positive or the scheme does not match the
 * number of base colors.
 */
using System;
using System.Drawing;

internal class ThemeColorVariants
{
	internal static Color[] GenerateColorVariants(Workbook2 workbook, int style, int count)
	{
		if (count <= 0)
		{
			return null;
		}
		// Slots 0 to 5 hold accent1 to accent6.
		Color[] accents = new Color[6];
		for (int i = 1; i < 7; i++)
		{
			accents[i - 1] = workbook.theme.GetColor("accent" + i.ToString());
		}
		int scheme = style % 8;
		Color[] result;
		switch (scheme)
		{
		case 0:
			result = BuildVariants(new Color[1] { accents[5] }, scheme, count);
			break;
		case 3:
			result = BuildVariants(new Color[1] { accents[0] }, scheme, count);
			break;
		case 4:
			result = BuildVariants(new Color[1] { accents[1] }, scheme, count);
			break;
		case 5:
			result = BuildVariants(new Color[1] { accents[2] }, scheme, count);
			break;
		case 6:
			result = BuildVariants(new Color[1] { accents[3] }, scheme, count);
			break;
		case 7:
			result = BuildVariants(new Color[1] { accents[4] }, scheme, count);
			break;
		case 1:
		{
			Color dark = workbook.theme.GetColor("dk1");
			// Style 41 uses a tint table that differs from the one used by the other scheme-1
			// styles in its first and fourth entries.
			if (style == 41)
			{
				double[] tints = new double[6] { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };
				for (int j = 0; j < 6; j++)
				{
					accents[j] = ColorTransform.ApplyTint(dark, tints[j]);
				}
				return BuildVariants(accents, scheme, count);
			}
			double[] grayTints = new double[6] { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };
			for (int k = 0; k < 6; k++)
			{
				accents[k] = ColorTransform.ApplyTint(dark, grayTints[k]);
			}
			result = BuildVariants(accents, scheme, count);
			break;
		}
		default:
			result = BuildVariants(accents, scheme, count);
			break;
		}
		// Every returned color is made fully opaque.
		MakeOpaque(result);
		return result;
	}

	private static Color[] BuildVariants(Color[] baseColors, int scheme, int count)
	{
		Color[] result = new Color[count];
		int filled = 0;
		// Accepted inputs are six base colors with scheme 1 or 2, or one base color with scheme 0
		// or above 2; any other combination returns null.
		if (((scheme != 1 && scheme != 2) || baseColors.Length != 6) && ((scheme != 0 && scheme <= 2) || baseColors.Length != 1))
		{
			return null;
		}
		if (baseColors.Length == 6)
		{
			// With six base colors and fewer than six requested, the first count base colors are
			// returned unchanged.
			if (count < baseColors.Length)
			{
				for (; filled < count; filled++)
				{
					result[filled] = baseColors[filled];
				}
				return result;
			}
		}
		else if (scheme > 2 && count == 1)
		{
			result[0] = baseColors[0];
			return result;
		}
		int groups = 1;
		// A single base color gives one group per output color. Six colors give count/6+1 groups
		// of up to six, so count 14 gives 3 groups.
		groups = ((baseColors.Length != 6) ? count : (count / 6 + 1));
		// The first half of the groups, rounded up, are shades. For 3 groups, 3/2+0.5 = 2 shade
		// groups; for 4 groups, 2.5 truncates to 2.
		int shadeGroups = (int)((double)groups / 2.0 + 0.5);
		int step = 1;
		for (; step < shadeGroups + 1; step++)
		{
			if (filled >= count)
			{
				break;
			}
			// The shade rises with step: for 3 groups, step 1 gives floor(30+140/4)/100 = 0.65,
			// and step 2 gives floor(30+70)/100 = 1.0.
			double shade = (double)(int)Math.Floor(30.0 + 140.0 * (double)step / ((double)groups + 1.0)) / 100.0;
			if (baseColors.Length == 6)
			{
				for (int j = 0; j < 6 && filled < count; j++)
				{
					Color color = ColorTransform.ApplyShade(baseColors[j], shade);
					result[filled] = color;
					filled++;
				}
			}
			else
			{
				Color color2 = ColorTransform.ApplyShade(baseColors[0], shade);
				result[filled] = color2;
				filled++;
			}
		}
		// Step continues from where the shade loop stopped. For 3 groups, step 3 gives
		// ceil(170-105)/100 = 0.65, so count 14 yields six shades at 0.65, six at 1.0 and two
		// tints at 0.65.
		for (; step < groups + 1; step++)
		{
			if (filled >= count)
			{
				break;
			}
			double tint = (double)(int)Math.Ceiling(170.0 - 140.0 * (double)step / ((double)groups + 1.0)) / 100.0;
			if (baseColors.Length == 6)
			{
				for (int l = 0; l < 6 && filled < count; l++)
				{
					Color color3 = ColorTransform.ApplyTint(baseColors[l], tint);
					result[filled] = color3;
					filled++;
				}
			}
			else
			{
				Color color4 = ColorTransform.ApplyTint(baseColors[0], tint);
				result[filled] = color4;
				filled++;
			}
		}
		return result;
	}

	private static void MakeOpaque(Color[] colors)
	{
		if (colors != null)
		{
			for (int i = 0; i < colors.Length; i++)
			{
				Color color = colors[i];
				// Alpha is forced to 255 while red, green and blue are kept.
				colors[i] = Color.FromArgb(255, color);
			}
		}
	}
}
