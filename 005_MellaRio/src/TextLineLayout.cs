/*
 * Lays out formatted text segments for a cell into lines and then draws them as positioned text
 * elements. The constructor splits segments at newlines, builds one TextLayout per line until the
 * segment list is used up, and totals the width and height. It then places each line according to
 * the cell's orientation and alignment. Render walks the finished lines and turns each LayoutItem
 * into an ElementBuilder on the canvas, choosing font size, position and character spacing. The
 * static Split and Tokenize helpers rewrite a segment list in place before layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextLineLayout
{
	/// <summary>
	/// Swapped with PageHeight by UpdateAlignment when the cell style has a nonzero orientation.
	/// </summary>
	internal float PageWidth;

	internal float PageHeight;

	/// <summary>
	/// Reference extent for placing lines: the widest line width plus the indent, or the value set
	/// by AdjustForLineBreaks or the Distributed branch of ArrangeLines; Render lowers it for
	/// spaced first lines.
	/// </summary>
	internal float LineOffset;

	internal float TotalHeight;

	internal TextAlignment3 Alignment;

	internal TextAlignment3 Justification;

	/// <summary>
	/// TextLayout objects in top-to-bottom order; ArrangeLines walks them from the last one upward.
	/// </summary>
	internal ArrayList Lines;

	/// <summary>
	/// A private copy of the caller's scales, two entries used as the two axis scales; swapped when
	/// the orientation is nonzero.
	/// </summary>
	private double[] scaleFactors;

	internal bool IsWrapped;

	internal ILineMeasurer Measurer;

	private static Regex splitPattern;

	private static Regex tokenPattern;

	internal void Render(Canvas3 canvas)
	{
		// num counts drawn items in the line and multiplies line.Baseline as the extra gap per
		// item; left is the running x used only for left-flowing text.
		for (int i = 0; i < Lines.Count; i++)
		{
			TextLayout line = (TextLayout)Lines[i];
			int num = 0;
			float left = line.Padding;
			IEnumerator enumerator = line.Items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutItem item = (LayoutItem)enumerator.Current;
					if (item != null)
					{
						Color color = Color.FromArgb(255, item.Segment.Format.GetColor());
						// Combines the four format flags into one FontStyle; any nonzero underline
						// value maps to FontStyle.Underline.
						FontStyle fontStyle = (item.Segment.Format.IsBold() ? FontStyle.Bold : FontStyle.Regular) | (item.Segment.Format.IsItalic() ? FontStyle.Italic : FontStyle.Regular) | (item.Segment.Format.IsStrikeout() ? FontStyle.Strikeout : FontStyle.Regular) | (item.Segment.Format.GetUnderline() != 0 ? FontStyle.Underline : FontStyle.Regular);
						item.Segment.Text = item.Segment.Text.Replace('\r', ' ');
						float num3 = 0f;
						string text = string.Empty;
						text = item.Segment.Text;
						// Only a style that is exactly Strikeout is dropped for blank text, so a
						// whitespace-only run with no other style does not draw a bare line.
						if (fontStyle == FontStyle.Strikeout && text.Trim() == "")
						{
							fontStyle = FontStyle.Regular;
						}
						if (text.Length != 0)
						{
							float num4;
							FontBuilder font;
							ElementBuilder builder = default(ElementBuilder);
							if (IsWrapped)
							{
								// Font size has a floor of 0.1, and superscript or subscript text
								// shrinks to 60 percent, so a size 10 run at scale 1.5 becomes 15
								// and then 9.
								num4 = Math.Max(0.1f, item.Segment.Format.GetFontSize() * (float)scaleFactors[1]);
								if (item.Segment.Format.IsSuperscript() || item.Segment.Format.IsSubscript())
								{
									num4 *= 0.6f;
								}
								font = FontBuilder.Create(item.Segment.Format.GetFontName(), num4, fontStyle);
								// Wrapped text is placed from LineOffset back toward the start, so
								// items fill leftward from the line's extent in the order they are
								// drawn.
								num3 = LineOffset - (item.Position + item.Width) * (float)scaleFactors[1] - num * line.Baseline - 2f;
								builder = new ElementBuilder(font.GetFont(), color, new PointF(num3, line.BaseWidth - line.VerticalOffset * (float)scaleFactors[1]), text, item.Segment.Format.IsSubscript(), item.Segment.Format.IsSuperscript());
							}
							else
							{
								num3 = line.Padding + item.Position;
								// Right and Distributed lines place each item at its own layout
								// position plus num times Baseline, the per-gap stretch set in
								// ArrangeLines.
								if (Justification == TextAlignment3.Distributed || Justification == TextAlignment3.Right)
								{
									num4 = Math.Max(0.1f, item.Segment.Format.GetFontSize() * (float)scaleFactors[1]);
									if (item.Segment.Format.IsSuperscript() || item.Segment.Format.IsSubscript())
									{
										num4 *= 0.6f;
									}
									font = FontBuilder.Create(item.Segment.Format.GetFontName(), num4, fontStyle);
									builder = new ElementBuilder(font.GetFont(), color, new PointF(num3 * (float)scaleFactors[0] + num * line.Baseline, line.BaseWidth - line.VerticalOffset * (float)scaleFactors[1]), text, item.Segment.Format.IsSubscript(), item.Segment.Format.IsSuperscript());
									if (Measurer.IsScaled())
									{
										// A scaling measurer gets a ratio of widths; otherwise the
										// gap between the two axis scales is spread over the text
										// length plus one.
										builder.SetSpacing(item.Width / item.MeasuredWidth);
									}
									else
									{
										builder.SetSpacing(item.Width * (float)(scaleFactors[0] - scaleFactors[1]) / (text.Length + 1));
									}
									// On the first line only, negative spacing from a
									// GraphicsMeasurer moves LineOffset right by the total the
									// text shrank.
									if (Measurer is GraphicsMeasurer && builder.GetSpacing() < 0f && i == 0)
									{
										LineOffset -= builder.GetSpacing() * builder.GetText().Length;
									}
								}
								else
								{
									num4 = Math.Max(0.1f, item.Segment.Format.GetFontSize() * (float)scaleFactors[0]);
									if (item.Segment.Format.IsSuperscript() || item.Segment.Format.IsSubscript())
									{
										num4 *= 0.6f;
									}
									font = FontBuilder.Create(item.Segment.Format.GetFontName(), num4, fontStyle);
									builder = new ElementBuilder(font.GetFont(), color, new PointF(left, line.BaseWidth - line.VerticalOffset * (float)scaleFactors[1]), text, item.Segment.Format.IsSubscript(), item.Segment.Format.IsSuperscript());
									if (Measurer is GraphicsMeasurer)
									{
										// When GDI measurement reports the text wider than the
										// layout width, the item widens to fit so the running x
										// does not overlap the next item.
										RectangleF rectangleF = builder.GetBounds();
										if (rectangleF.Width > item.Width)
										{
											item.Width = builder.GetBounds().Width;
										}
									}
									// Advance left by the smaller of the layout and measured
									// widths, scaled on the horizontal axis.
									if (item.Width < item.MeasuredWidth)
									{
										left += item.Width * (float)scaleFactors[0];
									}
									else
									{
										left += item.MeasuredWidth * (float)scaleFactors[0];
									}
									if (item.Segment != null && item.Segment.Text.Length > 0)
									{
										if (Measurer.IsScaled())
										{
											builder.SetSpacing(item.Width / item.MeasuredWidth);
										}
										else
										{
											builder.SetSpacing((float)((item.Width - item.MeasuredWidth) * scaleFactors[0] / (item.Segment.Text.Length + 1)));
										}
									}
								}
							}
							builder.Underline = (int)item.Segment.Format.GetUnderline();
							if (item.Segment.Kind != TextFlags.Hidden)
							{
								// Outside Right and Distributed, only negative spacing survives,
								// so text is tightened but never spread.
								if (builder.GetSpacing() >= 0f && Justification != TextAlignment3.Right && Justification != TextAlignment3.Distributed)
								{
									builder.SetSpacing(0f);
								}
								((ElementContainer)canvas).Add((ContentElement)builder);
							}
							// Counted even when hidden, so later items keep their Baseline offset.
							num++;
						}
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds segments by cutting each one with splitPattern into consecutive matches that keep
	/// the source format. Group 1 marks a part as a Separator and turns on marking for the rest of
	/// the list; the first time this happens, the part before it is marked too if it starts with a
	/// carriage return. Group 2 marks a part only when markAll is set or group 1 has already
	/// matched.
	/// </summary>
	internal static void SplitRuns(ArrayList segments, bool markAll)
	{
		ArrayList arrayList = new ArrayList();
		bool flag = false;
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = (TextSegment)segments[i];
			CellData3 format = segment.Format;
			int length = segment.Text.Length;
			int num = 0;
			while (num < length)
			{
				Match match = splitPattern.Match(segment.Text.Substring(num));
				num += match.Length;
				TextSegment part = new TextSegment();
				if (match.Groups[1].Success)
				{
					if (!flag && arrayList.Count > 0)
					{
						TextSegment previous = (TextSegment)arrayList[arrayList.Count - 1];
						if (previous.Text.StartsWith("\r"))
						{
							previous.Kind |= TextFlags.Separator;
						}
					}
					flag = true;
					part.Kind |= TextFlags.Separator;
				}
				if (match.Groups[2].Success && (markAll || flag))
				{
					part.Kind |= TextFlags.Separator;
				}
				part.Text = match.Value;
				part.Format = format;
				arrayList.Add(part);
			}
		}
		segments.Clear();
		segments.AddRange(arrayList);
	}

	/// <summary>
	/// Replaces every segment with one segment per character, each carrying the source Format and
	/// Kind; empty segments disappear.
	/// </summary>
	internal static void SplitCharacters(ArrayList segments)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = (TextSegment)segments[i];
			string text = segment.Text;
			int num = 0;
			while (num < text.Length)
			{
				char c = text[num];
				TextSegment item = new TextSegment
				{
					Text = string.Concat(c),
					Format = segment.Format,
					Kind = segment.Kind
				};
				arrayList.Add(item);
				num++;
			}
		}
		segments.Clear();
		segments.AddRange(arrayList);
	}

	/// <summary>
	/// Replaces each segment with its successive tokenPattern matches; matching stops at the first
	/// failure, so any text after it is dropped.
	/// </summary>
	internal static void TokenizeRuns(ArrayList segments)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = (TextSegment)segments[i];
			CellData3 format = segment.Format;
			int length = segment.Text.Length;
			int j = 0;
			while (j < length)
			{
				Match match = tokenPattern.Match(segment.Text, j);
				if (!match.Success)
				{
					break;
				}
				TextSegment item = new TextSegment
				{
					Text = match.Value,
					Format = format,
					Kind = segment.Kind
				};
				arrayList.Add(item);
				j += match.Length;
			}
		}
		segments.Clear();
		segments.AddRange(arrayList);
	}

	/// <summary>
	/// scales is cloned because UpdateAlignment may swap its entries. Justification is worked out
	/// before Alignment, and both read only the cell style, not the page size.
	/// </summary>
	internal TextLineLayout(ArrayList segments, LayoutOptions options, float width, float height, double[] scales, bool wrapped)
	{
		Lines = new ArrayList();
		PageWidth = width;
		PageHeight = height;
		scaleFactors = (double[])scales.Clone();
		UpdateJustification(options);
		UpdateAlignment(options);
		IsWrapped = wrapped;
		bool flag = false;
		// Splits at the first newline: head and an empty LineBreak segment go in at i, and the
		// remainder moves to i+2, where it is checked again. "ab\ncd" becomes "ab", LineBreak,
		// "cd"; an empty head is skipped later.
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = (TextSegment)segments[i];
			if (segment == null || segment.Text == null || segment.Text.Length == 0)
			{
				continue;
			}
			segment.Text = segment.Text.Replace('\r', ' ');
			int index = segment.Text.IndexOf('\n');
			if (index < 0)
			{
				continue;
			}
			TextSegment head = new TextSegment();
			head.Format = segment.Format;
			head.Text = segment.Text.Substring(0, index);
			segment.Text = segment.Text.Substring(index + 1);
			TextSegment lineBreak = new TextSegment();
			lineBreak.Format = segment.Format;
			lineBreak.Text = "";
			lineBreak.Kind = TextFlags.LineBreak;
			segments.Insert(i, lineBreak);
			segments.Insert(i, head);
		}
		float remaining = height;
		// The loop ends only when the list is empty, so each TextLayout construction must take its
		// segments out of the shared list.
		while (segments.Count > 0)
		{
			if (options.GetCellStyle().GetRotation() == 255 && Alignment == TextAlignment3.Justify && Justification == TextAlignment3.Justify && ((TextSegment)segments[0]).Kind == TextFlags.LineBreak)
			{
				AdjustForLineBreaks(options, width, height);
				flag = true;
			}
			TextLayout item = new TextLayout(segments, Lines.Count == 0, PageWidth - options.GetIndent(), Justification, options, scaleFactors, remaining);
			// remaining is the height left for later lines; line height is scaled by 96/72 to
			// match the units of height.
			remaining -= item.TotalHeight * 96f / 72f;
			float num = 0f;
			num = item.TotalWidth * 96f / 72f;
			// For vertical cells whose format string contains the encoded marker, an overflowing
			// line loses spaces while it is still too wide. Each removed space gives back its
			// glyph width, and spaces after the line fits are kept.
			if (width - num < 0f && options.GetCellStyle() != null && options.GetCellStyle().GetFormatString().Contains(RecordTableEnumerator.Decode("顂赆敌嘤嫦摄坬潘椮戰譲破紶煺脼轀答敪坮慤瑮", 10)) && options.GetCell().GetKind() == CellKind5.Vertical)
			{
				float available = width - num;
				for (int j = 0; j < item.Items.Count; j++)
				{
					LayoutItem layoutItem = (LayoutItem)item.Items[j];
					TextSegment textSegment = layoutItem.Segment;
					CharWidthTable widths = FontFactory.GetWidthTable(textSegment.Format.GetFontName(), textSegment.Format.GetCharSet(), false);
					int size = textSegment.Format.GetFontSize();
					if (textSegment.Text.Length == 0)
					{
						continue;
					}
					StringBuilder builder = new StringBuilder();
					char[] chars = textSegment.Text.ToCharArray();
					for (int k = 0; k < chars.Length; k++)
					{
						char c = chars[k];
						if (c == ' ' && available <= 0f)
						{
							available += widths.GetWidth(c, size);
						}
						else
						{
							builder.Append(c);
						}
					}
					textSegment.Text = builder.ToString();
				}
			}
			Lines.Add(item);
		}
		// After justified line-break handling, TotalHeight is the tallest block of non-empty lines
		// between empty lines. Each block is then shifted upward by a share of the height left
		// over, spread over the lines since the previous empty line.
		if (flag)
		{
			float num2 = 0f;
			for (int k = Lines.Count - 1; k >= 0; k--)
			{
				TextLayout line = (TextLayout)Lines[k];
				if (line.Items.Count != 0)
				{
					num2 += line.TotalHeight;
				}
				else
				{
					TotalHeight = TotalHeight > num2 ? TotalHeight : num2;
					num2 = 0f;
				}
			}
			TotalHeight = TotalHeight > num2 ? TotalHeight : num2;
			num2 = 0f;
			int last = Lines.Count - 1;
			for (int k = Lines.Count - 1; k >= 0; k--)
			{
				TextLayout line = (TextLayout)Lines[k];
				line.BaseWidth -= num2;
				if (line.Items.Count != 0)
				{
					num2 += line.TotalHeight;
				}
				else
				{
					float step = (TotalHeight - num2) / (last - k);
					num2 = 0f;
					for (int m = last; m >= k; m--)
					{
						((TextLayout)Lines[m]).BaseWidth -= step;
					}
					last = k;
				}
			}
			for (int m = last; m >= 0; m--)
			{
				TextLayout line = (TextLayout)Lines[m];
				float step = (TotalHeight - num2) / (last - 1);
				line.BaseWidth -= step;
			}
		}
		else
		{
			// Otherwise LineOffset is the widest line and TotalHeight the sum of line heights, and
			// then ArrangeLines positions each line.
			foreach (TextLayout line in Lines)
			{
				if (LineOffset < line.TotalWidth)
				{
					LineOffset = line.TotalWidth;
				}
				TotalHeight += line.TotalHeight;
			}
			ArrangeLines(options);
		}
	}

	/// <summary>
	/// Finds the widest current line, moves every line right by 1.5 times that width and grows
	/// LineOffset by 2.5 times it, capped at width. With a widest line of 20, padding gains 30 and
	/// LineOffset gains 50.
	/// </summary>
	private void AdjustForLineBreaks(LayoutOptions options, float width, float height)
	{
		float num = 0f;
		for (int i = 0; i < Lines.Count; i++)
		{
			TextLayout line = (TextLayout)Lines[i];
			float totalWidth = line.TotalWidth;
			if (num > totalWidth)
			{
				num = num;
			}
			else
			{
				num = totalWidth;
			}
		}
		for (int j = 0; j < Lines.Count; j++)
		{
			TextLayout line = (TextLayout)Lines[j];
			line.Padding += num * 1.5f;
		}
		LineOffset += num * 2.5f;
		if (LineOffset > width)
		{
			LineOffset = width;
		}
	}

	/// <summary>
	/// A rotated cell swaps page width and height and the two scale factors, so scaleFactors[0]
	/// always follows the text's own direction.
	/// </summary>
	private void UpdateAlignment(LayoutOptions options)
	{
		Alignment = options.GetCellStyle().GetVerticalAlignment();
		if (options.GetCellStyle().GetOrientation() != 0)
		{
			float num = PageHeight;
			PageHeight = PageWidth;
			PageWidth = num;
			double num2 = scaleFactors[0];
			scaleFactors[0] = scaleFactors[1];
			scaleFactors[1] = num2;
		}
		else
		{
			Alignment = options.GetCellStyle().GetVerticalAlignment();
		}
	}

	/// <summary>
	/// With positive orientation, Top becomes Left and Bottom becomes Right; with negative
	/// orientation, Top becomes Right and Bottom becomes Left. Other vertical values carry over as
	/// they are. Horizontal Justify is treated as Distributed, and Fill as Left.
	/// </summary>
	private void UpdateJustification(LayoutOptions options)
	{
		Justification = options.GetHorizontalAlignment();
		if (options.GetCellStyle().GetOrientation() > 0)
		{
			switch (options.GetCellStyle().GetVerticalAlignment())
			{
			case TextAlignment3.Top:
				Justification = TextAlignment3.Left;
				break;
			case TextAlignment3.Bottom:
				Justification = TextAlignment3.Right;
				break;
			default:
				Justification = options.GetCellStyle().GetVerticalAlignment();
				break;
			}
		}
		else if (options.GetCellStyle().GetOrientation() == 0)
		{
			switch (Justification)
			{
			case TextAlignment3.Justify:
			case TextAlignment3.Distributed:
				Justification = TextAlignment3.Distributed;
				break;
			case TextAlignment3.Fill:
				Justification = TextAlignment3.Left;
				break;
			}
		}
		else
		{
			switch (options.GetCellStyle().GetVerticalAlignment())
			{
			case TextAlignment3.Top:
				Justification = TextAlignment3.Right;
				break;
			case TextAlignment3.Bottom:
				Justification = TextAlignment3.Left;
				break;
			default:
				Justification = options.GetCellStyle().GetVerticalAlignment();
				break;
			}
		}
	}

	private void ArrangeLines(LayoutOptions options)
	{
		float num = 0f;
		float num2 = num;
		// The indent widens the extent here because the constructor measured lines without it.
		LineOffset += options.GetIndent();
		// Vertical cells with the encoded format marker keep their padding and base positions as
		// measured.
		if (options.GetCell() != null && options.GetCell().GetKind() == CellKind5.Vertical && options.GetCellStyle().GetFormatString() != null && options.GetCellStyle().GetFormatString().Contains(RecordTableEnumerator.Decode("顂赆敌嘤嫦摄坬潘椮戰譲破紶煺脼轀答敪坮慤瑮", 9)))
		{
			return;
		}
		for (int num3 = Lines.Count - 1; num3 >= 0; num3--)
		{
			TextLayout line = (TextLayout)Lines[num3];
			// Bottom-up: each line's base moves up by the total height of the lines below it.
			line.BaseWidth -= num2;
			num2 += line.TotalHeight;
			switch (Justification)
			{
			case TextAlignment3.Center:
			case TextAlignment3.CenterAcross:
				// With LineOffset 100 and a line width of 60, the padding is 20.
				line.Padding = (LineOffset - line.TotalWidth) / 2f;
				break;
			case TextAlignment3.Distributed:
				line.Padding = 1f;
				// The extent becomes the page width turned from 96 to 72 units and scaled. A line
				// of width 70 with 4 items in an extent of 100 gets a gap of (100-2-70)/3, about
				// 9.33.
				LineOffset = PageWidth / 96f * 72f * (float)scaleFactors[0];
				if (line.Items.Count >= 2)
				{
					line.Baseline = (LineOffset - 2f - line.TotalWidth) / (line.Items.Count - 1);
				}
				// The last line is handled first here and keeps a non-negative gap at zero, so it
				// is not spread.
				if (line.Baseline >= 0f && num3 == Lines.Count - 1)
				{
					line.Baseline = 0f;
				}
				break;
			case TextAlignment3.Left:
				line.Padding = 1f + options.GetIndent();
				break;
			case TextAlignment3.Right:
				// Right padding leaves a 1-unit margin and the indent at the far edge.
				line.Padding = LineOffset - line.TotalWidth - 1f - options.GetIndent();
				break;
			}
		}
	}

	static TextLineLayout()
	{
		// Both patterns are built once and shared by every caller of SplitRuns and TokenizeRuns.
		splitPattern = new Regex(RecordTableEnumerator.Decode("䌰䄲临", 6));
		tokenPattern = new Regex(RecordTableEnumerator.Decode("䌰䄲临", 6));
	}
}
