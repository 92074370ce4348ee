/*
 * Lays out one line of header/footer text from a list of formatted segments. The constructor first
 * asks FitLine how much of the list fits in maxWidth. It then turns the fitting segments, or part
 * of the last one, into LayoutItem entries placed left to right, and removes what it used from the
 * caller's list. Anything left in that list is meant for later lines. GetFontHeight supplies the
 * side margins that FitLine subtracts from the available width.
 */
using MellaRio.Core.Spreadsheet.HeaderFooter;
using MellaRio.Core;
using System;
using System.Collections;
using System.Drawing;

internal class TextLineLayout2
{
	private const int StringKey = 6;

	/// <summary>
	/// LayoutItem entries in left-to-right order, each holding its segment, its x offset and its
	/// measured width.
	/// </summary>
	internal ArrayList Items;

	internal float Left;

	internal float TotalWidth;

	internal float TotalHeight;

	internal float Top;

	/// <summary>
	/// Largest vertical offset found among the laid-out segments: half the spare line height in
	/// points plus the value the font table gives for the segment's size.
	/// </summary>
	internal float MaxAscent;

	internal SizeF MeasuredSize;

	internal float Baseline;

	private ElementBuilder CreateElement(TextSegment segment, double[] scale)
	{
		float fontSize = Math.Max(1f, segment.Format.GetWidthInt() * (float)scale[1]);
		if (segment.Format.HasNegativeTint() || segment.Format.HasPositiveTint())
		{
			fontSize *= 0.8f;
		}
		FontBuilder font = FontBuilder.oku(segment.Format.GetFontName(), fontSize, segment.Format.GetFontStyle());
		return new ElementBuilder(font.oli(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Format.HasPositiveTint(), segment.Format.HasNegativeTint());
	}

	/// <summary>
	/// Returns the value unchanged, so the scale array has no effect on the result.
	/// </summary>
	internal static float ScaleValue(float value, double[] scale)
	{
		return value;
	}

	/// <summary>
	/// Consumes the segments it lays out. The caller's list keeps only the remainder, and a segment
	/// split at a break keeps its tail in place.
	/// </summary>
	internal TextLineLayout2(ArrayList segments, bool keepLeadingSpace, float maxWidth, TextAlignment3 alignment, LayoutOptions options, double[] scale)
	{
		CellData3 defaultFormat = options.avns().apcl();
		Items = new ArrayList();
		int lastSegment = -1;
		int splitIndex = -1;
		MeasuredSize = default(SizeF);
		CharWidthTable table = null;
		float ascent = 0f;
		// The fit uses the width without scaling. When apcm() returns 255 the line is treated as
		// vertical, so FitLine breaks after the first character.
		bool wrapped = FitLine(defaultFormat, maxWidth, segments, keepLeadingSpace, options.avns().apcm() == 255, out lastSegment, out splitIndex, out MeasuredSize, out ascent);
		float x = 0f;
		float width = 0f;
		// A split is applied only when FitLine reported a break with valid indexes and apcq(), a
		// Distributed alignment or the vertical mode holds. Otherwise the else branch takes every
		// segment.
		if (wrapped && splitIndex >= 0 && lastSegment >= 0 && (options.avns().apcq() || options.avns().apco() == TextAlignment3.Distributed || options.avns().apcp() == TextAlignment3.Distributed || options.avns().apcm() == 255))
		{
			// Each pass reads and removes the front item, so the first lastSegment segments are
			// laid out whole. Empty ones are dropped without an item.
			for (int n = 0; n < lastSegment; n++)
			{
				TextSegment segment = (TextSegment)segments[0];
				if (segment.Text != null && segment.Text.Length > 0)
				{
					table = FontFactory.aqyw(segment.Format.GetFontName(), segment.Format.GetFontStyle(), false);
					float scaled = ScaleValue((float)segment.Format.GetWidthInt(), scale);
					// MeasuredSize is in pixels at 96 dpi, and dividing by 1.33333 converts it to
					// points. For example, a height of 20 px gives 15 pt, so with an ascent of 11
					// the offset is 2 plus the table value.
					float top = (MeasuredSize.Height / 1.33333f - ascent) / 2f + table.aall(scaled);
					if (MaxAscent < top)
					{
						MaxAscent = top;
					}
					if (segment.Format.HasPositiveTint() || segment.Format.HasNegativeTint())
					{
						// Tinted text is measured at 60% width, the same factor FitLine uses, so
						// the measured and fitted widths agree.
						width = table.aall(segment.Text, scaled) * 0.6f;
					}
					else
					{
						width = table.aall(segment.Text, scaled);
					}
					Items.Add(new LayoutItem(segment, x, width, 0f));
					x += width;
				}
				segments.RemoveAt(0);
			}
			TextSegment head = (TextSegment)segments[0];
			if (head.Text == null || head.Text.Length <= 0)
			{
				segments.RemoveAt(0);
			}
			else if (splitIndex != int.MaxValue)
			{
				TextSegment part = new TextSegment();
				part.Text = head.Text.Substring(0, splitIndex);
				head.Text = head.Text.Substring(splitIndex);
				head.Text = head.Text.TrimStart(new char[0]);
				part.Format = head.Format;
				part.Text = part.Text.TrimEnd(new char[0]);
				// If only whitespace followed the break, the head is removed so no empty segment
				// is carried to the next line.
				if (head.Text.Length == 0)
				{
					segments.Remove(head);
				}
				if (part.Text.Length != 0)
				{
					table = FontFactory.aqyw(part.Format.GetFontName(), part.Format.GetFontStyle(), false);
					// The size comes from head.Format, which part shares.
					float scaled = ScaleValue((float)head.Format.GetWidthInt(), scale);
					float top = (MeasuredSize.Height / 1.33333f - ascent) / 2f + table.aall(scaled);
					if (MaxAscent < top)
					{
						MaxAscent = top;
					}
					if (part.Format.HasPositiveTint() || part.Format.HasNegativeTint())
					{
						width = table.aall(part.Text, scaled) * 0.6f;
					}
					else
					{
						width = table.aall(part.Text, scaled);
					}
					Items.Add(new LayoutItem(part, x, width, 0f));
					x += width;
				}
			}
			else
			{
				table = FontFactory.aqyw(head.Format.GetFontName(), head.Format.GetFontStyle(), false);
				float scaled = ScaleValue((float)head.Format.GetWidthInt(), scale);
				float top = (MeasuredSize.Height / 1.33333f - ascent) / 2f + table.aall(scaled);
				if (MaxAscent < top)
				{
					MaxAscent = top;
				}
				head.Text = head.Text.TrimEnd(new char[0]);
				if (head.Format.HasPositiveTint() || head.Format.HasNegativeTint())
				{
					width = table.aall(head.Text, scaled) * 0.6f;
				}
				else
				{
					width = table.aall(head.Text, scaled);
				}
				Items.Add(new LayoutItem(head, x, width, 0f));
				x += width;
				segments.RemoveAt(0);
			}
		}
		else
		{
			for (int k = 0; k < segments.Count; k++)
			{
				TextSegment segment = (TextSegment)segments[k];
				if (segment.Format == null)
				{
					segment.Format = defaultFormat;
				}
				table = FontFactory.aqyw(segment.Format.GetFontName(), segment.Format.GetFontStyle(), false);
				float scaled = ScaleValue((float)segment.Format.GetWidthInt(), scale);
				float top = (MeasuredSize.Height / 1.33333f - ascent) / 2f + table.aall(scaled);
				if (MaxAscent < top)
				{
					MaxAscent = top;
				}
				if (segment.Format.HasPositiveTint() || segment.Format.HasNegativeTint())
				{
					width = table.aall(segment.Text, scaled) * 0.6f;
				}
				else
				{
					width = table.aall(segment.Text, scaled);
				}
				Items.Add(new LayoutItem(segment, x, width, 0f));
				x += width;
			}
			// Clears the caller's list because every segment was placed.
			segments.RemoveRange(0, segments.Count);
		}
		// Converts pixels to points (72/96) and applies the vertical scale. Width uses the
		// horizontal scale.
		TotalHeight = MeasuredSize.Height * 72f / 96f * (float)scale[1];
		TotalWidth = x * (float)scale[0];
	}

	public static int GetFontHeight(string fontName, int size, FontStyle style)
	{
		int dpi = 96;
		// Converts a point size to pixels at 96 dpi with rounding. For size 11, (21120 + 720) /
		// 1440 gives 15. The next line negates it, and Abs later restores it.
		int pixelSize = (size * 20 * dpi + 720) / 1440;
		pixelSize = ~pixelSize + 1;
		int[] digitWidths = new int[10];
		CharWidthTable table = FontFactory.aqyw(fontName, style, false);
		for (int ch = 48; ch < 58; ch++)
		{
			CharMetrics metrics = table.aall(Math.Abs(pixelSize), (char)ch, size);
			digitWidths[ch - 48] = metrics.axbq;
		}
		int total = 0;
		for (int i = 0; i < 10; i++)
		{
			total += digitWidths[i];
		}
		// Rounds the mean width of the digits 0 to 9 up, then returns a quarter of it, also
		// rounded up. A mean of 29 gives (29 + 3) / 4 = 8.
		int average = (total + 9) / 10;
		return (average + 3) / 4;
	}

	/// <summary>
	/// Walks the characters while adding up their widths and remembers the last '-', '/' or space.
	/// It returns true when the line must break. The break position is given as a segment index and
	/// a character index; charIndex int.MaxValue means the whole previous segment.
	/// </summary>
	private bool FitLine(CellData3 defaultFormat, float maxWidth, ArrayList segments, bool keepLeadingSpace, bool vertical, out int segmentIndex, out int charIndex, out SizeF size, out float ascent)
	{
		float width = 0f;
		float height = 0f;
		int charCount = -1;
		int breakChar = -1;
		int breakSegment = -1;
		int breakCount = -1;
		float breakWidth = 0f;
		charIndex = -1;
		segmentIndex = -1;
		size = default(SizeF);
		ascent = 0f;
		// Margins are derived from the first segment's font and are subtracted from maxWidth, the
		// right one being one larger.
		int leftMargin = 1;
		int rightMargin = 1;
		if (segments.Count > 0)
		{
			TextSegment first = (TextSegment)segments[0];
			if (first.Format == null)
			{
				first.Format = defaultFormat;
			}
			leftMargin = GetFontHeight(first.Format.GetFontName(), first.Format.GetWidthInt(), first.Format.GetFontStyle());
			rightMargin = GetFontHeight(first.Format.GetFontName(), first.Format.GetWidthInt(), first.Format.GetFontStyle()) + 1;
		}
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = (TextSegment)segments[i];
			if (i == 0 && !keepLeadingSpace)
			{
				segment.Text = segment.Text.TrimStart(new char[0]);
			}
			segmentIndex++;
			if (segment.Format == null)
			{
				segment.Format = defaultFormat;
			}
			CharWidthTable table = FontFactory.aqyw(segment.Format.GetFontName(), segment.Format.GetFontStyle(), false);
			ascent = table.aalo((float)segment.Format.GetWidthInt());
			Size textSize = CharWidthTable.aall(segment.Format.GetFontName(), segment.Format.GetWidthInt(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", StringKey), segment.Format.GetFontStyle());
			float textHeight = textSize.Height;
			if (height < textHeight)
			{
				height = textHeight;
			}
			// A line-break segment ends the line at once, with a width of 1 and split index 0.
			if (segment.Kind == TextFlags.LineBreak)
			{
				size.Width = 1f;
				size.Height = height;
				charIndex = 0;
				return true;
			}
			segment.Text = segment.Text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", StringKey), "");
			for (int j = 0; j < segment.Text.Length; j++)
			{
				charCount++;
				char ch = segment.Text[j];
				float fontSize = segment.Format.GetWidthInt();
				float charWidth = table.aalj(ch, fontSize);
				if (segment.Format.HasNegativeTint() || segment.Format.HasPositiveTint())
				{
					charWidth *= 0.6f;
				}
				// Only a later break character replaces the recorded one, so the last break
				// opportunity before the overflow is used.
				if ((ch == '-' || ch == '/' || ch == ' ') && breakCount < charCount)
				{
					breakSegment = segmentIndex;
					breakChar = j;
					breakWidth = width;
					breakCount = charCount;
				}
				if (width + charWidth > maxWidth - leftMargin - rightMargin || (vertical && charCount > 0))
				{
					// An overflow at a segment's first character breaks at the end of the previous
					// segment. If there is none, it returns false.
					if (j == 0)
					{
						segmentIndex--;
						if (segmentIndex >= 0)
						{
							charIndex = ((TextSegment)segments[segmentIndex]).Text.Length;
							size.Width = width;
							size.Height = height;
							return true;
						}
						charIndex = 0;
						size.Width = width;
						size.Height = height;
						return false;
					}
					if (breakCount >= 0)
					{
						segmentIndex = breakSegment;
						// The break character stays on this line, and the tail starts just after
						// it.
						charIndex = breakChar + 1;
						size.Width = breakWidth;
						size.Height = height;
						return true;
					}
					if (segmentIndex > 0)
					{
						segmentIndex--;
						charIndex = int.MaxValue;
						size.Width = width;
						size.Height = height;
						return true;
					}
					if (segmentIndex >= 0)
					{
						charIndex = j;
					}
					size.Width = width;
					size.Height = height;
					return true;
				}
				width += charWidth;
			}
		}
		size.Width = width;
		size.Height = height;
		return false;
	}
}
