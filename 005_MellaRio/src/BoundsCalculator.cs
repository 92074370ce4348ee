/*
 * Turns label styles into GDI+ drawing objects and draws label text, optionally rotated about the
 * centre of its bounds. CreatePen flattens the style's colour against white, builds a pen from its
 * weight, then layers on a dash pattern, a compound-line split and custom end caps via
 * ApplyEndCaps and ApplyCap. DrawRotatedLabel rotates the render context when the shape asks for
 * it, draws either its text runs or plain text, and then applies the opposite rotation. The two
 * rotation steps must stay paired, because the context keeps its transform between calls.
 */
using System;

internal partial struct BoundsCalculator
{
	internal static System.Drawing.Font DefaultFont;

	/// <summary>
	/// Composites a translucent colour over a white background, which gives an opaque colour. For
	/// example, A=128 and R=0 gives 0*128/255 + 255 - 128 = 127, a mid grey, and A=0 gives pure
	/// white. Fully opaque colours are returned unchanged.
	/// </summary>
	internal static System.Drawing.Color BlendWithWhite(System.Drawing.Color color)
	{
		if (color.A == 255)
		{
			return color;
		}
		int alpha = color.A;
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		red = red * alpha / 255 + 255 - alpha;
		green = green * alpha / 255 + 255 - alpha;
		blue = blue * alpha / 255 + 255 - alpha;
		return System.Drawing.Color.FromArgb(red, green, blue);
	}

