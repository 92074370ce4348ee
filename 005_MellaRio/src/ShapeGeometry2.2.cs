/*
 * Draws a shape's text label inside a rectangle, either through a rotation matrix for
 * quarter-turned labels or by turning a plain string directly. PaintRotatedLabel reads layout
 * options from a ShapeStyle3 and may narrow the bounds to the measured text width. It then builds
 * a matrix that turns about the bounds' centre, nudges it per alignment pair, and passes it to the
 * context before calling ayau on a LabelDrawer built from the same bounds. PaintWrappedText
 * measures the string, squeezes vertical text into a 12-unit column, and then draws it unturned,
 * turned by 90 degrees, or turned by another angle in a box sized from the bounds' diagonal.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ShapeGeometry2
{
	private static void PaintRotatedLabel(RenderContext context, ShapeStyle3 style, RectangleF bounds)
	{
		TextLayoutSettings settings = new TextLayoutSettings();
		settings.Formatting = style.armz();
		settings.Alignment = ToStringAlignment(style.armw());
		settings.Kind = style.arna();
		settings.LineAlignment = ToStringAlignment(style.army());

		if (style.arna() == Alignment2.Clockwise)
		{
			// Only clockwise labels are measured here, with int.MaxValue offered in both
			// directions as the available size.
			SizeF size = BrushFactory.hfk(context, style.arng(), style.armu(), new SizeF(int.MaxValue, int.MaxValue));
			// Only the width is replaced, so for clockwise labels the centre and every Width term
			// in the offsets below work from the measured text width.
			bounds = new RectangleF(bounds.X, bounds.Y, size.Width, bounds.Height);
		}

		// Built after any narrowing, so the drawer gets the same bounds that the matrix is
		// computed from.
		LabelDrawer drawer = new LabelDrawer(bounds, settings, style);
		ShapeKind2 verticalAlignment = style.army();
		ShapeKind2 horizontalAlignment = style.armw();

		// No matrix is set for any other kind, and ayau is reached directly.
		if (style.arna() == Alignment2.Clockwise || style.arna() == Alignment2.Counterclockwise)
		{
			float angle = -90f;
			if (style.arna() == Alignment2.Counterclockwise)
			{
				angle = 90f;
			}

			// The int casts truncate the centre, so bounds (10.6, 20, 40, 100) give (30, 70), not
			// (30.6, 70).
			Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
			Matrix matrix = new Matrix();
			// The Translate calls below use the default MatrixOrder.Prepend, so each offset is
			// applied before this rotation, in the label's unturned axes.
			matrix.RotateAt(angle, new PointF(center.X, center.Y));

			// Each of the sixteen pairings of Top, Center, Bottom and Justify with Left, Center,
			// Right and Justify gets its own offset, and any other pairing leaves a pure rotation.
			// For example, Center/Center with bounds (10, 20, 40, 100) and armk() of 20 has centre
			// X 30, so the offset is (0, -(30 - 10)) = (0, -20).
			if (verticalAlignment == ShapeKind2.Center && horizontalAlignment == ShapeKind2.Center)
			{
				matrix.Translate(0f, -(center.X - style.armk() / 2f));
			}
			else if (verticalAlignment == ShapeKind2.Top && horizontalAlignment == ShapeKind2.Center)
			{
				matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - style.armk() / 2f) - 5f);
			}
			else if (verticalAlignment == ShapeKind2.Top && horizontalAlignment == ShapeKind2.Left)
			{
				matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
			}
			else if (verticalAlignment == ShapeKind2.Top && horizontalAlignment == ShapeKind2.Right)
			{
				// The two offsets differ only in the sign of the armk()/2 term.
				if (style.armk() > bounds.Width)
				{
					matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, style.arml() / 2f + style.armk() / 2f);
				}
				else
				{
					matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, style.arml() / 2f - style.armk() / 2f);
				}
			}
			else if (verticalAlignment == ShapeKind2.Top && horizontalAlignment == ShapeKind2.Justify)
			{
				matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
			}
			else if (verticalAlignment == ShapeKind2.Center && horizontalAlignment == ShapeKind2.Left)
			{
				matrix.Translate(0f, -(center.X - bounds.Left));
			}
			else if (verticalAlignment == ShapeKind2.Center && horizontalAlignment == ShapeKind2.Right)
			{
				matrix.Translate(0f, -(center.X - style.armk() + bounds.Left));
			}
			else if (verticalAlignment == ShapeKind2.Center && horizontalAlignment == ShapeKind2.Justify)
			{
				matrix.Translate(0f, -(center.X - bounds.Left));
			}
			else if (verticalAlignment == ShapeKind2.Bottom && horizontalAlignment == ShapeKind2.Left)
			{
				// Bottom pairings choose between two offsets by comparing the width with armk(),
				// and equal values take the else branch.
				if (bounds.Width > style.armk())
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.armk()));
				}
				else
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
				}
			}
			else if (verticalAlignment == ShapeKind2.Bottom && horizontalAlignment == ShapeKind2.Center)
			{
				if (bounds.Width > style.armk())
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.armk() / 2f - bounds.Left));
				}
				else
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (style.armk() / 2f - bounds.Width / 2f) - bounds.Left));
				}
			}
			else if (verticalAlignment == ShapeKind2.Bottom && horizontalAlignment == ShapeKind2.Right)
			{
				if (bounds.Width > style.armk())
				{
					matrix.Translate(-(bounds.Height / 2f - style.armk()), -(bounds.Height / 2f + style.armk() / 2f + bounds.Left));
				}
				else
				{
					matrix.Translate(-(bounds.Height / 2f - (style.armk() - bounds.Width + 10f)), -(bounds.Height / 2f - style.armk() / 2f - bounds.Left));
				}
			}
			else if (verticalAlignment == ShapeKind2.Bottom && horizontalAlignment == ShapeKind2.Justify)
			{
				if (bounds.Width > style.armk())
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.armk()));
				}
				else
				{
					matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
				}
			}
			else if (verticalAlignment == ShapeKind2.Justify && horizontalAlignment == ShapeKind2.Left)
			{
				matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
			}
			else if (verticalAlignment == ShapeKind2.Justify && horizontalAlignment == ShapeKind2.Center)
			{
				if (style.armk() < bounds.Width)
				{
					matrix.Translate(center.X - bounds.Height / 2f, center.Y - style.armk() / 2f);
				}
				else
				{
					// With armk() of 60 and width 40, shift is 5, so X loses 5 and Y gains 5
					// against the centre-based terms.
					float shift = (style.armk() - bounds.Width) / 4f;
					matrix.Translate(center.X - bounds.Height / 2f - shift, center.Y + shift);
				}
			}
			else if (verticalAlignment == ShapeKind2.Justify && horizontalAlignment == ShapeKind2.Right)
			{
				if (style.armk() < bounds.Width)
				{
					matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + style.armk() / 2f);
				}
				else
				{
					// overflow is how far armk() exceeds the width, for example 60 - 40 = 20, and
					// it is subtracted in full from X.
					float overflow = style.armk() - bounds.Width;
					matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + style.armk() / 2f);
				}
			}
			else if (verticalAlignment == ShapeKind2.Justify && horizontalAlignment == ShapeKind2.Justify)
			{
				matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
			}

			// Reached for both quarter-turn kinds, even when no alignment branch matched.
			context.__n6b86b273ff34fce19d6b804e(matrix);
		}

		// C# % keeps the dividend's sign, so 0, 90, 180 and -90 all give true. Both arli and arlh
		// being Diagonal forces false whatever armq() returns.
		bool alignedToRightAngle = style.armq() % 90 == 0;
		if (style.arli == FlowDirection.Diagonal && style.arlh == FlowDirection.Diagonal)
		{
			alignedToRightAngle = false;
		}

		drawer.ayau(context, alignedToRightAngle);
	}

	/// <summary>
	/// Text, rotation, font, colour and both alignments come from the caller, and style is only
	/// tested for the vertical kind.
	/// </summary>
	private static void PaintWrappedText(RenderContext context, ShapeStyle3 style, RectangleF bounds, string text, int rotation, Font font, Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
	{
		// A copy of GenericTypographic with LineLimit added, so only whole lines are laid out; the
		// general-angle path later overwrites these flags.
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.LineLimit;
		SizeF size = WrapText(context, text, font, new SizeF(int.MaxValue, int.MaxValue));
		if (style.arna() == Alignment2.Vertical)
		{
			int charWidth = 12;
			int charCount = text.Length;
			// Each character takes one slot plus one gap before the next, so "ABC" uses 5 slots.
			// With a measured width of 30, each character averages 10, and textHeight is 50.
			int slotCount = charCount * 2 - 1;
			float textHeight = size.Width / charCount * slotCount;
			// Every branch keeps the full height and makes a 12-unit column; charWidth / 2 is
			// integer division and gives 6. The Left/Center, Right/Center and Justify/Center
			// branches start at the vertical midpoint less half of textHeight, while Center/Center
			// keeps bounds.Y.
			if (horizontalAlignment == ShapeKind2.Center && verticalAlignment == ShapeKind2.Center)
			{
				// The column's X and Y are offsets from bounds.X and bounds.Y, taken from the width
				// and height of the bounds.
				bounds = new RectangleF(bounds.X + bounds.Width / 2 - charWidth / 2, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Left && verticalAlignment == ShapeKind2.Top)
			{
				bounds = new RectangleF(bounds.X, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Center && verticalAlignment == ShapeKind2.Top)
			{
				bounds = new RectangleF(bounds.X + bounds.Width / 2 - charWidth / 2, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Right && verticalAlignment == ShapeKind2.Top)
			{
				// Right puts the column's left edge 6 units before the bounds' right edge, so half
				// the column lies outside; Justify keeps the column fully inside.
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth / 2, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Justify && verticalAlignment == ShapeKind2.Top)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Left && verticalAlignment == ShapeKind2.Center)
			{
				bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2 - textHeight / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Right && verticalAlignment == ShapeKind2.Center)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth / 2, bounds.Y + bounds.Height / 2 - textHeight / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Justify && verticalAlignment == ShapeKind2.Center)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth, bounds.Y + bounds.Height / 2 - textHeight / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Left && verticalAlignment == ShapeKind2.Bottom)
			{
				// Bottom pairings start the column at the vertical midpoint but keep the full
				// height.
				bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Center && verticalAlignment == ShapeKind2.Bottom)
			{
				bounds = new RectangleF(bounds.X + bounds.Width / 2 - charWidth / 2, bounds.Y + bounds.Height / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Right && verticalAlignment == ShapeKind2.Bottom)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth / 2, bounds.Y + bounds.Height / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Justify && verticalAlignment == ShapeKind2.Bottom)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth, bounds.Y + bounds.Height / 2, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Left && verticalAlignment == ShapeKind2.Justify)
			{
				bounds = new RectangleF(bounds.X, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Center && verticalAlignment == ShapeKind2.Justify)
			{
				bounds = new RectangleF(bounds.X + bounds.Width / 2 - charWidth / 2, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Right && verticalAlignment == ShapeKind2.Justify)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth / 2, bounds.Y, charWidth, bounds.Height);
			}
			else if (horizontalAlignment == ShapeKind2.Justify && verticalAlignment == ShapeKind2.Justify)
			{
				bounds = new RectangleF(bounds.X + bounds.Width - charWidth, bounds.Y, charWidth, bounds.Height);
			}
		}
		else
		{
			// Vertical text keeps the format's starting Near alignment, so its placement comes
			// only from the narrowed bounds.
			format.Alignment = ToStringAlignment(horizontalAlignment);
			format.LineAlignment = ToStringAlignment(verticalAlignment);
		}

		// The 0 and 90 checks use the absolute value, so -90 also takes the quarter-turn path, and
		// the signed value is what gets passed as -rotation.
		int angle = Math.Abs(rotation);
		if (angle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
			return;
		}

		if (angle == 90)
		{
			context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			context.__n5feceb66ffc86f38d952786c((float)-rotation);
			// Centred on (0, 0) to match the centre point given to the first call, with width and
			// height swapped: bounds (10, 20, 40, 100) become (-50, -20, 100, 40).
			bounds = new RectangleF(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
			context.__n4e07408562bedb8b60ce05c1();
			return;
		}

		// For other angles the box no longer comes from the bounds; the diagonal, for example 50
		// for a 30 by 40 rectangle, becomes the measuring width.
		double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
		// Assignment drops LineLimit, and NoWrap keeps the text on one line.
		format.FormatFlags = StringFormatFlags.NoWrap;
		SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
		context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		context.__n5feceb66ffc86f38d952786c((float)-rotation);
		// The box is exactly the measured size and centred on (0, 0), as in the quarter-turn case.
		RectangleF textBounds = new RectangleF(-textSize.Width / 2, -textSize.Height / 2f, textSize.Width, textSize.Height);
		context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
		context.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Converts an alignment value to a StringAlignment
	/// </summary>
	public static StringAlignment ToStringAlignment(ShapeKind2 alignment)
	{
		// Justify and any other value fall back to Near, the same as Top and Left.
		switch (alignment)
		{
			case ShapeKind2.Top:
			case ShapeKind2.Left:
				return StringAlignment.Near;
			case ShapeKind2.Center:
				return StringAlignment.Center;
			case ShapeKind2.Bottom:
			case ShapeKind2.Right:
				return StringAlignment.Far;
			default:
				return StringAlignment.Near;
		}
	}

	internal static int CeilToInt(double value)
	{
		// 2.1 gives 3, and -2.1 gives -2.
		return (int)Math.Ceiling(value);
	}

	internal static int FloorToInt(double value)
	{
		// 2.9 gives 2, and -2.1 gives -3.
		return (int)Math.Floor(value);
	}

	internal static int RoundToInt(double value)
	{
		// The cast truncates toward zero after adding 0.5, so 2.5 gives 3 and 2.4 gives 2, while
		// -1.7 becomes -1.2 and then -1.
		return (int)(value + 0.5);
	}
}
