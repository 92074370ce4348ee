internal partial struct LabelLayout3
{
	internal static System.Drawing.Font DefaultFont;

	/// <summary>
	/// Composites a translucent colour over a white background and returns an opaque colour. Each
	/// channel becomes c*a/255 + (255 - a) with integer division. For example, A=128 and R=0 gives
	/// 0 + 127 = 127. Fully opaque colours come back unchanged.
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

	internal static System.Drawing.Pen CreatePen(LineStyle4 style)
	{
		// When the style's akxz() is true, the pen is created with Color.Empty and returned at
		// once, so no dash, compound lines or caps are applied.
		if (style.akxz())
		{
			return new System.Drawing.Pen(System.Drawing.Color.Empty);
		}
		System.Drawing.Color color = BlendWithWhite(style.akya());
		System.Drawing.Pen pen = new System.Drawing.Pen(color, (float)style.akyf());
		// Dash settings are chosen only when akye() is 0; otherwise the pen keeps the default
		// solid dash style. Custom DashPattern lengths are multiples of the pen width, so 4,4
		// means dashes and gaps of four widths each.
		if ((int)style.akye() == 0)
		{
			switch (style.akyd())
			{
			case DataKind.Dash:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
				pen.DashPattern = new float[2]
				{
					4f,
					4f
				};
				break;
			case DataKind.DashDot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
				pen.DashPattern = new float[4]
				{
					4f,
					3f,
					1f,
					3f
				};
				break;
			case DataKind.DashDotDot:
			// These four dash kinds all fall back to the plain GDI+ dot pattern.
			case DataKind.LongDash:
			case DataKind.LongDashDot:
			case DataKind.SquareDot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				break;
			case DataKind.RoundDot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
				break;
			case DataKind.Solid:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				break;
			}
		}
		// CompoundArray holds start/end pairs across the pen width, from 0 to 1. ThickBetweenThin
		// gives bands 0–1/6, 1/3–2/3 and 5/6–1, so a thick line sits between two thin ones.
		// ThinThick draws a thin band 0–0.2 then a thick band 0.4–1, and ThickThin is the mirror.
		switch (style.akyb())
		{
		case FillPattern2.ThickBetweenThin:
			pen.CompoundArray = new float[6]
			{
				0f,
				0.16666667f,
				0.33333334f,
				0.6666667f,
				0.8333333f,
				1f
			};
			break;
		case FillPattern2.ThinThick:
			pen.CompoundArray = new float[4]
			{
				0f,
				0.2f,
				0.4f,
				1f
			};
			break;
		case FillPattern2.ThickThin:
			pen.CompoundArray = new float[4]
			{
				0f,
				0.6f,
				0.8f,
				1f
			};
			break;
		case FillPattern2.Double:
			pen.CompoundArray = new float[4]
			{
				0f,
				0.33333334f,
				0.6666667f,
				1f
			};
			break;
		}
		// Caps go on last, after colour, width, dash and compound settings are fixed.
		ApplyLineCaps(pen, style);
		return pen;
	}

	/// <summary>
	/// The start cap is built from akyg, akxy and akyh, and the end cap from akyi, akyj and akyk. A
	/// kind of None leaves that end of the pen as it is.
	/// </summary>
	private static void ApplyLineCaps(System.Drawing.Pen pen, LineStyle4 style)
	{
		if (style.akyg() != ProtectionFlag.None)
		{
			ApplyArrowCap(pen, style.akyg(), style.akxy(), style.akyh(), true, style);
		}
		if (style.akyi() != ProtectionFlag.None)
		{
			ApplyArrowCap(pen, style.akyi(), style.akyj(), style.akyk(), false, style);
		}
	}

	private static void ApplyArrowCap(System.Drawing.Pen pen, ProtectionFlag kind, ArrowSide side, ArrowPlacement placement, bool isStart, LineStyle4 style)
	{
		float width = 0f;
		float length = 0f;
		// For pens up to 1 unit wide, cap sizes depend only on kind and placement; the side value
		// is ignored. For example, a Triangle with a non-Short, non-Medium placement gets width 4
		// and length 6. Wider pens use 3 or 5 for each dimension, chosen by side and placement.
		if (style.akyf() <= 1f)
		{
			switch (kind)
			{
			case ProtectionFlag.Triangle:
			case ProtectionFlag.Stealth:
			case ProtectionFlag.Diamond:
			case ProtectionFlag.Oval:
				width = 4f;
				length = (placement != ArrowPlacement.Short && placement != ArrowPlacement.Medium) ? 6f : 4f;
				break;
			case ProtectionFlag.Open:
				width = 8f;
				length = (placement == ArrowPlacement.Short) ? 8f : 10f;
				break;
			}
		}
		else
		{
			width = (side == ArrowSide.Narrow || side == ArrowSide.Medium) ? 3f : 5f;
			length = (placement == ArrowPlacement.Short || placement == ArrowPlacement.Medium) ? 3f : 5f;
		}
		System.Drawing.Drawing2D.CustomLineCap cap;
		switch (kind)
		{
		case ProtectionFlag.Triangle:
			cap = new System.Drawing.Drawing2D.AdjustableArrowCap(width, length);
			break;
		case ProtectionFlag.Stealth:
		{
			System.Drawing.Drawing2D.AdjustableArrowCap adjustableArrowCap = new System.Drawing.Drawing2D.AdjustableArrowCap(width, length);
			// A middle inset of 0.9 pulls the base of the arrow in toward the tip, giving a
			// notched arrowhead instead of a plain triangle.
			adjustableArrowCap.MiddleInset = 0.9f;
			cap = adjustableArrowCap;
			break;
		}
		case ProtectionFlag.Diamond:
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// The diamond's four corners are centred on the line's end point, half the width left
			// and right and half the length before and after.
			System.Drawing.PointF[] points = new System.Drawing.PointF[4]
			{
				new System.Drawing.PointF((0f - width) / 2f, 0f),
				new System.Drawing.PointF(0f, (0f - length) / 2f),
				new System.Drawing.PointF(width / 2f, 0f),
				new System.Drawing.PointF(0f, length / 2f)
			};
			graphicsPath.AddPolygon(points);
			cap = new System.Drawing.Drawing2D.CustomLineCap(graphicsPath, null);
			break;
		}
		case ProtectionFlag.Oval:
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF((0f - width) / 2f, (0f - length) / 2f, width, length);
			graphicsPath.AddEllipse(rect);
			cap = new System.Drawing.Drawing2D.CustomLineCap(graphicsPath, null);
			break;
		}
		case ProtectionFlag.Open:
		{
			// The open arrow is a stroke-only cap, so the fill path is null. It is made of two
			// lines meeting at the tip (0,0) and reaching back to (±width/2, -length). The extra
			// 0.5 slightly enlarges both dimensions before the path is built.
			width += 0.5f;
			length += 0.5f;
			System.Drawing.Drawing2D.GraphicsPath strokePath = new System.Drawing.Drawing2D.GraphicsPath();
			strokePath.AddLine(new System.Drawing.PointF(width / 2f, 0f - length), new System.Drawing.PointF(0f, 0f));
			strokePath.AddLine(new System.Drawing.PointF((0f - width) / 2f, 0f - length), new System.Drawing.PointF(0f, 0f));
			System.Drawing.Drawing2D.CustomLineCap openCap = new System.Drawing.Drawing2D.CustomLineCap(null, strokePath);
			openCap.BaseCap = System.Drawing.Drawing2D.LineCap.Flat;
			openCap.StrokeJoin = System.Drawing.Drawing2D.LineJoin.Round;
			openCap.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
			cap = openCap;
			break;
		}
		// Any other kind returns here without setting a cap, so the pen keeps its current cap for
		// that end.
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

	internal static void DrawRotatedText(RenderContext2 context, ShapeStyle5 shape, System.Drawing.RectangleF bounds, string text, FillStyle3 direction, System.Drawing.Font font, System.Drawing.Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
	{
		context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// The text is rotated by -arnl() about the centre of bounds only when arnw() is 1, arnl()
		// is a nonzero multiple of 90 and arkz is false. This condition must stay identical to the
		// one in UndoTextRotation, or the context is left rotated.
		if (shape.arnw() == 1 && shape.arnl() != 0 && shape.arnl() % 90 == 0 && !shape.arkz)
		{
			context.TranslateTransform(bounds.X, bounds.Y);
			context.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
			context.RotateTransform((float)(-shape.arnl()));
			context.TranslateTransform((0f - bounds.Width) / 2f, (0f - bounds.Height) / 2f);
			context.TranslateTransform(0f - bounds.X, 0f - bounds.Y);
		}
		// When placement entries exist, PlaceLabel handles the drawing, and the text, direction,
		// font, colour and alignment arguments are not used.
		if (shape.aroc().Count > 0)
		{
			PlaceLabel(context, shape, bounds);
		}
		else
		{
			// With no label placement entries, a null or empty text draws nothing; the rotation is
			// undone before the return.
			if (string.IsNullOrEmpty(text))
			{
				UndoTextRotation(context, shape, bounds);
				return;
			}
			// Direction maps Rotated270 to -90 and Rotated90 to 90; any other value draws the text
			// unrotated.
			int angle = 0;
			switch (direction)
			{
			case FillStyle3.Rotated270:
				angle = -90;
				break;
			case FillStyle3.Rotated90:
				angle = 90;
				break;
			}
			DrawAlignedText(context, shape, bounds, text, angle, font, color, horizontalAlignment, verticalAlignment);
		}
		// The rotation is undone on both the PlaceLabel path and the aligned-text path.
		UndoTextRotation(context, shape, bounds);
	}

	// This undoes the earlier rotation under the same condition, about the same centre.
	private static void UndoTextRotation(RenderContext2 context, ShapeStyle5 shape, System.Drawing.RectangleF bounds)
	{
		if (shape.arnw() == 1 && shape.arnl() != 0 && shape.arnl() % 90 == 0 && !shape.arkz)
		{
			context.TranslateTransform(bounds.X, bounds.Y);
			context.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
			context.RotateTransform((float)shape.arnl());
			context.TranslateTransform((0f - bounds.Width) / 2f, (0f - bounds.Height) / 2f);
			context.TranslateTransform(0f - bounds.X, 0f - bounds.Y);
		}
	}
}
