/*
 * Turns line-style settings into GDI+ pens and draws shape text. CreatePen fades the style colour
 * onto white and picks dash and compound patterns. It then hands the pen to ApplyLineCaps, which
 * builds a custom start or end cap for each arrow kind through ApplyCap. DrawTextWithFormat may
 * turn the context about the rectangle centre for quarter-turn shapes, then draws either a label
 * transform or oriented text. Every exit calls UndoTextRotation, which repeats the same test.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct DrawingHelper
{
	/// <summary>
	/// A single static instance, so every caller shares the same Font object.
	/// </summary>
	internal static Font DefaultFont = new Font("Arial", 10f);

	/// <summary>
	/// Flattens a translucent colour onto white using integer math: each channel becomes c*a/255 +
	/// (255-a), and the result is opaque. For A=128 and R=0 this gives 0 + 127 = 127. Fully opaque
	/// colours return unchanged.
	/// </summary>
	internal static Color FadeColor(Color color)
	{
		if (255 == color.A)
		{
			return color;
		}
		int a = (int)color.A;
		int r = (int)color.R;
		int g = (int)color.G;
		int b = (int)color.B;
		r = r * a / 255 + (255 - a);
		g = g * a / 255 + (255 - a);
		b = b * a / 255 + (255 - a);
		return Color.FromArgb(r, g, b);
	}

	internal static Pen CreatePen(LineStyle6 style)
	{
		// When ajfp() is true the pen has an empty colour, and no width, dash, compound or cap
		// settings are applied.
		if (style.ajfp())
		{
			return new Pen(Color.Empty);
		}
		Color color = FadeColor(style.ajfs());
		Pen pen = new Pen(color, (float)style.ajfw());
		// Dash settings apply only when ajfv() is zero; otherwise the pen keeps its default solid
		// dash.
		if ((int)style.ajfv() == 0)
		{
			switch (style.ajfu())
			{
			case DashStyleKind.Dash:
				// DashPattern entries are multiples of the pen width, so a pen of width 2 draws
				// 8-unit dashes and gaps.
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[]
				{
					4f,
					4f
				};
				break;
			case DashStyleKind.DashDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[]
				{
					4f,
					3f,
					1f,
					3f
				};
				break;
			// These four kinds all fall back to the plain dotted style.
			case DashStyleKind.SquareDot:
			case DashStyleKind.LongDash:
			case DashStyleKind.LongDashDot:
			case DashStyleKind.LongDashDotDot:
				pen.DashStyle = DashStyle.Dot;
				break;
			case DashStyleKind.RoundDot:
				pen.DashStyle = DashStyle.Dot;
				pen.DashCap = DashCap.Round;
				break;
			case DashStyleKind.Solid:
				pen.DashStyle = DashStyle.Solid;
				break;
			}
		}
		switch (style.ajfr())
		{
		// CompoundArray entries are start/end pairs given as fractions of the pen width. Here that
		// makes a sixth-wide band, a third-wide middle band and another sixth-wide band.
		case CompoundStyleKind.TripleLines:
			pen.CompoundArray = new float[]
			{
				0f,
				0.16666667f,
				0.33333334f,
				0.6666667f,
				0.8333333f,
				1f
			};
			break;
		// The stripes run 0 to 0.2 and 0.4 to 1, a thin line beside a thick one. ThinThick mirrors
		// this.
		case CompoundStyleKind.ThickThin:
			pen.CompoundArray = new float[]
			{
				0f,
				0.2f,
				0.4f,
				1f
			};
			break;
		case CompoundStyleKind.ThinThick:
			pen.CompoundArray = new float[]
			{
				0f,
				0.6f,
				0.8f,
				1f
			};
			break;
		case CompoundStyleKind.BoldLargeOneThird:
			pen.CompoundArray = new float[]
			{
				0f,
				0.33333334f,
				0.6666667f,
				1f
			};
			break;
		}
		ApplyLineCaps(pen, style);
		return pen;
	}

	private static void ApplyLineCaps(Pen pen, LineStyle6 style)
	{
		// Start and end are handled independently; a side of None leaves that end's cap at the pen
		// default.
		if (style.ajfx() != AnchorSide.None)
		{
			ApplyCap(pen, style.ajfx(), style.ajfq(), style.ajfy(), true, style);
		}
		if (style.ajfz() != AnchorSide.None)
		{
			ApplyCap(pen, style.ajfz(), style.ajga(), style.ajgb(), false, style);
		}
	}

	private static void ApplyCap(Pen pen, AnchorSide side, CapSide width, Alignment4 length, bool isStart, LineStyle6 style)
	{
		float capWidth = 0f;
		float capLength = 0f;
		// Pens wider than 1 get sizes of 3 or 5 for every kind. At width 1 or less the size
		// depends on the kind, and unlisted kinds keep 0.
		if (style.ajfw() > 1f)
		{
			capWidth = (width == CapSide.Small || width == CapSide.Medium) ? 3f : 5f;
			capLength = (length == Alignment4.Small || length == Alignment4.Medium) ? 3f : 5f;
		}
		else
		{
			switch (side)
			{
			case AnchorSide.Triangle:
			case AnchorSide.Stealth:
			case AnchorSide.Diamond:
			case AnchorSide.Oval:
				capWidth = 4f;
				capLength = (length == Alignment4.Small || length == Alignment4.Medium) ? 4f : 6f;
				break;
			case AnchorSide.OpenArrow:
				capWidth = 8f;
				capLength = (length == Alignment4.Small) ? 8f : 10f;
				break;
			}
		}
		CustomLineCap cap;
		switch (side)
		{
		case AnchorSide.Triangle:
			cap = new AdjustableArrowCap(capWidth, capLength);
			break;
		case AnchorSide.Stealth:
		{
			AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capLength);
			// MiddleInset notches the triangle's base, giving a swept arrow shape.
			arrowCap.MiddleInset = 0.9f;
			cap = arrowCap;
			break;
		}
		case AnchorSide.Diamond:
		{
			GraphicsPath path = new GraphicsPath();
			PointF[] points = new PointF[4];
			// The vertices sit on the axes around the origin, so the diamond is centred on the
			// line end.
			points[0] = new PointF(-capWidth / 2f, 0f);
			points[1] = new PointF(0f, -capLength / 2f);
			points[2] = new PointF(capWidth / 2f, 0f);
			points[3] = new PointF(0f, capLength / 2f);
			path.AddPolygon(points);
			cap = new CustomLineCap(path, null);
			break;
		}
		case AnchorSide.Oval:
		{
			GraphicsPath path = new GraphicsPath();
			RectangleF bounds = new RectangleF(-capWidth / 2f, -capLength / 2f, capWidth, capLength);
			path.AddEllipse(bounds);
			cap = new CustomLineCap(path, null);
			break;
		}
		case AnchorSide.OpenArrow:
		{
			// Both sizes grow by 0.5, so 8 becomes 8.5. The two strokes meet at the origin and
			// spread back along negative y. Passing the path as the stroke rather than the fill
			// leaves an open V.
			capWidth += 0.5f;
			capLength += 0.5f;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(new PointF(capWidth / 2f, -capLength), new PointF(0f, 0f));
			path.AddLine(new PointF(-capWidth / 2f, -capLength), new PointF(0f, 0f));
			CustomLineCap openCap = new CustomLineCap(null, path);
			openCap.BaseCap = LineCap.Flat;
			openCap.StrokeJoin = LineJoin.Round;
			openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
			cap = openCap;
			break;
		}
		// Other kinds return before touching the pen, so its current cap stays.
		default:
			return;
		}
		if (isStart)
		{
			pen.CustomStartCap = cap;
		}
		else
		{
			pen.CustomEndCap = cap;
		}
	}

	internal static void DrawTextWithFormat(RenderContext3 context, ShapeStyle style, RectangleF rect, string text, Orientation2 orientation, Font font, Color color, AnchorMode horizontalAlignment, AnchorMode verticalAlignment)
	{
		context.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// The turn applies only when aprb() is 1, apqq() is a non-zero multiple of 90 and apoh is
		// false. For example, 180 qualifies but 45 or 0 does not. UndoTextRotation repeats this
		// exact test, so the two must change together.
		if (style.aprb() == 1 && style.apqq() != 0 && style.apqq() % 90 == 0 && !style.apoh)
		{
			context.__n4e07408562bedb8b60ce05c1(rect.X, rect.Y);
			context.__n4e07408562bedb8b60ce05c1(rect.Width / 2f, rect.Height / 2f);
			context.__n5feceb66ffc86f38d952786c((float)(-style.apqq()));
			context.__n4e07408562bedb8b60ce05c1(-rect.Width / 2f, -rect.Height / 2f);
			context.__n4e07408562bedb8b60ce05c1(-rect.X, -rect.Y);
		}
		// When aprh() has any entries, ApplyLabelTransform is used and the text and orientation
		// arguments are ignored.
		if (style.aprh().Count > 0)
		{
			ApplyLabelTransform(context, style, rect);
			// Turns back about the same centre so later drawing on this context is not left rotated.
			UndoTextRotation(context, style, rect);
			return;
		}
		// Every exit path ends in UndoTextRotation, so any new early return must call it too.
		if (text == null || text == "")
		{
			UndoTextRotation(context, style, rect);
			return;
		}
		int angle;
		// Upward maps to -90 degrees and Downward to 90; any other value keeps the text at 0.
		switch (orientation)
		{
		case Orientation2.Upward:
			angle = -90;
			break;
		case Orientation2.Downward:
			angle = 90;
			break;
		default:
			angle = 0;
			break;
		}
		DrawRotatedText(context, style, rect, text, angle, font, color, horizontalAlignment, verticalAlignment);
		UndoTextRotation(context, style, rect);
	}

	/// <summary>
	/// Runs the same five calls as the forward block, with only the sign of apqq() flipped.
	/// </summary>
	private static void UndoTextRotation(RenderContext3 context, ShapeStyle style, RectangleF rect)
	{
		if (style.aprb() == 1 && style.apqq() != 0 && style.apqq() % 90 == 0 && !style.apoh)
		{
			context.__n4e07408562bedb8b60ce05c1(rect.X, rect.Y);
			context.__n4e07408562bedb8b60ce05c1(rect.Width / 2f, rect.Height / 2f);
			context.__n5feceb66ffc86f38d952786c((float)style.apqq());
			context.__n4e07408562bedb8b60ce05c1(-rect.Width / 2f, -rect.Height / 2f);
			context.__n4e07408562bedb8b60ce05c1(-rect.X, -rect.Y);
		}
	}
}
