/*
 * Keeps a base color and a set of integer adjustment settings, each stored in a numbered slot of
 * the ElementSnapshot base through method_14 and read back through method_13, and derives an
 * adjusted color from them. Reading AdjustedColor runs the base Color through ApplyAdjustments,
 * which applies each adjustment whose slot passes method_21 in a fixed order: alpha, gamma,
 * brightness, saturation, red scale, red offset, blue shift, contrast, luminance scale, then
 * luminance shift. Each step works on the previous step's output, so reordering changes the
 * result. Adjustment settings are read as fractions of 100000, so 50000 means 0.5. GetDefaultValue
 * supplies each slot's default, and ResetDefaults finds the slots by reflection.
 */
using System;
using System.Drawing;
using System.Reflection;

internal class ColorAdjustment : ElementSnapshot
{
	private double opacity;

	private double fade;

	private double tint;

	private const double Scale = 100000.0;

	public static readonly ColorAdjustment Default;

	/// <summary>
	/// Slot numbers used as keys for the base storage; ResetDefaults reflects over every non-public
	/// static int field, so any new field of that kind is treated as a slot too.
	/// </summary>
	internal const int ColorSlot = 0;

	internal const int LabelSlot = 1;

	internal const int ModeSlot = 2;

	internal const int AlphaSlot = 3;

	internal const int GammaSlot = 4;

	internal const int BrightnessSlot = 5;

	internal const int SaturationSlot = 6;

	internal const int RedScaleSlot = 7;

	internal const int RedOffsetSlot = 8;

	internal const int BlueShiftSlot = 9;

	internal const int ContrastSlot = 10;

	internal const int LuminanceScaleSlot = 11;

	internal const int LuminanceShiftSlot = 12;

