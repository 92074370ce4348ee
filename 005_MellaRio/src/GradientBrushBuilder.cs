/*
 * Builds GDI+ brushes for a stored pair of colors. One constructor fixes an angle and bell shape.
 * The other stores a shade style and a direction variant that `CreateBrush` turns into an angle, a
 * color order and a bell focus, through `CreateVariantBrush` and `CreateLinearBrush`. Whenever a
 * color blend is stored, it is applied to every gradient brush made. `CreateScaledBrush` briefly
 * overwrites the color fields, calls `CreateBrush`, and restores them in a finally block, so the
 * fields differ from their stored values while that call runs.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows;

internal partial class GradientBrushBuilder {
	private System.Drawing.Color startColor;

	private System.Drawing.Color endColor;

	private ShadeStyle style;

	private GradientDirection2 direction;

	private System.Drawing.Drawing2D.ColorBlend colorBlend;

	private int angle;

	private float focus;

	private float scale;

	private bool useAngle;

	[System.Runtime.CompilerServices.SpecialName]
	public ShadeStyle Style()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color StartColor()
	{
		return startColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color EndColor()
	{
		return endColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GradientDirection2 Direction()
	{
		return direction;
	}

	public GradientBrushBuilder(System.Drawing.Color start, System.Drawing.Color end, ShadeStyle shadeStyle, GradientDirection2 gradientDirection, System.Drawing.Drawing2D.ColorBlend blend)
	{
		startColor = start;
		endColor = end;
		style = shadeStyle;
		direction = gradientDirection;
		colorBlend = blend;
		// Selects the style/direction path in `CreateBrush`; angle, focus and scale stay at their
		// defaults and are not read.
		useAngle = false;
	}

	public GradientBrushBuilder(System.Drawing.Color start, System.Drawing.Color end, int gradientAngle, float bellFocus, float bellScale, System.Drawing.Drawing2D.ColorBlend blend)
	{
		startColor = start;
		endColor = end;
		angle = gradientAngle;
		focus = bellFocus;
		scale = bellScale;
		colorBlend = blend;
		// Selects the angle path; style and direction stay at their defaults and are ignored by
		// `CreateBrush`.
		useAngle = true;
	}

	public System.Drawing.Brush CreateBrush(System.Drawing.RectangleF bounds, bool reverse)
	{
		// A zero or negative width or height gives a plain white solid brush before any gradient
		// is attempted.
		if (bounds.Width <= 0f)
		{
			return new System.Drawing.SolidBrush(System.Drawing.Color.White);
		}
		if (bounds.Height <= 0f)
		{
			return new System.Drawing.SolidBrush(System.Drawing.Color.White);
		}
		System.Drawing.Color a = startColor;
		System.Drawing.Color b = endColor;
		if (reverse)
		{
			a = endColor;
			b = startColor;
		}
		System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = null;
		if (useAngle)
		{
			// Passing false keeps the angle from being skewed by the rectangle's aspect ratio,
			// unlike `CreateLinearBrush`, which passes true.
			linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, a, b, angle, false);
			linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
			// The bell shape puts the second color's peak at the fraction `focus` along the
			// gradient, with `scale` as its strength.
			linearGradientBrush.SetSigmaBellShape(focus, scale);
		}
		else
		{
			switch (style)
			{
			case ShadeStyle.DiagonalDown:
				// Only this case swaps the colors, so the gradient runs from `b` to `a` at -45
				// degrees.
				linearGradientBrush = CreateVariantBrush(bounds, b, a, -45f);
				break;
			case ShadeStyle.DiagonalUp:
				linearGradientBrush = CreateVariantBrush(bounds, a, b, 45f);
				break;
			// An angle of 90 runs the gradient top to bottom, and 0 (Vertical) runs it left to
			// right.
			case ShadeStyle.Horizontal:
				linearGradientBrush = CreateVariantBrush(bounds, a, b, 90f);
				break;
			case ShadeStyle.Vertical:
				linearGradientBrush = CreateVariantBrush(bounds, a, b, 0f);
				break;
			}
		}
		// Null comes back when the style or direction matches none of the handled cases; the
		// result is then a solid brush in the first color.
		if (linearGradientBrush == null)
		{
			return new System.Drawing.SolidBrush(a);
		}
		if (colorBlend != null)
		{
			// The blend replaces the two-color interpolation and the bell shape set above.
			linearGradientBrush.InterpolationColors = colorBlend;
		}
		return linearGradientBrush;
	}

	private System.Drawing.Drawing2D.LinearGradientBrush CreateVariantBrush(System.Drawing.RectangleF bounds, System.Drawing.Color first, System.Drawing.Color second, float gradientAngle)
	{
		// Variants 2 and 4 swap the colors, and variants 3 and 4 use focus 0.5, so the outer color
		// sits at both ends and the other color in the middle.
		switch (direction)
		{
		case GradientDirection2.Variant1:
			return CreateLinearBrush(bounds, first, second, gradientAngle, 1f);
		case GradientDirection2.Variant2:
			return CreateLinearBrush(bounds, second, first, gradientAngle, 1f);
		case GradientDirection2.Variant3:
			return CreateLinearBrush(bounds, first, second, gradientAngle, 0.5f);
		case GradientDirection2.Variant4:
			return CreateLinearBrush(bounds, second, first, gradientAngle, 0.5f);
		default:
			return null;
		}
	}

	private static System.Drawing.Drawing2D.LinearGradientBrush CreateLinearBrush(System.Drawing.RectangleF bounds, System.Drawing.Color from, System.Drawing.Color to, float gradientAngle, float bellFocus)
	{
		// True here lets the angle scale with the rectangle's proportions.
		System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, from, to, gradientAngle, true);
		linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
		// Focus 1 with scale 1 ends on `to`; focus 0.5 yields from, to, from across the rectangle.
		linearGradientBrush.SetSigmaBellShape(bellFocus, 1f);
		return linearGradientBrush;
	}

	public System.Drawing.Brush CreateScaledBrush(System.Drawing.RectangleF bounds, float factor)
	{
		if (bounds.Width <= 0f)
		{
			return new System.Drawing.SolidBrush(System.Drawing.Color.White);
		}
		if (bounds.Height <= 0f)
		{
			return new System.Drawing.SolidBrush(System.Drawing.Color.White);
		}
		// Keeps the stored colors so the finally block can restore them after the scaled ones are
		// used.
		System.Drawing.Color color = startColor;
		System.Drawing.Color color2 = endColor;
		try
		{
			if (!startColor.IsEmpty)
			{
				// Each RGB channel is multiplied by factor and truncated, and alpha is dropped
				// (the result is opaque). For example, R=200 with factor 0.8 gives 160. With a
				// factor above 1, a channel that would pass 255 is held at 255.
				startColor = System.Drawing.Color.FromArgb(System.Math.Min(255, (int)(startColor.R * factor)), System.Math.Min(255, (int)(startColor.G * factor)), System.Math.Min(255, (int)(startColor.B * factor)));
			}
			// An empty color is left as is, as with the start color above.
			if (!endColor.IsEmpty)
			{
				endColor = System.Drawing.Color.FromArgb(System.Math.Min(255, (int)(endColor.R * factor)), System.Math.Min(255, (int)(endColor.G * factor)), System.Math.Min(255, (int)(endColor.B * factor)));
			}
			return CreateBrush(bounds, false);
		}
		finally
		{
			// Runs even when `CreateBrush` throws, so the builder always returns to its stored
			// colors.
			startColor = color;
			endColor = color2;
		}
	}
}
