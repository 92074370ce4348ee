/*
 * Measures and draws text inside rectangles at any rotation angle, with alignment given as
 * ItemAlignment values and converted by ToStringAlignment. Drawing and measuring branch the same
 * way on the absolute angle: 0 uses the box as given, 90 swaps its width and height, and any other
 * angle sizes the text on one line and then fits its rotated bounding box into the limit through
 * FitRotatedSize. The integer-size entry points only convert to float and forward to their SizeF
 * counterparts. MeasureWrappedTextBounds goes further than string measurement: it paints the text
 * into a scratch bitmap and scans pixels to find where the ink ends on the right.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial struct RotatedTextRenderer
{
	public static void DrawRotatedText(ShapeContext context, Rectangle bounds, string text, int angle, Font font, Color color, ItemAlignment horizontal, ItemAlignment vertical)
	{
			// Widens the integer bounds to floats; all real work happens in DrawRotatedTextInRect.
			RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			RotatedTextRenderer.DrawRotatedTextInRect(context, rect, text, angle, font, color, horizontal, vertical);
	}

	public static void DrawRotatedTextInRect(ShapeContext context, RectangleF bounds, string text, int angle, Font font, Color color, ItemAlignment horizontal, ItemAlignment vertical)
	{

			StringFormat format = new StringFormat();
			format.Alignment = RotatedTextRenderer.ToStringAlignment(horizontal);
			format.LineAlignment = RotatedTextRenderer.ToStringAlignment(vertical);
			// Branching uses the absolute angle, but the signed angle is what gets negated and
			// passed on, so -30 and 30 take the same branch yet rotate opposite ways.
			int absAngle = Math.Abs(angle);
			if (absAngle == 0)
			{
				context.aegj(text, font, new SolidBrush(color), bounds, format);
			}
			else
			{
				if (absAngle != 90)
				{
					// The box diagonal is the widest a single rotated line can be; a 30 by 40 box
					// gives 50.
					double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
					// NoWrap keeps the text on one line, so the measured size is a single rotated
					// strip.
					format.FormatFlags = StringFormatFlags.NoWrap;
					SizeF textSize = context.aegj(text, font, (int)diagonal, format);
					context.aegj(bounds.Left + bounds.Width * 0.5f, bounds.Top + bounds.Height * 0.5f);
					context.aegj((float)(-(float)angle));
					// The rectangle is centred on (0,0), so the text is placed around the point
					// passed to context.aegj just before.
					RectangleF textRect = new RectangleF(-textSize.Width * 0.5f, -textSize.Height * 0.5f, textSize.Width, textSize.Height);
					context.aegj(text, font, new SolidBrush(color), textRect, format);
					// Both rotated branches end with context.aegk after drawing, matching the two
					// context.aegj calls made before the draw.
					context.aegk();
					return;
				}
				context.aegj(bounds.Left + bounds.Width * 0.5f, bounds.Top + bounds.Height * 0.5f);
				context.aegj((float)(-(float)angle));
				// For a quarter turn the layout box takes the old height as width and the old
				// width as height, again centred on (0,0).
				bounds = new RectangleF(-bounds.Height * 0.5f, -bounds.Width * 0.5f, bounds.Height, bounds.Width);
				context.aegj(text, font, new SolidBrush(color), bounds, format);
				context.aegk();
			}
	}

	public static Size MeasureRotatedTextSize(ShapeContext context, string text, int angle, Font font, Size size, ItemAlignment horizontal, ItemAlignment vertical)
	{

			SizeF sizeF = new SizeF(size.Width, size.Height);
			return RotatedTextRenderer.MeasureRotatedTextSizeF(context, text, angle, font, sizeF, horizontal, vertical);
	}

	public static Size MeasureRotatedTextSizeF(ShapeContext context, string text, int angle, Font font, SizeF size, ItemAlignment horizontal, ItemAlignment vertical)
	{
			// When the text ends with this suffix, the same suffix is appended once more before
			// measuring; other text is unchanged.
			if (text.EndsWith(RecordTableEnumerator.b(";醕䕬䁡刨䡮", 8)))
			{
				text += RecordTableEnumerator.b(";醕䕬䁡刨䡮", 8);
			}
			Size alignedSize = RotatedTextRenderer.MeasureAlignedTextSize(context, text, font, size, horizontal, vertical);
			int absAngle = Math.Abs(angle);
			if (absAngle == 0)
			{
				return alignedSize;
			}
			// A quarter turn measures against the limits with width and height swapped and swaps
			// the result back; a limit of 100 by 20 is measured as 20 by 100, and a result of 18
			// by 60 comes back as 60 by 18.
			if (absAngle == 90)
			{
				Size swapped = RotatedTextRenderer.MeasureAlignedTextSize(context, text, font, new SizeF((int)size.Height, (int)size.Width), horizontal, vertical);
				return new Size(swapped.Height, swapped.Width);
			}
			// Other angles measure the text with no layout limit from the origin, then fit its
			// rotated box to the given size.
			SizeF sizeF = context.aegj(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
			return RotatedTextRenderer.FitRotatedSize(sizeF, size, Math.Abs(angle));
	}

	private static Size MeasureAlignedTextSize(ShapeContext context, string text, Font font, SizeF size, ItemAlignment horizontal, ItemAlignment vertical)
	{

			// Uses a default StringFormat, unlike MeasureTypographicTextSize, which starts from
			// GenericTypographic.
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = RotatedTextRenderer.ToStringAlignment(horizontal);
			stringFormat.LineAlignment = RotatedTextRenderer.ToStringAlignment(vertical);
			SizeF measured = context.aegk(text, font, size, stringFormat);
			int width = CurrencyFormatter.achx(measured.Width);
			int height = CurrencyFormatter.achx(measured.Height);
			return new Size(width, height);
	}

	private static Size FitRotatedSize(SizeF textSize, SizeF limit, int angle)
	{
		Size result;
			// Only the angle modulo 90 matters, so 120 degrees gives the same box as 30.
			double radians = Math.Abs(angle % 90) / 180.0 * 3.1415926535897931;
			// Bounding box of a rotated rectangle: for 100 by 20 text at 30 degrees, width is
			// 100*0.866 + 20*0.5 = 96.6 and height is 100*0.5 + 20*0.866 = 67.3.
			double width = textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians);
			double height = textSize.Width * Math.Sin(radians) + textSize.Height * Math.Cos(radians);
			// Scales the box down proportionally; with a limit width of 80 the box above becomes
			// 80 by 55.7, then the height check runs on that result.
			if (width > (double)limit.Width)
			{
				height = (double)limit.Width * height / width;
				width = (double)limit.Width;
			}
			if (height > (double)limit.Height)
			{
				width = (double)limit.Height * width / height;
				height = (double)limit.Height;
			}
			result = new Size(CurrencyFormatter.achx(width), CurrencyFormatter.achx(height));
		return result;
	}

	internal static Size MeasureTextSize(ShapeContext context, string text, Font font)
	{

			SizeF measured = context.aegk(text, font);
			int width = CurrencyFormatter.achx(measured.Width);
			int height = CurrencyFormatter.achx(measured.Height);
			return new Size(width, height);
	}

	public static Size GetRotatedTextSize(ShapeContext context, string text, int angle, Font font, Size size, ItemAlignment horizontal, ItemAlignment vertical)
	{

			SizeF sizeF = new SizeF(size.Width, size.Height);
			return RotatedTextRenderer.GetRotatedTextSizeF(context, text, angle, font, sizeF, horizontal, vertical);
	}

	public static Size GetRotatedTextSizeF(ShapeContext context, string text, int angle, Font font, SizeF size, ItemAlignment horizontal, ItemAlignment vertical)
	{

		// Same branching as MeasureRotatedTextSizeF, but with typographic formatting and no suffix
		// handling.
		int absAngle = Math.Abs(angle);
			if (absAngle == 0)
			{
				return RotatedTextRenderer.MeasureTypographicTextSize(context, text, font, size, horizontal, vertical);
			}
			if (absAngle == 90)
			{
				Size swapped = RotatedTextRenderer.MeasureTypographicTextSize(context, text, font, new SizeF((int)size.Height, (int)size.Width), horizontal, vertical);
				return new Size(swapped.Height, swapped.Width);
			}
			SizeF sizeF = context.aegj(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
			return RotatedTextRenderer.FitRotatedSize(sizeF, size, Math.Abs(angle));
	}

	private static Size MeasureTypographicTextSize(ShapeContext context, string text, Font font, SizeF size, ItemAlignment horizontal, ItemAlignment vertical)
	{

			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Alignment = RotatedTextRenderer.ToStringAlignment(horizontal);
			stringFormat.LineAlignment = RotatedTextRenderer.ToStringAlignment(vertical);
			SizeF measured = context.aegk(text, font, size, stringFormat);
			int width = CurrencyFormatter.achx(measured.Width);
			int height = CurrencyFormatter.achx(measured.Height);
			return new Size(width, height);
	}

	public static SizeF MeasureTextUnbounded(ShapeContext context, string text, Font font)
	{

			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			// int.MaxValue as the width limit leaves the text effectively unwrapped.
			SizeF measured = context.aegk(text, font, 2147483647, stringFormat);
			int width = CurrencyFormatter.achx(measured.Width);
			int height = CurrencyFormatter.achx(measured.Height);
			return new SizeF(width, height);
	}

	public static SizeF MeasureTextInSize(ShapeContext context, string text, Font font, Size size)
	{

			SizeF sizeF = new SizeF(size.Width, size.Height);
			return RotatedTextRenderer.MeasureWrappedTextBounds(context, text, font, sizeF);
	}

	public static SizeF MeasureWrappedTextBounds(ShapeContext context, string text, Font font, SizeF size)
	{
		size = new SizeF(size.Width, size.Height);
		// lineHeight serves as the unit for the single-line tests (1.5 lines) and for padding
		// fallbacks below.
		int lineHeight = CurrencyFormatter.achx(context.aegj().aegj(font));
		if (text == null || text.Length == 0)
		{
			// Empty or null text still reports one line of height and zero width.
			return new SizeF(0f, (float)lineHeight);
		}
		Regex firstPattern = new Regex(RecordTableEnumerator.b("", 0));
		Regex secondPattern = new Regex(RecordTableEnumerator.b("", 0));
		// When the whole text does not match the second pattern but its last character does, a
		// string is appended before measuring.
		if (!secondPattern.IsMatch(text) && secondPattern.IsMatch(text.Substring(text.Length - 1)))
		{
			text += RecordTableEnumerator.b("", 0);
		}
		// This branch measures text that fails the first pattern and matches the second, keeping
		// trailing spaces in the size.
		if (!firstPattern.IsMatch(text) && secondPattern.IsMatch(text))
		{
			SizeF measured = context.aegj(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			// More than 1.5 lines tall means several lines, and the plain measurement is returned
			// as is.
			if (measured.Height > lineHeight * 1.5f)
			{
				return measured;
			}
			string pad = RecordTableEnumerator.b("", 0);
			// Wrapping the text in a pad string on both sides lets its width be found by
			// subtraction; a pad of 10 and a padded width of 46 give 46 - 2*10 = 26.
			string padded = pad + text + pad;
			SizeF unlimited = new SizeF(2.1474836e+09f, 2.1474836e+09f);
			SizeF padSize = RotatedTextRenderer.MeasureWrappedTextBounds(context, pad, font, unlimited);
			SizeF paddedSize = RotatedTextRenderer.MeasureWrappedTextBounds(context, padded, font, unlimited);
			float padWidth;
			if (paddedSize.Width - 2f * padSize.Width > 0f)
			{
				padWidth = paddedSize.Width - 2f * padSize.Width;
			}
			else
			{
				// When subtraction gives zero or less, a fifth of the line height is used as the
				// width.
				padWidth = lineHeight / 5f;
			}
			return new SizeF(padWidth, measured.Height);
		}
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF textSize = context.aegk(text, font, size, format);
		bool widened = false;
		// A single-line result gets a string appended and one extra line height of layout width,
		// and it is measured again; widened records which pixel scan to use.
		if (textSize.Height < lineHeight * 1.5f)
		{
			text += RecordTableEnumerator.b("", 0);
			size.Width += lineHeight;
			textSize = context.aegk(text, font, size, format);
			widened = true;
		}
		int height = CurrencyFormatter.achx(textSize.Height);
		// Sizes below one pixel are returned unscanned, since a bitmap cannot be built for them.
		if (height < 1 || textSize.Width < 1f)
		{
			return textSize;
		}
		// The bitmap covers only the rightmost tenth of the text, at least 10 pixels, so the scan
		// can trim at most that many columns; 120 pixels of text gives a 12-pixel bitmap.
		int bitmapWidth = (int)(textSize.Width * 0.1);
		if (bitmapWidth < 10)
		{
			bitmapWidth = 10;
		}
		Bitmap bitmap = new Bitmap(bitmapWidth, height);
		Graphics graphics = Graphics.FromImage(bitmap);
		float width = CurrencyFormatter.achx(textSize.Width);
		if (widened)
		{
			graphics.Clear(Color.White);
			// Drawing at x = bitmapWidth - width puts the text's measured right edge on the
			// bitmap's right edge.
			graphics.DrawString(text, font, Brushes.Black, bitmapWidth - width, 0f, format);
			// Scans one row at half the line height from the right; width drops by one for each
			// column checked, the first non-white column included.
			for (int column = bitmapWidth - 1; column >= 0; column--)
			{
				width--;
				Color pixel = bitmap.GetPixel(column, lineHeight / 2);
				if (pixel.R != 255)
				{
					break;
				}
			}
		}
		else
		{
			graphics.Clear(Color.White);
			RectangleF layoutRectangle = new RectangleF(bitmapWidth - width, 0f, width, (float)height);
			graphics.DrawString(text, font, Brushes.Black, layoutRectangle, format);
			// Scans every row of each column from the right; the first column holding a non-white
			// pixel restores its decrement, so width ends at that column's right edge.
			for (int column = bitmapWidth - 1; column >= 0; column--)
			{
				width--;
				int row = 0;
				// Only the red channel is tested, which is enough for black text on a white
				// background.
				while (row < height && bitmap.GetPixel(column, row).R == 255)
				{
					row++;
				}
				if (row < height)
				{
					width++;
					break;
				}
			}
		}
		bitmap.Dispose();
		graphics.Dispose();
		return new SizeF(width, (float)height);
	}

	public static StringAlignment ToStringAlignment(ItemAlignment alignment)
	{
		StringAlignment result;
			if (alignment == ItemAlignment.Center)
			{
				result = StringAlignment.Center;
				return result;
			}
			if (alignment == ItemAlignment.Left || alignment == ItemAlignment.Top)
			{
				result = StringAlignment.Near;
				return result;
			}
			if (alignment == ItemAlignment.Bottom || alignment == ItemAlignment.Right)
			{
				result = StringAlignment.Far;
				return result;
			}
			// Any value other than Center, Left, Top, Bottom or Right falls back to Center.
			result = StringAlignment.Center;
		return result;
	}

	public static float MeasureMaxLineWidth(ShapeContext context, string text, Font font, bool rounded)
	{

			// \r\n is listed first so a Windows line break splits once rather than leaving an
			// empty line between \r and \n.
			Regex regex = new Regex(@"\r\n|\r|\n");
			string[] lines = regex.Split(text);
			float result = 0f;
			for (int i = 0; i < lines.Length; i++)
			{
				SizeF textSize;
				if (rounded)
				{
					// With rounded set, each line goes through MeasureTextSize and
					// CurrencyFormatter.acib; otherwise context.aegj measures it directly.
					textSize = CurrencyFormatter.acib(RotatedTextRenderer.MeasureTextSize(context, lines[i], font));
				}
				else
				{
					textSize = context.aegj(lines[i], font);
				}
				if (textSize.Width > result)
				{
					result = textSize.Width;
				}
			}
			// Returns the widest line; text with no breaks is measured as one line.
			return result;
	}

	public static float MeasureMaxLineWidthPlain(ShapeContext context, string text, Font font, bool unbounded)
	{

			Regex regex = new Regex(RecordTableEnumerator.b("ࠤ攦嬨䰪倬", 2));
			string[] lines = regex.Split(text);
			float result = 0f;
			for (int i = 0; i < lines.Length; i++)
			{
				SizeF textSize;
				if (unbounded)
				{
					textSize = RotatedTextRenderer.MeasureTextUnbounded(context, lines[i], font);
				}
				else
				{
					textSize = context.aegj(lines[i], font);
				}
				if (textSize.Width > result)
				{
					result = textSize.Width;
				}
			}
			return result;
	}

	public static SizeF MeasureTextMargin(ShapeContext context, string text, Font font)
	{
		// An unlimited box keeps the scanned measurement from wrapping.
		Size unlimited = new Size(int.MaxValue, int.MaxValue);
		Size fullSize = RotatedTextRenderer.MeasureTextSize(context, text, font);
		SizeF inkSize = RotatedTextRenderer.MeasureTextInSize(context, text, font, unlimited);
		// The gap between the measured size and the pixel-scanned size from
		// MeasureWrappedTextBounds is the blank margin around the text.
		return new SizeF(fullSize.Width - inkSize.Width, fullSize.Height - inkSize.Height);
	}
}
