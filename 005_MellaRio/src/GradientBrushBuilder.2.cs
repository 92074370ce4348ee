/*
 * Builds System.Drawing brushes for a two-color gradient, with an optional ColorBlend. One
 * constructor picks a preset layout from a style and a direction, and the other picks an explicit
 * angle with a sigma-bell focus and scale; useAngle records which one was used, and CreateBrush
 * branches on it. CreateBrush can swap the colors, and it falls back to a solid brush for empty
 * bounds or an unmatched preset. CreateScaledBrush swaps in brightness-scaled colors only for the
 * length of one CreateBrush call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushBuilder
{
	private Color startColor;

	private Color endColor;

	/// <summary>
	/// Read only when useAngle is false, together with direction.
	/// </summary>
	private GradientStyle2 style;

	private LineStyle direction;

	private ColorBlend colorBlend;

	/// <summary>
	/// Angle, focus and scale are read only when useAngle is true.
	/// </summary>
	private int angle;

	private float focus;

	private float scale;

	private bool useAngle;

	public GradientStyle2 Style()
	{
		return style;
	}

	public Color StartColor()
	{
		return startColor;
	}

	public Color EndColor()
	{
		return endColor;
	}

	public LineStyle Direction()
	{
		return direction;
	}

	public GradientBrushBuilder(Color startColor, Color endColor, GradientStyle2 style, LineStyle direction, ColorBlend colorBlend)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.style = style;
		this.direction = direction;
		this.colorBlend = colorBlend;
		useAngle = false;
	}

	public GradientBrushBuilder(Color startColor, Color endColor, int angle, float focus, float scale, ColorBlend colorBlend)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.angle = angle;
		this.focus = focus;
		this.scale = scale;
		this.colorBlend = colorBlend;
		useAngle = true;
	}

	/// <summary>
	/// A zero or negative width or height returns a white SolidBrush, because LinearGradientBrush
	/// rejects a rectangle with a zero width or height.
	/// </summary>
	public Brush CreateBrush(RectangleF bounds, bool reverse)
	{
		if (bounds.Width <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		if (bounds.Height <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		Color color = startColor;
		Color color2 = endColor;
		// The swap happens before any branch, so reverse flips the color order for the angle form
		// and for every preset alike.
		if (reverse)
		{
			color = endColor;
			color2 = startColor;
		}
		LinearGradientBrush linearGradientBrush = null;
		if (useAngle)
		{
			// Here isAngleScaleable is false, so the angle is not adjusted for the rectangle's
			// aspect ratio. SetSigmaBellShape places the peak of the second color at the given
			// focus (0 to 1) with the given falloff scale.
			linearGradientBrush = new LinearGradientBrush(bounds, color, color2, (float)angle, false);
			linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
			linearGradientBrush.SetSigmaBellShape(focus, scale);
		}
		else
		{
			// Each preset uses a fixed angle: -45 for DiagonalUp, 45 for DiagonalDown, 90 for
			// Horizontal (the color changes top to bottom) and 0 for Vertical (the color changes
			// left to right). Variants 1 and 2 use focus 1, so the gradient runs edge to edge.
			// Variants 3 and 4 use focus 0.5, so the second color peaks in the middle and the
			// first color shows at both edges. DiagonalUp pairs the variants with the opposite
			// color order from the other styles.
			switch (style)
			{
			case GradientStyle2.DiagonalUp:
				switch (direction)
				{
				case LineStyle.Variant1:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, -45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant2:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, -45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant3:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, -45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				case LineStyle.Variant4:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, -45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				}
				break;
			case GradientStyle2.DiagonalDown:
				switch (direction)
				{
				case LineStyle.Variant1:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant2:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant3:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				case LineStyle.Variant4:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 45f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				}
				break;
			case GradientStyle2.Horizontal:
				switch (direction)
				{
				case LineStyle.Variant1:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 90f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant2:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 90f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant3:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 90f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				case LineStyle.Variant4:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 90f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				}
				break;
			case GradientStyle2.Vertical:
				switch (direction)
				{
				case LineStyle.Variant1:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 0f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant2:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 0f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(1f, 1f);
					break;
				case LineStyle.Variant3:
					linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 0f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				case LineStyle.Variant4:
					linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 0f, true);
					linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
					linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
					break;
				}
				break;
			}
		}
		// The brush stays null when style or direction matches none of the listed cases. The
		// result is then a solid fill in the first color, taking any reverse swap into account.
		if (linearGradientBrush == null)
		{
			return new SolidBrush(color);
		}
		// Assigning InterpolationColors lets the blend's colors and positions replace the two end
		// colors and the bell shape.
		if (colorBlend != null)
		{
			linearGradientBrush.InterpolationColors = colorBlend;
		}
		return linearGradientBrush;
	}

	/// <summary>
	/// Returns CreateBrush's result for darkened or brightened copies of the two colors, always in
	/// unreversed order.
	/// </summary>
	public Brush CreateScaledBrush(RectangleF bounds, float factor)
	{
		if (bounds.Width <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		if (bounds.Height <= 0f)
		{
			return new SolidBrush(Color.White);
		}
		Color savedStart = startColor;
		Color savedEnd = endColor;
		try
		{
			// Channels are multiplied and truncated, and alpha is dropped to opaque; e.g. red 200
			// with factor 0.5 gives 100. A channel that the factor pushes past 255 is held at
			// 255.
			startColor = Color.FromArgb(System.Math.Min(255, (int)(startColor.R * factor)), System.Math.Min(255, (int)(startColor.G * factor)), System.Math.Min(255, (int)(startColor.B * factor)));
			// Color.FromArgb never yields an empty color, so an empty input color is put back as
			// Color.Empty instead of being turned into black.
			if (savedStart.IsEmpty)
			{
				startColor = Color.Empty;
			}
			// A negative factor makes a channel negative, and Color.FromArgb rejects that with an
			// exception; the finally block still runs.
			endColor = Color.FromArgb(System.Math.Min(255, (int)(endColor.R * factor)), System.Math.Min(255, (int)(endColor.G * factor)), System.Math.Min(255, (int)(endColor.B * factor)));
			if (savedEnd.IsEmpty)
			{
				endColor = Color.Empty;
			}
			return CreateBrush(bounds, false);
		}
		finally
		{
			// Runs whether CreateBrush returns or throws, so the builder keeps its constructed
			// colors for later calls.
			startColor = savedStart;
			endColor = savedEnd;
		}
	}
}
