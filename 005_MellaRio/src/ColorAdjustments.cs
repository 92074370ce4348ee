/*
 * Transforms System.Drawing colors one channel at a time, working in linear light, in an HSL
 * model, or on the alpha byte. The linear-light methods decode each sRGB byte to 0..1 with
 * ToLinear, change it, then clamp and re-encode it with ToSrgbChannel. The HSL methods round-trip
 * through ToHsl and FromHsl, which carry hue in degrees and saturation and lightness in 0..1.
 * Methods that rebuild the color with Color.FromArgb(r, g, b) return an opaque color and drop the
 * input alpha. The three alpha methods keep the input RGB and set only alpha.
 */
using System;
using System.Drawing;
using System.Linq;

internal class ColorAdjustments
{
	/// <summary>
	/// For positive A_1 the linear channel becomes c*A_1 + (1 - A_1), so A_1 = 1 leaves it
	/// unchanged. Otherwise it becomes c*(2 - A_1), which doubles it at 0, and ToSrgbChannel clamps
	/// any result above 1 to 255. Example: byte 128 is linear 0.216, and A_1 = 0.5 gives 0.608,
	/// which encodes to 205.
	/// </summary>
	internal static Color LightenLinear(Color A_0, Double A_1)
	{
		Double c, d;
		int[] a = new int[] {A_0.R, A_0.G, A_0.B};
		for (var b = 0; b < 3; b++)
		{
			c = ToLinear(a[b]);
			if (A_1 > 0)
				d = c*(1.0 - (1.0 - A_1)) + (1.0 - A_1);
			else
				d = c*(1.0 + (1.0 - A_1));
			a[b] = ToSrgbChannel(d);
		}
		return Color.FromArgb(a[0], a[1], a[2]);
	}

	internal static Color ScaleLinear(Color A_0, Double A_1)
	{
		Double d;
		int[] a = new int[] {A_0.R, A_0.G, A_0.B};
		for (var b = 0; b < 3; b++)
		{
			double c = ToLinear(a[b]);
			d = c*A_1;
			if (d < 0)
				d = 0.0;
			else if (d > 1)
				d = 1.0;
			a[b] = ToSrgbChannel(d);
		}
		return Color.FromArgb(a[0], a[1], a[2]);
	}

	internal static Color AdjustHslLightness(Color A_0, Double A_1)
	{
		HsvColor a;
		// Zero returns the input untouched and avoids the rounding loss of a round trip. A
		// positive A_1 moves lightness toward 1 by that fraction and a negative one moves it
		// toward 0: lightness 0.4 with 0.5 becomes 0.7, and with -0.5 it becomes 0.2.
		if (A_1 == 0.0) return A_0;
		a = ToHsl(A_0);
		if (A_1 < 0.0)
			a.Value = a.Value*(1.0 + A_1);
		else if (A_1 > 0.0)
			a.Value = a.Value*(1.0 - A_1) + A_1;
		return FromHsl(a);
	}

	internal static Color ApplyTransparency(Color A_0, Double A_1)
	{
		// A_1 is the transparency fraction, so 0.25 gives alpha round(191.25) = 191.
		// Color.FromArgb throws for alpha outside 0..255, so A_1 must stay within 0..1.
		var a = (int)Math.Round(255.0 * (1.0 - A_1), 0, MidpointRounding.AwayFromZero);
		return Color.FromArgb(a, A_0);
	}

	internal static Color FadeAlpha(Color A_0, Double A_1)
	{
		// Scales the existing transparency (1 - A/255) by A_1: alpha 127 with 0.5 becomes 191, and
		// an opaque color stays at 255 for any A_1.
		var a = (int)Math.Round(255.0 * (1.0 - ((1.0 - (A_0.A / 255.0)) * A_1)), 0, MidpointRounding.AwayFromZero);
		return Color.FromArgb(a, A_0);
	}

