/*
 * Holds a twelve-slot palette of opaque colors, seeded from fixed hex defaults and optionally
 * replaced by a supplied theme, and derives shade series from its accent slots. Named keys map to
 * slot indices. BuildGradient picks one or six base colors by accent number and passes them to
 * BuildShades, which steps a weight across the requested count. Darkening scales each channel in
 * linear light and lightening blends toward white in linear light, both through the sRGB transfer
 * curve.
 */
using System;
using System.Drawing;
using System.Globalization;

internal class ColorPalette
{
	private Color[] colors = new Color[12];

	public ColorPalette()
	{
		Reset();
	}

	private void Reset()
	{
		for (int i = 0; i < colors.Length; i++)
		{
			// Slot i always gets the same fixed default, so Reset and FillPalette share this
			// per-index mapping.
			colors[i] = Init(i);
		}
	}

	private Color Init(int indx)
	{
		switch (indx)
		{
		case 0:
			return Init("8F7A6F");
		case 1:
			return Init("92633E");
		case 2:
			return Init("500050");
		case 3:
			return Init("0F0921");
		case 4:
			return Init("0F3821");
		case 5:
			return Init("954F72");
		case 6:
			return Init("3F2319");
		case 7:
			return Init("4EA72E");
		case 8:
			return Init("895504");
		case 9:
			return Init("640064");
		case 10:
			return Init("CC9900");
		case 11:
			return Init("0F3F35");
		default:
			return Init("8F7A6F");
		}
	}

	/// <summary>
	/// Returns the backing array itself, so writes by a caller change this palette.
	/// </summary>
	internal Color[] GetColors()
	{
		return colors;
	}

	private static Color Init(string hexString)
	{
		// A six-digit hex value leaves the top byte zero, so FromArgb yields alpha 0; the next
		// step forces alpha to 255.
		int argb = int.Parse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		Color color = Color.FromArgb(argb);
		return Color.FromArgb(255, color);
	}

	public void FillPalette(Color[] theme)
	{
		// A null or empty theme leaves the current colors untouched instead of resetting them.
		if (theme == null || theme.Length == 0)
		{
			return;
		}
		int i = 0;
		for (; i < theme.Length && i < colors.Length; i++)
		{
			// Color.Empty entries fall back to that slot's default. Theme entries past index 11
			// are ignored.
			if (theme[i] != Color.Empty)
			{
				colors[i] = Color.FromArgb(255, theme[i].R, theme[i].G, theme[i].B);
			}
			else
			{
				colors[i] = Init(i);
			}
		}
		// Slots the theme does not reach are reset to defaults, so nothing from an earlier theme
		// is left over.
		for (; i < colors.Length; i++)
		{
			colors[i] = Init(i);
		}
	}

	internal Color GetColorByName(string key)
	{
		int num = GetIndex(key);
		return colors[num];
	}

	private int GetIndex(string key)
	{
		// Any unknown key falls through to 11, the same slot as "lt1", so GetColorByName never
		// indexes out of range.
		return key switch
		{
			"a" => 0, 
			"dk2" => 1, 
			"lt2" => 2, 
			"b" => 3, 
			"accent1" => 4, 
			"accent2" => 5, 
			"accent3" => 6, 
			"accent4" => 7, 
			"accent5" => 8, 
			"accent6" => 9, 
			"h" => 10, 
			"lt1" => 11, 
			_ => 11, 
		};
	}

