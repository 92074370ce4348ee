/*
 * Builds GDI+ brushes for a rectangle from two stored colours. The constructor that is called
 * decides the mode through useAngle: either a free angle with focus and scale from the caller, or
 * a fixed style and variant that set direction, colour order and focus. CreateBrush chooses the
 * mode and passes the result through CreateLinearBrush, which gives every gradient the same wrap
 * mode and bell-shaped falloff. CreateScaledBrush overwrites the two colour fields for a single
 * CreateBrush call and restores them afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal partial class GradientFill
{
	private Color startColor;

	private Color endColor;

	/// <summary>
	/// Set only by the style constructor; when useAngle is true CreateBrush ignores it, as it does
	/// variant.
	/// </summary>
	private GradientStyle2 style;

	private GradientVariant2 variant;

	private ColorBlend blend;

	/// <summary>
	/// Set only by the angle constructor, together with sigmaFocus and sigmaScale.
	/// </summary>
	private int angle;

	private float sigmaFocus;

	private float sigmaScale;

	/// <summary>
	/// True only when the angle constructor was used; it decides which branch CreateBrush takes.
	/// </summary>
	private bool useAngle;

	[SpecialName]
	public GradientStyle2 Style()
	{
		return style;
	}

	[SpecialName]
	public Color StartColor()
	{
		return startColor;
	}

	[SpecialName]
	public Color EndColor()
	{
		return endColor;
	}

	[SpecialName]
	public GradientVariant2 Variant()
	{
		return variant;
	}

	public GradientFill(Color startColor, Color endColor, GradientStyle2 style, GradientVariant2 variant, ColorBlend blend)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.style = style;
		this.variant = variant;
		this.blend = blend;
		useAngle = false;
	}

	public GradientFill(Color startColor, Color endColor, int angle, float sigmaFocus, float sigmaScale, ColorBlend blend)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.angle = angle;
		this.sigmaFocus = sigmaFocus;
		this.sigmaScale = sigmaScale;
		this.blend = blend;
		useAngle = true;
	}

	public Brush CreateBrush(RectangleF rect, bool swapColors)
	{
		// A zero or negative width or height returns a plain white brush instead of building a
		// gradient on a degenerate rectangle.
		if (rect.Width <= 0f || rect.Height <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		Color color = startColor;
		Color color2 = endColor;
		// The swap happens before the style logic, so a variant that also reverses the order ends
		// up with the original order.
		if (swapColors)
		{
			color = endColor;
			color2 = startColor;
		}
		LinearGradientBrush linearGradientBrush = null;
		if (useAngle)
		{
			// Passing false for isAngleScaleable means the angle is not adjusted for the
			// rectangle's aspect ratio.
			linearGradientBrush = CreateLinearBrush(rect, color, color2, angle, false, sigmaFocus, sigmaScale);
		}
		else
		{
			// Each style fixes the angle: DiagonalUp -45, DiagonalDown 45, Vertical 90, Horizontal
			// 0. Variants 1 and 2 use a focus of 1 and variants 3 and 4 a focus of 0.5; the two in
			// each pair differ only in which colour comes first. For example, Horizontal Variant3
			// puts the second colour at the middle, fading to the first colour at both side edges.
			switch (style)
			{
				case GradientStyle2.DiagonalUp:
					switch (variant)
					{
						case GradientVariant2.Variant1:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, -45f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant2:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, -45f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant3:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, -45f, true, 0.5f, 1f);
							break;
						case GradientVariant2.Variant4:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, -45f, true, 0.5f, 1f);
							break;
					}
					break;
				case GradientStyle2.DiagonalDown:
					switch (variant)
					{
						case GradientVariant2.Variant1:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 45f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant2:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 45f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant3:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 45f, true, 0.5f, 1f);
							break;
						case GradientVariant2.Variant4:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 45f, true, 0.5f, 1f);
							break;
					}
					break;
				case GradientStyle2.Vertical:
					switch (variant)
					{
						case GradientVariant2.Variant1:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 90f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant2:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 90f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant3:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 90f, true, 0.5f, 1f);
							break;
						case GradientVariant2.Variant4:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 90f, true, 0.5f, 1f);
							break;
					}
					break;
				case GradientStyle2.Horizontal:
					switch (variant)
					{
						case GradientVariant2.Variant1:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 0f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant2:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 0f, true, 1f, 1f);
							break;
						case GradientVariant2.Variant3:
							linearGradientBrush = CreateLinearBrush(rect, color, color2, 0f, true, 0.5f, 1f);
							break;
						case GradientVariant2.Variant4:
							linearGradientBrush = CreateLinearBrush(rect, color2, color, 0f, true, 0.5f, 1f);
							break;
					}
					break;
			}
		}
		// A style or variant that no case matches leaves the brush null, so a solid brush of the
		// first colour (after any swap) is returned.
		if (linearGradientBrush == null)
		{
			return new SolidBrush(color);
		}
		// Setting InterpolationColors replaces the two-colour falloff set by the bell shape with
		// the blend's colours and positions.
		if (blend != null)
		{
			linearGradientBrush.InterpolationColors = blend;
		}
		return linearGradientBrush;
	}

	/// <summary>
	/// Builds a brush from darkened or lightened colours. A factor of 0.8 turns R=200 into 160, and
	/// alpha always becomes 255. A channel that a factor above 1 pushes past 255 is held at 255.
	/// </summary>
	public Brush CreateScaledBrush(RectangleF rect, float factor)
	{
		if (rect.Width <= 0f || rect.Height <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		// The originals are kept so that finally can restore the fields, even if CreateBrush
		// throws.
		Color left = startColor;
		Color right = endColor;
		try
		{
			// The int cast truncates, so a factor of 0.8 turns 201 into 160. A negative factor
			// gives a negative channel, which FromArgb rejects with an exception.
			startColor = Color.FromArgb(System.Math.Min(255, (int)(startColor.R * factor)), System.Math.Min(255, (int)(startColor.G * factor)), System.Math.Min(255, (int)(startColor.B * factor)));
			// Color.Empty has zero channels, so without this check it would become opaque black.
			if (left.IsEmpty)
			{
				startColor = Color.Empty;
			}
			endColor = Color.FromArgb(System.Math.Min(255, (int)(endColor.R * factor)), System.Math.Min(255, (int)(endColor.G * factor)), System.Math.Min(255, (int)(endColor.B * factor)));
			if (right.IsEmpty)
			{
				endColor = Color.Empty;
			}
			// CreateBrush reads the overwritten fields; passing false keeps the stored colour
			// order.
			return CreateBrush(rect, false);
		}
		finally
		{
			startColor = left;
			endColor = right;
		}
	}

	/// <summary>
	/// TileFlipXY mirrors the gradient outside the rectangle. With focus 1 and scale 1,
	/// SetSigmaBellShape puts the full "to" colour at the far edge; with focus 0.5 it puts it at
	/// the centre.
	/// </summary>
	private static LinearGradientBrush CreateLinearBrush(RectangleF rect, Color from, Color to, float brushAngle, bool isAngleScaleable, float focus, float scale)
	{
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, from, to, brushAngle, isAngleScaleable);
		linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
		linearGradientBrush.SetSigmaBellShape(focus, scale);
		return linearGradientBrush;
	}
}
