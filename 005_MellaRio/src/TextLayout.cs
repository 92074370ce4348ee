/*
 * Lays out one line of formatted text segments. The constructor asks FindBreak where the line must
 * end within the width budget, turns the segments before that point into positioned LayoutItems,
 * and removes them from the caller's list. When the break falls inside a segment, that segment is
 * split and its tail stays at the front of the list, so calling the constructor again with the
 * same list produces the next line. MeasureTextWidth supplies the side margins that FindBreak
 * subtracts from the width, and the constructor finally converts the measured size into scaled
 * totals and a vertical offset.
 */
using System;
using System.Drawing;
using System.Collections;

	internal partial class TextLayout
	{
		/// <summary>
		/// LayoutItem entries in left-to-right order, each with its x position and measured width
		/// and height.
		/// </summary>
		internal ArrayList Items;

		internal float BaseWidth;

		/// <summary>
		/// Sum of the x advances of placed items, multiplied by scale[0].
		/// </summary>
		internal float TotalWidth;

		internal float TotalHeight;

		internal float Padding;

		/// <summary>
		/// Starts as the largest font height among placed segments, then is shifted by half the gap
		/// between the line height and the ascent.
		/// </summary>
		internal float VerticalOffset;

		/// <summary>
		/// Width up to the break and tallest text height, as reported by FindBreak.
		/// </summary>
		internal SizeF Bounds;

		internal float Baseline;

		/// <summary>
		/// Font size is xql() times scale[1], never below 1, and cut to 80% when xqe() or xqd() is
		/// set; the element is black and placed at the origin.
		/// </summary>
		private ElementBuilder CreateBuilder(TextSegment segment, double[] scale)
		{
			float size = Math.Max(1f, (float)segment.Format.xql() * (float)scale[1]);
			if (segment.Format.xqe() || segment.Format.xqd())
			{
				size *= 0.8f;
			}
			FontBuilder font = FontBuilder.oku(segment.Format.xqi(), size, segment.Format.xpp());
			return new ElementBuilder(font.oli(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Format.xqd(), segment.Format.xqe());
		}

		/// <summary>
		/// Returns value unchanged and ignores scale, so font sizes in the constructor stay
		/// unscaled until the totals are scaled at the end.
		/// </summary>
		internal static float ScaleValue(float value, double[] scale)
		{
			return value;
		}

		internal TextLayout(ArrayList segments, bool keepLeading, float maxWidth, TextAlignment3 alignment, LayoutOptions options, double[] scale, float availableHeight)
		{
			CellData3 defaultFormat = options.avns().apcl();
			Items = new ArrayList();
			int breakSegment = -1;
			int breakChar = -1;
			Bounds = default(SizeF);
			CharWidthTable widths = null;
			float ascent = 0f;
			// FindBreak also removes newlines from segment text and fills in null formats, so
			// segments are normalised before they are measured below; stacked mode is selected
			// when apcm() is 255.
			bool broken = FindBreak(defaultFormat, maxWidth, segments, keepLeading, options.avns().apcm() == 255, out breakSegment, out breakChar, out Bounds, out ascent, availableHeight);
			float x = 0f;
			float itemWidth = 0f;
			float itemHeight = 0f;
			// Only these modes use the split path; otherwise every segment is placed on this line
			// whatever FindBreak reported.
			bool splitLine = broken && breakChar >= 0 && breakSegment >= 0
				&& (options.avns().apcq()
					|| options.avns().apco() == TextAlignment3.Justify
					|| options.avns().apcp() == TextAlignment3.Justify
					|| options.avns().apcm() == 255);
			if (splitLine)
			{
				// segments[0] is read and removed on each pass, so after breakSegment passes the
				// break segment sits at index 0.
				for (int index = 0; index < breakSegment; index++)
				{
					TextSegment segment = (TextSegment)segments[0];
					if (options.avns().apcq())
					{
						// Without keepLeading the first segment loses its leading spaces, except
						// under Distributed alignment; otherwise the last segment before the break
						// loses its trailing spaces.
						if (index != 0 || keepLeading)
						{
							if (index == breakSegment - 1)
							{
								segment.Text = segment.Text.TrimEnd();
							}
						}
						else if (options.avns().apcp() != TextAlignment3.Distributed)
						{
							segment.Text = segment.Text.TrimStart();
						}
						if (breakSegment == 1 && segment.Text.Length == 2 && segment.Text[1] == ' ')
						{
							segment.Text = segment.Text.TrimEnd();
						}
					}
					if (segment.Text != null && segment.Text.Length > 0)
					{
						widths = FontFactory.aqyw(segment.Format.xqi(), segment.Format.xpp(), false);
						float fontSize = ScaleValue((float)segment.Format.xql(), scale);
						float fontHeight = widths.aall(fontSize);
						// The offset keeps the largest font height seen across all placed
						// segments.
						if (VerticalOffset < fontHeight)
						{
							VerticalOffset = fontHeight;
						}
						// When either xqd() or xqe() is set, the measured width and height are
						// scaled to 0.6.
						if (segment.Format.xqd() || segment.Format.xqe())
						{
							itemWidth = widths.aalj(segment.Text, fontSize) * 0.6f;
							itemHeight = widths.aall(segment.Text, fontSize) * 0.6f;
						}
						else
						{
							itemWidth = widths.aalj(segment.Text, fontSize);
							itemHeight = widths.aall(segment.Text, fontSize);
						}
						Items.Add(new LayoutItem(segment, x, itemWidth, itemHeight));
						x += itemWidth;
					}
					segments.RemoveAt(0);
				}
				TextSegment last = (TextSegment)segments[0];
				if (last.Text == null || last.Text.Length <= 0)
				{
					segments.RemoveAt(0);
				}
				else if (breakChar == int.MaxValue)
				{
					// int.MaxValue from FindBreak means the whole segment ends this line: its
					// trimmed width is added to x and it is removed, but no LayoutItem is created
					// for it.
					widths = FontFactory.aqyw(last.Format.xqi(), last.Format.xpp(), false);
					float fontSize = ScaleValue((float)last.Format.xql(), scale);
					float fontHeight = widths.aall(fontSize);
					if (VerticalOffset < fontHeight)
					{
						VerticalOffset = fontHeight;
					}
					last.Text = last.Text.TrimEnd();
					if (last.Format.xqd() || last.Format.xqe())
					{
						itemWidth = widths.aalj(last.Text, fontSize) * 0.6f;
						itemHeight = widths.aall(last.Text, fontSize) * 0.6f;
					}
					else
					{
						itemWidth = widths.aalj(last.Text, fontSize);
						itemHeight = widths.aall(last.Text, fontSize);
					}
					x += itemWidth;
					segments.RemoveAt(0);
				}
				else
				{
					// Splits at breakChar: the trimmed head goes on this line, and the trimmed
					// tail stays at index 0 for the next line or is dropped if empty. Example:
					// "foo bar" with breakChar 4 gives head "foo" and tail "bar".
					TextSegment head = new TextSegment();
					head.Text = last.Text.Substring(0, breakChar);
					last.Text = last.Text.Substring(breakChar);
					last.Text = last.Text.TrimStart();
					head.Format = last.Format;
					head.Text = head.Text.TrimEnd();
					if (last.Text.Length == 0)
					{
						segments.Remove(last);
					}
					if (head.Text.Length != 0)
					{
						widths = FontFactory.aqyw(head.Format.xqi(), head.Format.xpp(), false);
						float fontSize = ScaleValue((float)last.Format.xql(), scale);
						float fontHeight = widths.aall(fontSize);
						if (VerticalOffset < fontHeight)
						{
							VerticalOffset = fontHeight;
						}
						if (head.Format.xqd() || head.Format.xqe())
						{
							itemWidth = widths.aalj(head.Text, fontSize) * 0.6f;
							itemHeight = widths.aall(head.Text, fontSize) * 0.6f;
						}
						else
						{
							itemWidth = widths.aalj(head.Text, fontSize);
							itemHeight = widths.aall(head.Text, fontSize);
						}
						Items.Add(new LayoutItem(head, x, itemWidth, itemHeight));
						x += itemWidth;
					}
				}
			}
			else
			{
				// Every remaining segment goes on this line, and each x step is the mean of the
				// item's width and height.
				for (int index = 0; index < segments.Count; index++)
				{
					TextSegment segment = (TextSegment)segments[index];
					if (options.avns().apcq() && segments.Count == 1)
					{
						segment.Text = segment.Text.TrimEnd();
					}
					if (segment.Format == null)
					{
						segment.Format = defaultFormat;
					}
					widths = FontFactory.aqyw(segment.Format.xqi(), segment.Format.xpp(), false);
					// When aalk() of the width table does not contain xqi(), aalk() is passed to
					// xqd on the format.
					if (!widths.aalk().Contains(segment.Format.xqi()))
					{
						segment.Format.xqd(widths.aalk());
					}
					float fontSize = ScaleValue((float)segment.Format.xql(), scale);
					float fontHeight = widths.aall(fontSize);
					if (VerticalOffset < fontHeight)
					{
						VerticalOffset = fontHeight;
					}
					if (segment.Format.xqd() || segment.Format.xqe())
					{
						itemWidth = widths.aalj(segment.Text, fontSize) * 0.6f;
						itemHeight = widths.aall(segment.Text, fontSize) * 0.6f;
					}
					else
					{
						itemWidth = widths.aalj(segment.Text, fontSize);
						itemHeight = widths.aall(segment.Text, fontSize);
					}
					Items.Add(new LayoutItem(segment, x, itemWidth, itemHeight));
					x += (itemWidth + itemHeight) / 2f;
				}
				// Emptying the list tells the caller that no text is left for further lines.
				segments.RemoveRange(0, segments.Count);
			}
			// Bounds is in 96 dpi pixels and 72/96 converts it to points. Example: 20 px with
			// scale[1] of 1 gives 15.
			TotalHeight = Bounds.Height * 72f / 96f * (float)scale[1];
			TotalWidth = x * (float)scale[0];
			// Dividing by 1.33333 matches the 72/96 factor above, so the ascent is centred within
			// the line height in the same units.
			VerticalOffset += (Bounds.Height / 1.33333f - ascent) / 2f;
		}

		/// <summary>
		/// Averages the widths of the digits '0' to '9' in the given font, rounding up, then
		/// returns a quarter of that average, also rounded up.
		/// </summary>
		public static int MeasureTextWidth(string fontName, int fontSize, FontStyle style)
		{
			int dpi = 96;
			// Points times 20 gives twips, and 1440 twips make an inch, so this is the pixel
			// height at 96 dpi rounded to nearest. Example: size 11 gives 21840 / 1440 = 15.
			int height = (fontSize * 20 * dpi + 720) / 1440;
			height = -height;
			int[] digitWidths = new int[10];
			CharWidthTable widths = FontFactory.aqyw(fontName, style, false);
			for (char c = '0'; c < ':'; c = (char)(c + 1))
			{
				digitWidths[c - 48] = widths.aall(Math.Abs(height), c, fontSize).axbq;
			}
			int total = 0;
			for (int index = 0; index < 10; index++)
			{
				total += digitWidths[index];
			}
			// Both divisions round up. Example: digit widths totalling 70 give an average of 7,
			// and (7 + 3) / 4 returns 2.
			int average = (total + 9) / 10;
			return (average + 3) / 4;
		}

		/// <summary>
		/// Scans characters across all segments, summing widths until the next one would overflow.
		/// It returns true with the segment and character index where the line ends, or false when
		/// everything fits or the very first character does not. charIndex is the segment length or
		/// int.MaxValue when a whole segment ends the line.
		/// </summary>
		private bool FindBreak(CellData3 defaultFormat, float maxWidth, ArrayList segments, bool keepLeading, bool stacked, out int segmentIndex, out int charIndex, out SizeF size, out float lineAscent, float availableHeight)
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
			lineAscent = 0f;
			float fontSize = 0f;
			float textHeight = 0f;
			// With no segments both margins stay 1; otherwise both come from the first segment's
			// font, and the right one is 1 wider.
			int leftMargin = 1;
			int rightMargin = 1;
			if (segments.Count > 0)
			{
				TextSegment first = (TextSegment)segments[0];
				if (first.Format == null)
				{
					first.Format = defaultFormat;
				}
				leftMargin = MeasureTextWidth(first.Format.xqi(), first.Format.xql(), first.Format.xpp());
				rightMargin = MeasureTextWidth(first.Format.xqi(), first.Format.xql(), first.Format.xpp()) + 1;
			}
			for (int segment = 0; segment < segments.Count; segment++)
			{
				TextSegment current = (TextSegment)segments[segment];
				// segmentIndex advances with the loop, so it always names the segment being
				// scanned.
				segmentIndex++;
				if (current.Format == null)
				{
					current.Format = defaultFormat;
				}
				CharWidthTable widths = FontFactory.aqyw(current.Format.xqi(), current.Format.xpp(), false);
				fontSize = current.Format.xql();
				float ascent = widths.aalo((float)current.Format.xql());
				if (lineAscent < ascent)
				{
					lineAscent = ascent;
				}
				// Measuring an empty string gives the font's line height, and the tallest one
				// becomes the line height.
				Size measured = CharWidthTable.aall(current.Format.xqi(), current.Format.xql(), "", current.Format.xpp());
				textHeight = measured.Height;
				if (height < textHeight)
				{
					height = textHeight;
				}
				// A LineBreak segment ends the line at once, at character 0 of that segment.
				if (current.Kind == TextFlags.LineBreak)
				{
					size = new SizeF(1f, height);
					charIndex = 0;
					return true;
				}
				current.Text = current.Text.Replace("\n", "");
				int position = 0;
				while (position < current.Text.Length)
				{
					// charCount starts at -1, so it is 0-based and keeps counting across segment
					// boundaries.
					charCount++;
					char c = current.Text[position];
					fontSize = current.Format.xql();
					float charWidth = widths.aalj(c, fontSize);
					if (current.Format.xqe() || current.Format.xqd())
					{
						charWidth *= 0.6f;
					}
					// Hyphen, slash and space are break points; charIndex is later returned as
					// breakChar + 1, so the break falls after the character. Stacked mode records
					// none.
					if (!stacked && (c == '-' || c == '/' || c == ' ') && breakCount < charCount && position < current.Text.Length)
					{
						breakSegment = segmentIndex;
						breakChar = position;
						breakWidth = width;
						breakCount = charCount;
					}
					bool mustBreak = false;
					// In stacked mode every character after the first forces a break, giving one
					// character per line.
					if (width + charWidth > maxWidth - (float)leftMargin - (float)rightMargin || (stacked && charCount > 0))
					{
						// Before a CJK character the break point moves to just before it, unless
						// the preceding character is an opening bracket, which keeps the bracket
						// with the character that follows.
						if (IsCjk(current.Text[position]))
						{
							char[] brackets = new char[] { '（', '［', '｛', '(', '[', '{' };
							ArrayList openingBrackets = new ArrayList(brackets);
							if (position > 0 && !openingBrackets.Contains(current.Text[position - 1]))
							{
								breakSegment = segmentIndex;
								breakChar = position - 1;
								breakWidth = width - charWidth;
								breakCount = charCount - 1;
							}
						}
						// On the last character of a segment, with less than two lines of height
						// available, the margins may be used, and only the full maxWidth forces a
						// break.
						if (stacked || position != current.Text.Length - 1 || availableHeight >= height * 2f)
						{
							mustBreak = true;
						}
						else
						{
							mustBreak = !(width + charWidth <= maxWidth);
						}
					}
					if (mustBreak)
					{
						// An overflow on a segment's first character ends the line at the end of
						// the previous segment; with no previous segment nothing fits and false is
						// returned.
						if (position == 0)
						{
							segmentIndex -= 1;
							if (segmentIndex >= 0)
							{
								charIndex = ((TextSegment)segments[segmentIndex]).Text.Length;
								size = new SizeF(width, height);
								return true;
							}
							charIndex = 0;
							size = new SizeF(width, height);
							return false;
						}
						// A recorded break point wins over breaking in the middle of a word.
						if (breakCount >= 0)
						{
							segmentIndex = breakSegment;
							charIndex = breakChar + 1;
							size = new SizeF(breakWidth, height);
							return true;
						}
						if (segmentIndex > 0 && segments.Count < 2)
						{
							segmentIndex -= 1;
							charIndex = int.MaxValue;
							size = new SizeF(width, height);
							return true;
						}
						// With no break point the word is cut before the overflowing character.
						if (segmentIndex >= 0)
						{
							charIndex = position;
						}
						size = new SizeF(width, height);
						return true;
					}
					width += charWidth;
					position++;
				}
			}
			size = new SizeF(width, height);
			return false;
		}

		/// <summary>
		/// Covers U+4E00 to U+9FA5, the CJK Unified Ideographs range.
		/// </summary>
		private bool IsCjk(char c)
		{
			return c >= '\u4e00' && c <= '\u9fa5';
		}

		private bool IsLatinLetter(char c)
		{
			return c >= 'A' && c <= 'z';
		}
	}