	public Color[] BuildGradient(int accent, int colorLayer)
	{
		// A count of zero or less yields null, which NormalizeAlpha also tolerates.
		if (colorLayer <= 0)
		{
			return null;
		}
		Color[] array = new Color[6];
		for (int i = 1; i < 7; i++)
		{
			// Collects accent1 through accent6, which are slots 4 to 9.
			array[i - 1] = GetColorByName("accent" + i);
		}
		// A remainder of 2 falls to the default branch and uses all six accents. A negative accent
		// gives a negative remainder, which BuildShades rejects with null.
		int num = accent % 8;
		Color[] result;
		switch (num)
		{
		case 0:
		{
			Color[] color1 = new Color[1] { array[5] };
			result = BuildShades(color1, num, colorLayer);
			break;
		}
		case 1:
		{
			Color color2 = GetColorByName("accent1");
			if (accent == 41)
			{
				double[] array5 = new double[6] { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };
				for (int k = 0; k < 6; k++)
				{
					array[k] = AdjustBrightness(color2, array5[k]);
				}
				return BuildShades(array, num, colorLayer);
			}
			// Each weight blends accent1 toward white, for example 0.3 keeps 30% of the linear
			// value and adds 0.7.
			double[] array6 = new double[6] { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };
			for (int l = 0; l < 6; l++)
			{
				array[l] = AdjustBrightness(color2, array6[l]);
			}
			result = BuildShades(array, num, colorLayer);
			break;
		}
		case 3:
		{
			Color[] color3 = new Color[1] { array[0] };
			result = BuildShades(color3, num, colorLayer);
			break;
		}
		case 4:
		{
			Color[] color4 = new Color[1] { array[1] };
			result = BuildShades(color4, num, colorLayer);
			break;
		}
		case 5:
		{
			Color[] color5 = new Color[1] { array[2] };
			result = BuildShades(color5, num, colorLayer);
			break;
		}
		case 6:
		{
			Color[] color6 = new Color[1] { array[3] };
			result = BuildShades(color6, num, colorLayer);
			break;
		}
		case 7:
		{
			Color[] color7 = new Color[1] { array[4] };
			result = BuildShades(color7, num, colorLayer);
			break;
		}
		default:
			result = BuildShades(array, num, colorLayer);
			break;
		}
		NormalizeAlpha(result);
		return result;
	}

	private Color[] BuildShades(Color[] baseColors, int mode, int count)
	{
		Color[] array = new Color[count];
		int index = 0;
		// Six base colors are accepted only for modes 1 and 2; one base color only for mode 0 or a
		// mode above 2. Anything else returns null.
		if (!((mode == 1 || mode == 2) && baseColors.Length == 6))
		{
			if ((mode != 0 && mode <= 2) || baseColors.Length != 1)
			{
				return null;
			}
		}
		if (baseColors.Length == 6)
		{
			if (count < baseColors.Length)
			{
				for (; index < count; index++)
				{
					array[index] = baseColors[index];
				}
				return array;
			}
		}
		else if (mode > 2 && count == 1)
		{
			array[0] = baseColors[0];
			return array;
		}
		// With six bases each step emits up to six colors, so for a count of 12 there are 12/6+1 =
		// 3 steps.
		int steps = (baseColors.Length == 6) ? (count / 6 + 1) : count;
		// The first half of the steps darkens and the rest lightens. For count 4 on one base there
		// are 4 steps and a half of 2.
		int half = (int)(steps / 2.0 + 0.5);
		int step = 1;
		for (; step < half + 1 && index < count; step++)
		{
			// For 4 steps this gives floor(30+28)/100 = 0.58, then 0.86.
			double weight = Math.Floor(30.0 + 140.0 * step / (steps + 1.0)) / 100.0;
			if (baseColors.Length != 6)
			{
				array[index] = ShiftLuminance(baseColors[0], weight);
				index++;
				continue;
			}
			for (int k = 0; k < 6 && index < count; k++)
			{
				array[index] = ShiftLuminance(baseColors[k], weight);
				index++;
			}
		}
		for (; step < steps + 1 && index < count; step++)
		{
			// Mirrors the first loop, so 4 steps continue with ceil(170-84)/100 = 0.86, then 0.58.
			double weight = Math.Ceiling(170.0 - 140.0 * step / (steps + 1.0)) / 100.0;
			if (baseColors.Length != 6)
			{
				array[index] = AdjustBrightness(baseColors[0], weight);
				index++;
				continue;
			}
			for (int k = 0; k < 6 && index < count; k++)
			{
				array[index] = AdjustBrightness(baseColors[k], weight);
				index++;
			}
		}
		return array;
	}

