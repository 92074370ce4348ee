/*
 * Turns shape fill and line settings into GDI+ brushes and pens, draws label text, measures
 * strings, and computes the rectangles that enclose line-like shapes with their stroke, arrowheads
 * and adjustments. The brush helpers each return a transparent, solid or gradient brush taken from
 * a FillSource2. CreateLinePen builds a pen from a LineStyle2 and then attaches custom arrow caps
 * through InitBorder and SetBorderType. DrawLabelText sends rich text runs to DrawRotatedLayout
 * and plain strings to DrawText, and both may leave a rotation on the RenderContext. The bounds
 * methods read a ShapeStyle2's frame, line weight, arrow settings, flip mode and adjust values;
 * GetShapeBounds gathers candidate points into an ArrayList and reduces them with ToPointArray and
 * GetPointsBounds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;

/// <summary>
/// Has only static members and is never instantiated here; being a struct makes no difference to
/// any of these calls.
/// </summary>
internal struct ShapeDrawingHelper
{
	//用于统一的字体Font
	internal static Font DefaultFont = new Font("", 8f);

	/// <summary>
	/// Picks one of three brushes: transparent for no-fill, solid for a plain color, or one
	/// produced by the gradient fill over gp. Each call creates a new brush, and the caller is
	/// responsible for disposing it.
	/// </summary>
	internal static Brush CreateFillBrush(
		FillSource2 fill,
		GraphicsPath gp
		)
	{
		Brush brush = null;
		// No-fill is tested first, so a fill that reports both no-fill and gradient still yields
		// the transparent brush.
		if (fill.IsNoFill())
		{
			// Color.Empty has alpha 0, so under the default SourceOver compositing this brush
			// leaves pixels unchanged.
			return new SolidBrush(Color.Empty);
		}
		else if (!fill.IsGradientFill())
		{
			brush = new SolidBrush(fill.GetColor());
		}
		else
		{
			brush = fill.GetGradientFill().Fill(gp, null, false, 1f);
		}
		return brush;
	}
	/// <summary>
	/// Same three-way choice as CreateFillBrush, except that the gradient overload also receives
	/// the fill itself and the target width w and height h.
	/// </summary>
	internal static Brush CreateFillBrushAt(FillSource2 fill, GraphicsPath gp, float w, float h)
	{
		Brush brush = null;
		if (fill.IsNoFill())
		{
			return new SolidBrush(Color.Empty);
		}
		else if (!fill.IsGradientFill())
		{
			brush = new SolidBrush(fill.GetColor());
		}
		else
		{
			brush = fill.GetGradientFill().Fill(fill, gp, w, h);
		}
		return brush;
	}

	/// <summary>
	/// Rectangle version: the gradient is built over rc rather than over a path.
	/// </summary>
	internal static Brush CreateFillBrushForRect(FillSource2 fill, RectangleF rc)
	{
		Brush brush = null;
		if (fill.IsNoFill())
		{
			return new SolidBrush(Color.Empty);
		}
		else if (!fill.IsGradientFill())
		{
			brush = new SolidBrush(fill.GetColor());
		}
		else
		{
			brush = fill.GetGradientFill().Fill(rc);
		}
		return brush;
	}
	/// <summary>
	/// Unlike the other brush helpers, the solid branch tints the color: w is passed to AdjustColor
	/// as the brightness multiplier and h as the tint offset, while the gradient branch ignores
	/// both.
	/// </summary>
	internal static Brush CreateFillBrushForRectAt(FillSource2 fill, RectangleF range, float w, float h)
	{
		Brush brush = null;
		if (fill.IsNoFill())
		{
			return new SolidBrush(Color.Empty);
		}
		else if (!fill.IsGradientFill())
		{
			brush = new SolidBrush(AdjustColor(fill, w, h));
		}
		else
		{
			brush = fill.GetGradientFill().Fill(range);
		}
		return brush;
	}

	#region Pen

	/// <summary>
	/// Builds the pen in three stages: color and weight, then dash and compound settings, then
	/// arrow caps. An IsNone line returns a pen in Color.Empty, which paints nothing visible.
	/// </summary>
	internal static Pen CreateLinePen(LineStyle2 border)
	{
		Pen p = null;
		Color c = Color.Empty;

		if (border.IsNone())
		{
			return new Pen(Color.Empty);
		}

		c = DashConverter.ConvertColor(border.GetColor());
		p = new Pen(c, border.GetWeight());

		// Presets apply only when the dash type is 0; any other value keeps the pen's default
		// solid style.
		if (border.GetDashType() == 0)
		{
			switch (border.GetDashPreset())
			{
				// GDI+ scales DashPattern entries by the pen width, so at weight 2 the pattern {4,
				// 4} gives 8-unit dashes and 8-unit gaps.
				case DashPreset.Dash:
					p.DashStyle = DashStyle.Custom;
					p.DashPattern = new float[] { 4F, 4F };
					break;
				case DashPreset.DashDot:
					p.DashStyle = DashStyle.Custom;
					p.DashPattern = new float[] { 4F, 3F, 1F, 3F };
					break;
				// LongDash, LongDashDot, LongDashDotDot and SquareDot all fall back to the
				// built-in Dot style. RoundDot is the only preset that also rounds the dash caps.
				case DashPreset.LongDash:
					p.DashStyle = DashStyle.Dot;
					break;
				case DashPreset.LongDashDot:
					p.DashStyle = DashStyle.Dot;
					break;
				case DashPreset.LongDashDotDot:
					p.DashStyle = DashStyle.Dot;
					break;
				case DashPreset.RoundDot:
					p.DashStyle = DashStyle.Dot;
					p.DashCap = DashCap.Round;
					break;
				case DashPreset.Solid:
					p.DashStyle = DashStyle.Solid;
					break;
				case DashPreset.SquareDot:
					p.DashStyle = DashStyle.Dot;
					break;
			}
		}

		// CompoundArray holds start/end pairs given as fractions of the pen width. Modes not
		// listed keep a single full-width stroke.
		switch (border.GetCompoundMode())
		{
			case CompoundMode.Triple:
				// Triple: outer bands 0 to 1/6 and 5/6 to 1, a middle band from 1/3 to 2/3, and
				// gaps of 1/6 between them.
				p.CompoundArray = new float[] { 0.0F, 0.16666667F, 0.33333334F, 0.6666667F, 0.8333333F, 1.0F };
				break;
			case CompoundMode.ThinThick:
				// ThinThick: a 0.2-wide band, a 0.2 gap, then a 0.6-wide band.
				p.CompoundArray = new float[] { 0.0F, 0.2F, 0.4F, 1.0F };
				break;
			case CompoundMode.ThickThin:
				// ThickThin: a 0.6-wide band, a 0.2 gap, then a 0.2-wide band.
				p.CompoundArray = new float[] { 0.0F, 0.6F, 0.8F, 1.0F };
				break;
			case CompoundMode.Double:
				p.CompoundArray = new float[] { 0.0F, 0.33333334F, 0.6666667F, 1.0F };
				break;
		}
		InitBorder(p, border);
		return p;
	}
	/// <summary>
	/// Each end is handled on its own, and an end whose arrow type is None keeps the pen's plain
	/// cap. The whole LineStyle2 is passed on so SetBorderType can read the line weight.
	/// </summary>
	private static void InitBorder(Pen pen, LineStyle2 border)
	{
		if (border.GetStartArrowType() != ArrowSize.None)
		{
			SetBorderType(pen, border.GetStartArrowType(), border.GetStartArrowWidth(), border.GetStartArrowLength(), true, border);
		}
		if (border.GetEndArrowType() != ArrowSize.None)
		{
			SetBorderType(pen, border.GetEndArrowType(), border.GetEndArrowWidth(), border.GetEndArrowLength(), false, border);
		}
	}

	/// <summary>
	/// Computes cap width and height, builds the matching CustomLineCap, and assigns it to the
	/// start or end of the pen. The mark parameter receives the arrow-width setting and b1 the
	/// arrow-length setting.
	/// </summary>
	private static void SetBorderType(Pen pen,
		ArrowSize type,
		ArrowKind mark,
		CapKind b1,
		bool start,
		LineStyle2 border
		)
	{
		float width = 0f;
		float height = 0f;
		CustomLineCap cap;

		// For lines of weight 1 or less, size depends only on the arrow type and the length
		// setting, and mark is ignored. Example: weight 0.75, Triangle, Medium length gives width
		// 4 and height 6. Heavier lines use only the two settings, as 3 or 5 each.
		if (border.GetWeight() <= 1f)
		{
			switch (type)
			{
				case ArrowSize.Triangle:
				case ArrowSize.Stealth:
				case ArrowSize.Diamond:
				case ArrowSize.Oval:
					width = 4f;
					break;
				case ArrowSize.Open:
					width = 8f;
					break;
			}
			switch (b1)
			{
				case CapKind.Short:
					height = type == ArrowSize.Open ? 8f : 4f;
					break;
				case CapKind.Medium:
					height = type == ArrowSize.Open ? 10f : (type == ArrowSize.Triangle ? 6f : 4f);
					break;
				// Long and any other length setting land here.
				default:
					height = type == ArrowSize.Open ? 10f : 6f;
					break;
			}
		}
		else
		{
			width = (mark == ArrowKind.Narrow || mark == ArrowKind.Medium) ? 3f : 5f;
			height = (b1 == CapKind.Short || b1 == CapKind.Medium) ? 3f : 5f;
		}

		// A type not listed here, None included, returns without touching either cap.
		switch (type)
		{
			case ArrowSize.Triangle:
				cap = new AdjustableArrowCap(width, height);
				break;
			case ArrowSize.Stealth:
				// MiddleInset moves the midpoint of the triangle's base 0.9 units toward the tip,
				// which gives the Stealth head its notch.
				AdjustableArrowCap aa = new AdjustableArrowCap(width, height);
				aa.MiddleInset = 0.9f;
				cap = aa;
				break;
			case ArrowSize.Diamond:
				GraphicsPath path2 = new GraphicsPath();
				// The diamond is centred on the cap origin, with half-width and half-height
				// offsets. It is passed as the fill path, so it renders solid.
				PointF[] ps = new PointF[4] {
												new PointF(-width / 2, 0),
												new PointF(0, -height / 2),
												new PointF(width / 2, 0),
												new PointF(0, height / 2)
											};
				path2.AddPolygon(ps);
				cap = new CustomLineCap(path2, null);
				break;
			case ArrowSize.Oval:
				//先做椭圆
				GraphicsPath path1 = new GraphicsPath();
				// The ellipse is likewise centred on the origin and used as a filled cap.
				path1.AddEllipse(new RectangleF(-width / 2, -height / 2, width, height));
				cap = new CustomLineCap(path1, null);
				break;
			case ArrowSize.Open:
				// The Open head is enlarged by half a unit each way. It is passed as the stroke
				// path (the second constructor argument), so its two arms, from (±width/2,
				// -height) to the origin, draw as an unfilled V with round ends and a round join.
				width += 0.5f;
				height += 0.5f;
				GraphicsPath path = new GraphicsPath();
				path.AddLine(new PointF(width / 2, -height), new PointF(0, 0));
				path.AddLine(new PointF(-width / 2, -height), new PointF(0, 0));

				cap = new CustomLineCap(null, path);
				cap.BaseCap = LineCap.Flat;
				cap.StrokeJoin = LineJoin.Round;
				cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
				break;
			default:
				return;
		}

		if (start)
		{
			pen.CustomStartCap = cap;
		}
		else
		{
			pen.CustomEndCap = cap;
		}
	}
	#endregion

	/// <summary>
	/// Estimates the area a line shape and its arrowheads occupy, anchored at the shape's left and
	/// top. It returns an all-zero rectangle whenever the weight is above 1. When both ends have
	/// arrows, the end arrow's type decides the branch.
	/// </summary>
	internal static RectangleF GetLabelBounds(ShapeStyle2 chart)
	{
		RectangleF dr = new RectangleF();
		bool hasStart = false;
		bool hasEnd = false;
		// Triangle is the default, so a line with no arrows takes the Triangle/default branch.
		ArrowSize type = ArrowSize.Triangle;
		LineStyle2 border = chart.GetLine();

		if (border.GetStartArrowType() != ArrowSize.None)
		{
			type = border.GetStartArrowType();
			hasStart = true;
		}
		if (border.GetEndArrowType() != ArrowSize.None)
		{
			type = border.GetEndArrowType();
			hasEnd = true;
		}

		float a = border.GetWeight();
		// The negated comparison also sends a NaN weight to the early return.
		if (!(a <= 1f))
		{
			return dr;
		}

		RectangleF rc = chart.GetBounds();
		float x = chart.GetLeft();
		float y = chart.GetTop();
		bool both = hasStart && hasEnd;

		// In each branch, a frame whose height is at most the weight is treated as horizontal and
		// gets a height proportional to the weight. A frame whose width is at most the weight is
		// treated as vertical. Otherwise the shorter side is padded; a square frame is returned
		// unchanged.
		switch (type)
		{
			case ArrowSize.Stealth:
				// Stealth pads the shorter side by 4·a on each side, whether one or both ends have
				// arrows.
				if (rc.Height <= a)
					dr = new RectangleF(x, y, rc.Width + a / 2f + 1f, 9f * a);
				else if (rc.Width <= a)
					dr = new RectangleF(x, y, 9f * a, rc.Height);
				else if (chart.GetWidth() > chart.GetHeight())
					dr = new RectangleF(x, y, rc.Width, rc.Height + 2f * (4f * a));
				else if (chart.GetWidth() < chart.GetHeight())
					dr = new RectangleF(x, y, rc.Width + 2f * (4f * a), rc.Height);
				else
					dr = new RectangleF(x, y, rc.Width, rc.Height);
				break;
			case ArrowSize.Diamond:
				// For Diamond, the both flag doubles the 5·a extension along the line. The general
				// case pads both dimensions by 4·a on each side.
				if (rc.Height <= a)
					dr = both
						? new RectangleF(x, y, rc.Width + a * 5f * 2f, 12f * a)
						: new RectangleF(x, y, rc.Width + a * 5f, 12f * a);
				else if (rc.Width <= a)
					dr = both
						? new RectangleF(x, y, 12f * a, rc.Height + 5f * a * 2f)
						: new RectangleF(x, y, 12f * a, rc.Height + 5f * a);
				else
					dr = new RectangleF(x, y, rc.Width + 2f * (4f * a), rc.Height + 2f * (4f * a));
				break;
			case ArrowSize.Oval:
				// Oval matches Diamond, except that the general case pads by 5·a per side.
				if (rc.Height <= a)
					dr = both
						? new RectangleF(x, y, rc.Width + a * 5f * 2f, 12f * a)
						: new RectangleF(x, y, rc.Width + a * 5f, 12f * a);
				else if (rc.Width <= a)
					dr = both
						? new RectangleF(x, y, 12f * a, rc.Height + 5f * a * 2f)
						: new RectangleF(x, y, 12f * a, rc.Height + 5f * a);
				else
					dr = new RectangleF(x, y, rc.Width + 2f * (5f * a), rc.Height + 2f * (5f * a));
				break;
			case ArrowSize.Open:
				// When the shape is wider than tall, Open adds a fixed 10 to the width and 2 + 8·a
				// to the height.
				if (rc.Height <= a)
					dr = new RectangleF(x, y, rc.Width + a / 2f + 1f, 12f * a);
				else if (rc.Width <= a)
					dr = new RectangleF(x, y, 12f * a, rc.Height + a / 2f + 1f);
				else if (chart.GetWidth() > chart.GetHeight())
					dr = new RectangleF(x, y, rc.Width + 10f, rc.Height + 2f + 2f * (4f * a));
				else if (chart.GetWidth() < chart.GetHeight())
					dr = new RectangleF(x, y, rc.Width + 2f * (4f * a), rc.Height);
				else
					dr = new RectangleF(x, y, rc.Width, rc.Height);
				break;
			case ArrowSize.Triangle:
			default:
				// Triangle pads by 4·a for one arrow and 8·a for two. Example: weight 1, a 100x50
				// shape with one arrow gives 100 x 54.
				if (rc.Height <= a)
					dr = new RectangleF(x, y, rc.Width + a / 2f + 1f, 9f * a);
				else if (rc.Width <= a)
					dr = new RectangleF(x, y, 9f * a, rc.Height);
				else if (chart.GetWidth() > chart.GetHeight())
					dr = both
						? new RectangleF(x, y, rc.Width, rc.Height + 2f * (4f * a))
						: new RectangleF(x, y, rc.Width, rc.Height + 4f * a);
				else if (chart.GetWidth() < chart.GetHeight())
					dr = both
						? new RectangleF(x, y, rc.Width + 2f * (4f * a), rc.Height)
						: new RectangleF(x, y, rc.Width + 4f * a, rc.Height);
				else
					dr = new RectangleF(x, y, rc.Width, rc.Height);
				break;
		}

		return dr;
	}

	#region Font

	/// <summary>
	/// Rich text runs win: when the shape has any, the text, font, color and alignment arguments
	/// are ignored and the shape's own settings are drawn. Otherwise a null or empty string draws
	/// nothing.
	/// </summary>
	internal static void DrawLabelText(
		RenderContext agr,
		ShapeStyle2 axtr,
		RectangleF rc,
		string text,
		TextOrientation orients,
		Font f,
		Color c,
		ArrowStyle horzHorzAlignType,
		ArrowStyle horzVertAlignType
		)
	{
		int a = 0;
		// Upward maps to -90 and Downward to 90; Horizontal, Stacked and unknown orientations map
		// to 0. Stacked layout is handled inside DrawText by checking the orientation, not the
		// angle.
		switch (orients)
		{
			case TextOrientation.Upward:
				a = -90;
				break;
			case TextOrientation.Downward:
				a = 90;
				break;
			case TextOrientation.Horizontal:
				a = 0;
				break;
			case TextOrientation.Stacked:
				a = 0;
				break;
			default:
				a = 0;
				break;
		}

		if (axtr.GetTextRuns().Count > 0)
		{
			DrawRotatedLayout(agr, axtr, rc);
			return;
		}

		if (text == null) return;

		if (text != "")
			DrawText(agr, axtr, rc, text, a, f, c, horzHorzAlignType, horzVertAlignType);
	}

	/// <summary>
	/// Fills a TextBuilder from the shape's format and alignments, lays the runs out in rc, and
	/// draws them, rotated for Upward and Downward text. The matrix is set on agr and not reset
	/// here, so callers that draw afterwards inherit it.
	/// </summary>
	private static void DrawRotatedLayout(
		RenderContext agr,
		ShapeStyle2 axtr,
		RectangleF rc)
	{
		LabelLayout frames;
		ArrowStyle aht;
		ArrowStyle avt;
		Point point;
		Matrix matrix;
		float angle;
		SizeF size;
		float textWidth;

		TextBuilder format = new TextBuilder();
		format.Set(axtr.GetTextFormat());
		format.Set(ToStringAlignment(axtr.GetVerticalAlignment()));
		format.Set(axtr.GetTextOrientation());
		format.SetAlignment(ToStringAlignment(axtr.GetHorizontalAlignment()));

		// For Downward text, the layout width becomes the measured width of the whole text on one
		// line, and the height of rc is kept.
		if (axtr.GetTextOrientation() == TextOrientation.Downward)
		{
			size = MeasureTextSize(agr, axtr.GetText(), axtr.GetFont(), new SizeF(int.MaxValue, int.MaxValue));
			rc = new RectangleF(rc.X, rc.Y, size.Width, rc.Height);
		}

		frames = new LabelLayout(rc, format, axtr.GetTextRuns(), axtr.GetFont());

		aht = axtr.GetHorizontalAlignment();
		avt = axtr.GetVerticalAlignment();

		if (axtr.GetTextOrientation() != TextOrientation.Downward && axtr.GetTextOrientation() != TextOrientation.Upward)
		{
			frames.Draw(agr);
			return;
		}

		// Upward rotates by +90 and Downward by -90 about the centre of rc. These match DrawText,
		// which rotates by the negated angle from DrawLabelText.
		angle = axtr.GetTextOrientation() == TextOrientation.Upward ? 90f : -90f;
		// The centre is truncated to whole pixels through Point.
		point = new Point((int)(rc.Left + rc.Width / 2), (int)(rc.Top + rc.Height / 2));
		matrix = new Matrix();
		matrix.RotateAt(angle, new PointF(point.X, point.Y));
		// textWidth is the shape's width, not a measured text width.
		textWidth = axtr.GetWidth();

		// Matrix.Translate prepends by default, so each offset moves the layout along its own axes
		// before the rotation applies. The outer switch covers horizontal Center, Top, Bottom and
		// Justify; other values get rotation only. Inner cases not listed also get rotation only.
		switch (aht)
		{
			case ArrowStyle.Center:
				switch (avt)
				{
					case ArrowStyle.Center:
						// Example: rc.Left 10 and width 100 give point.X 60; with textWidth 100,
						// the shift is -(60 - 50) = -10.
						matrix.Translate(0f, -(point.X - textWidth / 2));
						break;
					case ArrowStyle.Left:
					case ArrowStyle.Justify:
						matrix.Translate(0f, -(point.X - rc.Left));
						break;
					case ArrowStyle.Right:
						matrix.Translate(0f, -(point.X - textWidth + rc.Left));
						break;
				}
				break;
			case ArrowStyle.Top:
				switch (avt)
				{
					case ArrowStyle.Center:
						matrix.Translate(
							rc.Height / 2 - rc.Width / 2,
							rc.Height / 2 - (point.X - textWidth / 2) - 5);
						break;
					case ArrowStyle.Left:
					case ArrowStyle.Justify:
						matrix.Translate(
							rc.Height / 2 - rc.Width / 4,
							rc.Height / 2 - point.X - 5);
						break;
					case ArrowStyle.Right:
						// The vertical offset changes sign depending on whether the shape is wider
						// than rc.
						if (textWidth > rc.Width)
						{
							matrix.Translate(rc.Height / 2 - rc.Width / 2, axtr.GetHeight() / 2 + textWidth / 2);
						}
						else
						{
							matrix.Translate(rc.Height / 2 - rc.Width / 2, axtr.GetHeight() / 2 - textWidth / 2);
						}
						break;
				}
				break;
			case ArrowStyle.Bottom:
				switch (avt)
				{
					case ArrowStyle.Left:
					case ArrowStyle.Justify:
						// Each Bottom case branches on whether rc is wider than the shape width.
						if (rc.Width > textWidth)
						{
							matrix.Translate(-(rc.Height / 2 - rc.Width / 2), -(rc.Height / 2 + textWidth));
						}
						else
						{
							matrix.Translate(-(rc.Height / 2 - rc.Width / 2), -(rc.Height / 2 + rc.Width / 2 - rc.Left));
						}
						break;
					case ArrowStyle.Center:
						if (rc.Width > textWidth)
						{
							matrix.Translate(-(rc.Height / 2 - rc.Width / 2), -(rc.Height / 2 + textWidth / 2 - rc.Left));
						}
						else
						{
							matrix.Translate(-(rc.Height / 2 - rc.Width / 2), -(rc.Height / 2 - (textWidth / 2 - rc.Width / 2) - rc.Left));
						}
						break;
					case ArrowStyle.Right:
						if (rc.Width > textWidth)
						{
							matrix.Translate(-(rc.Height / 2 - textWidth), -(rc.Height / 2 + textWidth / 2 + rc.Left));
						}
						else
						{
							matrix.Translate(-(rc.Height / 2 - (textWidth - rc.Width + 10)), -(rc.Height / 2 - textWidth / 2 - rc.Left));
						}
						break;
				}
				break;
			case ArrowStyle.Justify:
				switch (avt)
				{
					case ArrowStyle.Left:
					case ArrowStyle.Justify:
						matrix.Translate(point.X - rc.Height / 2, point.Y - rc.Width / 2);
						break;
					case ArrowStyle.Center:
						if (textWidth < rc.Width)
						{
							matrix.Translate(point.X - rc.Height / 2, point.Y - textWidth / 2);
						}
						else
						{
							// A quarter of the overflow shifts both axes. Example: textWidth 140
							// and rc.Width 100 give a shift of 10.
							float shift = (textWidth - rc.Width) / 4;
							matrix.Translate(point.X - rc.Height / 2 - shift, point.Y + shift);
						}
						break;
					case ArrowStyle.Right:
						if (textWidth < rc.Width)
						{
							matrix.Translate(point.X - rc.Height / 2, rc.Height / 2 - rc.Width / 2 + textWidth / 2);
						}
						else
						{
							float overflow = textWidth - rc.Width;
							matrix.Translate(point.X - rc.Height / 2 - overflow, point.Y + textWidth / 2);
						}
						break;
				}
				break;
		}

		agr.SetTransform(matrix);
		frames.Draw(agr);
	}

	/// <summary>
	/// Draws a plain string with a typographic format. Angle 0 draws in rc, ±90 rotates about the
	/// centre of rc with the box's sides swapped, and any other angle draws unwrapped text centred
	/// on rc. Stacked text skips the alignment arguments and is squeezed into a 12-unit column.
	/// </summary>
	private static void DrawText(
		RenderContext g,
		ShapeStyle2 axtr,
		RectangleF rc,
		string text,
		int angle,
		Font f,
		Color c,
		ArrowStyle horzHorzAlignType,
		ArrowStyle horzVertAlignType)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		// Measured with an unbounded layout size to get the natural single-line size used by the
		// stacked and ±90 paths.
		SizeF size = MeasureTextSize(g, text, f, new SizeF(int.MaxValue, int.MaxValue));

		if (axtr.GetTextOrientation() != TextOrientation.Stacked)
		{
			format.Alignment = ToStringAlignment(horzHorzAlignType);
			format.LineAlignment = ToStringAlignment(horzVertAlignType);
		}
		else
		{
			// Callers pass non-empty text, so l is at least 1. fontWidth scales the per-character
			// width by 2l - 1. Example: 3 characters measuring 30 give 10 × 5 = 50.
			float w = 12;
			int l = text.Length;
			int z = l * 2 - 1;
			float fontWidth = size.Width / l * z;
			float left = 0f;
			float top = 0f;
			bool known = true;

			// Only Left uses rc.X. The other cases position from rc.Width alone, without adding
			// rc.X.
			switch (horzHorzAlignType)
			{
				case ArrowStyle.Left:
					left = rc.X;
					break;
				case ArrowStyle.Center:
					left = rc.Width / 2 - w / 2;
					break;
				case ArrowStyle.Right:
					left = rc.Width - w / 2;
					break;
				case ArrowStyle.Justify:
					left = rc.Width - w;
					break;
				default:
					known = false;
					break;
			}

			switch (horzVertAlignType)
			{
				case ArrowStyle.Center:
					// When the horizontal alignment is also Center, the column starts at rc.Y
					// instead of centring fontWidth vertically.
					top = horzHorzAlignType == ArrowStyle.Center ? rc.Y : rc.Height / 2 - fontWidth / 2;
					break;
				case ArrowStyle.Top:
				case ArrowStyle.Justify:
					top = rc.Y;
					break;
				case ArrowStyle.Bottom:
					top = rc.Height / 2;
					break;
				default:
					known = false;
					break;
			}

			// If either alignment was unrecognised, rc is kept as given and the computed left and
			// top are discarded.
			if (known)
			{
				rc = new RectangleF(left, top, w, rc.Height);
			}
		}

		int hasDatas = Math.Abs(angle);
		if (hasDatas == 0)
		{
			g.DrawString(text, f, new SolidBrush(c), rc, format);
			return;
		}

		if (hasDatas == 90)
		{
			// Rotation is about the centre of rc. Bottom and Top then slide the text by rc.Height
			// - size.Width + 10 in opposite directions; for example, height 100 and text width 40
			// give 70.
			Point point = new Point((int)(rc.Left + rc.Width / 2), (int)(rc.Top + rc.Height / 2));
			g.TranslateTransform(point.X, point.Y);
			g.RotateTransform(-angle);
			if (horzVertAlignType == ArrowStyle.Bottom)
			{
				g.TranslateTransform(-(rc.Height - size.Width + 10), 0f);
			}
			else if (horzVertAlignType == ArrowStyle.Top)
			{
				g.TranslateTransform(rc.Height - size.Width + 10, 0f);
			}
			// Width and height swap and the box is centred on the new origin, so the text fills
			// the rotated box.
			rc = new RectangleF(-(rc.Height / 2), -(rc.Width / 2), rc.Height, rc.Width);
			g.DrawString(text, f, new SolidBrush(c), rc, format);
			g.ResetTransform();
			return;
		}

		// The diagonal of rc is used as the maximum layout width, and NoWrap keeps the text on one
		// line before it is centred at the rotated origin.
		double diagonal = Math.Sqrt(Math.Pow(rc.Width, 2d) + Math.Pow(rc.Height, 2d));
		format.FormatFlags = StringFormatFlags.NoWrap;
		SizeF textSize = g.MeasureString(text, f, (int)diagonal, format);
		g.TranslateTransform(rc.Left + rc.Width / 2, rc.Top + rc.Height / 2);
		g.RotateTransform(-angle);
		RectangleF textRect = new RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
		g.DrawString(text, f, new SolidBrush(c), textRect, format);
		g.ResetTransform();
	}

	/// <summary>
	/// Maps a label alignment onto a StringAlignment for either axis: Left and Top to Near, Right
	/// and Bottom to Far, Center to Center, and Justify or anything else to Near.
	/// </summary>
	public static StringAlignment ToStringAlignment(ArrowStyle aht)
	{
		switch (aht)
		{
			case ArrowStyle.Center:
				return StringAlignment.Center;
			case ArrowStyle.Left:
				return StringAlignment.Near;
			case ArrowStyle.Top:
				return StringAlignment.Near;
			case ArrowStyle.Bottom:
				return StringAlignment.Far;
			case ArrowStyle.Right:
				return StringAlignment.Far;
			default:
				return StringAlignment.Near;
		}
	}
	#endregion

	/// <summary>
	/// The int cast truncates; a value outside the int range gives an unspecified result in an
	/// unchecked context.
	/// </summary>
	internal static int CeilToInt(double x)
	{
		return (int)Math.Ceiling(x);
	}

	internal static int FloorToInt(double x)
	{
		return (int)Math.Floor(x);
	}

	/// <summary>
	/// Adds 0.5 and then truncates toward zero, so 2.5 gives 3, while negatives move toward zero:
	/// -1.6 gives -1.
	/// </summary>
	internal static int RoundToInt(double x)
	{
		return (int)(x + 0.5);
	}

	/// <summary>
	/// 得到字符串的Size
	/// </summary>
	public static SizeF MeasureTextSize(RenderContext g, string s, Font f, SizeF size)
	{
		// Starts from the GDI+ measurement, then trims trailing blank space by rendering into a
		// scratch bitmap and scanning pixel columns from the right. Null or empty s returns zero
		// width and the font height rounded up.
		int fontHeight;
		Regex reg;
		StringFormat format;
		SizeF aize;
		bool isWithChar;
		int w;
		int h;
		Bitmap bmp;
		Graphics bgr;
		float x;
		int lowX;

		fontHeight = CeilToInt(g.GetMetrics().GetHeight(f));
		if (s == null || s.Length == 0)
			return new SizeF(0, fontHeight);

		reg = new Regex("");

		// This branch measures with trailing spaces and returns multi-line results (taller than
		// 1.5 font heights) as they are. Otherwise the width is the padded measurement minus twice
		// the width of one pad; when that is not positive, a fifth of the font height is used,
		// e.g. 3 for a height of 15.
		if (reg.IsMatch(s) || reg.IsMatch(s.Substring(s.Length - 1)))
		{
			SizeF plain = g.MeasureString(s, f, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			if (plain.Height > fontHeight * 1.5f)
				return plain;

			string pad = "";
			SizeF max = new SizeF(int.MaxValue, int.MaxValue);
			SizeF padSize = MeasureTextSize(g, pad, f, max);
			SizeF paddedSize = MeasureTextSize(g, pad + s + pad, f, max);
			float width;
			if (paddedSize.Width - 2f * padSize.Width > 0f)
				width = paddedSize.Width - 2f * padSize.Width;
			else
				width = fontHeight / 5f;
			return new SizeF(width, plain.Height);
		}

		// Typographic format without extra padding, still counting trailing spaces.
		format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		aize = g.MeasureString(s, f, size, format);
		isWithChar = false;

		// A single-line result is measured again with the layout width widened by one font height,
		// and the pixel scan then checks only the middle row.
		if (aize.Height < fontHeight * 1.5f)
		{
			s = s + "";
			size.Width = size.Width + fontHeight;
			aize = g.MeasureString(s, f, size, format);
			isWithChar = true;
		}

		h = CeilToInt(aize.Height);
		// A zero height or a width under one pixel returns the GDI+ size unchanged, which also
		// avoids creating a bitmap with a zero dimension.
		if (h < 1 || aize.Width < 1f)
			return aize;

		// The scratch bitmap is a tenth of the measured width, at least 10 pixels. The text is
		// drawn so that its right end meets the bitmap's right edge, so only the trailing part is
		// scanned. Example: width 250 gives 25 columns.
		w = (int)(aize.Width * 0.1);
		if (w < 10)
			w = 10;

		bmp = new Bitmap(w, h);
		bgr = Graphics.FromImage(bmp);
		x = CeilToInt(aize.Width);
		// The loop decrements x for each column scanned, including the first inked one, so x ends
		// one below the count of columns up to that ink.
		if (isWithChar)
		{
			bgr.Clear(Color.White);
			bgr.DrawString(s, f, Brushes.Black, w - x, 0f, format);
			for (lowX = w - 1; lowX >= 0; lowX--)
			{
				x--;
				if (bmp.GetPixel(lowX, fontHeight / 2).R != 255)
					break;
			}
		}
		else
		{
			bgr.Clear(Color.White);
			RectangleF rc2 = new RectangleF(w - x, 0f, x, h);
			bgr.DrawString(s, f, Brushes.Black, rc2, format);
			// Every row of a column must be white for the column to count as blank. On the first
			// inked column, x++ undoes that column's decrement. Example: a ceiling width of 120
			// with 3 blank right columns gives 117.
			for (lowX = w - 1; lowX >= 0; lowX--)
			{
				x--;
				int row = 0;
				while (row < h && bmp.GetPixel(lowX, row).R == 255)
					row++;
				if (row < h)
				{
					x++;
					break;
				}
			}
		}
		bmp.Dispose();
		bgr.Dispose();

		// The height is the measured height rounded up; only the width is trimmed.
		return new SizeF(x, h);
	}

	/// <summary>
	/// A quarter of the font's size in the font's own unit, e.g. 3 for a 12-point font.
	/// </summary>
	internal static float GetFontOffset(Font font)
	{
		return (float)(font.Size / 4f);
	}

	/// <summary>
	/// Bounds of a line shape including its stroke and arrowheads. It starts from the four frame
	/// corners, then adds two points across the line at each end and extra points for Diamond and
	/// Oval heads. FlipMode 1 to 4 puts the start tip at top-left, bottom-left, bottom-right and
	/// top-right; other values place it as for 3, and the end tip goes to the opposite corner.
	/// </summary>
	internal static RectangleF GetShapeBounds(ShapeStyle2 axtr)
	{
		LineStyle2 border;
		RectangleF rc;
		ArrayList points = new ArrayList();
		float left, top, weight;
		float startWidth = 0f, startLength = 0f;
		float endWidth = 0f, endLength = 0f;
		double diagonal, dx, dy, half;
		double tipX, tipY, x1, y1, x2, y2;
		int flip;

		border = axtr.GetLine();
		rc = axtr.GetBounds();
		left = axtr.GetLeft();
		top = axtr.GetTop();

		points.Add(new PointF(left, top));
		points.Add(new PointF(left, rc.Bottom));
		points.Add(new PointF(rc.Right, top));
		points.Add(new PointF(rc.Right, rc.Bottom));

		// With no line, only the frame corners count.
		if (border.IsNone())
			return GetPointsBounds(ToPointArray(points));

		weight = border.GetWeight();
		flip = axtr.FlipMode;
		// Arrow lengths are projected onto the frame diagonal. Example: a 30x40 frame has diagonal
		// 50, so length 10 gives dx 6 and dy 8.
		diagonal = Math.Sqrt(Math.Pow(axtr.GetWidth(), 2d) + Math.Pow(axtr.GetHeight(), 2d));

		// Length and width settings are 2, 3 or 5 times the weight; an unlisted setting leaves 0.
		switch (border.GetStartArrowLength())
		{
			case CapKind.Short:
				startLength = 2f * weight;
				break;
			case CapKind.Medium:
				startLength = 3f * weight;
				break;
			case CapKind.Long:
				startLength = 5f * weight;
				break;
		}
		switch (border.GetStartArrowWidth())
		{
			case ArrowKind.Narrow:
				startWidth = 2f * weight;
				break;
			case ArrowKind.Medium:
				startWidth = 3f * weight;
				break;
			case ArrowKind.Wide:
				startWidth = 5f * weight;
				break;
		}
		// Open heads extend both dimensions by another 2·weight.
		if (border.GetStartArrowType() == ArrowSize.Open)
		{
			startWidth += 2f * weight;
			startLength += 2f * weight;
		}

		dx = 0d;
		dy = 0d;
		// Only pointed heads pull the tip in from the corner; Diamond and Oval keep dx = dy = 0.
		switch (border.GetStartArrowType())
		{
			case ArrowSize.Triangle:
			case ArrowSize.Stealth:
			case ArrowSize.Open:
				dx = axtr.GetWidth() * startLength / diagonal;
				dy = axtr.GetHeight() * startLength / diagonal;
				break;
		}
		tipX = (flip == 1 || flip == 2) ? left + dx : rc.Right - dx;
		tipY = (flip == 1 || flip == 4) ? top + dy : rc.Bottom - dy;

		switch (flip)
		{
			case 2:
				x1 = left; y1 = rc.Bottom; x2 = rc.Right; y2 = top;
				break;
			case 3:
				x1 = rc.Right; y1 = rc.Bottom; x2 = left; y2 = top;
				break;
			case 4:
				x1 = rc.Right; y1 = top; x2 = left; y2 = rc.Bottom;
				break;
			default:
				x1 = left; y1 = top; x2 = rc.Right; y2 = rc.Bottom;
				break;
		}

		// The cross line sits at the tip with the arrow width. Without an arrow it sits at the
		// line's own start corner with the stroke weight.
		if (border.GetStartArrowType() != ArrowSize.None)
			points.AddRange(GetBaseLine(x1, y1, tipX, tipY, startWidth, x2, y2));
		else
			points.AddRange(GetBaseLine(x1, y1, x1, y1, weight, x2, y2));

		// Diamond and Oval heads reach half their length beyond the corner, so one extra point is
		// added outward along the diagonal.
		switch (border.GetStartArrowType())
		{
			case ArrowSize.Diamond:
			case ArrowSize.Oval:
				half = startLength / 2f;
				dx = axtr.GetWidth() * half / diagonal;
				dy = axtr.GetHeight() * half / diagonal;
				points.Add(new PointF(
					(float)((flip == 1 || flip == 2) ? left - dx : rc.Right + dx),
					(float)((flip == 1 || flip == 4) ? top - dy : rc.Bottom + dy)));
				break;
		}

		switch (border.GetEndArrowLength())
		{
			case CapKind.Short:
				endLength = 2f * weight;
				break;
			case CapKind.Medium:
				endLength = 3f * weight;
				break;
			case CapKind.Long:
				endLength = 5f * weight;
				break;
		}
		switch (border.GetEndArrowWidth())
		{
			case ArrowKind.Narrow:
				endWidth = 2f * weight;
				break;
			case ArrowKind.Medium:
				endWidth = 3f * weight;
				break;
			case ArrowKind.Wide:
				endWidth = 5f * weight;
				break;
		}
		if (border.GetEndArrowType() == ArrowSize.Open)
		{
			endWidth += 2f * weight;
			endLength += 2f * weight;
		}

		dx = 0d;
		dy = 0d;
		switch (border.GetEndArrowType())
		{
			case ArrowSize.Triangle:
			case ArrowSize.Stealth:
			case ArrowSize.Open:
				dx = axtr.GetWidth() * endLength / diagonal;
				dy = axtr.GetHeight() * endLength / diagonal;
				break;
		}
		tipX = (flip == 3 || flip == 4) ? left + dx : rc.Right - dx;
		tipY = (flip == 3 || flip == 2) ? top + dy : rc.Bottom - dy;

		switch (flip)
		{
			case 1:
				x1 = rc.Right; y1 = rc.Bottom; x2 = left; y2 = top;
				break;
			case 2:
				x1 = rc.Right; y1 = top; x2 = left; y2 = rc.Bottom;
				break;
			case 4:
				x1 = left; y1 = rc.Bottom; x2 = rc.Right; y2 = top;
				break;
			default:
				x1 = left; y1 = top; x2 = rc.Right; y2 = rc.Bottom;
				break;
		}

		if (border.GetEndArrowType() != ArrowSize.None)
			points.AddRange(GetBaseLine(x1, y1, tipX, tipY, endWidth, x2, y2));
		else
			points.AddRange(GetBaseLine(x1, y1, x1, y1, weight, x2, y2));

		// At the end, Oval also adds four points around (x1, y1) from the end switch, offset by
		// half the length horizontally and half the width vertically.
		switch (border.GetEndArrowType())
		{
			case ArrowSize.Diamond:
				half = endLength / 2f;
				dx = axtr.GetWidth() * half / diagonal;
				dy = axtr.GetHeight() * half / diagonal;
				points.Add(new PointF(
					(float)((flip == 3 || flip == 4) ? left - dx : rc.Right + dx),
					(float)((flip == 3 || flip == 2) ? top - dy : rc.Bottom + dy)));
				break;
			case ArrowSize.Oval:
				half = endLength / 2f;
				dx = axtr.GetWidth() * half / diagonal;
				dy = axtr.GetHeight() * half / diagonal;
				points.Add(new PointF(
					(float)((flip == 3 || flip == 4) ? left - dx : rc.Right + dx),
					(float)((flip == 3 || flip == 2) ? top - dy : rc.Bottom + dy)));
				points.Add(new PointF((float)(x1 - endLength / 2f), (float)y1));
				points.Add(new PointF((float)(x1 + endLength / 2f), (float)y1));
				points.Add(new PointF((float)x1, (float)(y1 - endWidth / 2f)));
				points.Add(new PointF((float)x1, (float)(y1 + endWidth / 2f)));
				break;
		}

		return GetPointsBounds(ToPointArray(points));
	}
	//得到基准直线
	private static PointF[] GetBaseLine(double x1, double y1, double x, double y, double w, double x2, double y2)
	{
		// Returns the two points at distance w/2 from (x, y) along the perpendicular to the
		// segment from (x1, y1) to (x2, y2). The equality tests are exact, and the horizontal case
		// is checked first.
		double k, b, a, or, and1, tar, jie1, jie2, sin1, sin2;

		if (y2 == y1)
		{
			return new PointF[] {
									new PointF((float)x,(float)(y-w/2)),
									new PointF((float)x,(float)(y+w/2)),
								};
		}

		if (x2 == x1)
		{
			return new PointF[]{
								   new PointF((float)(x-w/2),(float)y),
								   new PointF((float)(x+w/2),(float)y)
							   };

		}
		// The perpendicular y = b·x + a is intersected with the circle of radius w/2 about (x, y).
		// Example: slope 1, point (0, 0) and w 2 give b -1, a 0 and the roots ±0.707, i.e.
		// (-0.707, 0.707) and (0.707, -0.707).
		k = (y2 - y1) / (x2 - x1);
		b = -1 / k;
		a = y - b * x;
		//Y=bx+a
		or = 1 + b * b;
		and1 = 2 * b * a - 2 * x - 2 * y * b;
		tar = x * x + y * y + a * a - w / 2 * w / 2 - 2 * y * a;
		jie1 = (-and1 - Math.Sqrt((and1 * and1 - 4 * or * tar))) / (2 * or);
		jie2 = (-and1 + Math.Sqrt((and1 * and1 - 4 * or * tar))) / (2 * or);
		sin1 = b * jie1 + a;
		sin2 = b * jie2 + a;

		return new PointF[]{
							   new PointF((float)jie1,(float)sin1),
							   new PointF((float)jie2,(float)sin2)
						   };
	}

	/// <summary>
	/// The first point seeds the extremes. An empty array gives (0, 0, 1, 1).
	/// </summary>
	internal static RectangleF GetPointsBounds(PointF[] pts)
	{
		int i;
		int x = 0, y = 0, width = 0, height = 0;
		float left, right, up, down;
		left = 0;
		right = 0;
		up = 0;
		down = 0;

		if (pts.Length > 0)
		{
			left = pts[0].X;
			right = pts[0].X;
			up = pts[0].Y;
			down = pts[0].Y;
		}

		for (i = 1; i < pts.Length; i++)
		{
			PointF p = pts[i];
			// Later points equal to (0, 0) are skipped as empty, but the first point is always
			// used.
			if (p == PointF.Empty)
			{
				continue;
			}
			if (p.X < left)
			{
				left = p.X;
			}
			if (p.X > right)
			{
				right = p.X;
			}
			if (p.Y < up)
			{
				up = p.Y;
			}
			if (p.Y > down)
			{
				down = p.Y;
			}
		}
		// The origin is truncated toward zero and the size rounded up from it, with at least 1 in
		// each direction. Example: left 2.7 and right 10.2 give x 2 and width 9.
		x = (int)left;
		y = (int)up;
		width = (int)Math.Ceiling(right - x);
		if (width == 0)
			width = 1;

		height = (int)Math.Ceiling(down - y);
		if (height == 0)
			height = 1;
		return new RectangleF(x, y, width, height);
	}
	/// <summary>
	/// Removes null entries from the caller's list in place, then unboxes the rest; an element that
	/// is not a PointF throws InvalidCastException.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList points)
	{
		int i;
		PointF[] pts;

		for (i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
			{
				points.RemoveAt(i);
				i--;
			}
		}

		pts = new PointF[points.Count];
		for (i = 0; i < points.Count; i++)
		{
			pts[i] = (PointF)points[i];
		}

		return pts;
	}

	/// <summary>
	/// Sets StartPoint and EndPoint from the frame corners chosen by FlipMode, with the same
	/// mapping as GetShapeBounds. Without an arrow, the point is pulled in by addX and addY; with
	/// one, it moves inward along the diagonal by the weight, or √2·weight for Oval. Nothing
	/// changes when the line is None.
	/// </summary>
	internal static void UpdateAnchorPoints(ShapeStyle2 chart)
	{
		RectangleF outRect;
		double angleX;
		double diagonal;
		LineStyle2 border;
		float borderWidth;
		double addX, addY;
		double inset, insetX, insetY;
		double lineX, lineY, tipX, tipY;
		int flip;

		border = chart.GetLine();
		if (border.IsNone())
			return;

		borderWidth = border.GetWeight();
		outRect = chart.GetFrame();
		// Example: a 40x30 frame with weight 2 gives sin 0.6 and cos 0.8, so addX 0.6 and addY
		// 0.8, and a Triangle inset gives insetX 1.6 and insetY 1.2. A zero width gives an angle
		// of π/2, and a 0x0 frame gives NaN coordinates.
		angleX = Math.Atan((double)(outRect.Height / outRect.Width));
		diagonal = Math.Sqrt(Math.Pow(outRect.Width, 2d) + Math.Pow(outRect.Height, 2d));
		addX = borderWidth / 2f * Math.Sin(angleX);
		addY = borderWidth / 2f * Math.Cos(angleX);
		flip = chart.FlipMode;

		inset = 0d;
		switch (border.GetStartArrowType())
		{
			case ArrowSize.Triangle:
			case ArrowSize.Stealth:
			case ArrowSize.Diamond:
			case ArrowSize.Open:
				inset = borderWidth;
				break;
			case ArrowSize.Oval:
				inset = Math.Sqrt(2d) * borderWidth;
				break;
		}
		insetX = outRect.Width * inset / diagonal;
		insetY = outRect.Height * inset / diagonal;

		if (flip == 1 || flip == 2)
		{
			lineX = outRect.X + addX;
			tipX = outRect.X + insetX;
		}
		else
		{
			lineX = outRect.Right - addX;
			tipX = outRect.Right - insetX;
		}
		if (flip == 1 || flip == 4)
		{
			lineY = outRect.Y + addY;
			tipY = outRect.Y + insetY;
		}
		else
		{
			lineY = outRect.Bottom - addY;
			tipY = outRect.Bottom - insetY;
		}

		if (border.GetStartArrowType() == ArrowSize.None)
			chart.StartPoint = new PointF((float)lineX, (float)lineY);
		else
			chart.StartPoint = new PointF((float)tipX, (float)tipY);

		// The frame is read again after StartPoint is assigned, while diagonal, addX and addY keep
		// their first values.
		outRect = chart.GetFrame();
		inset = 0d;
		switch (border.GetEndArrowType())
		{
			case ArrowSize.Triangle:
			case ArrowSize.Stealth:
			case ArrowSize.Diamond:
			case ArrowSize.Open:
				inset = borderWidth;
				break;
			case ArrowSize.Oval:
				inset = Math.Sqrt(2d) * borderWidth;
				break;
		}
		insetX = outRect.Width * inset / diagonal;
		insetY = outRect.Height * inset / diagonal;

		if (flip == 3 || flip == 4)
		{
			lineX = outRect.X + addX;
			tipX = outRect.X + insetX;
		}
		else
		{
			lineX = outRect.Right - addX;
			tipX = outRect.Right - insetX;
		}
		if (flip == 3 || flip == 2)
		{
			lineY = outRect.Y + addY;
			tipY = outRect.Y + insetY;
		}
		else
		{
			lineY = outRect.Bottom - addY;
			tipY = outRect.Bottom - insetY;
		}

		if (border.GetEndArrowType() == ArrowSize.None)
			chart.EndPoint = new PointF((float)lineX, (float)lineY);
		else
			chart.EndPoint = new PointF((float)tipX, (float)tipY);
	}

	/// <summary>
	/// Scales the adjust values with formula ids 327 and 328 by value / 21600 of the shape's width
	/// and height. Example: width 100 and 10800 give 50. The signs of the two values pick how that
	/// size combines with the frame.
	/// </summary>
	internal static RectangleF GetRotatedBounds(ShapeStyle2 axtr)
	{
		RectangleF dr;
		RectangleF rc;
		ArrayList values;
		float width;
		float height;
		float xEx = 1111f;
		float yEx = 26041f;
		float x = axtr.GetLeft();
		float y = axtr.GetTop();

		values = axtr.Geometry.AdjustValues;
		foreach (AdjustValue value in values)
		{
			if (value.GetFormulaId() == 327)
				xEx = Convert.ToSingle(value.GetValue());
			if (value.GetFormulaId() == 328)
				yEx = Convert.ToSingle(value.GetValue());
		}
		width = Math.Abs(axtr.GetWidth() * (xEx / 21600f));
		height = Math.Abs(axtr.GetHeight() * (yEx / 21600f));

		dr = new RectangleF();
		rc = axtr.GetBounds();
		// If a scaled size exactly equals the shape's size, none of the four comparisons holds and
		// dr stays all-zero before the inflation.
		if (xEx > 0f && yEx > 0f)
		{
			if (width > axtr.GetWidth() && height > axtr.GetHeight())
				dr = new RectangleF(x, y, width, height);
			else if (width > axtr.GetWidth() && height < axtr.GetHeight())
				dr = new RectangleF(x, y, width, rc.Height);
			else if (width < axtr.GetWidth() && height > axtr.GetHeight())
				dr = new RectangleF(x, y, rc.Width, height);
			else if (width < axtr.GetWidth() && height < axtr.GetHeight())
				dr = new RectangleF(x, y, rc.Width, rc.Height);
		}
		else if (xEx < 0f && yEx > 0f)
		{
			if (height > axtr.GetHeight())
				dr = new RectangleF(x, y, width + rc.Width + 1f, height);
			else
				dr = new RectangleF(x, y, width + rc.Width + 1f, rc.Height);
		}
		else if (xEx < 0f && yEx < 0f)
		{
			dr = new RectangleF(x, y, width + rc.Width + 1f, height + rc.Height);
		}
		else
		{
			if (width > axtr.GetWidth())
				dr = new RectangleF(x, y, width, height + rc.Height + 1f);
			else
				dr = new RectangleF(x, y, rc.Width, height + rc.Height + 1f);
		}

		// Inflate grows each side by the weight, so both dimensions gain 2·weight and the origin
		// moves up-left.
		dr.Inflate(axtr.GetLine().GetWeight(), axtr.GetLine().GetWeight());
		return dr;
	}

	internal static RectangleF GetAxisBounds(ShapeStyle2 axtr)
	{
		float startLength = 0f;
		float engineWidth = 0f;
		float endLength = 0f;
		float dx = 0f;
		float dy = 0f;
		float engineBarAngle = 0f;
		float borderWidth;
		LineStyle2 border = axtr.GetLine();

		// Only a first adjust value with formula id 327 shifts anything. Example: a larger side of
		// 200 and a value of 16200 give 200 × 5400 / 21600 = 50.
		if (axtr.Geometry.AdjustValues.Count > 0
			&& ((AdjustValue)axtr.Geometry.AdjustValues[0]).GetFormulaId() == 327)
		{
			float side = axtr.GetWidth() > axtr.GetHeight() ? axtr.GetWidth() : axtr.GetHeight();
			engineBarAngle = side * (Convert.ToSingle(((AdjustValue)axtr.Geometry.AdjustValues[0]).GetValue()) - 10800f) / 21600f;
		}

		// engineWidth is shared by both ends and overwritten, while each end keeps its own length.
		if (border.GetStartArrowType() != ArrowSize.None)
			GetArrowExtent(border.GetStartArrowType(), border.GetStartArrowWidth(), border.GetStartArrowLength(), border, ref engineWidth, ref startLength);
		if (border.GetEndArrowType() != ArrowSize.None)
			GetArrowExtent(border.GetEndArrowType(), border.GetEndArrowWidth(), border.GetEndArrowLength(), border, ref engineWidth, ref endLength);

		if (axtr.GetWidth() > axtr.GetHeight())
		{
			borderWidth = border.GetWeight();
			// Wide frames grow vertically. If the height is shorter than either arrow length,
			// twice the longer length is used instead of the sum.
			if (axtr.GetHeight() < startLength || axtr.GetHeight() < endLength)
				dy = dy + (borderWidth + 2f * (startLength > endLength ? startLength : endLength));
			else
				dy += borderWidth + startLength + endLength + 1f;

			// Extra width is added only when the offset strictly exceeds half the width in either
			// direction.
			if (engineBarAngle > axtr.GetWidth() / 2f || engineBarAngle < -axtr.GetWidth() / 2f)
				dx += Math.Abs(engineBarAngle) - axtr.GetWidth() / 2f + borderWidth / 2f;
		}
		else
		{
			borderWidth = border.GetWeight();
			dx += borderWidth + startLength + endLength;

			if (engineBarAngle > axtr.GetHeight() / 2f || engineBarAngle < -axtr.GetHeight() / 2f)
				dy += Math.Abs(engineBarAngle) - axtr.GetHeight() / 2f + borderWidth / 2f;
		}

		RectangleF rc = axtr.GetBounds();
		return new RectangleF(axtr.GetLeft(), axtr.GetTop(), rc.Width + dx, rc.Height + dy);
	}
	internal static RectangleF GetRotatedRectangle(ShapeStyle2 axtr)
	{
		RectangleF innerRect;
		float width = 0f;
		float height = 0f;
		float dx = 0f, dy = 0f;

		// outerAngle is the complement of the rotation, so newWidth works out to |W·cos| + |H·sin|
		// of the rotation. Example: 100x50 at 90 gives 50x100, before inflating by the weight. The
		// left and top are not moved.
		double innerAngle = AngleConverter.ToRadians(axtr.GetRotation());
		double outerAngle = AngleConverter.ToRadians(90 - axtr.GetRotation());
		width = (float)(axtr.GetWidth() * (double)Math.Sin(innerAngle));
		height = (float)(axtr.GetWidth() * (double)Math.Cos(innerAngle));
		dx = (float)(axtr.GetHeight() * (double)Math.Cos(outerAngle));
		dy = (float)(axtr.GetHeight() * (double)Math.Sin(outerAngle));

		float newWidth = 0f;
		float newHeight = 0f;
		newWidth = Math.Abs(height) + Math.Abs(dx);
		newHeight = Math.Abs(width) + Math.Abs(dy);
		innerRect = new RectangleF(axtr.GetLeft(), axtr.GetTop(), newWidth, newHeight);

		innerRect.Inflate(axtr.GetLine().GetWeight(), axtr.GetLine().GetWeight());

		return innerRect;

	}

	internal static RectangleF GetTextRectangle(ShapeStyle2 axtr)
	{
		float borderWidth = 0;
		float startLength = 0f;
		float endLength = 0f;
		float engineWidth = 0f;
		float dx = 0, dy = 0;
		float engineBarAngle = 0;
		float side;
		LineStyle2 border = axtr.GetLine();

		borderWidth = border.GetWeight();
		side = axtr.GetWidth() > axtr.GetHeight() ? axtr.GetWidth() : axtr.GetHeight();
		// When Geometry is set, it must hold at least one adjust value, because an empty list
		// makes the indexer throw. Unlike GetAxisBounds, the formula id is not checked.
		if (axtr.Geometry == null)
		{
			engineBarAngle = 0f;
		}
		else
		{
			engineBarAngle = side * (Convert.ToSingle(((AdjustValue)axtr.Geometry.AdjustValues[0]).GetValue()) - 10800f) / 21600f;
		}

		if (border.GetStartArrowType() != ArrowSize.None)
			GetArrowExtent(border.GetStartArrowType(), border.GetStartArrowWidth(), border.GetStartArrowLength(), border, ref engineWidth, ref startLength);
		if (border.GetEndArrowType() != ArrowSize.None)
			GetArrowExtent(border.GetEndArrowType(), border.GetEndArrowWidth(), border.GetEndArrowLength(), border, ref engineWidth, ref endLength);

		if (axtr.GetWidth() > axtr.GetHeight())
		{
			dy += borderWidth + startLength + endLength;
			// Uses ≥ here, against the strict test in GetAxisBounds, and adds the plain sum of the
			// lengths with no extra 1.
			if (Math.Abs(engineBarAngle) >= axtr.GetWidth() / 2f)
				dx += borderWidth / 2f + Math.Abs(engineBarAngle) - axtr.GetWidth() / 2f;
		}
		else
		{
			dx = borderWidth + startLength + endLength;
			if (Math.Abs(engineBarAngle) >= axtr.GetHeight() / 2f)
				dy += borderWidth / 2f + Math.Abs(engineBarAngle) - axtr.GetHeight() / 2f;
		}

		RectangleF rc = axtr.GetBounds();
		return new RectangleF(axtr.GetLeft(), axtr.GetTop(), rc.Width + dx, rc.Height + dy);
	}
	/// <summary>
	/// Writes arrow width into engineWidth and arrow length into engine, by the same size rules as
	/// SetBorderType. A type not listed returns with both unchanged.
	/// </summary>
	private static void GetArrowExtent(
		ArrowSize lineType1,
		ArrowKind lineType2,
		CapKind direct,
		LineStyle2 border,
		ref float engineWidth,
		ref float engine)
	{
		if (border.GetWeight() <= 1f)
		{
			float size;
			switch (lineType1)
			{
				case ArrowSize.Triangle:
				case ArrowSize.Stealth:
				case ArrowSize.Diamond:
				case ArrowSize.Oval:
					size = 4f;
					break;
				case ArrowSize.Open:
					size = 8f;
					break;
				default:
					return;
			}

			// For a Wide or unknown width on a thin line, the size goes into engine and the length
			// switch then overwrites it, so engineWidth keeps its earlier value.
			if (lineType2 == ArrowKind.Narrow || lineType2 == ArrowKind.Medium)
				engineWidth = size;
			else
				engine = size;

			switch (direct)
			{
				case CapKind.Short:
					engine = lineType1 == ArrowSize.Open ? 8f : 4f;
					break;
				case CapKind.Medium:
					engine = lineType1 == ArrowSize.Open ? 10f : (lineType1 == ArrowSize.Triangle ? 6f : 4f);
					break;
				default:
					engine = lineType1 == ArrowSize.Open ? 10f : 6f;
					break;
			}
		}
		else
		{
			engineWidth = (lineType2 == ArrowKind.Narrow || lineType2 == ArrowKind.Medium) ? 3f : 5f;
			engine = (direct == CapKind.Short || direct == CapKind.Medium) ? 3f : 5f;
		}
	}

	internal static RectangleF GetInnerBounds(ShapeStyle2 axtr)
	{
		RectangleF innerRect;
		float x1 = 0f, y1 = 0f, x2 = 0f, y2 = 0f;
		float width = axtr.GetWidth();
		float height = axtr.GetHeight();
		float borderWidth = axtr.GetLine().GetWeight();

		// All four adjust values are used only when there are more than three; otherwise the
		// positive checks below fail and the frame size is returned.
		if (axtr.Geometry.AdjustValues.Count > 3)
		{
			x1 = ((AdjustValue)axtr.Geometry.AdjustValues[0]).GetValue() / 21600f * width;
			y1 = ((AdjustValue)axtr.Geometry.AdjustValues[1]).GetValue() / 21600f * height;
			x2 = ((AdjustValue)axtr.Geometry.AdjustValues[2]).GetValue() / 21600f * width;
			y2 = ((AdjustValue)axtr.Geometry.AdjustValues[3]).GetValue() / 21600f * height;
		}

		// Applies only when both y values reach below the frame. Example: height 100 and a y1
		// value of 25920 give 120, so the height becomes 120 + weight and the width gains the
		// weight.
		if (x1 > 0f && y1 > 0f && x2 > 0f && y2 > 0f && y1 > height && y2 > height)
		{
			width += borderWidth;
			height = y1 + borderWidth;
		}

		innerRect = new RectangleF(axtr.GetLeft(), axtr.GetTop(), width, height);
		return innerRect;

	}

	/// <summary>
	/// Adds the tint, truncated to an integer, to each channel, multiplies by brightness, then
	/// clamps to 0–255 and keeps alpha. Example: R 100, tint 20.7 and brightness 1.5 give 180; the
	/// final cast truncates, so 127.9 becomes 127.
	/// </summary>
	private static Color AdjustColor(FillSource2 colorScale, float brightness, float tint)
	{
		Color gridColor;
		float a;
		float r, g, b;

		gridColor = colorScale.GetColor();
		a = gridColor.A;
		r = gridColor.R + (int)tint;
		r = (float)Math.Max(0f, Math.Min(r * brightness, 255f));

		g = gridColor.G + (int)tint;
		g = (float)Math.Max(0f, Math.Min(g * brightness, 255f));

		b = gridColor.B + (int)tint;
		b = (float)Math.Max(0f, Math.Min(b * brightness, 255f));
		return Color.FromArgb((int)a, (int)r, (int)g, (int)b);

	}
}