	internal static Color SubtractAlpha(Color A_0, Double A_1)
	{
		// The expression reduces to A/255 - A_1 and is floored at 0: alpha 200 with 0.2 gives 149.
		var a = Math.Max(0, (int)Math.Round(255.0 * (1.0 - (1.0 - (A_0.A / 255.0)) - A_1), 0, MidpointRounding.AwayFromZero));
		return Color.FromArgb(a, A_0);
	}

	internal static Color ScaleRed(Color A_0, Double A_1)
	{
		// The new red is computed from full intensity, ToLinear(255) = 1.0, not from the input
		// red, so it depends only on A_1: 0.216 yields 128.
		Double a = ToLinear(255);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(b, A_0.G, A_0.B);
	}

	internal static Color ScaleRedLinear(Color A_0, Double A_1)
	{
		Double a = ToLinear(A_0.R);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(b, A_0.G, A_0.B);
	}

	internal static Color AddRedLinear(Color A_0, Double A_1)
	{
		// If the added offset drives the value below 0 or above 1, ToSrgbChannel clamps the byte
		// to 0 or 255.
		Double a = ToLinear(A_0.R);
		a += A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(b, A_0.G, A_0.B);
	}

	internal static Color ScaleGreen(Color A_0, Double A_1)
	{
		Double a = ToLinear(255);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, b, A_0.B);
	}

	internal static Color ScaleGreenLinear(Color A_0, Double A_1)
	{
		Double a = ToLinear(A_0.G);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, b, A_0.B);
	}

	internal static Color AddGreenLinear(Color A_0, Double A_1)
	{
		Double a = ToLinear(A_0.G);
		a += A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, b, A_0.B);
	}

	internal static Color ScaleBlue(Color A_0, Double A_1)
	{
		Double a = ToLinear(255);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, A_0.G, b);
	}

	internal static Color ScaleBlueLinear(Color A_0, Double A_1)
	{
		Double a = ToLinear(A_0.B);
		a *= A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, A_0.G, b);
	}

	internal static Color AddBlueLinear(Color A_0, Double A_1)
	{
		Double a = ToLinear(A_0.B);
		a += A_1;
		int b = ToSrgbChannel(a);
		return Color.FromArgb(A_0.R, A_0.G, b);
	}

	internal static Color InvertHue(Color A_0)
	{
		HsvColor a = ToHsl(A_0);
		// Rotates the hue by half a turn, so 90 becomes 270 and 200 becomes 20.
		a.Hue = (a.Hue < 180) ? (a.Hue + 180) : (a.Hue - 180);
		return FromHsl(a);
	}

	internal static Color InvertLinear(Color A_0)
	{
		int[] a = new int[] {A_0.R, A_0.G, A_0.B};
		for (var b = 0; b < 3; b++)
		{
			// Inverts in linear light, so 0 maps to 255, and 128 (linear 0.216) becomes 0.784,
			// which encodes to 229.
			double c = 1.0 - ToLinear(a[b]);
			a[b] = ToSrgbChannel(c);
		}
		return Color.FromArgb(a[0], a[1], a[2]);
	}

	internal static Double ToLinear(int A_0)
	{
		// Bytes at or below 0 give 0, bytes up to 10 (0.04045) use the linear segment, and values
		// above 255 clamp to 1. For example, 128 gives about 0.216.
		Double a = A_0/255.0, b = 0.0;
		if (a > 0.0)
		{
			if (a <= 0.04045)
				b = a/12.92;
			else if (a <= 1)
				b = Math.Pow((a + 0.055)/1.055, 2.4);
			else
				b = 1.0;
		}
		return b;
	}

	internal static int ToSrgbChannel(Double A_0)
	{
		Double a;
		// Values at or below 0 give 0 and values at or above 1 give 255, so the result is always a
		// byte.
		if (A_0 > 0)
		{
			if (A_0 <= 0.0031308)
				a = A_0*12.92;
			else if (A_0 < 1)
				a = 1.055*Math.Pow(A_0, (1.0/2.4)) - 0.055;
			else
				a = 1.0;
		}
		else
			a = 0.0;
		return (int)Math.Round(a*255.0, 0, MidpointRounding.AwayFromZero);
	}

	internal static Color SetHue(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Hue = A_1;
		return FromHsl(a);
	}

	internal static Color ScaleHue(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Hue = a.Hue*A_1;
		return FromHsl(a);
	}

	internal static Color ShiftHue(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		// No wrap is done here: 300 + 90 gives 390, which FromHsl's one-turn adjustment of each
		// channel offset treats like 30.
		a.Hue = a.Hue + A_1;
		return FromHsl(a);
	}

	internal static Color SetSaturation(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		// Saturation 0 sends FromHsl down its gray path. Values outside 0..1 pass through
		// unclamped, and only the final bytes are clamped.
		a.Saturation = A_1;
		return FromHsl(a);
	}

	internal static Color ScaleSaturation(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Saturation = a.Saturation*A_1;
		return FromHsl(a);
	}

	internal static Color ShiftSaturation(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Saturation = a.Saturation+A_1;
		return FromHsl(a);
	}
	
	internal static Color SetLightness(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Value = A_1;
		return FromHsl(a);
	}

	internal static Color ScaleLightness(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Value = a.Value*A_1;
		return FromHsl(a);
	}

	internal static Color ShiftLightness(Color A_0, Double A_1)
	{
		HsvColor a = ToHsl(A_0);
		a.Value = a.Value+A_1;
		return FromHsl(a);
	}

	internal static Color EncodeGamma(Color A_0)
	{
		var a = new int[] {A_0.R, A_0.G, A_0.B};
		for (var b = 0; b < 3; b++)
			a[b] = (int)Math.Round(Math.Min(255.0, 255.0*Math.Pow(a[b]/255.0, 1.0/2.2) + 0.5), 0, MidpointRounding.AwayFromZero);
		return Color.FromArgb(a[0], a[1], a[2]);
	}

	internal static Color DecodeGamma(Color A_0)
	{
		var a = new int[] {A_0.R, A_0.G, A_0.B};
		for (var b = 0; b < 3; b++)
			a[b] = (int)Math.Round(255.0*Math.Pow(a[b]/255.0, 2.2), 0, MidpointRounding.AwayFromZero);
		return Color.FromArgb(a[0], a[1], a[2]);
	}

	internal static Color ToGrayscale(Color A_0)
	{
		// Weighted sum of the raw bytes, with weights that add up to 1: pure red gives 54.2, which
		// rounds to 54.
		Double a = A_0.R*0.2126 + A_0.G*0.7152 + A_0.B*0.0722;
		a = (int)Math.Round(a, 0, MidpointRounding.AwayFromZero);
		return Color.FromArgb((int)a, (int)a, (int)a);
	}

	internal static HsvColor2 ToHsv(Color A_0)
	{
		HsvColor2 a;
		Double b, c, d, e, g, i, j;
		b = A_0.R/255.0;
		c = A_0.G/255.0;
		d = A_0.B/255.0;
		e = Math.Max(b, Math.Max(c, d));
		g = Math.Min(b, Math.Min(c, d));
		// Hue is taken from whichever channel is largest, with red checked first on ties; gray
		// gives 0. In the red sector 360 is added when green < blue to keep the hue non-negative,
		// so (255, 0, 128) gives about 330.
		if (e == g)
			i = 0.0;
		else
			if (e == b)
			{
				if (c >= d)
					i = 60.0*(c - d)/(e - g);
				else
					i = 60.0*(c - d)/(e - g) + 360.0;
			}
			else
				if (e == c)
					i = 60.0*(d - b)/(e - g) + 120.0;
				else
					if (e == d)
						i = 60.0*(b - c)/(e - g) + 240.0;
					else
						i = 0.0;
		// Saturation is 1 - min/max and value is the maximum. Black gets saturation 0, which
		// avoids dividing by zero.
		if (e == 0.0)
			j = 0.0;
		else
			j = 1.0 - (g/e);
		a = new HsvColor2(i, j, e);
		return a;
	}

	internal static HsvColor ToHsl(Color A_0)
	{
		HsvColor a;
		Double b, c, d, e, g, i, l, n;
		b = 0.0;
		c = 0.0;
		d = 0.0;
		e = A_0.R/255.0;
		g = A_0.G/255.0;
		i = A_0.B/255.0;
		l = Math.Max(e, Math.Max(g, i));
		n = Math.Min(e, Math.Min(g, i));
		if (l == n)
			b = 0.0;
		else
			if (l == e)
			{
				if (g >= i)
					b = 60.0*(g - i)/(l - n);
				else
					b = 60.0*(g - i)/(l - n) + 360.0;
			}
			else
				if (l == g)
					b = 60.0*(i - e)/(l - n) + 120.0;
				else
					if (l == i)
						b = 60.0*(e - g)/(l - n) + 240.0;
		// Lightness is the mean of max and min. Saturation is (max - min)/(max + min) up to
		// lightness 0.5 and (max - min)/(2 - max - min) above it. Pure red gives hue 0, saturation
		// 1 and lightness 0.5.
		c = (l + n)/2;
		if (c == 0.0 || l == n)
			d = 0.0;
		else if (0.0 < c && c <= 0.5)
			d = (l - n)/(l + n);
		else
			d = (l - n)/(2 - (l + n));
		a = new HsvColor(b, d, c);
		return a;
	}

	internal static Color FromHsl(HsvColor A_0)
	{
		Double a,
			c,
			d,
			e;
		Double[] f;
		int g;
		if (A_0.Saturation == 0)
		{
			e = A_0.Value;
			e = Math.Max(0, Math.Min(255, (int)Math.Round(e*255.0, 0, MidpointRounding.AwayFromZero)));
			return Color.FromArgb((int)e, (int)e, (int)e);
		}
		else
		{
			// d is the upper channel bound and c = 2L - d is the lower one.
			if (A_0.Value < 0.5)
				d = A_0.Value*(1.0 + A_0.Saturation);
			else
				d = A_0.Value + A_0.Saturation - A_0.Value*A_0.Saturation;
			c = 2.0*A_0.Value - d;
			a = A_0.Hue/360.0;
			// Offsets of one third of a turn give red, green and blue. Each offset is wrapped into
			// 0..1 once, then mapped through four hue segments. For pure red the offsets 1/3, 0
			// and -1/3 (wrapped to 2/3) give d = 1, c = 0 and c = 0, which is (255, 0, 0).
			f = new[] {a + 0.3333333333333333, a, a - 0.3333333333333333};
			for (g = 0; g < 3; g++)
			{
				if (f[g] < 0.0)
					f[g]++;
				else if (f[g] > 1.0)
					f[g]--;
				if (f[g]*6.0 < 1.0)
					f[g] = c + (d - c)*6.0*f[g];
				else if (f[g]*2.0 < 1.0)
					f[g] = d;
				else if (f[g]*3.0 < 2.0)
					f[g] = c + (d - c)*(2.0/3.0 - f[g])*6.0;
				else
					f[g] = c;
			}
			return Color.FromArgb(Math.Max(0, Math.Min(255, (int)Math.Round(f[0]*255.0, 0, MidpointRounding.AwayFromZero))),
			                      Math.Max(0, Math.Min(255, (int)Math.Round(f[1]*255.0, 0, MidpointRounding.AwayFromZero))),
			                      Math.Max(0, Math.Min(255, (int)Math.Round(f[2]*255.0, 0, MidpointRounding.AwayFromZero))));
		}
	}
}