	public double Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = spr㾐.ᜁ(value, 0.0, 1.0);
		}
	}

	public double Tint
	{
		get
		{
			return tint;
		}
		set
		{
			tint = spr㾐.ᜁ(value, 0.0, 1.0);
		}
	}

	public double Fade
	{
		get
		{
			return fade;
		}
		set
		{
			fade = spr㾐.ᜁ(value, 0.0, 1.0);
		}
	}

	/// <summary>
	/// Clears dictionary_1 when present, then calls method_52 for each slot constant that has a key
	/// in method_8().
	/// </summary>
	internal override void ResetDefaults()
	{
		if (dictionary_1 != null)
		{
			dictionary_1.Clear();
		}
		FieldInfo[] fields = typeof(ColorAdjustment).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
		foreach (FieldInfo fieldInfo in fields)
		{
			// Only int fields are slot numbers; the double Scale constant is skipped here.
			if (fieldInfo.FieldType != typeof(int))
			{
				continue;
			}
			int slot = (int)fieldInfo.GetValue(fieldInfo.FieldType);
			if (method_8().ContainsKey(slot))
			{
				method_52(slot);
			}
		}
	}

	/// <summary>
	/// Same reference returns true early; the exact type test means subclass instances never
	/// compare equal, and the typed overload decides the remaining cases.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (this == obj)
		{
			return true;
		}
		if (obj.GetType() != typeof(ColorAdjustment))
		{
			return false;
		}
		return Equals((ColorAdjustment)obj);
	}

	/// <summary>
	/// Slot 0 defaults to Color.Empty, 1 to an empty string, 2 to ColorMode2.const_0, and 3 to 12
	/// to a boxed int 0, which the (int) casts in the getters need; any other slot throws
	/// NotImplementedException.
	/// </summary>
	protected override object GetDefaultValue(int slot)
	{
		switch (slot)
		{
		default:
			throw new NotImplementedException();
		case 0:
			return Color.Empty;
		case 1:
			return string.Empty;
		case 2:
			return ColorMode2.const_0;
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
			return 0;
		}
	}

	internal ColorAdjustment(EffectHost host, int index)
		: base(host, index)
	{
	}

	/// <summary>
	/// The parameterless constructor stores slot 0 explicitly rather than relying on its default.
	/// </summary>
	internal ColorAdjustment()
	{
		method_14(0, Color.Empty);
	}

	internal Color Color
	{
		get
		{
			return (Color)method_13(0);
		}
		set
		{
			method_14(0, value);
		}
	}

	/// <summary>
	/// Recomputed on every read; nothing is cached.
	/// </summary>
	internal Color AdjustedColor
	{
		get
		{
			return ApplyAdjustments(Color);
		}
	}

	internal string Label
	{
		get
		{
			return (string)method_13(1);
		}
		set
		{
			method_14(1, value);
		}
	}

	internal ColorMode2 Mode
	{
		get
		{
			return (ColorMode2)method_13(2);
		}
		set
		{
			method_14(2, value);
		}
	}

	internal int Alpha
	{
		get
		{
			return (int)method_13(3);
		}
		set
		{
			method_14(3, value);
		}
	}

	internal int Gamma
	{
		get
		{
			return (int)method_13(4);
		}
		set
		{
			method_14(4, value);
		}
	}

	internal int Saturation
	{
		get
		{
			return (int)method_13(6);
		}
		set
		{
			method_14(6, value);
		}
	}

	internal int Brightness
	{
		get
		{
			return (int)method_13(5);
		}
		set
		{
			method_14(5, value);
		}
	}

	internal int RedScale
	{
		get
		{
			return (int)method_13(7);
		}
		set
		{
			method_14(7, value);
		}
	}

	internal int RedOffset
	{
		get
		{
			return (int)method_13(8);
		}
		set
		{
			method_14(8, value);
		}
	}

	internal int BlueShift
	{
		get
		{
			return (int)method_13(9);
		}
		set
		{
			method_14(9, value);
		}
	}

	internal int Contrast
	{
		get
		{
			return (int)method_13(ContrastSlot);
		}
		set
		{
			method_14(ContrastSlot, value);
		}
	}

	internal int LuminanceScale
	{
		get
		{
			return (int)method_13(LuminanceScaleSlot);
		}
		set
		{
			method_14(LuminanceScaleSlot, value);
		}
	}

	internal int LuminanceShift
	{
		get
		{
			return (int)method_13(LuminanceShiftSlot);
		}
		set
		{
			method_14(LuminanceShiftSlot, value);
		}
	}

	private Color ApplyAdjustments(Color color)
	{
		Color result = color;
		if (method_21(3))
		{
			result = ApplyAlpha(result);
		}
		if (method_21(4))
		{
			result = ApplyGamma(result);
		}
		if (method_21(5))
		{
			result = ApplyBrightness(result);
		}
		if (method_21(6))
		{
			result = ApplySaturation(result);
		}
		if (method_21(7))
		{
			result = ApplyRedScale(result);
		}
		if (method_21(8))
		{
			result = ApplyRedOffset(result);
		}
		if (method_21(9))
		{
			result = ApplyBlueShift(result);
		}
		if (method_21(ContrastSlot))
		{
			result = ApplyContrast(result);
		}
		if (method_21(LuminanceScaleSlot))
		{
			result = ApplyLuminanceScale(result);
		}
		if (method_21(LuminanceShiftSlot))
		{
			result = ApplyLuminanceShift(result);
		}
		return result;
	}

	/// <summary>
	/// Converts RGB to HSL, multiplies lightness by LuminanceScale/100000 and converts back,
	/// keeping alpha. Example: gray (128,128,128) with 50000 has lightness 0.502, which becomes
	/// 0.251, giving (64,64,64).
	/// </summary>
	private Color ApplyLuminanceScale(Color color)
	{
		double red = (double)(int)color.R / 255.0;
		double green = (double)(int)color.G / 255.0;
		double blue = (double)(int)color.B / 255.0;
		double max = Math.Max(Math.Max(red, green), blue);
		double min = Math.Min(Math.Min(red, green), blue);
		double mid = (max + min) / 2.0;
		double lightness = mid;
		// Hue and saturation start at mid only as placeholders; both branches below overwrite
		// them.
		double hue = mid;
		double saturation = mid;
		if (max == min)
		{
			hue = 0.0;
			saturation = 0.0;
		}
		else
		{
			double delta = max - min;
			saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
			// Hue sector by dominant channel: red adds 6 when green is below blue so hue stays
			// non-negative, green adds 2 and blue adds 4; dividing by 6 below maps it to 0..1.
			hue = ((!(red == max)) ? ((!(green == max)) ? ((!(blue == max)) ? 0.0 : ((red - green) / delta + 4.0)) : ((blue - red) / delta + 2.0)) : ((green - blue) / delta + (double)((!(green < blue)) ? 0 : 6)));
		}
		hue /= 6.0;
		lightness *= (double)LuminanceScale / 100000.0;
		if (lightness == 0.0)
		{
			red = (green = (blue = 0.0));
		}
		else if (saturation == 0.0)
		{
			red = (green = (blue = lightness));
		}
		else
		{
			// p and q bound the channel range for this lightness; red and blue sample the hue a
			// third of the circle ahead and behind.
			double q = ((lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation));
			double p = 2.0 * lightness - q;
			red = ColorAdjustment.HueToRgb(p, q, hue + 0.3333333333333333);
			green = ColorAdjustment.HueToRgb(p, q, hue);
			blue = ColorAdjustment.HueToRgb(p, q, hue - 0.3333333333333333);
		}
		return Color.FromArgb(color.A, (int)Math.Round(255.0 * red), (int)Math.Round(255.0 * green), (int)Math.Round(255.0 * blue));
	}

	private Color ApplyLuminanceShift(Color color)
	{
		double red = (double)(int)color.R / 255.0;
		double green = (double)(int)color.G / 255.0;
		double blue = (double)(int)color.B / 255.0;
		double max = Math.Max(Math.Max(red, green), blue);
		double min = Math.Min(Math.Min(red, green), blue);
		double mid = (max + min) / 2.0;
		double lightness = mid;
		double hue = mid;
		double saturation = mid;
		if (max == min)
		{
			hue = 0.0;
			saturation = 0.0;
		}
		else
		{
			double delta = max - min;
			saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
			hue = ((!(red == max)) ? ((!(green == max)) ? ((!(blue == max)) ? 0.0 : ((red - green) / delta + 4.0)) : ((blue - red) / delta + 2.0)) : ((green - blue) / delta + (double)((!(green < blue)) ? 0 : 6)));
		}
		hue /= 6.0;
		// Adds the shift and caps at 1.0. Example: lightness 0.9 plus 20000 (0.2) caps to 1.0,
		// making q and p both 1 and the result white.
		lightness = Math.Min(lightness + (double)LuminanceShift / 100000.0, 1.0);
		if (lightness == 0.0)
		{
			red = (green = (blue = 0.0));
		}
		else if (saturation == 0.0)
		{
			red = (green = (blue = lightness));
		}
		else
		{
			double q = ((lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation));
			double p = 2.0 * lightness - q;
			red = ColorAdjustment.HueToRgb(p, q, hue + 0.3333333333333333);
			green = ColorAdjustment.HueToRgb(p, q, hue);
			blue = ColorAdjustment.HueToRgb(p, q, hue - 0.3333333333333333);
		}
		return Color.FromArgb(color.A, (int)Math.Round(255.0 * red), (int)Math.Round(255.0 * green), (int)Math.Round(255.0 * blue));
	}

	/// <summary>
	/// Wraps t once into 0..1, then ramps from p up to q below 1/6, holds q until 1/2, ramps back
	/// down until 2/3 and returns p beyond. Example: p 0.2, q 0.8, t 0.1 gives 0.2 + 0.6 × 6 × 0.1
	/// = 0.56.
	/// </summary>
	private static double HueToRgb(double p, double q, double t)
	{
		if (t < 0.0)
		{
			t += 1.0;
		}
		if (t > 1.0)
		{
			t -= 1.0;
		}
		if (t < 0.16666666666666666)
		{
			return p + (q - p) * 6.0 * t;
		}
		if (t < 0.5)
		{
			return q;
		}
		if (t < 0.6666666666666666)
		{
			return p + (q - p) * (0.6666666666666666 - t) * 6.0;
		}
		return p;
	}

	private Color ApplyBlueShift(Color color)
	{
		return color;
	}

	private Color ApplyRedOffset(Color color)
	{
		// Adds 255 × RedOffset/100000 to red after passing it through spr㾐.ᜃ; 10000 passes 25.5.
		return Color.FromArgb(color.A, (int)color.R + spr㾐.ᜃ(255.0 * ((double)RedOffset / 100000.0)), color.G, color.B);
	}

	private Color ApplyRedScale(Color color)
	{
		// Multiplies red by RedScale/100000, so 50000 halves it before spr㾐.ᜃ.
		return Color.FromArgb(color.A, spr㾐.ᜃ((double)(int)color.R * ((double)RedScale / 100000.0)), color.G, color.B);
	}

	private Color ApplySaturation(Color color)
	{
		// The value read by ᜁ() is multiplied by Saturation/100000 and written back; the input
		// alpha is reapplied to the converted color.
		spr㾉 hsl = new spr㾉(new spr䎛(color.ToArgb()));
		hsl.ᜁ(hsl.ᜁ() * ((double)Saturation / 100000.0));
		Color converted = hsl.ᜃ().ᜆ();
		return Color.FromArgb(color.A, converted.R, converted.G, converted.B);
	}

	private Color ApplyBrightness(Color color)
	{
		spr㾉 hsl = new spr㾉(new spr䎛(color.ToArgb()));
		// Unlike saturation this adds rather than multiplies: 10000 adds 0.1 to the value read by
		// ᜁ().
		hsl.ᜁ(hsl.ᜁ() + (double)Brightness / 100000.0);
		Color converted = hsl.ᜃ().ᜆ();
		return Color.FromArgb(color.A, converted.R, converted.G, converted.B);
	}

	private Color ApplyGamma(Color color)
	{
		int red = AdjustGammaChannel(color.R);
		int green = AdjustGammaChannel(color.G);
		int blue = AdjustGammaChannel(color.B);
		return Color.FromArgb(color.A, red, green, blue);
	}

	private int AdjustGammaChannel(int channel)
	{
		double value = spr㾚.ᜀ(channel);
		double gamma = (double)Gamma / 100000.0;
		// Positive factors scale the value and add the remainder: factor 0.25 maps 0.4 to 0.1 +
		// 0.75 = 0.85; zero or negative factors scale by 1 plus the factor, so -0.25 maps 0.4 to
		// 0.3.
		value = ((!(gamma > 0.0)) ? (value * (1.0 + gamma)) : (value * gamma + (1.0 - gamma)));
		return spr㾚.ᜀ(value);
	}

	private Color ApplyAlpha(Color color)
	{
		// Replaces alpha outright with 255 × Alpha/100000 through spr㾐.ᜃ, keeping RGB; 50000
		// passes 127.5.
		return Color.FromArgb(spr㾐.ᜃ(255.0 * ((double)Alpha / 100000.0)), (int)color.R, (int)color.G, (int)color.B);
	}

	private Color ApplyContrast(Color color)
	{
		int red = AdjustContrastChannel(color.R);
		int green = AdjustContrastChannel(color.G);
		int blue = AdjustContrastChannel(color.B);
		return Color.FromArgb(color.A, red, green, blue);
	}

	private int AdjustContrastChannel(int channel)
	{
		// Scales the converted channel by Contrast/100000 and passes it with bounds 0.0 and 1.0 to
		// spr㾐.ᜁ before converting back.
		return spr㾚.ᜀ(spr㾐.ᜁ(spr㾚.ᜀ(channel) * ((double)Contrast / 100000.0), 0.0, 1.0));
	}
}
