internal partial class TextLayout2
{
	/// <summary>
	/// Holds one PlacedText per measured piece of text on this line, in left-to-right order, each
	/// carrying its x offset, width and height.
	/// </summary>
	internal System.Collections.ArrayList Fragments;

	internal float LineSpacing;

	internal float TotalWidth;

	internal float TotalHeight;

	internal float TopMargin;

	/// <summary>
	/// Starts as the largest line ascent among the placed runs; the constructor then adds half the
	/// gap between the line height in points and the FitRuns ascent, so it ends as the baseline
	/// offset of a vertically centred line.
	/// </summary>
	internal float VerticalOffset;

	/// <summary>
	/// Line size reported by FitRuns in 96-dpi pixel units: the width up to the chosen break and
	/// the tallest run's height.
	/// </summary>
	internal System.Drawing.SizeF Bounds;

	internal float Indent;

	/// <summary>
	/// Builds a RenderedRun drawn in black at the origin, whose font size is the format size times
	/// the vertical factor scale[1], clamped to at least 1; when either format flag is set, the
	/// size shrinks by 0.8, so 10pt at scale 1 becomes 8.
	/// </summary>
	private RenderedRun CreateRun(TextRun3 run, double[] scale)
	{
		float fontSize = System.Math.Max(1f, run.Format.xrg() * (float)scale[1]);
		if (run.Format.xqz() || run.Format.xqy())
		{
			fontSize *= 0.8f;
		}
		FontDescriptor font = FontDescriptor.olq(run.Format.xrd(), fontSize, run.Format.xqk());
		return new RenderedRun(font.omd(), System.Drawing.Color.Black, new System.Drawing.PointF(0f, 0f), run.Text, run.Format.xqy(), run.Format.xqz());
	}

	internal static float ScaleValue(float value, double[] scale)
	{
		return value;
	}

