/*
 * Builds GDI+ pens, brushes and text drawing for shapes, and computes the rectangles shapes occupy
 * once outline width, line-end caps, adjustment values and rotation are counted. CreateLinePen
 * picks colour, width, dash and compound bands from a CellStyle, then passes each line end through
 * ApplyLineCap, whose cap object SetCustomLineCap attaches. DrawTextBody may counter-rotate the
 * canvas, draws rich or plain text, and pairs that rotation with UndoTextRotation on every path.
 * The bounds methods read a shape's frame, outline width and, when present, hyperlink.values,
 * whose entries are divided by 100000. Only DefaultFont is shared between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

/// <summary>
/// A struct with only static members, so it is used as a namespace of helpers; no instance of it
/// carries any state.
/// </summary>
internal struct GraphicsHelper
{
	/// <summary>
	/// One Font instance shared by every caller that reads this field, so disposing it would leave
	/// all of them with an unusable font.
	/// </summary>
	internal static Font DefaultFont = new Font("Arial", 8f);

	/// <summary>
	/// Composites the colour over opaque white: each channel becomes c * A / 255 + (255 - A), with
	/// integer division truncating. The result is always fully opaque, so translucent border
	/// colours come out as paler solid colours.
	/// </summary>
	internal static Color BlendWithWhite(Color color)
	{
		// Fully opaque colours are returned as they are, which skips the arithmetic and keeps
		// named or system colours intact.
		if (color.A == 255)
		{
			return color;
		}
		int num = color.A;
		byte b = color.R;
		int num2 = color.G;
		int num3 = color.B;
		// Example: A = 128 and R = 0 gives 0 + 127 = 127; R = 255 gives 128 + 127 = 255. A = 0
		// turns any channel into 255, so a fully transparent colour becomes white.
		int red = b * num / 255 + 255 - num;
		num2 = num2 * num / 255 + 255 - num;
		num3 = num3 * num / 255 + 255 - num;
		// The three-argument FromArgb sets alpha to 255, which is what makes the blended colour
		// opaque.
		return Color.FromArgb(red, num2, num3);
	}

	/// <summary>
	/// Returns a new Pen that the caller owns and should dispose. Colour is the blended border
	/// colour, width comes from get_Padding, and a dash pattern, compound bands and end caps are
	/// layered on in that order.
	/// </summary>
	internal static Pen CreateLinePen(CellStyle style)
	{
		// With no border the pen uses Color.Empty, whose alpha is 0, so anything stroked with it
		// is invisible; no dash, compound or cap setup is done.
		if (style.get_NoBorder())
		{
			return new Pen(Color.Empty);
		}
		Pen result = null;
		// Blending with white first means the pen never carries partial alpha, so overlapping
		// dashes or compound bands do not darken where they overlap.
		Color lineColor = BlendWithWhite(style.get_BorderColor());
		// Only a LineStyle of 0 goes on to pick a dash pattern; any other value keeps the default
		// solid pen.
		if (style.get_LineStyle() != 0)
		{
			result = new Pen(lineColor, style.get_Padding());
		}
		else
		{
			result = new Pen(lineColor, style.get_Padding());
			// Custom dash lengths are in multiples of the pen width, so patterns scale with line
			// thickness. Pattern values not listed here leave the pen solid.
			switch (style.get_Pattern())
			{
			case DashStyleType.ShortDash:
				result.DashStyle = DashStyle.Custom;
				// Example: with a pen width of 2 this gives 8-unit dashes separated by 8-unit
				// gaps.
				result.DashPattern = new float[2] { 4f, 4f };
				break;
			case DashStyleType.ShortDashDot:
				result.DashStyle = DashStyle.Custom;
				// Dash, gap, dot, gap: with width 1 the repeat is 4 + 3 + 1 + 3 = 11 units long.
				result.DashPattern = new float[4] { 4f, 3f, 1f, 3f };
				break;
			case DashStyleType.Dotted:
				result.DashStyle = DashStyle.Dot;
				break;
			case DashStyleType.LongDashDot:
				result.DashStyle = DashStyle.Custom;
				result.DashPattern = new float[4] { 8f, 3f, 1f, 3f };
				break;
			case DashStyleType.SquareDot:
				result.DashStyle = DashStyle.Dot;
				break;
			// A round dash cap rounds both ends of every dot, which is what separates this style
			// from the square Dotted style above.
			case DashStyleType.RoundDot:
				result.DashStyle = DashStyle.Dot;
				result.DashCap = DashCap.Round;
				break;
			case DashStyleType.Solid:
				result.DashStyle = DashStyle.Solid;
				break;
			case DashStyleType.RoundDotAlt:
				result.DashStyle = DashStyle.Dot;
				result.DashCap = DashCap.Round;
				break;
			}
		}
		// CompoundArray splits the pen width into bands drawn at the listed fractions, taken in
		// pairs; border kinds not listed keep a single full-width band.
		switch (style.get_BorderKind())
		{
		case ParseState.Value1:
			// Three bands: 0 to 1/6, 1/3 to 2/3 and 5/6 to 1 of the width, so with width 6 the
			// stripes are 1, 2 and 1 units with gaps of 1.
			result.CompoundArray = new float[6] { 0f, 1f / 6f, 1f / 3f, 2f / 3f, 5f / 6f, 1f };
			break;
		case ParseState.Value2:
			// Two bands, a thin one from 0 to 0.2 and a thick one from 0.4 to 1. The next case is
			// its mirror: thick from 0 to 0.6, thin from 0.8 to 1.
			result.CompoundArray = new float[4] { 0f, 1f / 5f, 2f / 5f, 1f };
			break;
		case ParseState.Value3:
			result.CompoundArray = new float[4] { 0f, 3f / 5f, 4f / 5f, 1f };
			break;
		case ParseState.Value4:
			// Two equal bands of one third each with a one-third gap between them.
			result.CompoundArray = new float[4] { 0f, 1f / 3f, 2f / 3f, 1f };
			break;
		}
		// Caps are added last so they sit on the pen that already has its final width and compound
		// setting.
		ApplyLineCaps(result, style);
		return result;
	}

	/// <summary>
	/// A cap type of 0 means no cap at that end, so a plain line leaves the pen's default flat caps
	/// untouched.
	/// </summary>
	private static void ApplyLineCaps(Pen pen, CellStyle style)
	{
		if (style.get_StartType() != 0)
		{
			ApplyLineCap(pen, style.get_StartType(), style.get_StartStyle(), style.get_StartWeight(), isStart: true, style);
		}
		if (style.get_EndType() != 0)
		{
			ApplyLineCap(pen, style.get_EndType(), style.get_EndStyle(), style.get_EndWeight(), isStart: false, style);
		}
	}

	/// <summary>
	/// Chooses a cap width (num) and cap height (num2) and builds the cap object for one end. Lines
	/// up to 1 unit wide use fixed sizes from the tables below; thicker lines use 3 or 5, which
	/// custom caps scale by the pen width. Cap types outside Option1 to Option5 attach nothing.
	/// </summary>
	private static void ApplyLineCap(Pen pen, FilterKind capType, TransformKind capStyle, BlendMode2 capWeight, bool isStart, CellStyle style)
	{
		float num = 0f;
		float num2 = 0f;
		// For thin lines the width depends only on the cap type, whatever capStyle is: 8 for
		// Option1 and 4 for Option2 to Option5.
		if (style.get_LineWidth() <= 1.0)
		{
			if (capStyle == TransformKind.Option0)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num = 8f;
					break;
				case FilterKind.Option2:
					num = 4f;
					break;
				case FilterKind.Option3:
					num = 4f;
					break;
				case FilterKind.Option4:
					num = 4f;
					break;
				case FilterKind.Option5:
					num = 4f;
					break;
				}
			}
			else if (capStyle == TransformKind.Option1)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num = 8f;
					break;
				case FilterKind.Option2:
					num = 4f;
					break;
				case FilterKind.Option3:
					num = 4f;
					break;
				case FilterKind.Option4:
					num = 4f;
					break;
				case FilterKind.Option5:
					num = 4f;
					break;
				}
			}
			else
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num = 8f;
					break;
				case FilterKind.Option2:
					num = 4f;
					break;
				case FilterKind.Option3:
					num = 4f;
					break;
				case FilterKind.Option4:
					num = 4f;
					break;
				case FilterKind.Option5:
					num = 4f;
					break;
				}
			}
			// The height does depend on capWeight: Option0 gives 8 or 4, Option1 gives 10 for
			// Option1 and 4 otherwise, any other weight gives 10 or 6.
			if (capWeight == BlendMode2.Option0)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num2 = 8f;
					break;
				case FilterKind.Option2:
					num2 = 4f;
					break;
				case FilterKind.Option3:
					num2 = 4f;
					break;
				case FilterKind.Option4:
					num2 = 4f;
					break;
				case FilterKind.Option5:
					num2 = 4f;
					break;
				}
			}
			else if (capWeight == BlendMode2.Option1)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num2 = 10f;
					break;
				case FilterKind.Option2:
					num2 = 4f;
					break;
				case FilterKind.Option3:
					num2 = 4f;
					break;
				case FilterKind.Option4:
					num2 = 4f;
					break;
				case FilterKind.Option5:
					num2 = 4f;
					break;
				}
			}
			else
			{
				switch (capType)
				{
				case FilterKind.Option1:
					num2 = 10f;
					break;
				case FilterKind.Option2:
					num2 = 6f;
					break;
				case FilterKind.Option3:
					num2 = 6f;
					break;
				case FilterKind.Option4:
					num2 = 6f;
					break;
				case FilterKind.Option5:
					num2 = 6f;
					break;
				}
			}
		}
		else
		{
			// For lines wider than 1, style Option0 or Option1 gives a width of 3 and any other
			// style 5; weight works the same way for the height.
			if (capStyle == TransformKind.Option0)
			{
				num = 3f;
			}
			else if (capStyle == TransformKind.Option1)
			{
				num = 3f;
			}
			else
			{
				num = 5f;
			}
			if (capWeight == BlendMode2.Option0)
			{
				num2 = 3f;
			}
			else if (capWeight == BlendMode2.Option1)
			{
				num2 = 3f;
			}
			else
			{
				num2 = 5f;
			}
		}
		// Each case builds the cap in its own coordinate space, with the line end at the origin
		// and the shape drawn around it.
		switch (capType)
		{
		case FilterKind.Option1:
		{
			// The extra half unit enlarges the open V slightly. Example: a thin line with weight
			// Option0 gives 8.5 by 8.5, so the arms run from (4.25, -8.5) and (-4.25, -8.5) to the
			// origin.
			num += 0.5f;
			num2 += 0.5f;
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(new PointF(num / 2f, 0f - num2), new PointF(0f, 0f));
			graphicsPath.AddLine(new PointF((0f - num) / 2f, 0f - num2), new PointF(0f, 0f));
			// Passing the path as the stroke path with a null fill makes this an outline-only
			// arrow; round stroke caps and join give its tip and arm ends rounded corners.
			CustomLineCap customLineCap = new CustomLineCap(null, graphicsPath);
			customLineCap.BaseCap = LineCap.Flat;
			customLineCap.StrokeJoin = LineJoin.Round;
			customLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
			SetCustomLineCap(pen, customLineCap, isStart);
			break;
		}
		case FilterKind.Option2:
		{
			AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(num, num2);
			// MiddleInset pulls the back edge of the filled triangle towards the tip, giving a
			// notched arrow rather than the plain triangle of Option5.
			adjustableArrowCap.MiddleInset = 0.9f;
			SetCustomLineCap(pen, adjustableArrowCap, isStart);
			break;
		}
		case FilterKind.Option3:
		{
			GraphicsPath graphicsPath2 = new GraphicsPath();
			// A diamond with its corners on the axes. Example: 4 by 4 gives (-2, 0), (0, -2), (2,
			// 0) and (0, 2).
			PointF[] points2 = new PointF[4]
			{
				new PointF((0f - num) / 2f, 0f),
				new PointF(0f, (0f - num2) / 2f),
				new PointF(num / 2f, 0f),
				new PointF(0f, num2 / 2f)
			};
			graphicsPath2.AddPolygon(points2);
			// Here the path goes in as the fill path, so the diamond is painted solid, unlike the
			// stroked V of Option1.
			CustomLineCap customLineCap2 = new CustomLineCap(graphicsPath2, null);
			SetCustomLineCap(pen, customLineCap2, isStart);
			break;
		}
		case FilterKind.Option4:
		{
			GraphicsPath graphicsPath3 = new GraphicsPath();
			// An ellipse centred on the line end, width by height, filled like the diamond.
			RectangleF rect = new RectangleF((0f - num) / 2f, (0f - num2) / 2f, num, num2);
			graphicsPath3.AddEllipse(rect);
			CustomLineCap customLineCap3 = new CustomLineCap(graphicsPath3, null);
			SetCustomLineCap(pen, customLineCap3, isStart);
			break;
		}
		// An AdjustableArrowCap left at its default inset, which is a plain filled triangle.
		case FilterKind.Option5:
		{
			AdjustableArrowCap adjustableArrowCap2 = new AdjustableArrowCap(num, num2);
			SetCustomLineCap(pen, adjustableArrowCap2, isStart);
			break;
		}
		}
	}

	/// <summary>
	/// Attaches the cap to the start or end of the pen. Later assignments replace earlier ones, so
	/// calling twice for the same end keeps only the last cap.
	/// </summary>
	internal static void SetCustomLineCap(Pen pen, CustomLineCap lineCap, bool isStart)
	{
		if (isStart)
		{
			// When either platform check returns true the cap kind is set to LineCap.Custom
			// explicitly before the cap object is assigned; otherwise only the cap object is
			// assigned.
			if (PlatformDetector.IsMono() || MellaRio.Core.Spreadsheet.UtilityMethods.IsLinux())
			{
				pen.StartCap = LineCap.Custom;
			}
			pen.CustomStartCap = lineCap;
		}
		else
		{
			if (PlatformDetector.IsMono() || MellaRio.Core.Spreadsheet.UtilityMethods.IsLinux())
			{
				pen.EndCap = LineCap.Custom;
			}
			pen.CustomEndCap = lineCap;
		}
	}

	/// <summary>
	/// Lays out the shape's node group as a box tree and adds it to the canvas's root container
	/// instead of drawing through the canvas directly. The canvas must be an ImageStreamRenderer:
	/// with any other canvas the as cast yields null and adding the child throws.
	/// </summary>
	internal static void DrawShapeText(IGraphicsCanvas canvas, DrawingShape shape, RectangleF bounds, BufferSize2 textDirection, Font font, Color color, TextAlignment2 horizontal, TextAlignment2 vertical)
	{
		EquationNode node = shape.Group();
		// A node with a context overrides the caller's horizontal alignment: a FractionElement
		// maps its column alignment, Auto counting as Center.
		if (node.Context() != null)
		{
			if ((object)node.Context() is FractionElement fraction)
			{
				switch (fraction.ColumnAlign())
				{
				case ColumnAlign2.Auto:
				case ColumnAlign2.Center:
					horizontal = TextAlignment2.Center;
					break;
				case ColumnAlign2.Left:
					horizontal = TextAlignment2.Left;
					break;
				case ColumnAlign2.Right:
					horizontal = TextAlignment2.Right;
					break;
				}
			}
			else if (horizontal == TextAlignment2.Left)
			{
				// Any other context only changes Left into Center, leaving Right and Center as
				// they were.
				horizontal = TextAlignment2.Center;
			}
		}
		// Format and bounds must be set on the group before BuildLayoutRoot, since the layout size
		// read next comes from that build.
		shape.Group().SetFormat(shape);
		shape.Group().SetBounds(bounds);
		LayoutBox layoutRoot = shape.Group().BuildLayoutRoot();
		// Layout sizes are in points and are turned into pixels by 96 / 72. Example: a layout 36
		// points wide becomes 48 pixels.
		float num = (float)shape.Group().Layout().GetSize().Width * 96f / 72f;
		float num2 = (float)shape.Group().Layout().GetSize().Height * 96f / 72f;
		float num3 = shape.Rotation();
		// The rotation pivot is the centre of bounds, truncated to whole pixels by the Point
		// constructor.
		Point point = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
		LayoutMatrix transform = new LayoutMatrix();
		// Rotation goes into the matrix first, then the alignment shifts; Top and Left add no
		// shift.
		transform.RotateAt(num3, new PointF(point.X, point.Y));
		// Centre alignment shifts by half the free space, Bottom by all of it. Example: shape
		// height 100 and text height 40 give 30 for Center and 60 for Bottom.
		if (vertical == TextAlignment2.Center)
		{
			transform.Translate(0f, (shape.Height() - num2) / 2f);
		}
		else if (vertical == TextAlignment2.Bottom)
		{
			transform.Translate(0f, shape.Height() - num2);
		}
		if (horizontal == TextAlignment2.Center)
		{
			transform.Translate((shape.Width() - num) / 2f, 0f);
		}
		else if (horizontal == TextAlignment2.Right)
		{
			transform.Translate(shape.Width() - num, 0f);
		}
		(((LayoutContainer)layoutRoot).GetChild(0) as LayoutBox).GetTransform().Scale(4f / 3f, 4f / 3f);
		// The first child is scaled by 4/3, the same 96/72 ratio, before the whole tree takes the
		// rotation and alignment transform and is attached to the canvas.
		layoutRoot.ApplyTransform(transform);
		((LayoutContainer)(canvas as ImageStreamRenderer).GetRootContainer()).AddChild((LayoutItem)layoutRoot);
	}

	/// <summary>
	/// Draws a shape's text with anti-aliasing, choosing rich text when the shape has notes and
	/// plain text otherwise. Every path that may have counter-rotated the canvas calls
	/// UndoTextRotation before leaving, so the canvas transform is unchanged afterwards.
	/// </summary>
	internal static void DrawTextBody(IGraphicsCanvas canvas, DrawingShape shape, RectangleF bounds, string text, BufferSize2 textDirection, Font font, Color color, TextAlignment2 horizontal, TextAlignment2 vertical)
	{
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// Counter-rotates the canvas about the centre of bounds so the text stays upright while
		// the shape is turned. Only whole multiples of 90 qualify after truncation: 90 and 90.5
		// do, 45 does not, and 0 is excluded. This test must stay identical to the one in
		// UndoTextRotation, or the canvas is left rotated.
		if (shape.ZOrder() == 1 && shape.Rotation() != 0f && (int)shape.Rotation() % 90 == 0 && !shape.textFollowsRotation)
		{
			canvas.TranslateClipF(bounds.X, bounds.Y);
			canvas.TranslateClipF(bounds.Width / 2f, bounds.Height / 2f);
			canvas.RotateTransform(0f - shape.Rotation());
			canvas.TranslateClipF((0f - bounds.Width) / 2f, (0f - bounds.Height) / 2f);
			canvas.TranslateClipF(0f - bounds.X, 0f - bounds.Y);
		}
		if (shape.Notes().Count > 0)
		{
			DrawRichText(canvas, shape, bounds);
			// Rotates the canvas back about the same centre after drawing, undoing the
			// counter-rotation applied above.
			UndoTextRotation(canvas, shape, bounds);
		}
		else
		{
			// Null or empty text draws nothing but still undoes the rotation before returning.
			if (text == null || !(text != ""))
			{
				UndoTextRotation(canvas, shape, bounds);
				return;
			}
			int num = 0;
			// Text direction becomes a rotation angle: Value0 gives -90, Value1 gives 90, and
			// every other direction 0.
			switch (textDirection)
			{
			default:
				num = 0;
				break;
			case BufferSize2.Value0:
				num = -90;
				break;
			case BufferSize2.Value1:
				num = 90;
				break;
			case BufferSize2.Value2:
				num = 0;
				break;
			case BufferSize2.Value3:
				num = 0;
				break;
			}
			DrawPlainText(canvas, shape, bounds, text, num, font, color, horizontal, vertical);
			UndoTextRotation(canvas, shape, bounds);
		}
	}

	/// <summary>
	/// Applies the inverse of the counter-rotation in DrawTextBody: same pivot, same translations,
	/// opposite angle. Both rotations are applied only under the same condition, so each undo
	/// matches exactly one counter-rotation.
	/// </summary>
	private static void UndoTextRotation(IGraphicsCanvas canvas, DrawingShape shape, RectangleF bounds)
	{
		if (shape.ZOrder() == 1 && shape.Rotation() != 0f && (int)shape.Rotation() % 90 == 0 && !shape.textFollowsRotation)
		{
			canvas.TranslateClipF(bounds.X, bounds.Y);
			canvas.TranslateClipF(bounds.Width / 2f, bounds.Height / 2f);
			canvas.RotateTransform(shape.Rotation());
			canvas.TranslateClipF((0f - bounds.Width) / 2f, (0f - bounds.Height) / 2f);
			canvas.TranslateClipF(0f - bounds.X, 0f - bounds.Y);
		}
	}

	/// <summary>
	/// Builds a TextFormat from the shape's own settings and lets a TextBoxRenderer lay out and
	/// draw the formatted runs inside bounds.
	/// </summary>
	private static void DrawRichText(IGraphicsCanvas canvas, DrawingShape shape, RectangleF bounds)
	{
		// FillMode and LineMode go through ToStringAlignment, so Distributed or unlisted values
		// fall back to Near.
		TextFormat format = new TextFormat();
		format.set_Trimming(shape.Anchor());
		format.set_HorizontalAlignment(ToStringAlignment(shape.FillMode()));
		format.set_Direction(shape.Align());
		format.set_VerticalAlignment(ToStringAlignment(shape.LineMode()));
		TextBoxRenderer renderer = new TextBoxRenderer(bounds, format, shape);
		// Rotation 0 also counts as a multiple of 90 here, so an unrotated shape passes true
		// unless both align modes are Code2.
		bool rotateText = (int)shape.Rotation() % 90 == 0;
		if (shape.secondaryAlignMode == AlignMode3.Code2 && shape.primaryAlignMode == AlignMode3.Code2)
		{
			rotateText = false;
		}
		renderer.Draw(canvas, rotateText);
	}

	/// <summary>
	/// Draws a single plain string into bounds at 0, 90, -90 or another angle. For 90 and -90 the
	/// canvas is rotated about the centre of bounds and the box is swapped to height by width
	/// before drawing.
	/// </summary>
	private static void DrawPlainText(IGraphicsCanvas canvas, DrawingShape shape, RectangleF bounds, string text, int angle, Font font, Color color, TextAlignment2 horizontal, TextAlignment2 vertical)
	{
		// A copy of the typographic format is taken so adding NoClip does not alter the shared
		// GenericTypographic instance.
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= StringFormatFlags.NoClip;
		// Measured against an effectively unbounded box, so the width is the full single-run width
		// of the text.
		SizeF sizeF = MeasureText(canvas, text, font, new SizeF(2.1474836E+09f, 2.1474836E+09f));
		// For Align Value3 the text is placed in a column 12 units wide, positioned from the
		// alignment pair, and the StringFormat alignments keep their Near defaults.
		if (shape.Align() == BufferSize2.Value3)
		{
			float num = 12f;
			int length = text.Length;
			int num2 = length * 2 - 1;
			// Estimated height of the stacked text: average character width times 2n - 1. Example:
			// "abc" measuring 30 gives 10 per character and 10 × 5 = 50.
			float num3 = sizeF.Width / (float)length * (float)num2;
			// Each alignment pair picks a column position; pairs not listed leave bounds
			// unchanged. Example with bounds 100 wide: centred columns start at 100/2 - 6 = 44,
			// Right at 94 and Distributed at 88.
			if (vertical == TextAlignment2.Center && horizontal == TextAlignment2.Center)
			{
				bounds = new RectangleF(bounds.Width / 2f - num / 2f, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Top && horizontal == TextAlignment2.Left)
			{
				bounds = new RectangleF(bounds.X, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Top && horizontal == TextAlignment2.Center)
			{
				bounds = new RectangleF(bounds.Width / 2f - num / 2f, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Top && horizontal == TextAlignment2.Right)
			{
				bounds = new RectangleF(bounds.Width - num / 2f, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Top && horizontal == TextAlignment2.Distributed)
			{
				bounds = new RectangleF(bounds.Width - num, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Center && horizontal == TextAlignment2.Left)
			{
				// Centre vertical alignment offsets the column top by half the estimated height
				// from the middle. Example: height 200 and estimate 50 give a top of 75.
				bounds = new RectangleF(bounds.X, bounds.Height / 2f - num3 / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Center && horizontal == TextAlignment2.Right)
			{
				bounds = new RectangleF(bounds.Width - num / 2f, bounds.Height / 2f - num3 / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Center && horizontal == TextAlignment2.Distributed)
			{
				bounds = new RectangleF(bounds.Width - num, bounds.Height / 2f - num3 / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Bottom && horizontal == TextAlignment2.Left)
			{
				// Bottom alignment starts the column at half the height of bounds, while the
				// column keeps the full height.
				bounds = new RectangleF(bounds.X, bounds.Height / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Bottom && horizontal == TextAlignment2.Center)
			{
				bounds = new RectangleF(bounds.Width / 2f - num / 2f, bounds.Height / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Bottom && horizontal == TextAlignment2.Right)
			{
				bounds = new RectangleF(bounds.Width - num / 2f, bounds.Height / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Bottom && horizontal == TextAlignment2.Distributed)
			{
				bounds = new RectangleF(bounds.Width - num, bounds.Height / 2f, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Distributed && horizontal == TextAlignment2.Left)
			{
				bounds = new RectangleF(bounds.X, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Distributed && horizontal == TextAlignment2.Center)
			{
				bounds = new RectangleF(bounds.Width / 2f - num / 2f, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Distributed && horizontal == TextAlignment2.Right)
			{
				bounds = new RectangleF(bounds.Width - num / 2f, bounds.Y, num, bounds.Height);
			}
			else if (vertical == TextAlignment2.Distributed && horizontal == TextAlignment2.Distributed)
			{
				bounds = new RectangleF(bounds.Width - num, bounds.Y, num, bounds.Height);
			}
		}
		else
		{
			// Outside the Value3 layout the alignment parameters drive the StringFormat directly.
			stringFormat.Alignment = ToStringAlignment(horizontal);
			stringFormat.LineAlignment = ToStringAlignment(vertical);
		}
		// Positive and negative quarter turns share one branch; the sign only flips the rotation
		// direction.
		switch (Math.Abs(angle))
		{
		case 90:
		{
			canvas.TranslateClipF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
			canvas.RotateTransform(0f - (float)angle);
			// Width and height are swapped and centred on the rotated origin. Example: bounds 200
			// by 50 give a box at (-25, -100) sized 50 by 200.
			RectangleF rotatedBounds = new RectangleF((0f - bounds.Height) / 2f, (0f - bounds.Width) / 2f, bounds.Height, bounds.Width);
			canvas.DrawStringFormattedRectF(text, font, new SolidBrush(color), rotatedBounds, stringFormat);
			canvas.ResetClip();
			break;
		}
		case 0:
			canvas.DrawStringFormattedRectF(text, font, new SolidBrush(color), bounds, stringFormat);
			break;
		// Any other angle measures without wrapping, limited to the diagonal of bounds, then
		// centres the measured box on the rotated origin.
		default:
		{
			double num2 = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			// This assignment replaces the flags rather than adding to them, so NoClip set earlier
			// no longer applies in this branch.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF2 = canvas.MeasureStringIntFormat(text, font, (int)num2, stringFormat);
			canvas.TranslateClipF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
			canvas.RotateTransform(0f - (float)angle);
			RectangleF textBounds = new RectangleF((0f - sizeF2.Width) / 2f, (0f - sizeF2.Height) / 2f, sizeF2.Width, sizeF2.Height);
			canvas.DrawStringFormattedRectF(text, font, new SolidBrush(color), textBounds, stringFormat);
			canvas.ResetClip();
			break;
		}
		}
	}

	/// <summary>
	/// Right and Bottom map to Far, Center to Center, Left and Top to Near; Distributed and any
	/// other value also fall to Near.
	/// </summary>
	public static StringAlignment ToStringAlignment(TextAlignment2 alignment)
	{
		return alignment switch
		{
			TextAlignment2.Right => StringAlignment.Far, 
			TextAlignment2.Center => StringAlignment.Center, 
			TextAlignment2.Left => StringAlignment.Near, 
			TextAlignment2.Top => StringAlignment.Near, 
			TextAlignment2.Bottom => StringAlignment.Far, 
			_ => StringAlignment.Near, 
		};
	}

	/// <summary>
	/// Math.Ceiling rounds up before the cast, so 2.1 gives 3 and -2.9 gives -2.
	/// </summary>
	internal static int CeilingToInt(double value)
	{
		return (int)Math.Ceiling(value);
	}

	/// <summary>
	/// Math.Floor rounds down before the cast, so 2.9 gives 2 and -2.1 gives -3.
	/// </summary>
	internal static int FloorToInt(double value)
	{
		return (int)Math.Floor(value);
	}

	internal static int RoundToInt(double value)
	{
		// Adds a half and truncates: 2.5 gives 3 and 2.4 gives 2. The cast truncates towards zero,
		// so -2.6 becomes (int)(-2.1), which is -2.
		return (int)(value + 0.5);
	}

	/// <summary>
	/// Delegates all measuring to TextMeasurer, so every caller here measures text the same way.
	/// </summary>
	public static SizeF MeasureText(IGraphicsCanvas canvas, string text, Font font, SizeF maxSize)
	{
		return TextMeasurer.MeasureString(canvas, text, font, maxSize);
	}

	internal static float GetFontEmHeight(Font font)
	{
		// A quarter of the font size: an 8-point font gives 2.
		return (float)((double)font.Size / 4.0);
	}

	/// <summary>
	/// Bounds a straight line including its end caps, collecting candidate points and taking their
	/// rounded-out box. Besides the four frame corners it adds, for each end, two points across the
	/// line at the cap's width and, for Option3 and Option4 caps, a point past the end. A line with
	/// caps that is vertical or horizontal is then widened to a minimum thickness.
	/// </summary>
	internal static RectangleF ComputeArrowBounds(DrawingShape shape)
	{
		RectangleF result = default(RectangleF);
		CellStyle outline = shape.Outline();
		// An ArrayList of boxed points that ToPointArray converts once everything is added.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new PointF(shape.Left(), shape.Top()));
		arrayList.Add(new PointF(shape.Left(), shape.Frame().Bottom));
		arrayList.Add(new PointF(shape.Frame().Right, shape.Top()));
		arrayList.Add(new PointF(shape.Frame().Right, shape.Frame().Bottom));
		// With no border only the frame corners are collected, though the minimum-thickness step
		// below still runs.
		if (!outline.get_NoBorder())
		{
			float num = (float)outline.get_LineWidth();
			float num2 = 0f;
			float num3 = 0f;
			// Start cap length (num3) comes from the weight: 3, 4 or 6 line widths. The cap width
			// (num2) comes from the style: 5, 4 or 6 line widths.
			switch (outline.get_StartWeight())
			{
			case BlendMode2.Option0:
				num3 = 3f * num;
				break;
			case BlendMode2.Option1:
				num3 = 4f * num;
				break;
			case BlendMode2.Option2:
				num3 = 6f * num;
				break;
			}
			switch (outline.get_StartStyle())
			{
			case TransformKind.Option0:
				num2 = 5f * num;
				break;
			case TransformKind.Option1:
				num2 = 4f * num;
				break;
			case TransformKind.Option2:
				num2 = 6f * num;
				break;
			}
			// Option5 caps get 2 extra line widths on both length and width.
			if (outline.get_StartType() == FilterKind.Option5)
			{
				num2 += 2f * num;
				num3 += 2f * num;
			}
			double num4 = Math.Sqrt(Math.Pow(shape.Width(), 2.0) + Math.Pow(shape.Height(), 2.0));
			double num5 = 0.0;
			double num6 = 0.0;
			// Only Option1, Option2 and Option5 caps pull the start point inwards along the
			// diagonal. Example: a 30 by 40 frame has diagonal 50, and a cap length of 3 gives
			// offsets of 30 × 3 / 50 = 1.8 and 40 × 3 / 50 = 2.4.
			switch (outline.get_StartType())
			{
			case FilterKind.Option1:
			case FilterKind.Option2:
			case FilterKind.Option5:
				num5 = (float)shape.Width() * num3 / num4;
				num6 = (float)shape.Height() * num3 / num4;
				break;
			}
			// The quadrant picks the start corner: quadrants 1 and 2 start on the left, 1 and 4 on
			// the top. The inward offset is added or subtracted so it always points into the
			// frame.
			double startX = ((shape.quadrant == 1 || shape.quadrant == 2) ? (shape.Left() + num5) : (shape.Frame().Right - num5));
			double startY = ((shape.quadrant == 1 || shape.quadrant == 4) ? (shape.Top() + num6) : (shape.Frame().Bottom - num6));
			double fromX;
			double fromY;
			double toX;
			double toY;
			// From and to give the direction of the line for each quadrant so the cross-points are
			// perpendicular to the actual line; unknown quadrants use the quadrant 1 direction.
			switch (shape.quadrant)
			{
			default:
				fromX = shape.Frame().X;
				fromY = shape.Frame().Y;
				toX = shape.Frame().Right;
				toY = shape.Frame().Bottom;
				break;
			case 1:
				fromX = shape.Frame().X;
				fromY = shape.Frame().Y;
				toX = shape.Frame().Right;
				toY = shape.Frame().Bottom;
				break;
			case 2:
				fromX = shape.Frame().X;
				fromY = shape.Frame().Bottom;
				toX = shape.Frame().Right;
				toY = shape.Frame().Y;
				break;
			case 3:
				fromX = shape.Frame().Right;
				fromY = shape.Frame().Bottom;
				toX = shape.Frame().X;
				toY = shape.Frame().Y;
				break;
			case 4:
				fromX = shape.Frame().Right;
				fromY = shape.Frame().Y;
				toX = shape.Frame().X;
				toY = shape.Frame().Bottom;
				break;
			}
			double startWidth = num2;
			// A start type of 0 puts a cross as wide as the line at the corner itself; any cap
			// puts one as wide as the cap at the inset start point.
			PointF[] array = ((outline.get_StartType() != 0) ? GetPerpendicularPoints(fromX, fromY, startX, startY, startWidth, toX, toY) : GetPerpendicularPoints(fromX, fromY, fromX, fromY, num, toX, toY));
			arrayList.AddRange(array);
			// Diamond and ellipse caps reach past the line end by half their length, so that outer
			// point is added too.
			if (outline.get_StartType() == FilterKind.Option3)
			{
				float num7 = num3 / 2f;
				num5 = (float)shape.Width() * num7 / num4;
				num6 = (float)shape.Height() * num7 / num4;
				double num8 = ((shape.quadrant == 1 || shape.quadrant == 2) ? (shape.Left() - num5) : (shape.Frame().Right + num5));
				double num9 = ((shape.quadrant == 1 || shape.quadrant == 4) ? (shape.Top() - num6) : (shape.Frame().Bottom + num6));
				arrayList.Add(new PointF((float)num8, (float)num9));
			}
			else if (outline.get_StartType() == FilterKind.Option4)
			{
				float num10 = num3 / 2f;
				num5 = (float)shape.Width() * num10 / num4;
				num6 = (float)shape.Height() * num10 / num4;
				double num11 = ((shape.quadrant == 1 || shape.quadrant == 2) ? (shape.Left() - num5) : (shape.Frame().Right + num5));
				double num12 = ((shape.quadrant == 1 || shape.quadrant == 4) ? (shape.Top() - num6) : (shape.Frame().Bottom + num6));
				arrayList.Add(new PointF((float)num11, (float)num12));
			}
			// The end side repeats the start logic, but the end cap width takes 3, 4 or 6 line
			// widths from the style, where the start takes 5, 4 or 6.
			float num13 = 0f;
			float num14 = 0f;
			switch (outline.get_EndWeight())
			{
			case BlendMode2.Option0:
				num14 = 3f * num;
				break;
			case BlendMode2.Option1:
				num14 = 4f * num;
				break;
			case BlendMode2.Option2:
				num14 = 6f * num;
				break;
			}
			switch (outline.get_EndStyle())
			{
			case TransformKind.Option0:
				num13 = 3f * num;
				break;
			case TransformKind.Option1:
				num13 = 4f * num;
				break;
			case TransformKind.Option2:
				num13 = 6f * num;
				break;
			}
			if (outline.get_EndType() == FilterKind.Option5)
			{
				num13 += 2f * num;
				num14 += 2f * num;
			}
			double num15 = Math.Sqrt(Math.Pow(shape.Width(), 2.0) + Math.Pow(shape.Height(), 2.0));
			double num16 = 0.0;
			double num17 = 0.0;
			switch (outline.get_EndType())
			{
			case FilterKind.Option1:
			case FilterKind.Option2:
			case FilterKind.Option5:
				num16 = (float)shape.Width() * num14 / num15;
				num17 = (float)shape.Height() * num14 / num15;
				break;
			}
			// End corners mirror the start ones: quadrants 3 and 4 end on the left, 3 and 2 on the
			// top.
			double endX = ((shape.quadrant == 3 || shape.quadrant == 4) ? (shape.Left() + num16) : (shape.Frame().Right - num16));
			double endY = ((shape.quadrant == 3 || shape.quadrant == 2) ? (shape.Top() + num17) : (shape.Frame().Bottom - num17));
			double endFromX;
			double endFromY;
			double endToX;
			double endToY;
			switch (shape.quadrant)
			{
			default:
				endFromX = shape.Left();
				endFromY = shape.Top();
				endToX = shape.Frame().Right;
				endToY = shape.Frame().Bottom;
				break;
			case 1:
				endFromX = shape.Frame().Right;
				endFromY = shape.Frame().Bottom;
				endToX = shape.Left();
				endToY = shape.Top();
				break;
			case 2:
				endFromX = shape.Frame().Right;
				endFromY = shape.Top();
				endToX = shape.Left();
				endToY = shape.Frame().Bottom;
				break;
			case 3:
				endFromX = shape.Left();
				endFromY = shape.Top();
				endToX = shape.Frame().Right;
				endToY = shape.Frame().Bottom;
				break;
			case 4:
				endFromX = shape.Left();
				endFromY = shape.Frame().Bottom;
				endToX = shape.Frame().Right;
				endToY = shape.Top();
				break;
			}
			double endWidth = num13;
			// Compared with Option0 by name here, while the start side compared with 0; both
			// choose the line-width cross when there is no cap.
			PointF[] array2 = ((outline.get_EndType() == FilterKind.Option0) ? GetPerpendicularPoints(endFromX, endFromY, endFromX, endFromY, num, endToX, endToY) : GetPerpendicularPoints(endFromX, endFromY, endX, endY, endWidth, endToX, endToY));
			arrayList.AddRange(array2);
			if (outline.get_EndType() == FilterKind.Option3)
			{
				float num18 = num14 / 2f;
				num16 = (float)shape.Width() * num18 / num15;
				num17 = (float)shape.Height() * num18 / num15;
				double num19 = ((shape.quadrant == 3 || shape.quadrant == 4) ? (shape.Left() - num16) : (shape.Frame().Right + num16));
				double num20 = ((shape.quadrant == 3 || shape.quadrant == 2) ? (shape.Top() - num17) : (shape.Frame().Bottom + num17));
				arrayList.Add(new PointF((float)num19, (float)num20));
			}
			else if (outline.get_EndType() == FilterKind.Option4)
			{
				float num21 = num14 / 2f;
				num16 = (float)shape.Width() * num21 / num15;
				num17 = (float)shape.Height() * num21 / num15;
				double num22 = ((shape.quadrant == 3 || shape.quadrant == 4) ? (shape.Left() - num16) : (shape.Frame().Right + num16));
				double num23 = ((shape.quadrant == 3 || shape.quadrant == 2) ? (shape.Top() - num17) : (shape.Frame().Bottom + num17));
				arrayList.Add(new PointF((float)num22, (float)num23));
				// Ellipse end caps also add four points half the cap length and width either side
				// of the end corner.
				arrayList.Add(new PointF((float)(endFromX - (double)num14 / 2.0), (float)endFromY));
				arrayList.Add(new PointF((float)(endFromX + (double)num14 / 2.0), (float)endFromY));
				arrayList.Add(new PointF((float)endFromX, (float)(endFromY - (double)num13 / 2.0)));
				arrayList.Add(new PointF((float)endFromX, (float)(endFromY + (double)num13 / 2.0)));
			}
		}
		// Null entries are dropped before the points are boxed out; the bounds are rounded out to
		// whole units.
		result = ComputePointsBounds(ToPointArray(arrayList));
		float num24 = 7f;
		// The minimum thickness is 7, or 3 line widths once the width passes 7/3, the point where
		// 3w exceeds 7, so the minimum grows smoothly.
		if ((double)outline.get_LineWidth() > 2.3333333333333335)
		{
			num24 = 3f * outline.get_LineWidth();
		}
		// Example with a minimum of 7: num25 = 3.5 / sin(0.4363) ≈ 3.5 / 0.4226 ≈ 8.28.
		float num25 = (float)((double)(num24 / 2f) / Math.Sin(0.4363323129985824));
		if (outline.get_StartType() != 0 || outline.get_EndType() != 0)
		{
			if (outline.get_StartType() == FilterKind.Option1 || outline.get_EndType() == FilterKind.Option1)
			{
				// An Option1 cap at either end raises the minimum to num25 × sin(0.5236) × 2 =
				// 8.28 × 0.5 × 2 ≈ 8.28.
				float num26 = num25 * (float)Math.Sin(0.5235987755982988) * 2f;
				if (num26 > num24)
				{
					num24 = num26;
				}
			}
			if (outline.get_StartType() == FilterKind.Option2 || outline.get_EndType() == FilterKind.Option2)
			{
				// For Option2 this gives 8.28 × 0.4226 × 2 ≈ 7.0, which does not exceed 7, so with
				// a minimum of 7 it changes nothing.
				float num27 = num25 * (float)Math.Sin(0.4363323129985824) * 2f;
				if (num27 > num24)
				{
					num24 = num27;
				}
			}
			// A zero-width line narrower than the minimum is widened about its centre. Example:
			// width 1 and minimum 8.28 move X left by 3.64. A result of width 0 is never widened,
			// though ComputePointsBounds never returns zero sizes.
			if (shape.Width() == 0f && result.Width < num24 && result.Width != 0f)
			{
				result.X -= (num24 - result.Width) / 2f;
				result.Width = num24;
			}
			else if (shape.Height() == 0f && result.Height < num24 && result.Height != 0f)
			{
				result.Y -= (num24 - result.Height) / 2f;
				result.Height = num24;
			}
		}
		return result;
	}

	/// <summary>
	/// Grows the frame to make room for a line's end caps, by fixed multiples of the outline width.
	/// Only lines up to 1 unit wide are handled; thicker lines return the default rectangle at (0,
	/// 0) with zero size.
	/// </summary>
	internal static RectangleF ComputeHeadBounds(DrawingShape shape)
	{
		RectangleF result = default(RectangleF);
		bool hasStartCap = false;
		bool hasEndCap = false;
		// When both ends have caps, the end cap's type decides the growth; hasStartCap and
		// hasEndCap still record that both exist.
		FilterKind capType = FilterKind.Option0;
		if (shape.Outline().get_StartType() != 0)
		{
			capType = shape.Outline().get_StartType();
			hasStartCap = true;
		}
		if (shape.Outline().get_EndType() != 0)
		{
			capType = shape.Outline().get_EndType();
			hasEndCap = true;
		}
		switch (capType)
		{
		// Also used when there is no cap at all: near-flat lines get height 2w and width plus w/2
		// + 1, and diagonal ones grow 4w across the longer side, doubled when both ends have caps.
		default:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				// A frame no taller than the line width is treated as horizontal. Example: w = 1,
				// width 100 gives 101.5 by 2.
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height2 = 2f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() / 2f + 1f, height2);
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width = 2f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), width, shape.Frame().Height);
				}
				else if (shape.Width() > shape.Height())
				{
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height + 2f * (4f * shape.Outline().get_LineWidth()));
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height + 4f * shape.Outline().get_LineWidth());
					}
				}
				else if (shape.Width() < shape.Height())
				{
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (4f * shape.Outline().get_LineWidth()), shape.Frame().Height);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 4f * shape.Outline().get_LineWidth(), shape.Frame().Height);
					}
				}
				else
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height);
				}
			}
			break;
		// Option1 uses 12w for flat lines; a wide diagonal gets 10 extra width and 2 + 8w extra
		// height.
		case FilterKind.Option1:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height4 = 12f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() / 2f + 1f, height4);
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width2 = 12f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), width2, shape.Frame().Height + shape.Outline().get_LineWidth() / 2f + 1f);
				}
				else if (shape.Width() > shape.Height())
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 10f, shape.Frame().Height + 2f + 2f * (4f * shape.Outline().get_LineWidth()));
				}
				else if (shape.Width() < shape.Height())
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (4f * shape.Outline().get_LineWidth()), shape.Frame().Height);
				}
				else
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height);
				}
			}
			break;
		// Option2 uses 9w across flat lines and 8w across the longer side otherwise, whether one
		// or both ends are capped.
		case FilterKind.Option2:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height5 = 9f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() / 2f + 1f, height5);
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width3 = 9f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), width3, shape.Frame().Height);
				}
				else if (shape.Width() > shape.Height())
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height + 2f * (4f * shape.Outline().get_LineWidth()));
				}
				else if (shape.Width() < shape.Height())
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (4f * shape.Outline().get_LineWidth()), shape.Frame().Height);
				}
				else
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height);
				}
			}
			break;
		// Option3 uses 12w across flat lines and adds 5w along them per capped end.
		case FilterKind.Option3:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height = 12f * shape.Outline().get_LineWidth();
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() * 5f * 2f, height);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() * 5f, height);
					}
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width = 12f * shape.Outline().get_LineWidth();
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), width, shape.Frame().Height + 5f * shape.Outline().get_LineWidth() * 2f);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), width, shape.Frame().Height + 5f * shape.Outline().get_LineWidth());
					}
				}
				else
				{
					// A diagonal line with Option3 caps grows 8w both ways. Example: w = 1 and a
					// 50 by 30 frame gives 58 by 38.
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (4f * shape.Outline().get_LineWidth()), shape.Frame().Height + 2f * (4f * shape.Outline().get_LineWidth()));
				}
			}
			break;
		case FilterKind.Option4:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height2 = 12f * shape.Outline().get_LineWidth();
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() * 5f * 2f, height2);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() * 5f, height2);
					}
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width2 = 12f * shape.Outline().get_LineWidth();
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), width2, shape.Frame().Height + 5f * shape.Outline().get_LineWidth() * 2f);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), width2, shape.Frame().Height + 5f * shape.Outline().get_LineWidth());
					}
				}
				else
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (5f * shape.Outline().get_LineWidth()), shape.Frame().Height + 2f * (5f * shape.Outline().get_LineWidth()));
				}
			}
			break;
		// Option5 uses 9w across flat lines and grows diagonals like the no-cap case.
		case FilterKind.Option5:
			if (shape.Outline().get_LineWidth() <= 1.0)
			{
				if ((double)shape.Frame().Height <= shape.Outline().get_LineWidth())
				{
					float height5 = 9f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + shape.Outline().get_LineWidth() / 2f + 1f, height5);
				}
				else if ((double)shape.Frame().Width <= shape.Outline().get_LineWidth())
				{
					float width3 = 9f * shape.Outline().get_LineWidth();
					result = new RectangleF(shape.Left(), shape.Top(), width3, shape.Frame().Height);
				}
				else if (shape.Width() > shape.Height())
				{
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height + 2f * (4f * shape.Outline().get_LineWidth()));
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height + 4f * shape.Outline().get_LineWidth());
					}
				}
				else if (shape.Width() < shape.Height())
				{
					if (hasStartCap && hasEndCap)
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 2f * (4f * shape.Outline().get_LineWidth()), shape.Frame().Height);
					}
					else
					{
						result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + 4f * shape.Outline().get_LineWidth(), shape.Frame().Height);
					}
				}
				else
				{
					result = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height);
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Grows a frame for a shape with a pointer offset and arrowheads. The offset is (values[0] -
	/// 50000) / 100000 of the longer side, or 0 when there are no values. Example: width 200 and
	/// value 80000 give 200 × 30000 / 100000 = 60.
	/// </summary>
	internal static RectangleF ComputeSymmetricOutlineBounds(DrawingShape shape)
	{
		float float_ = 0f;
		float float_2 = 0f;
		float float_3 = 0f;
		float float_4 = 0f;
		float num = 0f;
		float num2 = 0f;
		num2 = ((shape.hyperlink == null || shape.hyperlink.values.Count <= 0) ? 0f : ((!(shape.Width() > shape.Height())) ? (shape.Height() * ((float)Convert.ToSingle(shape.hyperlink.values[0]) - 50000f) / 100000f) : (shape.Width() * ((float)Convert.ToSingle(shape.hyperlink.values[0]) - 50000f) / 100000f)));
		// float_2 and float_ receive the start and end head widths; both calls write the same
		// length variable.
		if (shape.Outline().get_StartType() != 0)
		{
			GetArrowHeadSize(shape.Outline().get_StartType(), shape.Outline().get_StartStyle(), shape.Outline().get_StartWeight(), shape.Outline(), ref float_3, ref float_2);
		}
		if (shape.Outline().get_EndType() != 0)
		{
			GetArrowHeadSize(shape.Outline().get_EndType(), shape.Outline().get_EndStyle(), shape.Outline().get_EndWeight(), shape.Outline(), ref float_3, ref float_);
		}
		if (shape.Width() > shape.Height())
		{
			float num3 = shape.Outline().get_LineWidth();
			// Wide shapes grow in height by the line width plus both head widths, or plus twice
			// the larger head width when the shape is thinner than either head. Example: height
			// 10, w = 1 and heads of 4 give 1 + 8 = 9.
			if ((double)shape.Height() < (double)float_2 || (double)shape.Height() < (double)float_)
			{
				num += num3 + 2f * (float)((!((double)float_2 > (double)float_)) ? ((double)float_) : ((double)float_2));
			}
			else
			{
				num += num3 + (float)((double)float_2 + (double)float_);
			}
			// Width grows only when the offset reaches past half the width, by the excess plus
			// half the line width. Example: width 200 and offset 60 stay under 100, so nothing is
			// added.
			if ((double)num2 > (double)shape.Width() / 2.0 || (double)num2 < (double)(0f - shape.Width()) / 2.0)
			{
				float_4 += (float)((double)Math.Abs(num2) - (double)shape.Width() / 2.0 + (double)(num3 / 2f));
			}
		}
		else
		{
			// Tall shapes add the line and both head widths to the width and apply the offset test
			// to the height.
			float num4 = shape.Outline().get_LineWidth();
			float_4 += num4 + float_2 + float_;
			if ((double)num2 > (double)shape.Height() / 2.0 || (double)num2 < (double)(0f - shape.Height()) / 2.0)
			{
				num += (float)((double)Math.Abs(num2) - (double)shape.Height() / 2.0 + (double)(num4 / 2f));
			}
		}
		return new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + float_4, shape.Frame().Height + num);
	}

	/// <summary>
	/// Like ComputeSymmetricOutlineBounds, except that with no values the offset defaults to half
	/// the longer side, and the tests use &gt;=.
	/// </summary>
	internal static RectangleF ComputeOneSidedOutlineBounds(DrawingShape shape)
	{
		float float_ = 0f;
		float float_2 = 0f;
		float float_3 = 0f;
		float float_4 = 0f;
		float num = 0f;
		float num2 = 0f;
		float num3 = shape.Outline().get_LineWidth();
		// Example with no values and width 200: the offset is 100, exactly half the width, so the
		// width grows by w/2 + 0.
		num2 = ((shape.hyperlink == null || shape.hyperlink.values.Count <= 0) ? ((!(shape.Width() > shape.Height())) ? (shape.Height() * 50000f / 100000f) : (shape.Width() * 50000f / 100000f)) : ((!(shape.Width() > shape.Height())) ? (shape.Height() * ((float)Convert.ToSingle(shape.hyperlink.values[0]) - 50000f) / 100000f) : (shape.Width() * ((float)Convert.ToSingle(shape.hyperlink.values[0]) - 50000f) / 100000f)));
		if (shape.Outline().get_StartType() != 0)
		{
			GetArrowHeadSize(shape.Outline().get_StartType(), shape.Outline().get_StartStyle(), shape.Outline().get_StartWeight(), shape.Outline(), ref float_3, ref float_2);
		}
		if (shape.Outline().get_EndType() != 0)
		{
			GetArrowHeadSize(shape.Outline().get_EndType(), shape.Outline().get_EndStyle(), shape.Outline().get_EndWeight(), shape.Outline(), ref float_3, ref float_);
		}
		// Unlike the symmetric version, wide shapes always add the line width plus both head
		// widths, with no doubling for thin shapes.
		if (shape.Width() > shape.Height())
		{
			num += num3 + float_2 + float_;
			if ((double)Math.Abs(num2) >= (double)shape.Width() / 2.0)
			{
				float_4 += num3 / 2f + (float)((double)Math.Abs(num2) - (double)shape.Width() / 2.0);
			}
			else
			{
				float_4 += 0f;
			}
		}
		else
		{
			float_4 = num3 + float_2 + float_;
			if ((double)Math.Abs(num2) >= (double)shape.Height() / 2.0)
			{
				num += num3 / 2f + (float)((double)Math.Abs(num2) - (double)shape.Height() / 2.0);
			}
		}
		return new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width + float_4, shape.Frame().Height + num);
	}

	/// <summary>
	/// Writes head length and width through ref parameters; any combination no case matches leaves
	/// the caller's value unchanged, so callers start from 0.
	/// </summary>
	private static void GetArrowHeadSize(FilterKind capType, TransformKind capStyle, BlendMode2 capWeight, CellStyle style, ref float headLength, ref float headWidth)
	{
		// For thin lines the weight chooses the width: Option0 gives 8 for Option1 caps and 4
		// otherwise; Option1 gives 10, 4 or 6 for Option5; other weights give 10 or 6.
		if (style.get_LineWidth() <= 1.0)
		{
			if (capStyle == TransformKind.Option0)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headLength = 8f;
					break;
				case FilterKind.Option2:
					headLength = 4f;
					break;
				case FilterKind.Option3:
					headLength = 4f;
					break;
				case FilterKind.Option4:
					headLength = 4f;
					break;
				case FilterKind.Option5:
					headLength = 4f;
					break;
				}
			}
			else if (capStyle == TransformKind.Option1)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headLength = 8f;
					break;
				case FilterKind.Option2:
					headLength = 4f;
					break;
				case FilterKind.Option3:
					headLength = 4f;
					break;
				case FilterKind.Option4:
					headLength = 4f;
					break;
				case FilterKind.Option5:
					headLength = 4f;
					break;
				}
			}
			else
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headWidth = 8f;
					break;
				case FilterKind.Option2:
					headWidth = 4f;
					break;
				case FilterKind.Option3:
					headWidth = 4f;
					break;
				case FilterKind.Option4:
					headWidth = 4f;
					break;
				case FilterKind.Option5:
					headWidth = 4f;
					break;
				}
			}
			if (capWeight == BlendMode2.Option0)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headWidth = 8f;
					break;
				case FilterKind.Option2:
					headWidth = 4f;
					break;
				case FilterKind.Option3:
					headWidth = 4f;
					break;
				case FilterKind.Option4:
					headWidth = 4f;
					break;
				case FilterKind.Option5:
					headWidth = 4f;
					break;
				}
			}
			else if (capWeight == BlendMode2.Option1)
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headWidth = 10f;
					break;
				case FilterKind.Option2:
					headWidth = 4f;
					break;
				case FilterKind.Option3:
					headWidth = 4f;
					break;
				case FilterKind.Option4:
					headWidth = 4f;
					break;
				case FilterKind.Option5:
					headWidth = 6f;
					break;
				}
			}
			else
			{
				switch (capType)
				{
				case FilterKind.Option1:
					headWidth = 10f;
					break;
				case FilterKind.Option2:
					headWidth = 6f;
					break;
				case FilterKind.Option3:
					headWidth = 6f;
					break;
				case FilterKind.Option4:
					headWidth = 6f;
					break;
				case FilterKind.Option5:
					headWidth = 6f;
					break;
				}
			}
			return;
		}
		// Thicker lines use 3 for Option0 and Option1 and 5 otherwise, for length by style and
		// width by weight.
		if (capStyle == TransformKind.Option0)
		{
			headLength = 3f;
		}
		else if (capStyle == TransformKind.Option1)
		{
			headLength = 3f;
		}
		else
		{
			headLength = 5f;
		}
		if (capWeight == BlendMode2.Option0)
		{
			headWidth = 3f;
		}
		else if (capWeight == BlendMode2.Option1)
		{
			headWidth = 3f;
		}
		else
		{
			headWidth = 5f;
		}
	}

	/// <summary>
	/// Grows the frame to hold a pointer that reaches from the centre by a fraction of each side.
	/// Two or more values supply the fractions; otherwise defaults are used.
	/// </summary>
	internal static RectangleF ComputeTextBounds(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 1)
		{
			num = shape.Width() / 2f + Math.Abs(shape.Width() * ((float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f));
			num2 = shape.Height() / 2f + Math.Abs(shape.Height() * ((float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f));
		}
		else
		{
			// Example with the defaults on a 100 by 50 shape: x reach is 50 + 20.47 = 70.47, under
			// 100, while y reach is 25 + 30.98 = 55.98, over 50.
			num = shape.Width() / 2f + Math.Abs(shape.Width() * -0.20473f);
			num2 = shape.Height() / 2f + Math.Abs(shape.Height() * 0.61957f);
		}
		RectangleF rect = default(RectangleF);
		// Each axis grows to the pointer's reach if that passes the shape. A value exactly equal
		// to the shape size keeps that size.
		if (num > shape.Width() && num2 > shape.Height())
		{
			rect = new RectangleF(shape.Left(), shape.Top(), num, num2);
		}
		else if (num > shape.Width() && num2 <= shape.Height())
		{
			rect = new RectangleF(shape.Left(), shape.Top(), num, shape.Frame().Height);
		}
		else if (num <= shape.Width() && num2 > shape.Height())
		{
			rect = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, num2);
		}
		else if (num <= shape.Width() && num2 <= shape.Height())
		{
			rect = new RectangleF(shape.Left(), shape.Top(), shape.Frame().Width, shape.Frame().Height);
		}
		// Inflate pushes each side out by half the line width, so the total size grows by one line
		// width and the corner moves up and left by w/2.
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Gives the axis-aligned size of a frame rotated by the shape's rotation, kept at the shape's
	/// top-left corner. H × cos(90 - θ) equals H × sin θ, so the width is |W cos θ| + |H sin θ| and
	/// the height |W sin θ| + |H cos θ|.
	/// </summary>
	internal static RectangleF ComputeRotatedBounds(DrawingShape shape)
	{
		RectangleF result = default(RectangleF);
		float num = 0f;
		float num2 = 0f;
		double num3 = AngleConverter.DegreesToRadians(shape.Rotation());
		double num4 = AngleConverter.DegreesToRadians(90f - shape.Rotation());
		float number = (float)((double)shape.Width() * Math.Sin(num3));
		float number2 = (float)((double)shape.Width() * Math.Cos(num3));
		num = (float)((double)shape.Height() * Math.Cos(num4));
		num2 = (float)((double)shape.Height() * Math.Sin(num4));
		float num5 = 0f;
		float num6 = 0f;
		// Example: 100 by 50 at 30 degrees gives 86.6 + 25 = 111.6 wide and 50 + 43.3 = 93.3 high;
		// at 90 degrees it gives 50 by 100.
		num5 = Math.Abs(number2) + Math.Abs(num);
		num6 = Math.Abs(number) + Math.Abs(num2);
		result = new RectangleF(shape.Left(), shape.Top(), num5, num6);
		// Inflate adds the full line width on every side, two line widths in each dimension.
		result.Inflate(shape.Outline().get_LineWidth(), shape.Outline().get_LineWidth());
		return result;
	}

	/// <summary>
	/// The same rotated extent, plus 4 units on the smaller dimension when either end has a cap;
	/// equal sizes grow in height.
	/// </summary>
	internal static RectangleF ComputeRotatedBoundsWithArrows(DrawingShape shape)
	{
		RectangleF result = default(RectangleF);
		float num = 0f;
		float num2 = 0f;
		double num3 = AngleConverter.DegreesToRadians(shape.Rotation());
		double num4 = AngleConverter.DegreesToRadians(90f - shape.Rotation());
		float number = (float)((double)shape.Width() * Math.Sin(num3));
		float number2 = (float)((double)shape.Width() * Math.Cos(num3));
		num = (float)((double)shape.Height() * Math.Cos(num4));
		num2 = (float)((double)shape.Height() * Math.Sin(num4));
		float num5 = 0f;
		float num6 = 0f;
		num5 = Math.Abs(number2) + Math.Abs(num);
		num6 = Math.Abs(number) + Math.Abs(num2);
		result = new RectangleF(shape.Left(), shape.Top(), num5, num6);
		result.Inflate(shape.Outline().get_LineWidth(), shape.Outline().get_LineWidth());
		if (shape.Outline().get_StartType() != 0 || shape.Outline().get_EndType() != 0)
		{
			if (result.Width < result.Height)
			{
				result.Width += 4f;
			}
			else
			{
				result.Height += 4f;
			}
		}
		return result;
	}

	/// <summary>
	/// The same rotated extent with the line-width allowance and no cap allowance.
	/// </summary>
	internal static RectangleF ComputeRotatedBoundsPlain(DrawingShape shape)
	{
		RectangleF result = default(RectangleF);
		float num = 0f;
		float num2 = 0f;
		double num3 = AngleConverter.DegreesToRadians(shape.Rotation());
		double num4 = AngleConverter.DegreesToRadians(90f - shape.Rotation());
		float number = (float)((double)shape.Width() * Math.Sin(num3));
		float number2 = (float)((double)shape.Width() * Math.Cos(num3));
		num = (float)((double)shape.Height() * Math.Cos(num4));
		num2 = (float)((double)shape.Height() * Math.Sin(num4));
		float num5 = 0f;
		float num6 = 0f;
		num5 = Math.Abs(number2) + Math.Abs(num);
		num6 = Math.Abs(number) + Math.Abs(num2);
		result = new RectangleF(shape.Left(), shape.Top(), num5, num6);
		result.Inflate(shape.Outline().get_LineWidth(), shape.Outline().get_LineWidth());
		return result;
	}

	/// <summary>
	/// Shifts each channel by an integer offset, scales it, then clamps it to 0..255, so a factor
	/// above 1 saturates a channel at 255.
	/// </summary>
	private static Color GetAdjustedFillColor(FillFormat fill, float factor, float offset)
	{
		Color result = fill.GetColor();
		// The offset is truncated to an int before adding. Example: R = 100 and offset 20.7 give
		// 120; factor 1.5 gives 180, factor 3 gives 360, clamped to 255. Alpha is kept unchanged.
		float num = result.R + (int)offset;
		num = Math.Max(0f, Math.Min(num * factor, 255f));
		float num2 = result.G + (int)offset;
		num2 = Math.Max(0f, Math.Min(num2 * factor, 255f));
		float num3 = result.B + (int)offset;
		num3 = Math.Max(0f, Math.Min(num3 * factor, 255f));
		return Color.FromArgb((int)result.A, (int)num, (int)num2, (int)num3);
	}

	/// <summary>
	/// Returns a new Brush the caller owns and should dispose. An empty fill gives a fully
	/// transparent solid brush; gradients ignore factor and offset.
	/// </summary>
	internal static System.Drawing.Brush CreateFillBrush(FillFormat fill, RectangleF bounds, float factor, float offset)
	{
		if (fill.IsEmpty())
		{
			return new SolidBrush(Color.Empty);
		}
		System.Drawing.Brush result = null;
		result = ((!fill.HasGradient()) ? new SolidBrush(GetAdjustedFillColor(fill, factor, offset)) : fill.GetGradient().CreateBrush(bounds));
		return result;
	}

	/// <summary>
	/// Same as CreateFillBrush but the solid colour is used without any adjustment.
	/// </summary>
	internal static System.Drawing.Brush CreateSolidFillBrush(FillFormat fill, RectangleF bounds)
	{
		if (fill.IsEmpty())
		{
			return new SolidBrush(Color.Empty);
		}
		System.Drawing.Brush result = null;
		result = ((!fill.HasGradient()) ? new SolidBrush(fill.GetColor()) : fill.GetGradient().CreateBrush(bounds));
		return result;
	}

	/// <summary>
	/// Gradients here are built around the path rather than a rectangle; solid and empty fills
	/// behave as in the other brush factories.
	/// </summary>
	internal static System.Drawing.Brush CreatePathFillBrush(FillFormat fill, GraphicsPath path)
	{
		if (fill.IsEmpty())
		{
			return new SolidBrush(Color.Empty);
		}
		System.Drawing.Brush result = null;
		result = ((!fill.HasGradient()) ? new SolidBrush(fill.GetColor()) : fill.GetGradient().CreatePathBrush(path, null, false, 1f));
		return result;
	}

	/// <summary>
	/// Grows the frame so that two pointer points fit. With four values, values 0 and 2 scale the
	/// height and 1 and 3 the width; otherwise defaults are used. Points left of or above the frame
	/// add to the size without moving Left or Top.
	/// </summary>
	internal static RectangleF ComputeAdjustedBounds(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 3)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[2]) / 100000f * shape.Height();
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
		}
		else
		{
			// Example with defaults on 120 by 80: x values -10 and -46, y values 15 and 90.
			num = 0.1875f * shape.Height();
			num2 = -0.08333f * shape.Width();
			num3 = 1.125f * shape.Height();
			num4 = -0.38333f * shape.Width();
		}
		float num5 = 0f;
		float num6 = num2;
		float num7 = num4;
		// The smaller and larger of the two x values. Example: -46 adds 46, and -10 is inside the
		// width, so the width grows to 166.
		float num8 = ((num6 > num7) ? num7 : num6);
		float num9 = ((num6 < num7) ? num7 : num6);
		if (num8 < 0f)
		{
			num5 += 0f - num8;
		}
		if (num9 > shape.Width())
		{
			num5 += num9 - shape.Width();
		}
		float num10 = 0f;
		float num11 = num;
		float num12 = num3;
		float num13 = ((num11 > num12) ? num12 : num11);
		float num14 = ((num11 < num12) ? num12 : num11);
		if (num13 < 0f)
		{
			num10 += 0f - num13;
		}
		// Example: y values 15 and 90 in a height of 80 add 10, giving 90.
		if (num14 > shape.Height())
		{
			num10 += num14 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num5, shape.Height() + num10);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Like ComputeAdjustedBounds with three points: x from values 5, 1 and 3, y from values 4, 0
	/// and 2, needing at least six values.
	/// </summary>
	internal static RectangleF ComputeAdjustedBoundsFive(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 5)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[5]) / 100000f * shape.Width();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[4]) / 100000f * shape.Height();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
			num5 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
			num6 = (float)Convert.ToSingle(shape.hyperlink.values[2]) / 100000f * shape.Height();
		}
		else
		{
			num = -0.46667f * shape.Width();
			num2 = 1.125f * shape.Height();
			num3 = -0.08333f * shape.Width();
			num4 = 0.1875f * shape.Height();
			num5 = -0.16667f * shape.Width();
			num6 = 0.1875f * shape.Height();
		}
		float num7 = 0f;
		float num8 = num;
		float num9 = num3;
		float num10 = num5;
		// Nested ternaries give the minimum and maximum of three. Example with defaults on 120 by
		// 80: x values -56, -10 and -20 add 56; y values 90, 15 and 15 add 10.
		float num11 = ((num10 > ((num8 > num9) ? num9 : num8)) ? ((num8 > num9) ? num9 : num8) : num10);
		float num12 = ((num10 < ((num8 < num9) ? num9 : num8)) ? ((num8 < num9) ? num9 : num8) : num10);
		if (num11 < 0f)
		{
			num7 += 0f - num11;
		}
		if (num12 > shape.Width())
		{
			num7 += num12 - shape.Width();
		}
		float num13 = 0f;
		float num14 = num2;
		float num15 = num4;
		float num16 = num6;
		float num17 = ((num16 > ((num14 > num15) ? num15 : num14)) ? ((num14 > num15) ? num15 : num14) : num16);
		float num18 = ((num16 < ((num14 < num15) ? num15 : num14)) ? ((num14 < num15) ? num15 : num14) : num16);
		if (num17 < 0f)
		{
			num13 += 0f - num17;
		}
		if (num18 > shape.Height())
		{
			num13 += num18 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num7, shape.Height() + num13);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Four points: x from odd-indexed values 1, 3, 5 and 7, y from even-indexed 0, 2, 4 and 6,
	/// needing at least eight values.
	/// </summary>
	internal static RectangleF ComputeAdjustedBoundsEight(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 7)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[2]) / 100000f * shape.Height();
			num5 = (float)Convert.ToSingle(shape.hyperlink.values[5]) / 100000f * shape.Width();
			num6 = (float)Convert.ToSingle(shape.hyperlink.values[4]) / 100000f * shape.Height();
			num7 = (float)Convert.ToSingle(shape.hyperlink.values[7]) / 100000f * shape.Width();
			num8 = (float)Convert.ToSingle(shape.hyperlink.values[6]) / 100000f * shape.Height();
		}
		else
		{
			num = -0.08333f * shape.Width();
			num2 = 0.1875f * shape.Height();
			num3 = -0.16667f * shape.Width();
			num4 = 0.1875f * shape.Height();
			num5 = -0.16667f * shape.Width();
			num6 = 1f * shape.Height();
			num7 = -0.08333f * shape.Width();
			num8 = 1.12963f * shape.Height();
		}
		float num9 = 0f;
		float num10 = num;
		float num11 = num3;
		float num12 = num5;
		float num13 = num7;
		// The three-way minimum is then compared with the fourth value. Example with defaults on
		// 120 by 80: x values -10, -20, -20 and -10 add 20; y values 15, 15, 80 and 90.37 add
		// 10.37.
		float num14 = ((num12 > ((num10 > num11) ? num11 : num10)) ? ((num10 > num11) ? num11 : num10) : num12);
		num14 = ((num13 > num14) ? num14 : num13);
		float num15 = ((num12 < ((num10 < num11) ? num11 : num10)) ? ((num10 < num11) ? num11 : num10) : num12);
		num15 = ((num13 < num15) ? num15 : num13);
		if (num14 < 0f)
		{
			num9 += 0f - num14;
		}
		if (num15 > shape.Width())
		{
			num9 += num15 - shape.Width();
		}
		float num16 = 0f;
		float num17 = num2;
		float num18 = num4;
		float num19 = num6;
		float num20 = num8;
		float num21 = ((num19 > ((num17 > num18) ? num18 : num17)) ? ((num17 > num18) ? num18 : num17) : num19);
		num21 = ((num20 > num21) ? num21 : num20);
		float num22 = ((num19 < ((num17 < num18) ? num18 : num17)) ? ((num17 < num18) ? num18 : num17) : num19);
		num22 = ((num20 < num22) ? num22 : num20);
		if (num21 < 0f)
		{
			num16 += 0f - num21;
		}
		if (num22 > shape.Height())
		{
			num16 += num22 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num9, shape.Height() + num16);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Needs four values but reads only values 0, 1 and 3. Example with defaults on 120 by 80: x
	/// values -10 and -46 add 46 to the width.
	/// </summary>
	internal static RectangleF ComputeAdjustedBoundsThree(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 3)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
		}
		else
		{
			num = -0.08333f * shape.Width();
			num2 = -0.38333f * shape.Width();
			num3 = 0.1875f * shape.Height();
		}
		float num4 = 0f;
		float num5 = num;
		float num6 = num2;
		float num7 = ((num5 > num6) ? num6 : num5);
		float num8 = ((num5 < num6) ? num6 : num5);
		if (num7 < 0f)
		{
			num4 += 0f - num7;
		}
		if (num8 > shape.Width())
		{
			num4 += num8 - shape.Width();
		}
		float num9 = 0f;
		float num10 = num;
		float num11 = num3;
		float num12 = ((num10 > num11) ? num11 : num10);
		float num13 = ((num10 < num11) ? num11 : num10);
		if (num12 < 0f)
		{
			num9 += 0f - num12;
		}
		if (num13 > shape.Height())
		{
			num9 += num13 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num4, shape.Height() + num9);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Reads the same six values in the same order and applies the same three-point growth as
	/// ComputeAdjustedBoundsFive.
	/// </summary>
	internal static RectangleF ComputeAdjustedBoundsSix(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 5)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[5]) / 100000f * shape.Width();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[4]) / 100000f * shape.Height();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
			num5 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
			num6 = (float)Convert.ToSingle(shape.hyperlink.values[2]) / 100000f * shape.Height();
		}
		else
		{
			num = -0.46667f * shape.Width();
			num2 = 1.125f * shape.Height();
			num3 = -0.08333f * shape.Width();
			num4 = 0.1875f * shape.Height();
			num5 = -0.16667f * shape.Width();
			num6 = 0.1875f * shape.Height();
		}
		float num7 = 0f;
		float num8 = num;
		float num9 = num3;
		float num10 = num5;
		float num11 = ((num10 > ((num8 > num9) ? num9 : num8)) ? ((num8 > num9) ? num9 : num8) : num10);
		float num12 = ((num10 < ((num8 < num9) ? num9 : num8)) ? ((num8 < num9) ? num9 : num8) : num10);
		if (num11 < 0f)
		{
			num7 += 0f - num11;
		}
		if (num12 > shape.Width())
		{
			num7 += num12 - shape.Width();
		}
		float num13 = 0f;
		float num14 = num2;
		float num15 = num4;
		float num16 = num6;
		float num17 = ((num16 > ((num14 > num15) ? num15 : num14)) ? ((num14 > num15) ? num15 : num14) : num16);
		float num18 = ((num16 < ((num14 < num15) ? num15 : num14)) ? ((num14 < num15) ? num15 : num14) : num16);
		if (num17 < 0f)
		{
			num13 += 0f - num17;
		}
		if (num18 > shape.Height())
		{
			num13 += num18 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num7, shape.Height() + num13);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Same four-point computation as ComputeAdjustedBoundsEight with slightly different defaults.
	/// Example on 120 by 80: x values -10, -10, -20 and -10.7 still add 20.
	/// </summary>
	internal static RectangleF ComputeAdjustedBoundsEightAlt(DrawingShape shape)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 7)
		{
			num = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * shape.Width();
			num2 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * shape.Height();
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[3]) / 100000f * shape.Width();
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[2]) / 100000f * shape.Height();
			num5 = (float)Convert.ToSingle(shape.hyperlink.values[5]) / 100000f * shape.Width();
			num6 = (float)Convert.ToSingle(shape.hyperlink.values[4]) / 100000f * shape.Height();
			num7 = (float)Convert.ToSingle(shape.hyperlink.values[7]) / 100000f * shape.Width();
			num8 = (float)Convert.ToSingle(shape.hyperlink.values[6]) / 100000f * shape.Height();
		}
		else
		{
			num = -0.08333f * shape.Width();
			num2 = 0.1875f * shape.Height();
			num3 = -0.08333f * shape.Width();
			num4 = 0.1875f * shape.Height();
			num5 = -0.16667f * shape.Width();
			num6 = 1f * shape.Height();
			num7 = -0.08918f * shape.Width();
			num8 = 1.12963f * shape.Height();
		}
		float num9 = 0f;
		float num10 = num;
		float num11 = num3;
		float num12 = num5;
		float num13 = num7;
		float num14 = ((num12 > ((num10 > num11) ? num11 : num10)) ? ((num10 > num11) ? num11 : num10) : num12);
		num14 = ((num13 > num14) ? num14 : num13);
		float num15 = ((num12 < ((num10 < num11) ? num11 : num10)) ? ((num10 < num11) ? num11 : num10) : num12);
		num15 = ((num13 < num15) ? num15 : num13);
		if (num14 < 0f)
		{
			num9 += 0f - num14;
		}
		if (num15 > shape.Width())
		{
			num9 += num15 - shape.Width();
		}
		float num16 = 0f;
		float num17 = num2;
		float num18 = num4;
		float num19 = num6;
		float num20 = num8;
		float num21 = ((num19 > ((num17 > num18) ? num18 : num17)) ? ((num17 > num18) ? num18 : num17) : num19);
		num21 = ((num20 > num21) ? num21 : num20);
		float num22 = ((num19 < ((num17 < num18) ? num18 : num17)) ? ((num17 < num18) ? num18 : num17) : num19);
		num22 = ((num20 < num22) ? num22 : num20);
		if (num21 < 0f)
		{
			num16 += 0f - num21;
		}
		if (num22 > shape.Height())
		{
			num16 += num22 - shape.Height();
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num9, shape.Height() + num16);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Grows the frame when the pointer reaches past half the shape's size, with an extra 1/36 of
	/// that side. Two values give fractions of width and height; otherwise defaults are used.
	/// </summary>
	internal static RectangleF ComputeEllipseBounds(DrawingShape shape)
	{
		float num = shape.Width();
		float num2 = shape.Height();
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 1)
		{
			num3 = (float)Convert.ToSingle(shape.hyperlink.values[0]) / 100000f * num;
			num4 = (float)Convert.ToSingle(shape.hyperlink.values[1]) / 100000f * num2;
		}
		else
		{
			num3 = -0.20833f * num;
			num4 = 0.625f * num2;
		}
		if ((double)Math.Abs(num3) > (double)num / 2.0)
		{
			num5 = (float)((double)Math.Abs(num3) - (double)num / 2.0 + (double)(num / 36f));
		}
		else
		{
			num5 = 0f;
		}
		// Example with defaults on height 72: 0.625 × 72 = 45, past 36, so growth is 45 - 36 + 2 =
		// 11; the default x of -0.208 W stays inside.
		if ((double)Math.Abs(num4) > (double)num2 / 2.0)
		{
			num6 = (float)((double)Math.Abs(num4) - (double)num2 / 2.0 + (double)(num2 / 36f));
		}
		else
		{
			num6 = 0f;
		}
		RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width() + num5, shape.Height() + num6);
		rect.Inflate(shape.Outline().get_LineWidth() / 2f, shape.Outline().get_LineWidth() / 2f);
		return rect;
	}

	/// <summary>
	/// Returns the two points at distance length / 2 from (x, y) on the line through (x, y)
	/// perpendicular to the line from (fromX, fromY) to (toX, toY).
	/// </summary>
	private static PointF[] GetPerpendicularPoints(double fromX, double fromY, double x, double y, double length, double toX, double toY)
	{
		// A horizontal line gets a vertical pair and a vertical line a horizontal pair, which also
		// avoids dividing by zero in the slope below.
		if (toY == fromY)
		{
			return new PointF[2]
			{
				new PointF((float)x, (float)(y - length / 2.0)),
				new PointF((float)x, (float)(y + length / 2.0))
			};
		}
		if (toX == fromX)
		{
			return new PointF[2]
			{
				new PointF((float)(x - length / 2.0), (float)y),
				new PointF((float)(x + length / 2.0), (float)y)
			};
		}
		// With slope m, the perpendicular has slope -1/m and intercept c = y - m'x. Substituting
		// it into the circle of radius length / 2 around (x, y) gives the quadratic solved below.
		double num = (toY - fromY) / (toX - fromX);
		double num2 = -1.0 / num;
		double num3 = y - num2 * x;
		double num4 = 1.0 + num2 * num2;
		double num5 = 2.0 * num2 * num3 - 2.0 * x - 2.0 * y * num2;
		double num6 = x * x + y * y + num3 * num3 - length / 2.0 * (length / 2.0) - 2.0 * y * num3;
		// The leading coefficient 1 + m'^2 is always positive, so the first point always has the
		// smaller x. Example: direction (0,0) to (10,10), point (0,0) and length 2√2 give (-1, 1)
		// and (1, -1).
		double num7 = (0.0 - num5 - Math.Sqrt(num5 * num5 - 4.0 * num4 * num6)) / (2.0 * num4);
		double num8 = (0.0 - num5 + Math.Sqrt(num5 * num5 - 4.0 * num4 * num6)) / (2.0 * num4);
		double num9 = num2 * num7 + num3;
		double num10 = num2 * num8 + num3;
		return new PointF[2]
		{
			new PointF((float)num7, (float)num9),
			new PointF((float)num8, (float)num10)
		};
	}

	/// <summary>
	/// Box around the points, rounded out to whole units. An empty array gives (0, 0, 1, 1).
	/// </summary>
	internal static RectangleF ComputePointsBounds(PointF[] points)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (points.Length != 0)
		{
			num = points[0].X;
			num2 = points[0].X;
			num3 = points[0].Y;
			num4 = points[0].Y;
		}
		for (int i = 1; i < points.Length; i++)
		{
			PointF pointF = points[i];
			// Points equal to PointF.Empty, (0, 0), are skipped after the first point.
			if (!(pointF == PointF.Empty))
			{
				if (pointF.X < num)
				{
					num = pointF.X;
				}
				if (pointF.X > num2)
				{
					num2 = pointF.X;
				}
				if (pointF.Y < num3)
				{
					num3 = pointF.Y;
				}
				if (pointF.Y > num4)
				{
					num4 = pointF.Y;
				}
			}
		}
		// Left and top truncate towards zero, and the sizes take the ceiling of the span from the
		// truncated corner, at least 1. Example: (2.7, 3.2) and (10.1, 5.0) give (2, 3, 9, 2).
		float num5 = (int)num;
		float num6 = (int)num3;
		float num7 = (float)(int)Math.Ceiling(num2 - num5);
		if (num7 == 0f)
		{
			num7 = 1f;
		}
		float num8 = (float)(int)Math.Ceiling(num4 - num6);
		if (num8 == 0f)
		{
			num8 = 1f;
		}
		return new RectangleF(num5, num6, num7, num8);
	}

	/// <summary>
	/// Removes null entries from the caller's list in place, then copies the rest into a new array.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
			{
				list.RemoveAt(i);
				// Stepping back re-examines the element that shifted into the removed slot, so
				// consecutive nulls are all removed.
				i--;
			}
		}
		PointF[] array = new PointF[list.Count];
		for (int j = 0; j < list.Count; j++)
		{
			// Each entry is unboxed as a PointF, so any other type in the list throws
			// InvalidCastException.
			array[j] = (PointF)list[j];
		}
		return array;
	}

	/// <summary>
	/// Sets the shape's startPoint and endPoint from its layout bounds, inset from the corners so
	/// the line stops at or inside the caps. Nothing is set when the outline has no border.
	/// </summary>
	internal static void ComputeArrowEndpoints(DrawingShape shape)
	{
		CellStyle outline = shape.Outline();
		if (!outline.get_NoBorder())
		{
			float num = (float)outline.get_LineWidth();
			RectangleF rectangleF = shape.LayoutBounds();
			// The diagonal's angle. A zero-width box makes H / 0 infinite in double, and Atan of
			// that is π/2; zero width and height give NaN.
			double num2 = Math.Atan((double)rectangleF.Height / (double)rectangleF.Width);
			rectangleF = shape.LayoutBounds();
			double num3 = Math.Pow(rectangleF.Width, 2.0);
			rectangleF = shape.LayoutBounds();
			double num4 = Math.Sqrt(num3 + Math.Pow(rectangleF.Height, 2.0));
			// Half the line width split along the angle. Example: a 30 by 40 box with w = 2 has
			// sin 0.8 and cos 0.6, giving 0.8 and 0.6.
			double num5 = (double)(num / 2f) * Math.Sin(num2);
			double num6 = (double)(num / 2f) * Math.Cos(num2);
			double num7 = 0.0;
			// The inset along the diagonal is one line width for most caps and √2 line widths for
			// Option4. Example: w = 2 and diagonal 50 give 2.83, so the offsets are 1.70 and 2.26.
			switch (outline.get_StartType())
			{
			case FilterKind.Option3:
				num7 = num;
				break;
			case FilterKind.Option4:
				num7 = Math.Sqrt(2.0) * (double)num;
				break;
			case FilterKind.Option1:
			case FilterKind.Option2:
			case FilterKind.Option5:
				num7 = num;
				break;
			}
			rectangleF = shape.LayoutBounds();
			double num8 = (double)rectangleF.Width * num7 / num4;
			rectangleF = shape.LayoutBounds();
			double num9 = (double)rectangleF.Height * num7 / num4;
			double lineStartX;
			double lineStartY;
			double capStartX;
			double capStartY;
			// The quadrant chooses the start corner as in ComputeArrowBounds, and each offset
			// points into the box.
			if (shape.quadrant == 1 || shape.quadrant == 2)
			{
				rectangleF = shape.LayoutBounds();
				lineStartX = (double)rectangleF.X + num5;
				rectangleF = shape.LayoutBounds();
				capStartX = (double)rectangleF.X + num8;
			}
			else
			{
				rectangleF = shape.LayoutBounds();
				lineStartX = (double)rectangleF.Right - num5;
				rectangleF = shape.LayoutBounds();
				capStartX = (double)rectangleF.Right - num8;
			}
			if (shape.quadrant == 1 || shape.quadrant == 4)
			{
				rectangleF = shape.LayoutBounds();
				lineStartY = (double)rectangleF.Y + num6;
				rectangleF = shape.LayoutBounds();
				capStartY = (double)rectangleF.Y + num9;
			}
			else
			{
				rectangleF = shape.LayoutBounds();
				lineStartY = (double)rectangleF.Bottom - num6;
				rectangleF = shape.LayoutBounds();
				capStartY = (double)rectangleF.Bottom - num9;
			}
			// Lines without a start cap use the half-width offset; capped lines use the diagonal
			// inset.
			if (outline.get_StartType() == FilterKind.Option0)
			{
				shape.startPoint = new PointF((float)lineStartX, (float)lineStartY);
			}
			else
			{
				shape.startPoint = new PointF((float)capStartX, (float)capStartY);
			}
			double num10 = 0.0;
			switch (outline.get_EndType())
			{
			case FilterKind.Option3:
				num10 = num;
				break;
			case FilterKind.Option4:
				num10 = Math.Sqrt(2.0) * (double)num;
				break;
			case FilterKind.Option1:
			case FilterKind.Option2:
			case FilterKind.Option5:
				num10 = num;
				break;
			}
			rectangleF = shape.LayoutBounds();
			double num11 = (double)rectangleF.Width * num10 / num4;
			rectangleF = shape.LayoutBounds();
			double num12 = (double)rectangleF.Height * num10 / num4;
			double lineEndX;
			double capEndX;
			// End corners mirror the start: quadrants 3 and 4 end on the left, 3 and 2 on the top.
			if (shape.quadrant == 3 || shape.quadrant == 4)
			{
				rectangleF = shape.LayoutBounds();
				lineEndX = (double)rectangleF.X + num5;
				rectangleF = shape.LayoutBounds();
				capEndX = (double)rectangleF.X + num11;
			}
			else
			{
				rectangleF = shape.LayoutBounds();
				lineEndX = (double)rectangleF.Right - num5;
				rectangleF = shape.LayoutBounds();
				capEndX = (double)rectangleF.Right - num11;
			}
			double lineEndY;
			double capEndY;
			if (shape.quadrant == 3 || shape.quadrant == 2)
			{
				rectangleF = shape.LayoutBounds();
				lineEndY = (double)rectangleF.Y + num6;
				rectangleF = shape.LayoutBounds();
				capEndY = (double)rectangleF.Y + num12;
			}
			else
			{
				rectangleF = shape.LayoutBounds();
				lineEndY = (double)rectangleF.Bottom - num6;
				rectangleF = shape.LayoutBounds();
				capEndY = (double)rectangleF.Bottom - num12;
			}
			if (outline.get_EndType() == FilterKind.Option0)
			{
				shape.endPoint = new PointF((float)lineEndX, (float)lineEndY);
			}
			else
			{
				shape.endPoint = new PointF((float)capEndX, (float)capEndY);
			}
		}
	}

	/// <summary>
	/// Builds a preset geometry from one adjustment value, constructs its paths over the shape's
	/// frame and returns the bounds of the first path.
	/// </summary>
	internal static RectangleF ComputePresetBoundsA(DrawingShape shape)
	{
		long number = 0L;
		// With no values the adjustment defaults to 50000.
		number = ((shape.hyperlink != null && shape.hyperlink.values.Count > 0) ? Convert.ToInt64(shape.hyperlink.values[0]) : 50000);
		// The guide and path arguments are fixed constants passed through to PresetGeometry as
		// they stand.
		PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[1]
		{
			new GeometryAdjustment("adj1", number)
		}, new GeometryGuide[1]
		{
			new GeometryGuide("x1", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false)
		}, null, new GeometryPath[1]
		{
			new GeometryPath(false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329607L)
		}, new GeometryPathSegment[1]
		{
			new GeometryPathSegment(new DeviceClass[4]
			{
				DeviceClass.Value1,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2
			}, new long[8]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329612L,
				-27273042329609L,
				-27273042329612L,
				-27273042329611L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, PowerState2.Value0, true, true)
		}, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
		// The path mode is set before BuildPaths, which is the call that uses the geometry.
		geometry.SetPathMode(PathMode.Value1);
		float left = shape.Left();
		float top = shape.Top();
		RectangleF rectangleF = shape.Frame();
		float width = rectangleF.Width;
		rectangleF = shape.Frame();
		float height = rectangleF.Height;
		RectangleF rect = new RectangleF(left, top, width, height);
		GraphicsPath[] array = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		return FontFamilyResolver.GetPathBounds(array[0]);
	}

	/// <summary>
	/// Same approach with two adjustment values, both defaulting to 50000 when fewer than two are
	/// present.
	/// </summary>
	internal static RectangleF ComputePresetBoundsB(DrawingShape shape)
	{
		long num = 0L;
		long num2 = 0L;
		if (shape.hyperlink != null && shape.hyperlink.values.Count > 1)
		{
			num = Convert.ToInt64(shape.hyperlink.values[0]);
			num2 = Convert.ToInt64(shape.hyperlink.values[1]);
		}
		else
		{
			num = 50000L;
			num2 = 50000L;
		}
		PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[2]
		{
			new GeometryAdjustment("adj1", num),
			new GeometryAdjustment("adj2", num2)
		}, new GeometryGuide[4]
		{
			new GeometryGuide("x1", GuideOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new GeometryGuide("x2", GuideOperator.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
			new GeometryGuide("y2", GuideOperator.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new GeometryGuide("y1", GuideOperator.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
		}, null, new GeometryPath[2]
		{
			new GeometryPath(false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329615L),
			new GeometryPath(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
		}, new GeometryPathSegment[1]
		{
			new GeometryPathSegment(new DeviceClass[5]
			{
				DeviceClass.Value1,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2
			}, new long[10]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329612L,
				-27273042329609L,
				-27273042329612L,
				-27273042329614L,
				-27273042329610L,
				-27273042329614L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, PowerState2.Value0, true, true)
		}, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
		geometry.SetPathMode(PathMode.Value1);
		float left = shape.Left();
		float top = shape.Top();
		RectangleF rectangleF = shape.Frame();
		float width = rectangleF.Width;
		rectangleF = shape.Frame();
		float height = rectangleF.Height;
		RectangleF rect = new RectangleF(left, top, width, height);
		RectangleF rect2 = FontFamilyResolver.GetPathBounds(geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height)[0]);
		// The path bounds are inflated by the full line width on every side before being returned.
		rect2.Inflate(shape.Outline().get_LineWidth(), shape.Outline().get_LineWidth());
		return new RectangleF(rect2.X, rect2.Y, rect2.Width, rect2.Height);
	}

	/// <summary>
	/// Computes the width and height of the frame turned by the rotation, as a rectangle at the
	/// origin. num4 is the diagonal's angle in degrees, and num10 is derived from it and from the
	/// rotation's distance to the next multiple of 90.
	/// </summary>
	internal static RectangleF ComputeRotatedExtent(DrawingShape shape)
	{
		RectangleF rectangleF = shape.Frame();
		float rotation = shape.Rotation();
		double num = rectangleF.Width;
		double num2 = rectangleF.Height;
		double num4 = AngleConverter.RadiansToDegrees(Math.Atan((double)rectangleF.Height / (double)rectangleF.Width));
		double num6 = num4 + (double)rotation;
		double num8;
		// The rotation is placed in a range ending at 90, 180, 270 or 360; anything at or below
		// 90, including negatives, uses 90, and anything above 270 uses 360.
		if ((double)rotation <= 90.0)
		{
			num8 = 90.0;
		}
		else if ((double)rotation > 90.0 && (double)rotation <= 180.0)
		{
			num8 = 180.0;
		}
		else if ((double)rotation > 180.0 && (double)rotation <= 270.0)
		{
			num8 = 270.0;
		}
		else
		{
			num8 = 360.0;
		}
		double num9 = num8 - num6;
		double num10 = 90.0 - num4 - num9;
		double num11;
		double num12;
		// In the second and fourth ranges width and height swap roles.
		if ((double)rotation <= 90.0)
		{
			num11 = num;
			num12 = num2;
		}
		else if ((double)rotation > 90.0 && (double)rotation <= 180.0)
		{
			num11 = num2;
			num12 = num;
		}
		else if ((double)rotation > 180.0 && (double)rotation <= 270.0)
		{
			num11 = num;
			num12 = num2;
		}
		else
		{
			num11 = num2;
			num12 = num;
		}
		// Example: a 10 by 10 frame at 0 gives num10 = 0 and a size of 10 by 10; at 45 degrees
		// num10 = 45 and both sides become 14.14.
		double num13 = num11 * Math.Sin(AngleConverter.DegreesToRadians(num10));
		double num14 = num12 * Math.Cos(AngleConverter.DegreesToRadians(num10));
		double num15 = num13 + num14;
		double num16 = num11 * Math.Cos(AngleConverter.DegreesToRadians(num10));
		double num17 = num12 * Math.Sin(AngleConverter.DegreesToRadians(num10));
		double num18 = num16 + num17;
		return new RectangleF(0f, 0f, (float)num18, (float)num15);
	}
}
