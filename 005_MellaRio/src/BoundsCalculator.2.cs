/*
 * Draws shape labels with GDI+ and supplies small rounding helpers. RenderRotatedLabel packs the
 * style's format and alignments into a LabelSegments and passes them to a LabelDrawer. For the two
 * vertical orientations it first rotates the render context by 90 or -90 degrees about the text
 * area's center and shifts it by an offset chosen from the vertical and horizontal alignment pair.
 * DrawAlignedText measures the text and either narrows the area to a 12-unit column for stacked
 * text or sets StringFormat alignment. It then draws the text unrotated, turned a quarter, or
 * turned by any other angle about the area's center. Both methods call ResetTransform after a
 * rotated draw, and ToStringAlignment supplies the StringAlignment values both use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BoundsCalculator
{
	/// <summary>
	/// Prepare text drawing by rotating the coordinate
	/// system according to text orientation and rotation
	/// </summary>
	/// <param name="iGraphics">iGraphics</param>
	/// <param name="region">drawing region and bound rect</param>
	/// <param name="textArea">text region</param>
	private static void RenderRotatedLabel(RenderContext iGraphics, ShapeStyle region,
		RectangleF textArea)
	{
		// Horizontal alignment goes in through Add and vertical alignment through
		// AddLineAlignment, so both reach LabelDrawer as StringAlignment values.
		LabelSegments boundedFix = new LabelSegments();
		boundedFix.Add(region.GetTextFormat());
		boundedFix.Add(ToStringAlignment(region.GetHorizontalAlignment()));
		boundedFix.Add(region.GetOrientation());
		boundedFix.AddLineAlignment(ToStringAlignment(region.GetVerticalAlignment()));

		if (region.GetOrientation() == LabelOrientation.BottomToTop)
		{
			// The int.MaxValue box keeps the measurement from wrapping. For bottom-to-top text the
			// area's width becomes the text's natural width while X, Y and height stay, so a
			// 50x200 area with text measuring 80 becomes 80x200.
			SizeF size = PaintFactory.MeasureString(iGraphics, region.GetText(), region.GetFont(), new SizeF(int.MaxValue, int.MaxValue));
			textArea = new RectangleF(textArea.X, textArea.Y, size.Width, textArea.Height);
		}

		// LabelDrawer receives the area after the bottom-to-top widening. Later rotation changes
		// only the context's transform, not this rectangle.
		LabelDrawer iTextDrawing = new LabelDrawer(textArea, boundedFix, region);
		ShapeKind3 valign = region.GetVerticalAlignment();
		ShapeKind3 halign = region.GetHorizontalAlignment();
		LabelOrientation direction = region.GetOrientation();

		if (direction == LabelOrientation.TopToBottom || direction == LabelOrientation.BottomToTop)
		{
			float angle = direction == LabelOrientation.TopToBottom ? 90f : -90f;
			// The cast truncates, so Left 10 and Width 45 give 32.5, stored as 32.
			Point center = new Point((int)(textArea.Left + textArea.Width / 2), (int)(textArea.Top + textArea.Height / 2));
			Matrix matrix = new Matrix();
			// Matrix.Translate prepends by default, so each offset below is applied before the
			// rotation. Its X and Y therefore act along the text's unrotated axes.
			matrix.RotateAt(angle, new PointF(center.X, center.Y));

			// Each alignment pair gets its own offset. A pair matching no branch keeps the plain
			// rotation.
			if (valign == ShapeKind3.Center && halign == ShapeKind3.Center)
			{
				// Shifts by the distance between the area's center and the region's middle. With
				// center.X 60 and region width 100 the translation is (0, -10).
				matrix.Translate(0f, -(center.X - region.GetWidth() / 2f));
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Center)
			{
				matrix.Translate(textArea.Height / 2 - textArea.Width / 2, textArea.Height / 2 - (center.X - region.GetWidth() / 2) - 5);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Left)
			{
				matrix.Translate(textArea.Height / 2 - textArea.Width / 4, textArea.Height / 2 - center.X - 5);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Right)
			{
				// Only the Y offset differs here: it adds half the region width when the region is
				// wider than the text area and subtracts it otherwise.
				if (region.GetWidth() > textArea.Width)
				{
					matrix.Translate(textArea.Height / 2 - textArea.Width / 2, region.GetHeight() / 2 + region.GetWidth() / 2);
				}
				else
				{
					matrix.Translate(textArea.Height / 2 - textArea.Width / 2, region.GetHeight() / 2 - region.GetWidth() / 2);
				}
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Justify)
			{
				// Top with Justify uses the same offset as Top with Left.
				matrix.Translate(textArea.Height / 2 - textArea.Width / 4, textArea.Height / 2 - center.X - 5);
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Left)
			{
				matrix.Translate(0, -(center.X - textArea.Left));
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Right)
			{
				matrix.Translate(0, -(center.X - region.GetWidth() + textArea.Left));
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Justify)
			{
				// Center with Justify uses the same offset as Center with Left.
				matrix.Translate(0, -(center.X - textArea.Left));
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Left)
			{
				// For bottom-to-top text, textArea.Width here is the measured text width from
				// above. The test therefore compares the text's own width with the region width.
				if (textArea.Width > region.GetWidth())
				{
					matrix.Translate(-((textArea.Height / 2 - textArea.Width / 2)), -(textArea.Height / 2 + region.GetWidth()));
				}
				else
				{
					matrix.Translate(-(textArea.Height / 2 - textArea.Width / 2), -(textArea.Height / 2 + textArea.Width / 2 - textArea.Left));
				}
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Center)
			{
				if (textArea.Width > region.GetWidth())
				{
					matrix.Translate(-(textArea.Height / 2 - textArea.Width / 2), -(textArea.Height / 2 + region.GetWidth() / 2 - textArea.Left));
				}
				else
				{
					matrix.Translate(-((textArea.Height / 2 - textArea.Width / 2)), -((textArea.Height / 2 - (region.GetWidth() / 2 - textArea.Width / 2) - textArea.Left)));
				}
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Right)
			{
				if (textArea.Width > region.GetWidth())
				{
					matrix.Translate(-(textArea.Height / 2 - region.GetWidth()), -(textArea.Height / 2 + region.GetWidth() / 2 + textArea.Left));
				}
				else
				{
					matrix.Translate(-(textArea.Height / 2 - (region.GetWidth() - textArea.Width + 10)), -(textArea.Height / 2 - region.GetWidth() / 2 - textArea.Left));
				}
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Justify)
			{
				// Bottom with Justify repeats both Bottom with Left offsets.
				if (textArea.Width > region.GetWidth())
				{
					matrix.Translate(-((textArea.Height / 2 - textArea.Width / 2)), -(textArea.Height / 2 + region.GetWidth()));
				}
				else
				{
					matrix.Translate(-(textArea.Height / 2 - textArea.Width / 2), -(textArea.Height / 2 + textArea.Width / 2 - textArea.Left));
				}
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Left)
			{
				matrix.Translate(center.X - textArea.Height / 2, center.Y - textArea.Width / 2);
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Center)
			{
				if (region.GetWidth() < textArea.Width)
				{
					matrix.Translate(center.X - textArea.Height / 2, center.Y - region.GetWidth() / 2);
				}
				else
				{
					// The spare width is split into quarters. With region width 100 and area width
					// 60, x is 10, giving (center.X - height/2 - 10, center.Y + 10).
					float x = (region.GetWidth() - textArea.Width) / 4f;
					matrix.Translate(center.X - textArea.Height / 2 - x, center.Y + x);
				}
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Right)
			{
				if (region.GetWidth() < textArea.Width)
				{
					matrix.Translate(center.X - textArea.Height / 2, textArea.Height / 2 - textArea.Width / 2 + region.GetWidth() / 2);
				}
				else
				{
					// Unlike the centered case, the whole spare width is used: region 100 and area
					// 60 give x = 40.
					float x = region.GetWidth() - textArea.Width;
					matrix.Translate(center.X - textArea.Height / 2 - x, center.Y + region.GetWidth() / 2);
				}
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Justify)
			{
				matrix.Translate(center.X - textArea.Height / 2, center.Y - textArea.Width / 2);
			}
			// The rotation stays in force for the Draw call below and is reset after it.
			iGraphics.ApplyTransform(matrix);
		}

		// In C# the % operator keeps the sign, so 0, 90, -90 and 180 all set the flag and 45 does
		// not. Both placements being Auto clears it whatever the rotation.
		bool needVec = false;
		if (region.GetRotation() % 90 == 0)
		{
			needVec = true;
		}
		if (region.SecondaryPlacement == LabelPlacement.Auto && region.PrimaryPlacement == LabelPlacement.Auto)
		{
			needVec = false;
		}
		iTextDrawing.Draw(iGraphics, needVec);
		// Only the vertical orientations applied a transform, so only they reset it.
		if (direction == LabelOrientation.TopToBottom || direction == LabelOrientation.BottomToTop)
		{
			iGraphics.ResetTransform();
		}
	}


	/// <summary>
	/// Prepare text drawing by rotating the coordinate
	/// system according to text orientation and rotation
	/// </summary>
	/// <param name="iGraphics">iGraphics</param>
	/// <param name="region">drawing region and bound rect</param>
	/// <param name="textArea">text region</param>
	/// <param name="text">text to draw</param>
	/// <param name="rotation">rotation angle in degrees</param>
	/// <param name="font">drawing font</param>
	/// <param name="foreColor">drawing text color</param>
	/// <param name="halign">horizontal text alignment</param>
	/// <param name="valign">vertical text alignment</param>
	private static void DrawAlignedText(RenderContext iGraphics, ShapeStyle region,
		RectangleF textArea, string text, int rotation, Font font, Color foreColor,
		ShapeKind3 halign, ShapeKind3 valign)
	{
		// The GenericTypographic copy is edited freely. LineLimit keeps only lines that fit whole
		// in the layout rectangle.
		StringFormat sFormat = new StringFormat(StringFormat.GenericTypographic);
		sFormat.FormatFlags |= StringFormatFlags.LineLimit;

		// Unbounded measurement gives the single-line size, whose width feeds the stacked height
		// estimate.
		SizeF size = MeasureText(iGraphics, text, font, new SizeF(int.MaxValue, int.MaxValue));

		if (region.GetOrientation() == LabelOrientation.Stacked)
		{
			// Stacked text goes in a column 12 units wide.
			float bulletlength = 12;
			int len = text.Length;
			int len2 = len * 2 - 1;
			// The height estimate spreads the average character width over len*2-1 slots. For
			// "ABCD" measuring 40 that is 10 * 7 = 70.
			float height = size.Width / len * len2;

			// X picks the column's place. Left keeps X, Center sits at the middle minus half a
			// column, Right sits half a column back from the right edge, and Justify sits flush
			// inside it. For X 0 and width 100 these give 0, 44, 94 and 88. Center rows move Y
			// down by half the area height less half the estimated height, Bottom rows start at
			// the vertical middle, and all keep the full area height.
			if (valign == ShapeKind3.Center && halign == ShapeKind3.Center)
			{
				textArea = new RectangleF(textArea.X + textArea.Width / 2 - bulletlength / 2, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Left)
			{
				textArea = new RectangleF(textArea.X, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Center)
			{
				textArea = new RectangleF(textArea.X + textArea.Width / 2 - bulletlength / 2, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Right)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength / 2, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Top && halign == ShapeKind3.Justify)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Left)
			{
				textArea = new RectangleF(textArea.X, textArea.Y + textArea.Height / 2 - height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Right)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength / 2, textArea.Y + textArea.Height / 2 - height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Center && halign == ShapeKind3.Justify)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength, textArea.Y + textArea.Height / 2 - height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Left)
			{
				textArea = new RectangleF(textArea.X, textArea.Y + textArea.Height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Center)
			{
				textArea = new RectangleF(textArea.X + textArea.Width / 2 - bulletlength / 2, textArea.Y + textArea.Height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Right)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength / 2, textArea.Y + textArea.Height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Bottom && halign == ShapeKind3.Justify)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength, textArea.Y + textArea.Height / 2, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Left)
			{
				textArea = new RectangleF(textArea.X, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Center)
			{
				textArea = new RectangleF(textArea.X + textArea.Width / 2 - bulletlength / 2, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Right)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength / 2, textArea.Y, bulletlength, textArea.Height);
			}
			else if (valign == ShapeKind3.Justify && halign == ShapeKind3.Justify)
			{
				textArea = new RectangleF(textArea.X + textArea.Width - bulletlength, textArea.Y, bulletlength, textArea.Height);
			}
		}
		else
		{
			// Only non-stacked text gets StringFormat alignment. Stacked text is placed by its
			// column alone.
			sFormat.Alignment = ToStringAlignment(halign);
			sFormat.LineAlignment = ToStringAlignment(valign);
		}

		// Branches on the magnitude but rotates by -rotation, so -90 also takes the quarter-turn
		// path with the opposite turn. Math.Abs throws OverflowException for int.MinValue.
		int angle = Math.Abs(rotation);
		if (angle == 0)
		{
			iGraphics.DrawString(text, font, new SolidBrush(foreColor), textArea, sFormat);
		}
		else if (angle == 90)
		{
			// Moves the origin to the area's center so the rotation turns the text about that
			// point.
			iGraphics.TranslateTransform(textArea.Left + textArea.Width / 2, textArea.Top + textArea.Height / 2);
			iGraphics.RotateTransform(-rotation);
			// Width and height swap around the new origin, so a 40x100 area becomes (-50, -20,
			// 100, 40).
			textArea = new RectangleF(-textArea.Height / 2, -textArea.Width / 2, textArea.Height, textArea.Width);
			iGraphics.DrawString(text, font, new SolidBrush(foreColor), textArea, sFormat);
			iGraphics.ResetTransform();
		}
		else
		{
			// The diagonal of the area caps the measuring width. A 30x40 area gives 50.
			double r = Math.Sqrt(Math.Pow(textArea.Width, 2) + Math.Pow(textArea.Height, 2));
			// Plain assignment replaces LineLimit and any other flags with NoWrap alone.
			sFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF siz = iGraphics.MeasureString(text, font, (int)r, sFormat);
			iGraphics.TranslateTransform(textArea.Left + textArea.Width / 2, textArea.Top + textArea.Height / 2);
			iGraphics.RotateTransform(-rotation);
			// The draw rectangle is exactly the measured text size, centered on the rotated
			// origin.
			RectangleF rect = new RectangleF(-siz.Width / 2, -siz.Height / 2, siz.Width, siz.Height);
			iGraphics.DrawString(text, font, new SolidBrush(foreColor), rect, sFormat);
			iGraphics.ResetTransform();
		}
	}


	/// <summary>
	/// Center: StringAlignment.Center;
	/// Left, Top: StringAlignment.Near;
	/// Bottom, Right: StringAlignment.Far;
	/// anything else: StringAlignment.Near.
	/// </summary>
	/// <param name="a">alignment to convert</param>
	/// <returns>the matching string alignment</returns>
	public static StringAlignment ToStringAlignment(ShapeKind3 a)
	{
		switch (a)
		{
			case ShapeKind3.Center:
				return StringAlignment.Center;
			case ShapeKind3.Left:
			case ShapeKind3.Top:
				return StringAlignment.Near;
			case ShapeKind3.Bottom:
			case ShapeKind3.Right:
				return StringAlignment.Far;
		}

		return StringAlignment.Near;
	}
	/// <summary>
	/// Rounds up before the cast: 2.1 gives 3 and -2.1 gives -2.
	/// </summary>
	internal static int CeilingToInt(double num)
	{
		return (int)Math.Ceiling(num);
	}
	/// <summary>
	/// Rounds down before the cast: 2.9 gives 2 and -2.1 gives -3.
	/// </summary>
	internal static int FloorToInt(double num)
	{
		return (int)Math.Floor(num);
	}
	/// <summary>
	/// Adds 0.5, then the cast truncates toward zero. Thus 2.5 gives 3 and 2.4 gives 2, but -2.5
	/// gives -2 and -2.6 also gives -2.
	/// </summary>
	internal static int RoundToInt(double dDouble)
	{
		return (int)(dDouble + 0.5);
	}
}