	/// <summary>
	/// Lays out one line from the front of runs and consumes what it places: on a break, runs
	/// before the break are removed and the split run's remainder stays at the front for the next
	/// line; otherwise the whole list is cleared. scale[0] scales widths and scale[1] scales
	/// heights.
	/// </summary>
	internal TextLayout2(System.Collections.ArrayList runs, bool wrap, float maxWidth, LineStyle3 lineStyle, ReportCell cell, double[] scale, float maxHeight)
	{
		FontInfo4 defaultFormat = cell.GetFormula().apdg();
		Fragments = new System.Collections.ArrayList();
		int runIndex = -1;
		int charIndex = -1;
		Bounds = default(System.Drawing.SizeF);
		FontMetrics metrics = null;
		float ascent = 0f;
		// FitRuns also mutates runs, giving format-less runs defaultFormat and stripping a marker
		// string from each text it scans; its true result means a break was found, not that
		// everything fits.
		bool fits = FitRuns(defaultFormat, maxWidth, runs, wrap, cell.GetFormula().apdh() == byte.MaxValue, out runIndex, out charIndex, out Bounds, out ascent, maxHeight);
		float position = 0f;
		float width = 0f;
		float height = 0f;
		// The split path runs only when a real break position exists and the cell format asks for
		// trimming, a Double line style or stacked text; every other case places all runs whole.
		if (fits && charIndex >= 0 && runIndex >= 0 && (cell.GetFormula().apdl() || cell.GetFormula().apdj() == LineStyle3.Double || cell.GetFormula().apdk() == LineStyle3.Double || cell.GetFormula().apdh() == byte.MaxValue))
		{
			for (int index = 0; index < runIndex; index++)
			{
				// Index 0 is read on every pass because each iteration ends by removing the head
				// run, so runs[0] is always the next unplaced run.
				TextRun3 run = (TextRun3)runs[0];
				if (cell.GetFormula().apdl())
				{
					if (index != 0 || wrap)
					{
						if (index == runIndex - 1)
						{
							run.Text = run.Text.TrimEnd(new char[0]);
						}
					}
					else if (cell.GetFormula().apdk() != LineStyle3.Hair)
					{
						run.Text = run.Text.TrimStart(new char[0]);
					}
					// A lone two-character run ending in a space is trimmed so the trailing space
					// does not widen the line.
					if (runIndex == 1 && run.Text.Length == 2 && run.Text[1] == ' ')
					{
						run.Text = run.Text.TrimEnd(new char[0]);
					}
				}
				if (run.Text != null && run.Text.Length > 0)
				{
					metrics = FontFactory.aqzr(run.Format.xrd(), run.Format.xqk(), false);
					float fontSize = ScaleValue((float)run.Format.xrg(), scale);
					float lineAscent = metrics.aamg(fontSize);
					if (VerticalOffset < lineAscent)
					{
						VerticalOffset = lineAscent;
					}
					if (run.Format.xqy() || run.Format.xqz())
					{
						// Runs with either format flag are measured at 0.6 of their size, the same
						// factor FitRuns uses, so both passes agree on where the line ends.
						width = metrics.aame(run.Text, fontSize) * 0.6f;
						height = metrics.aamg(run.Text, fontSize) * 0.6f;
					}
					else
					{
						width = metrics.aame(run.Text, fontSize);
						height = metrics.aamg(run.Text, fontSize);
					}
					Fragments.Add(new PlacedText(run, position, width, height));
					position += width;
				}
				runs.RemoveAt(0);
			}
			TextRun3 last = (TextRun3)runs[0];
			if (last.Text == null || last.Text.Length <= 0)
			{
				runs.RemoveAt(0);
			}
			else
			{
				TextRun3 head = new TextRun3();
				// int.MaxValue is the FitRuns signal that the whole run at runIndex belongs to
				// this line, so it is trimmed, measured into position and removed instead of being
				// split.
				if (charIndex == int.MaxValue)
				{
					metrics = FontFactory.aqzr(last.Format.xrd(), last.Format.xqk(), false);
					float fontSize = ScaleValue((float)last.Format.xrg(), scale);
					float lineAscent = metrics.aamg(fontSize);
					if (VerticalOffset < lineAscent)
					{
						VerticalOffset = lineAscent;
					}
					last.Text = last.Text.TrimEnd(new char[0]);
					if (last.Format.xqy() || last.Format.xqz())
					{
						width = metrics.aame(last.Text, fontSize) * 0.6f;
						height = metrics.aamg(last.Text, fontSize) * 0.6f;
					}
					else
					{
						width = metrics.aame(last.Text, fontSize);
						height = metrics.aamg(last.Text, fontSize);
					}
					position += width;
					runs.RemoveAt(0);
				}
				else
				{
					// Splits at charIndex: the head keeps the characters before the break,
					// trailing blanks removed, and the remainder loses its leading blanks; an
					// emptied remainder is dropped so the next line does not start with a blank
					// run.
					head.Text = last.Text.Substring(0, charIndex);
					last.Text = last.Text.Substring(charIndex);
					last.Text = last.Text.TrimStart(new char[0]);
					head.Format = last.Format;
					head.Text = head.Text.TrimEnd(new char[0]);
					if (last.Text.Length == 0)
					{
						runs.Remove(last);
					}
					if (head.Text.Length != 0)
					{
						metrics = FontFactory.aqzr(head.Format.xrd(), head.Format.xqk(), false);
						float fontSize = ScaleValue((float)last.Format.xrg(), scale);
						float lineAscent = metrics.aamg(fontSize);
						if (VerticalOffset < lineAscent)
						{
							VerticalOffset = lineAscent;
						}
						if (head.Format.xqy() || head.Format.xqz())
						{
							width = metrics.aame(head.Text, fontSize) * 0.6f;
							height = metrics.aamg(head.Text, fontSize) * 0.6f;
						}
						else
						{
							width = metrics.aame(head.Text, fontSize);
							height = metrics.aamg(head.Text, fontSize);
						}
						Fragments.Add(new PlacedText(head, position, width, height));
						position += width;
					}
				}
			}
		}
		else
		{
			for (int index = 0; index < runs.Count; index++)
			{
				TextRun3 run = (TextRun3)runs[index];
				if (cell.GetFormula().apdl() && runs.Count == 1)
				{
					run.Text = run.Text.TrimEnd(new char[0]);
				}
				if (run.Format == null)
				{
					run.Format = defaultFormat;
				}
				metrics = FontFactory.aqzr(run.Format.xrd(), run.Format.xqk(), false);
				// When the resolved metrics' aamf value does not contain the run's xrd value, that
				// aamf value is written back into the format before measuring.
				if (!metrics.aamf().Contains(run.Format.xrd()))
				{
					run.Format.xqy(metrics.aamf());
				}
				float fontSize = ScaleValue((float)run.Format.xrg(), scale);
				float lineAscent = metrics.aamg(fontSize);
				if (VerticalOffset < lineAscent)
				{
					VerticalOffset = lineAscent;
				}
				if (run.Format.xqy() || run.Format.xqz())
				{
					width = metrics.aame(run.Text, fontSize) * 0.6f;
					height = metrics.aamg(run.Text, fontSize) * 0.6f;
				}
				else
				{
					width = metrics.aame(run.Text, fontSize);
					height = metrics.aamg(run.Text, fontSize);
				}
				Fragments.Add(new PlacedText(run, position, width, height));
				// On this path the pen advances by the mean of width and height, so a run 40 wide
				// and 12 high moves the next run 26 to the right.
				position += (width + height) / 2f;
			}
			runs.RemoveRange(0, runs.Count);
		}
		// Converts the 96-dpi pixel height to points and applies the vertical factor: 20 px at
		// scale 1 gives 15.
		TotalHeight = Bounds.Height * 72f / 96f * (float)scale[1];
		TotalWidth = position * (float)scale[0];
		// 1.33333 converts pixels back to points; with a 20 px line and an ascent of 11 the offset
		// grows by (15 - 11) / 2 = 2.
		VerticalOffset += (Bounds.Height / 1.33333f - ascent) / 2f;
	}