	internal Color AdjustBrightness(Color color, double weight)
	{
		int[] array = new int[3] { color.R, color.G, color.B };
		for (int i = 0; i < 3; i++)
		{
			double component = Getcomponent(array[i]);
			double num = component * (1.0 + (1.0 - weight));
			if (weight > 0.0)
			{
				// With weight above zero this moves the linear value toward 1: weight 1 leaves it
				// unchanged, and weight 0.5 turns 0 into 0.5, which encodes back to 188.
				num = component * (1.0 - (1.0 - weight)) + (1.0 - weight);
			}
			array[i] = Get(num);
		}
		return Color.FromArgb(array[0], array[1], array[2]);
	}

	internal Color ShiftLuminance(Color color, double weight)
	{
		int[] array = new int[3] { color.R, color.G, color.B };
		for (int i = 0; i < 3; i++)
		{
			double num = Getcomponent(array[i]);
			// Scales the linear value, so weight 0.5 on 255 gives 0.5, which encodes to 188 rather
			// than 128.
			num *= weight;
			if (num < 0.0)
			{
				num = 0.0;
			}
			else if (num > 1.0)
			{
				num = 1.0;
			}
			array[i] = Get(num);
		}
		return Color.FromArgb(array[0], array[1], array[2]);
	}

	private double Getcomponent(int component)
	{
		// Converts an sRGB byte to linear light with the standard piecewise curve.
		double normalized = (double)component / 255.0;
		double result = 0.0;
		if (normalized > 0.0)
		{
			if (normalized <= 0.04045)
			{
				return normalized / 12.92;
			}
			if (normalized <= 1.0)
			{
				return Math.Pow((normalized + 0.055) / 1.055, 2.4);
			}
			return 1.0;
		}
		return result;
	}

	private int Get(double component)
	{
		double num = 0.0;
		if (component > 0.0)
		{
			if (component <= 0.0031308)
			{
				num = component * 12.92;
			}
			else if (component < 1.0)
			{
				num = 1.055 * Math.Pow(component, 0.4166666666666667) - 0.055;
			}
			else
			{
				num = 1.0;
			}
		}
		// Inverse curve back to an sRGB byte, with midpoints rounded away from zero.
		return (int)Math.Round(num * 255.0, 0, MidpointRounding.AwayFromZero);
	}

	private void NormalizeAlpha(Color[] palette)
	{
		if (palette != null)
		{
			for (int i = 0; i < palette.Length; i++)
			{
				Color color = palette[i];
				// Sets alpha to 255 on every entry, in place.
				palette[i] = Color.FromArgb(255, color);
			}
		}
	}

	/// <summary>
	/// The numbered accessors read fixed slots directly, and GetFirstColor and GetPrimaryColor both
	/// return slot 0.
	/// </summary>
	internal Color GetFirstColor()
	{
		return colors[0];
	}

	internal Color GetPrimaryColor()
	{
		return colors[0];
	}

	internal Color GetSecondColor()
	{
		return colors[1];
	}

	internal Color GetSecondColorCopy()
	{
		return colors[1];
	}

	internal Color GetThirdColor()
	{
		return colors[2];
	}

	internal Color GetThirdColorCopy()
	{
		return colors[2];
	}

	internal Color GetFourthColor()
	{
		return colors[3];
	}

	internal Color GetFourthColorCopy()
	{
		return colors[3];
	}

	internal Color GetFifthColor()
	{
		return colors[4];
	}

	internal Color GetSixthColor()
	{
		return colors[5];
	}

	internal Color GetSeventhColor()
	{
		return colors[6];
	}

	internal Color GetEighthColor()
	{
		return colors[7];
	}

	internal Color GetNinthColor()
	{
		return colors[8];
	}

	internal Color GetTenthColor()
	{
		return colors[9];
	}

	internal Color GetEleventhColor()
	{
		return colors[10];
	}

	internal Color GetTwelfthColor()
	{
		return colors[11];
	}
}
