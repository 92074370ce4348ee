/*
 * Measures how large a string will be when drawn, correcting the width that plain text measurement
 * reports. Empty text gets zero width and a height of one font line. Text matching a decoded
 * pattern is measured between two padding strings, and twice the padding's width is subtracted.
 * Other text is measured typographically, then drawn right-aligned into a small white bitmap whose
 * columns are scanned from the right to trim blank width. A separate helper returns a font margin.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial struct DrawingHelper
{
	public static SizeF MeasureText(RenderContext3 context, string text, Font font, SizeF layoutArea)
	{
		// Rounded up, this line height sets the 1.5-line threshold and the fallback width below.
		int fontHeight = CeilingToInt((double)context.GetGraphics().GetFontHeight(font));
		if (string.IsNullOrEmpty(text))
		{
			return new SizeF(0f, (float)fontHeight);
		}
		Regex regex = new Regex(RecordTableEnumerator.Decode("", 3));
		if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
		{
			SizeF size = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			// A result taller than one and a half lines is returned unchanged.
			if (size.Height > (float)fontHeight * 1.5f)
			{
				return size;
			}
			string padding = RecordTableEnumerator.Decode("", 3);
			string paddedText = string.Concat(padding, text, padding);
			SizeF maxArea = new SizeF(2.14748365E+09f, 2.14748365E+09f);
			SizeF paddingSize = MeasureText(context, padding, font, maxArea);
			SizeF paddedSize = MeasureText(context, paddedText, font, maxArea);
			// If the padded text measures 50 and the padding 8, the text width is 34.
			float textWidth = paddedSize.Width - 2f * paddingSize.Width;
			if (!(textWidth > 0f))
			{
				// A zero, negative or NaN width falls back to a fifth of the line height, so 20
				// gives 4.
				textWidth = (float)fontHeight / 5f;
			}
			return new SizeF(textWidth, size.Height);
		}
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF measured = context.MeasureString(text, font, layoutArea, format);
		bool suffixAppended = false;
		if (measured.Height < (float)fontHeight * 1.5f)
		{
			text += RecordTableEnumerator.Decode("", 3);
			// The layout is widened by one line height to give the appended suffix room.
			layoutArea.Width += (float)fontHeight;
			measured = context.MeasureString(text, font, layoutArea, format);
			suffixAppended = true;
		}
		int height = CeilingToInt((double)measured.Height);
		if (height < 1 || measured.Width < 1f)
		{
			return measured;
		}
		// This samples a tenth of the measured width, at least 10 pixels: 80 gives 8, raised to
		// 10.
		int sampleWidth = (int)(measured.Width * 0.1);
		if (sampleWidth < 10)
		{
			sampleWidth = 10;
		}
		Bitmap bitmap = new Bitmap(sampleWidth, height);
		Graphics graphics = Graphics.FromImage(bitmap);
		float width = CeilingToInt((double)measured.Width);
		if (suffixAppended)
		{
			graphics.Clear(Color.White);
			// The text's end meets the bitmap's right edge, so only its trailing part is drawn.
			graphics.DrawString(text, font, Brushes.Black, (float)sampleWidth - width, 0f, format);
			int column = sampleWidth - 1;
			// Width drops once per column checked, including the first non-white pixel found on
			// the middle row.
			while (column >= 0)
			{
				width--;
				Color pixel = bitmap.GetPixel(column, fontHeight / 2);
				if (pixel.R != byte.MaxValue)
				{
					break;
				}
				column--;
			}
		}
		else
		{
			graphics.Clear(Color.White);
			RectangleF layoutRectangle = new RectangleF((float)sampleWidth - width, 0f, width, (float)height);
			graphics.DrawString(text, font, Brushes.Black, layoutRectangle, format);
			int column = sampleWidth - 1;
			while (column >= 0)
			{
				width--;
				int row = 0;
				while (row < height && bitmap.GetPixel(column, row).R == byte.MaxValue)
				{
					row++;
				}
				if (row < height)
				{
					// The column holding ink is added back, so only fully blank columns are
					// trimmed.
					width++;
					break;
				}
				column--;
			}
		}
		bitmap.Dispose();
		graphics.Dispose();
		return new SizeF(width, (float)height);
	}

	internal static float GetFontMargin(Font font)
	{
		// A 12-point font gives a margin of 3.
		return font.Size / 4f;
	}
}