	/// <summary>
	/// Returns a padding width from the font's digit glyphs: the size in points is turned into a
	/// rounded 96-dpi pixel height, the ten digits '0' to '9' are measured, and their rounded-up
	/// mean is divided by four, rounding up.
	/// </summary>
	public static int MeasureText(string fontName, int fontSize, System.Drawing.FontStyle style)
	{
		int dpi = 96;
		// Rounds to the nearest pixel: size 11 gives (21120 + 720) / 1440 = 15.
		int pixelHeight = (fontSize * 20 * dpi + 720) / 1440;
		// Two's-complement negation, so 15 becomes -15; the measuring call below passes its
		// absolute value.
		pixelHeight = ~pixelHeight + 1;
		int[] digitWidths = new int[10];
		FontMetrics metrics = FontFactory.aqzr(fontName, style, false);
		for (int digit = 48; digit < 58; digit++)
		{
			CellFormat charMetrics = metrics.aamg(System.Math.Abs(pixelHeight), (char)digit, fontSize);
			digitWidths[digit - 48] = charMetrics.axcl;
		}
		int total = 0;
		for (int i = 0; i < 10; i++)
		{
			total += digitWidths[i];
		}
		int average = (total + 9) / 10;
		// With digit widths totalling 75, the average is (75 + 9) / 10 = 8 and the result (8 + 3)
		// / 4 = 2.
		return (average + 3) / 4;
	}