	/// <summary>
	/// A "none" style still yields a pen, with an empty colour, so callers always get a pen back.
	/// The dash preset is applied only when the line kind is 0; any other kind keeps the default
	/// solid pen. The compound setting and the caps are applied to every kind.
	/// </summary>
	internal static System.Drawing.Pen CreatePen(LabelStyle style)
	{
		if (style.IsNone())
		{
			return new System.Drawing.Pen(System.Drawing.Color.Empty);
		}
		System.Drawing.Pen m_pen = null;
		System.Drawing.Color m_color = BlendWithWhite(style.GetColor());
		if (style.GetLineKind() == 0)
		{
			m_pen = new System.Drawing.Pen(m_color, (float)style.GetWeight());
			DashPreset dashStyle = style.GetDashPreset();
			switch (dashStyle)
			{
				// GDI+ dash pattern entries are multiples of the pen width, so 4,4 means dashes
				// and gaps each four line-widths long.
				case DashPreset.Dash:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					m_pen.DashPattern = new float[] { 4.0f, 4.0f };
					break;
				case DashPreset.DashDot:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					m_pen.DashPattern = new float[] { 4, 3, 1, 3 };
					break;
				case DashPreset.DashDotDot:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case DashPreset.LongDash:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case DashPreset.LongDashDot:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case DashPreset.RoundDot:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					m_pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
					break;
				case DashPreset.Solid:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					break;
				case DashPreset.SquareDot:
					m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
			}
		}
		else
		{
			m_pen = new System.Drawing.Pen(m_color, (float)style.GetWeight());
		}
		CompoundPreset compoundLineType = style.GetCompoundPreset();
		switch (compoundLineType)
		{
			// CompoundArray values are fractions of the pen width, given as start/end pairs of the
			// bands that get painted. Double paints 0–1/3 and 2/3–1, which leaves an empty middle
			// third.
			case CompoundPreset.Triple:
				m_pen.CompoundArray = new float[] { 0, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
				break;
			case CompoundPreset.ThinThick:
				m_pen.CompoundArray = new float[] { 0, 0.2f, 0.4f, 1f };
				break;
			case CompoundPreset.ThickThin:
				m_pen.CompoundArray = new float[] { 0, 0.6f, 0.8f, 1f };
				break;
			case CompoundPreset.Double:
				m_pen.CompoundArray = new float[] { 0, 0.33333334f, 0.6666667f, 1f };
				break;
		}
		ApplyEndCaps(m_pen, style);
		return m_pen;
	}

	/// <summary>
	/// The start cap is applied first and the end cap second. A cap type of None leaves that end
	/// with the pen's default cap.
	/// </summary>
	private static void ApplyEndCaps(System.Drawing.Pen pen, LabelStyle style)
	{
		if (style.GetBeginCap() != CapType.None)
		{
			ApplyCap(pen, style.GetBeginCap(), style.GetBeginCapWidth(), style.GetBeginCapLength(), true, style);
		}
		if (style.GetEndCap() != CapType.None)
		{
			ApplyCap(pen, style.GetEndCap(), style.GetEndCapWidth(), style.GetEndCapLength(), false, style);
		}
	}

	/// <summary>
	/// Cap sizes are in units of the pen width, which GDI+ scales custom caps by. Lines of weight 1
	/// or less get fixed sizes per cap type, and Open caps get larger ones. Thicker lines pick 3 or
	/// 5 from the width and length settings. For example, weight 2 with a wide width and a long
	/// length gives a 5 by 5 cap.
	/// </summary>
	private static void ApplyCap(System.Drawing.Pen pen,
		CapType capType, SettingKind capWidth, Anchor capLength, bool isStart, LabelStyle style)
	{
		float m_width = 0;
		float m_length = 0;
		if (style.GetWeight() <= 1f)
		{
			switch (capType)
			{
				case CapType.Arrow:
				case CapType.Stealth:
				case CapType.Diamond:
				case CapType.Oval:
					m_width = 4;
					m_length = (capLength == Anchor.Short || capLength == Anchor.Medium) ? 4 : 6;
					break;
				case CapType.Open:
					m_width = 8;
					m_length = capLength == Anchor.Short ? 8 : 10;
					break;
			}
		}
		else
		{
			m_width = (capWidth == SettingKind.Narrow || capWidth == SettingKind.Medium) ? 3 : 5;
			m_length = (capLength == Anchor.Short || capLength == Anchor.Medium) ? 3 : 5;
		}

		switch (capType)
		{
			case CapType.Arrow:
				{
					System.Drawing.Drawing2D.AdjustableArrowCap m_cap = new System.Drawing.Drawing2D.AdjustableArrowCap(m_width, m_length);
					if (isStart)
					{
						pen.CustomStartCap = m_cap;
					}
					else
					{
						pen.CustomEndCap = m_cap;
					}
					break;
				}
			// A MiddleInset of 0.9 pulls the back of the arrowhead almost to its tip, which gives
			// a narrow, notched stealth shape.
			case CapType.Stealth:
				{
					System.Drawing.Drawing2D.AdjustableArrowCap m_cap = new System.Drawing.Drawing2D.AdjustableArrowCap(m_width, m_length);
					m_cap.MiddleInset = 0.9f;
					if (isStart)
					{
						pen.CustomStartCap = m_cap;
					}
					else
					{
						pen.CustomEndCap = m_cap;
					}
					break;
				}
			// The diamond is centred on the line end, and it is passed as the fill path, so it is
			// drawn solid.
			case CapType.Diamond:
				{
					System.Drawing.Drawing2D.GraphicsPath diamondPath = new System.Drawing.Drawing2D.GraphicsPath();
					System.Drawing.PointF[] m_points = new System.Drawing.PointF[] {
						new System.Drawing.PointF(-m_width / 2, 0),
						new System.Drawing.PointF(0, -m_length / 2),
						new System.Drawing.PointF(m_width / 2, 0),
						new System.Drawing.PointF(0, m_length / 2)};
					diamondPath.AddPolygon(m_points);
					System.Drawing.Drawing2D.CustomLineCap m_linecap = new System.Drawing.Drawing2D.CustomLineCap(diamondPath, null);
					if (isStart)
					{
						pen.CustomStartCap = m_linecap;
					}
					else
					{
						pen.CustomEndCap = m_linecap;
					}
					break;
				}
			// The ellipse is also centred on the line end, and it is passed as the fill path, so
			// it is drawn solid.
			case CapType.Oval:
				{
					System.Drawing.Drawing2D.GraphicsPath ovalPath = new System.Drawing.Drawing2D.GraphicsPath();
					System.Drawing.RectangleF m_tmp = new System.Drawing.RectangleF(-m_width / 2, -m_length / 2, m_width, m_length);
					ovalPath.AddEllipse(m_tmp);
					System.Drawing.Drawing2D.CustomLineCap m_linecap = new System.Drawing.Drawing2D.CustomLineCap(ovalPath, null);
					if (isStart)
					{
						pen.CustomStartCap = m_linecap;
					}
					else
					{
						pen.CustomEndCap = m_linecap;
					}
					break;
				}
			// The open arrow is passed as the stroke path instead of the fill path, so its two
			// lines from each side back to the tip at the origin are drawn as an outline. The
			// extra 0.5 widens and lengthens that outline slightly. Round stroke caps and a round
			// join soften the tip and the ends.
			case CapType.Open:
				{
					m_width += 0.5f;
					m_length += 0.5f;
					System.Drawing.Drawing2D.GraphicsPath tmpPath = new System.Drawing.Drawing2D.GraphicsPath();
					tmpPath.AddLine(new System.Drawing.PointF(m_width / 2, -m_length), new System.Drawing.PointF(0, 0));
					tmpPath.AddLine(new System.Drawing.PointF(-m_width / 2, -m_length), new System.Drawing.PointF(0, 0));

					System.Drawing.Drawing2D.CustomLineCap m_customCap = new System.Drawing.Drawing2D.CustomLineCap(null, tmpPath);
					m_customCap.BaseCap = System.Drawing.Drawing2D.LineCap.Flat;
					m_customCap.StrokeJoin = System.Drawing.Drawing2D.LineJoin.Round;
					m_customCap.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
					if (isStart)
					{
						pen.CustomStartCap = m_customCap;
					}
					else
					{
						pen.CustomEndCap = m_customCap;
					}
					break;
				}
		}
	}

	/// <summary>
	/// Rotation applies only when the text mode is 1, the rotation is a nonzero multiple of 90 and
	/// the shape is not upright. The transforms compose so that the turn is about the centre of
	/// bounds.
	/// </summary>
	internal static void DrawRotatedLabel(RenderContext context, ShapeStyle shape,
		System.Drawing.RectangleF bounds, string text, LabelOrientation orientation, System.Drawing.Font font,
		System.Drawing.Color color, ShapeKind3 horizontalAlignment, ShapeKind3 verticalAlignment)
	{
		context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		if (shape.GetTextMode() == 1 && shape.GetRotation() != 0 && shape.GetRotation() % 90 == 0 && !shape.IsUpright)
		{
			context.TranslateTransform(bounds.X, bounds.Y);
			context.TranslateTransform(bounds.Width / 2, bounds.Height / 2);
			context.RotateTransform((float)-shape.GetRotation());
			context.TranslateTransform(-bounds.Width / 2, -bounds.Height / 2);
			context.TranslateTransform(-bounds.X, -bounds.Y);
		}

		// Text runs take priority over the plain text argument. In that case orientation, font,
		// colour and alignment are not used here.
		if (shape.GetTextRuns().Count > 0)
		{
			RenderRotatedLabel(context, shape, bounds);
		}
		else
		{
			// With no text runs and no plain text there is nothing to draw. The rotation is undone
			// before the early return.
			if (text == null || text == "")
			{
				if (shape.GetTextMode() == 1 && shape.GetRotation() != 0 && shape.GetRotation() % 90 == 0 && !shape.IsUpright)
				{
					context.TranslateTransform(bounds.X, bounds.Y);
					context.TranslateTransform(bounds.Width / 2, bounds.Height / 2);
					context.RotateTransform((float)shape.GetRotation());
					context.TranslateTransform(-bounds.Width / 2, -bounds.Height / 2);
					context.TranslateTransform(-bounds.X, -bounds.Y);
				}
				return;
			}
			int angle;
			// Upward turns the text -90 degrees and Downward turns it 90. Any other orientation
			// draws the text level.
			switch (orientation)
			{
				case LabelOrientation.Upward:
					angle = -90;
					break;
				case LabelOrientation.Downward:
					angle = 90;
					break;
				default:
					angle = 0;
					break;
			}
			DrawAlignedText(context, shape, bounds, text, angle, font, color, horizontalAlignment, verticalAlignment);
		}

		// This check matches the one above, and the rotation is restored around the same centre.
		if (shape.GetTextMode() == 1 && shape.GetRotation() != 0 && shape.GetRotation() % 90 == 0 && !shape.IsUpright)
		{
			context.TranslateTransform(bounds.X, bounds.Y);
			context.TranslateTransform(bounds.Width / 2, bounds.Height / 2);
			context.RotateTransform((float)shape.GetRotation());
			context.TranslateTransform(-bounds.Width / 2, -bounds.Height / 2);
			context.TranslateTransform(-bounds.X, -bounds.Y);
		}
	}
}