	/// <summary>
	/// Walks runs character by character, accumulating width against maxWidth minus padding on both
	/// sides, and records the latest hyphen, slash or space as a break point. Returns true with
	/// runIndex and charIndex at the break, or false with the full width when no break is needed or
	/// possible.
	/// </summary>
	private bool FitRuns(FontInfo4 defaultFormat, float maxWidth, System.Collections.ArrayList runs, bool wrap, bool stacked, out int runIndex, out int charIndex, out System.Drawing.SizeF size, out float maxAscent, float maxHeight)
	{
		int stringKey = 13;
		float width = 0f;
		float height = 0f;
		int charCount = -1;
		int breakChar = -1;
		int breakRun = -1;
		int breakCount = -1;
		float breakWidth = 0f;
		charIndex = -1;
		runIndex = -1;
		size = default(System.Drawing.SizeF);
		maxAscent = 0f;
		float fontSize = 0f;
		float lineHeight = 0f;
		int leftPadding = 1;
		int rightPadding = 1;
		if (runs.Count > 0)
		{
			TextRun3 first = (TextRun3)runs[0];
			if (first.Format == null)
			{
				first.Format = defaultFormat;
			}
			leftPadding = MeasureText(first.Format.xrd(), first.Format.xrg(), first.Format.xqk());
			rightPadding = MeasureText(first.Format.xrd(), first.Format.xrg(), first.Format.xqk()) + 1;
		}
		for (int run = 0; run < runs.Count; run++)
		{
			TextRun3 current = (TextRun3)runs[run];
			runIndex++;
			if (current.Format == null)
			{
				current.Format = defaultFormat;
			}
			FontMetrics metrics = FontFactory.aqzr(current.Format.xrd(), current.Format.xqk(), false);
			fontSize = current.Format.xrg();
			float ascent = metrics.aamj((float)current.Format.xrg());
			if (maxAscent < ascent)
			{
				maxAscent = ascent;
			}
			System.Drawing.Size textSize = FontMetrics.aamg(current.Format.xrd(), current.Format.xrg(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), current.Format.xqk());
			lineHeight = textSize.Height;
			if (height < lineHeight)
			{
				height = lineHeight;
			}
			// A vertically aligned run stops the scan at once and reports a break at character 0
			// with width 1.
			if (current.Alignment == PrintFlags.Vertical)
			{
				size.Width = 1f;
				size.Height = height;
				charIndex = 0;
				return true;
			}
			current.Text = current.Text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), "");
			int index = 0;
			while (index < current.Text.Length)
			{
				charCount++;
				char ch = current.Text[index];
				fontSize = current.Format.xrg();
				float charWidth = metrics.aame(ch, fontSize);
				if (current.Format.xqz() || current.Format.xqy())
				{
					charWidth *= 0.6f;
				}
				// Break points are recorded only for unstacked text; the breakCount test keeps
				// each character from being recorded twice.
				if (!stacked && (ch == '-' || ch == '/' || ch == ' ') && breakCount < charCount)
				{
					breakRun = runIndex;
					breakChar = index;
					breakWidth = width;
					breakCount = charCount;
				}
				bool breakHere = false;
				// Stacked text forces a break after every first character, giving one character
				// per line.
				if (width + charWidth > maxWidth - leftPadding - rightPadding || (stacked && charCount > 0))
				{
					// For a CJK character the break may fall just before it, unless the preceding
					// character is one of the listed opening brackets, which must stay with what
					// follows.
					if (IsCjkCharacter(current.Text[index]))
					{
						System.Collections.ArrayList openers = new System.Collections.ArrayList(new char[] { '（', '［', '｛', '(', '[', '{' });
						if (index > 0 && !openers.Contains(current.Text[index - 1]))
						{
							breakRun = runIndex;
							breakChar = index - 1;
							breakWidth = width - charWidth;
							breakCount = charCount - 1;
						}
					}
					if (stacked || index != current.Text.Length - 1)
					{
						breakHere = true;
					}
					else if (maxHeight >= height * 2f)
					{
						breakHere = true;
					}
					else
					{
						breakHere = !(width + charWidth <= maxWidth);
					}
				}
				if (!breakHere)
				{
					width += charWidth;
					index++;
					continue;
				}
				// Overflow on a run's first character breaks after the end of the previous run;
				// with no previous run there is nowhere to break and false is returned.
				if (index == 0)
				{
					runIndex--;
					if (runIndex >= 0)
					{
						charIndex = ((TextRun3)runs[runIndex]).Text.Length;
						size.Width = width;
						size.Height = height;
						return true;
					}
					charIndex = 0;
					size.Width = width;
					size.Height = height;
					return false;
				}
				// Prefer the recorded break point: the line ends just after the space, hyphen or
				// slash.
				if (breakCount >= 0)
				{
					runIndex = breakRun;
					charIndex = breakChar + 1;
					size.Width = breakWidth;
					size.Height = height;
					return true;
				}
				if (runIndex > 0 && runs.Count < 2)
				{
					runIndex--;
					charIndex = int.MaxValue;
					size.Width = width;
					size.Height = height;
					return true;
				}
				// With no break point the text is cut mid-word at the overflowing character.
				if (runIndex >= 0)
				{
					charIndex = index;
				}
				size.Width = width;
				size.Height = height;
				return true;
			}
		}
		size.Width = width;
		size.Height = height;
		return false;
	}

	/// <summary>
	/// True only for code points in the inclusive range 19968 to 40869.
	/// </summary>
	private bool IsCjkCharacter(char ch)
	{
		if (ch >= 19968)
		{
			return ch <= 40869;
		}
		return false;
	}

	/// <summary>
	/// True for characters from 'A' through 'z' inclusive, by code order.
	/// </summary>
	private bool IsLatinLetter(char ch)
	{
		if (ch >= 'A')
		{
			return ch <= 'z';
		}
		return false;
	}
}
