/*
 * Lays out and draws a list of styled text runs inside a rectangle, following the near, center or
 * far settings of a string format. Draw splits the runs into Text, Space and Wrap pieces and
 * measures each one. ArrangeLines then gives every piece a bound, left to right with wrapping.
 * Horizontal, vertical and baseline passes shift those bounds before each Text piece is drawn.
 * Every pass edits the shared _textList in place and measures through _igraph, so Draw must set
 * _igraph before any measuring. The static MeasureString trims measured widths by drawing the text
 * into a small bitmap and scanning it for ink.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using Spire.Presentation.Collections;

internal class TextBlockRenderer
{
	/// <summary>
	/// Measuring and drawing context. It is set only by Draw, and the instance MeasureString and
	/// GetFontHeight read it.
	/// </summary>
	private RenderContext5 _igraph;
	private RectangleF _boundBox;
	private PptxStringFormat _stringFormat;
	private Font _font;
	/// <summary>
	/// Default line advance, used when a line has no tallest piece recorded (an empty line or a
	/// Space piece that forces a break).
	/// </summary>
	private float _lineHeight;
	/// <summary>
	/// Multipliers applied to every measured piece size; the plain constructor passes 1 for both.
	/// </summary>
	private float _fWidthScale;
	private float _fHeightScale;
	/// <summary>
	/// Working list of TextRun pieces. The layout passes insert and remove entries here, and the
	/// caller's collection is left as it was.
	/// </summary>
	private ArrayList _textList;

	public TextBlockRenderer(RectangleF boundBox, PptxStringFormat fmt, IStyleCollection textlist, Font font) : this(boundBox, fmt, textlist, font, 1f, 1f)
	{
	}

	/// <summary>
	/// Copies the entries of textlist into a new ArrayList, because SplitAndMeasure and
	/// ArrangeLines add and remove list entries while they work.
	/// </summary>
	public TextBlockRenderer(RectangleF boundBox, PptxStringFormat fmt, IStyleCollection textlist, Font font, float fWidthScale, float fHeightScale)
	{
		this._boundBox = boundBox;
		this._stringFormat = fmt;
		this._textList = new ArrayList();
		for (int i = 0; i < textlist.Count; ++i)
		{
			this._textList.Add(textlist.Get(i));
		}
		this._font = font;
		this._fWidthScale = fWidthScale;
		this._fHeightScale = fHeightScale;
	}

	public void Draw(RenderContext5 r)
	{
		// A box with zero or negative width or height draws nothing, and _igraph stays unset.
		if (!isValidRect())
			return;
		this._igraph = r;
		// The default line height comes from measuring a fixed sample string in the base font,
		// scaled by the height factor.
		SizeF szTemp = r.MeasureString(TextLineFormatCollection.Convert("ƑĐĜňŞƑĐĜňŞ", 4), this._font);
		this._lineHeight = szTemp.Height * this._fHeightScale;
		if (this._textList == null || this._textList.Count <= 0)
			return;

		// Splitting and measuring must come first, because every later pass reads the piece Size
		// values and the Option kinds.
		this.SplitAndMeasure(this._textList);
		// Each of the nine branches runs ArrangeLines first and AlignBaselines last. A Center or
		// Far Alignment adds AlignHorizontally, and a Center or Far LineAlignment adds
		// AlignVertically; true selects centering and false selects the far edge. Baselines come
		// last so they are fixed after all other offsets.
		if (this._stringFormat.Alignment == StringAlignment.Near && this._stringFormat.LineAlignment == StringAlignment.Near)
		{
			this.ArrangeLines(this._textList);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Near && this._stringFormat.LineAlignment == StringAlignment.Center)
		{
			this.ArrangeLines(this._textList);
			this.AlignVertically(this._textList, true);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Near && this._stringFormat.LineAlignment == StringAlignment.Far)
		{
			this.ArrangeLines(this._textList);
			this.AlignVertically(this._textList, false);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Center && this._stringFormat.LineAlignment == StringAlignment.Near)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, true);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Center && this._stringFormat.LineAlignment == StringAlignment.Center)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, true);
			this.AlignVertically(this._textList, true);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Center && this._stringFormat.LineAlignment == StringAlignment.Far)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, true);
			this.AlignVertically(this._textList, false);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Far && this._stringFormat.LineAlignment == StringAlignment.Near)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, false);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Far && this._stringFormat.LineAlignment == StringAlignment.Center)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, false);
			this.AlignVertically(this._textList, true);
			this.AlignBaselines(this._textList);
		}
		else if (this._stringFormat.Alignment == StringAlignment.Far && this._stringFormat.LineAlignment == StringAlignment.Far)
		{
			this.ArrangeLines(this._textList);
			this.AlignHorizontally(this._textList, false);
			this.AlignVertically(this._textList, false);
			this.AlignBaselines(this._textList);
		}

		// Only Text pieces are painted. Space and Wrap pieces only take up room during layout.
		foreach (TextRun text in this._textList)
		{
			if (text.Option == Border.Text)
			{
				Font font = text.Font;
				float fAscent = this.GetFontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				float fDescent = this.GetFontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				float fLineSpacing = this.GetFontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				text.Bound.X -= fLineSpacing - fAscent - fDescent;
				StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
				// Each piece is drawn at the top left of its bound with typographic formatting, in
				// its own font and color.
				this._igraph.DrawString(text.Text, text.Font, new SolidBrush(text.Color), text.Bound.Location, sf);
			}
		}
	}

	private bool isValidRect()
	{
		if (this._boundBox.Width <= 0.0f)
			return false;
		if (this._boundBox.Height <= 0.0f)
			return false;
		return true;
	}

	/// <summary>
	/// Works in three passes over the list. Each split pass puts its pieces in front of the
	/// original entry, moves the index past them, then removes the original. The pieces just added
	/// are therefore not scanned again in that pass.
	/// </summary>
	private void SplitAndMeasure(ArrayList aryText)
	{
		// Backspace, tab, carriage return and newline each count as a line break.
		const string reg = "[\b\t\r\n]";
		Regex r = new Regex(reg);
		for (int i = 0; i < aryText.Count; i++)
		{
			TextRun t = (TextRun)aryText[i];
			string[] sp = r.Split(t.Text);
			// A run with no separator splits into a single element and is left unchanged.
			if (sp.Length <= 1)
				continue;
			for (int j = 0; j < sp.Length; j++)
			{
				// Empty fragments from adjacent separators are dropped. Each separator still adds
				// one Wrap piece, so "a\n\nb" becomes Text a, Wrap, Wrap, Text b.
				if (sp[j] != "")
				{
					aryText.Insert(i, new TextRun(sp[j], t.Font, t.Color, Border.Text));
					i++;
				}
				if (j != sp.Length - 1)
				{
					aryText.Insert(i, new TextRun("", t.Font, t.Color, Border.Wrap));
					i++;
				}
			}
			// The index now points at the original run; removing it and stepping back lets the
			// loop go on with the entry after the new pieces.
			aryText.RemoveAt(i);
			i--;
		}

		// Second pass: each match of this pattern becomes a Space piece, and the text between
		// matches becomes Text pieces.
		Regex wordRegex = new Regex(TextLineFormatCollection.Convert("", 18));
		for (int i = 0; i < aryText.Count; i++)
		{
			TextRun text = (TextRun)aryText[i];
			MatchCollection matches = wordRegex.Matches(text.Text);
			if (matches.Count <= 0)
				continue;
			int index = 0;
			for (int j = 0; j < matches.Count; j++)
			{
				if (matches[j].Index > index)
				{
					// Text before the current match, if there is any.
					aryText.Insert(i, new TextRun(text.Text.Substring(index, matches[j].Index - index), text.Font, text.Color, Border.Text));
					i++;
				}
				aryText.Insert(i, new TextRun(matches[j].Value, text.Font, text.Color, Border.Space));
				i++;
				index = matches[j].Index + matches[j].Value.Length;
				// After the last match, any leftover tail becomes a final Text piece.
				if (j == matches.Count - 1 && index <= text.Text.Length - 1)
				{
					aryText.Insert(i, new TextRun(text.Text.Substring(index, text.Text.Length - index), text.Font, text.Color, Border.Text));
					i++;
				}
			}
			aryText.RemoveAt(i);
			i--;
		}

		// Third pass: measures every piece and applies the width and height scale factors.
		for (int i = 0; i < aryText.Count; i++)
		{
			TextRun text = (TextRun)aryText[i];
			SizeF sz;
			if (text.Option == Border.Wrap)
				sz = this.MeasureString(TextLineFormatCollection.Convert("", 18), text.Font);
			else
				sz = this.MeasureString(text.Text, text.Font);
			sz.Width *= this._fWidthScale;
			sz.Height *= this._fHeightScale;
			text.Size = sz;
		}
	}

	/// <summary>
	/// Returns a two-element array that splits token by width. A null or empty token gives two
	/// empty strings, and a single character gives that character and an empty string.
	/// </summary>
	private string[] SplitRegex(string token, float maxLen, Font f)
	{
		string[] sret;

		int i;
		if (token != null)
		{
			if (token.Length < 1)
			{
				sret = new string[2];
				sret[0] = "";
				sret[1] = "";
				return sret;
			}
			else if (token.Length == 1)
			{
				sret = new string[2];
				sret[0] = token;
				sret[1] = "";
				return sret;
			}
			// Grows the prefix one character at a time. The first prefix wider than maxLen stops
			// the scan, and the prefix one character shorter becomes element 0.
			for ( i = 1; i <= token.Length; ++i )
			{
				string ntext = token.Substring(0, i);
				SizeF size = MeasureString(ntext, f);
				if (size.Width > maxLen)
				{
					sret = new string[2];
					sret[0] = token.Substring(0, i - 1);
					sret[1] = token.Substring(i - 2 > 0 ? i - 2 : i - 1);
					return sret;
				}
			}
			return new string[2];
		}
		sret = new string[2];
		sret[0] = "";
		sret[1] = "";
		return sret;
	}

	/// <summary>
	/// Measures with the stored context and a layout box so large that it never wraps.
	/// </summary>
	private SizeF MeasureString(string text, Font f)
	{
		return MeasureString(this._igraph, text, f, new SizeF(int.MaxValue, int.MaxValue));
	}

	/// <summary>
	/// Gives a single-line width with trailing blank space trimmed off, so pieces can be placed end
	/// to end. Null or empty text returns width 0 and the ceiling of the font's line height.
	/// </summary>
	public static SizeF MeasureString(RenderContext5 context, string text, Font f, SizeF layoutSize)
	{
		int fontHeight = (int)Math.Ceiling(context.Metrics.GetHeight(f));
		if (text == null || text.Length == 0)
			return new SizeF(0, fontHeight);

		Regex r = new Regex(TextLineFormatCollection.Convert("", 12));
		// This branch handles text that matches, or ends in a character that matches, the pattern
		// built by Convert with selector 12.
		if (r.IsMatch(text) || r.IsMatch(text.Substring(text.Length - 1)))
		{
			SizeF sz = context.MeasureString(text, f, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			// A measured height above 1.5 times the font height means the text took more than one
			// line, and that size is returned as it is.
			if (sz.Height > fontHeight * 1.5f)
				return sz;

			string pad = TextLineFormatCollection.Convert("", 12);
			SizeF maxSize = new SizeF(int.MaxValue, int.MaxValue);
			SizeF padSize = MeasureString(context, pad, f, maxSize);
			// The width comes from measuring the text between two pad strings and subtracting both
			// pad widths. If the result is not positive, a fifth of the font height is used
			// instead; with a font height of 20 that is 4.
			SizeF paddedSize = MeasureString(context, pad + text + pad, f, maxSize);
			float width;
			if (paddedSize.Width - 2f * padSize.Width > 0f)
				width = paddedSize.Width - 2f * padSize.Width;
			else
				width = fontHeight / 5f;
			return new SizeF(width, sz.Height);
		}

		StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);
		fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF textSize = context.MeasureString(text, f, layoutSize, fmt);
		bool appended = false;
		// A single-line result gets the pad string appended and the layout widened by one font
		// height, and is then measured again; appended records that this was done.
		if (textSize.Height < fontHeight * 1.5f)
		{
			text += TextLineFormatCollection.Convert("", 12);
			layoutSize.Width += fontHeight;
			textSize = context.MeasureString(text, f, layoutSize, fmt);
			appended = true;
		}

		int height = (int)Math.Ceiling(textSize.Height);
		// A zero height or a width under one pixel cannot be scanned, so the typographic size is
		// returned unchanged.
		if (height < 1)
			return textSize;
		if (textSize.Width < 1f)
			return textSize;

		// The scan bitmap is a tenth of the measured width, with a minimum of 10 pixels. A width
		// of 250 gives 25 columns, and a width of 60 gives 10.
		int length = (int)(textSize.Width * 0.1);
		if (length < 10)
			length = 10;
		Bitmap bmp = new Bitmap(length, height);
		Graphics g = Graphics.FromImage(bmp);
		// The width is rounded up to whole pixels. Drawing the text at x = length - strWidth puts
		// its right end inside the bitmap's columns.
		float strWidth = (int)Math.Ceiling(textSize.Width);
		if (appended)
		{
			g.Clear(Color.White);
			g.DrawString(text, f, Brushes.Black, length - strWidth, 0f, fmt);
			// Moves left one column at a time from the right edge and takes one pixel off strWidth
			// per column. Only the row at half the font height is sampled, and any pixel whose red
			// value is not 255 stops the scan.
			for (int i = length - 1; i >= 0; i--)
			{
				strWidth--;
				Color c = bmp.GetPixel(i, fontHeight / 2);
				if (c.R != 255)
					break;
			}
		}
		else
		{
			g.Clear(Color.White);
			RectangleF rect = new RectangleF(length - strWidth, 0f, strWidth, height);
			g.DrawString(text, f, Brushes.Black, rect, fmt);
			// Moves left one column at a time and checks every row. The first column with ink adds
			// back the pixel just taken off, so only the fully blank columns on the right are
			// removed.
			for (int i = length - 1; i >= 0; i--)
			{
				strWidth--;
				bool inked = false;
				for (int j = 0; j < height; j++)
				{
					Color c = bmp.GetPixel(i, j);
					if (c.R != 255)
					{
						inked = true;
						break;
					}
				}
				if (inked)
				{
					strWidth++;
					break;
				}
			}
		}
		bmp.Dispose();
		g.Dispose();

		// Returns the trimmed width with the ceiling of the measured height.
		return new SizeF(strWidth, height);
	}

	/// <summary>
	/// Places pieces left to right from the box's top left corner and starts a new line when a
	/// piece does not fit in the remaining width. Text that cannot fit even at the start of a line
	/// is split with SplitRegex. The split-off head is inserted before the run, and the run keeps
	/// its re-measured tail.
	/// </summary>
	private void ArrangeLines(ArrayList lines)
	{
		PointF drawPos = this._boundBox.Location;
		// Holds the tallest piece height on the current line so far. Single.MinValue means none is
		// recorded yet, and a line break then advances by _lineHeight or by the piece's own
		// height.
		float oldDrawPosY = Single.MinValue;

		for (int i = 0; i < lines.Count; i++)
		{
			TextRun currText = (TextRun)lines[i];
			float restWidth = this._boundBox.Right - drawPos.X;
			if (currText.Option == Border.Wrap)
			{
				// A Wrap piece takes the full box width on the current row, then moves the pen to
				// the next line's left edge.
				currText.Bound = new RectangleF(this._boundBox.X, drawPos.Y, this._boundBox.Width, currText.Size.Height);
				drawPos.X = this._boundBox.Location.X;
				drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? currText.Size.Height : oldDrawPosY);
				oldDrawPosY = Single.MinValue;
			}
			else if (currText.Option == Border.Space)
			{
				// A Space piece that fills or passes the remaining width is cut to that width and
				// forces a break. This keeps trailing spaces inside the box.
				if (currText.Size.Width < restWidth)
				{
					currText.Bound.Location = drawPos;
					currText.Bound.Size = currText.Size;
					drawPos.X += currText.Size.Width;
				}
				else
				{
					currText.Size.Width = restWidth;
					currText.Bound.Location = drawPos;
					currText.Bound.Size = currText.Size;
					drawPos.X = this._boundBox.X;
					drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
					oldDrawPosY = Single.MinValue;
				}
			}
			else if (currText.Option == Border.Text)
			{
				TextRun prevText = null;
				if (i > 0)
					prevText = (TextRun)lines[i - 1];

				// Text that follows a Space starts a word. The word's consecutive Text pieces are
				// summed as one group, so the word moves to a new line as a whole and is not
				// broken inside.
				if (prevText != null && prevText.Option == Border.Space)
				{
					if (currText.Size.Width <= restWidth)
					{
						float groupWidth = currText.Size.Width;
						int groupEnd = i + 1;
						TextRun groupText = null;
						// The summing stops at the first non-Text piece, or at the piece that
						// pushes the total past the remaining width.
						while (groupEnd < lines.Count)
						{
							groupText = (TextRun)lines[groupEnd];
							if (groupText.Option != Border.Text)
								break;
							groupWidth += groupText.Size.Width;
							if (groupWidth > restWidth)
								break;
							groupEnd++;
						}

						if (groupWidth < restWidth)
						{
							for (; i < groupEnd; i++)
							{
								groupText = (TextRun)lines[i];
								groupText.Bound.Location = drawPos;
								groupText.Bound.Size = groupText.Size;
								if (oldDrawPosY < groupText.Size.Height)
									oldDrawPosY = groupText.Size.Height;
								drawPos.X += groupText.Size.Width;
							}
							// Steps back one entry, because the for loop's own increment would
							// otherwise skip the piece after the group.
							i--;
						}
						else if (groupWidth == restWidth)
						{
							for (; i < groupEnd; i++)
							{
								groupText = (TextRun)lines[i];
								groupText.Bound.Location = drawPos;
								groupText.Bound.Size = groupText.Size;
								if (oldDrawPosY < groupText.Size.Height)
									oldDrawPosY = groupText.Size.Height;
								drawPos.X += groupText.Size.Width;
							}
							i--;
							// The group exactly fills the line, so the pen drops by the height of
							// the group's last piece.
							drawPos.Y += groupText.Size.Height;
							oldDrawPosY = Single.MinValue;
						}
						else if (restWidth != this._boundBox.Right - drawPos.X)
						{
							drawPos.X = this._boundBox.X;
							drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
							oldDrawPosY = Single.MinValue;
							i--;
						}
						else
						{
							while (i < groupEnd)
							{
								groupText = (TextRun)lines[i];
								restWidth -= groupText.Size.Width;
								if (restWidth < 0f)
								{
									if (drawPos.X != this._boundBox.X)
									{
										drawPos.X = this._boundBox.X;
										drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
										oldDrawPosY = Single.MinValue;
										break;
									}
									// A group that overflows at the very start of a line cannot
									// move down. Its overflowing piece is split against the full
									// box width instead.
									String[] strSpLine = SplitRegex(groupText.Text, this._boundBox.Width, groupText.Font);
									TextRun t2 = new TextRun(strSpLine[0], groupText.Font, groupText.Color, Border.Text);
									t2.Bound = new RectangleF(drawPos, new SizeF(restWidth, groupText.Size.Height));
									t2.Size = t2.Bound.Size;
									lines.Insert(i, t2);
									groupText.SetText(strSpLine[1]);
									groupText.Size = this.MeasureString(groupText.Text, groupText.Font);
									if (oldDrawPosY < groupText.Size.Height)
										oldDrawPosY = groupText.Size.Height;
									drawPos.X = this._boundBox.X;
									drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
									oldDrawPosY = Single.MinValue;
								}
								groupText.Bound.Location = drawPos;
								groupText.Bound.Size = groupText.Size;
								if (oldDrawPosY < groupText.Size.Height)
									oldDrawPosY = groupText.Size.Height;
								drawPos.X += groupText.Size.Width;
								i++;
							}
						}
					}
					else
					{
						// The first piece of the word is wider than the remaining width, so the
						// line breaks first. Its height is recorded before it is placed on the new
						// line.
						drawPos.X = this._boundBox.X;
						drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
						oldDrawPosY = currText.Size.Height;
						restWidth = this._boundBox.Right - drawPos.X;
						if (currText.Size.Width < restWidth)
						{
							currText.Bound.Location = drawPos;
							currText.Bound.Size = currText.Size;
							drawPos.X += currText.Size.Width;
						}
						else if (currText.Size.Width == restWidth)
						{
							currText.Bound.Location = drawPos;
							currText.Bound.Size = currText.Size;
							drawPos.X = this._boundBox.X;
							drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
							oldDrawPosY = Single.MinValue;
						}
						else
						{
							String[] strSpLine = SplitRegex(currText.Text, restWidth, currText.Font);
							TextRun t2 = new TextRun(strSpLine[0], currText.Font, currText.Color, Border.Text);
							t2.Bound = new RectangleF(drawPos, new SizeF(restWidth, currText.Size.Height));
							t2.Size = t2.Bound.Size;
							// After the head is inserted at i, the shortened run sits at i + 1, so
							// the next pass of the loop lays out the tail on the new line.
							lines.Insert(i, t2);
							currText.SetText(strSpLine[1]);
							currText.Size = this.MeasureString(currText.Text, currText.Font);
							if (oldDrawPosY < currText.Size.Height)
								oldDrawPosY = currText.Size.Height;
							drawPos.X = this._boundBox.X;
							drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
							oldDrawPosY = Single.MinValue;
						}
					}
				}
				else
				{
					// Text at the start of the list or after a Text or Wrap piece continues the
					// current line, with no grouping.
					if (currText.Size.Width < restWidth)
					{
						currText.Bound.Location = drawPos;
						currText.Bound.Size = currText.Size;
						if (oldDrawPosY < currText.Size.Height)
							oldDrawPosY = currText.Size.Height;
						drawPos.X += currText.Size.Width;
					}
					else if (currText.Size.Width == restWidth)
					{
						currText.Bound.Location = drawPos;
						currText.Bound.Size = currText.Size;
						if (oldDrawPosY < currText.Size.Height)
							oldDrawPosY = currText.Size.Height;
						drawPos.X += currText.Size.Width;
						// An exact fit advances both the pen's x and its y. The following piece
						// therefore begins one line lower, without its x being reset.
						drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
						oldDrawPosY = Single.MinValue;
					}
					else
					{
						String[] strSpLine = SplitRegex(currText.Text, restWidth, currText.Font);
						TextRun t2 = new TextRun(strSpLine[0], currText.Font, currText.Color, Border.Text);
						t2.Bound = new RectangleF(drawPos, new SizeF(restWidth, currText.Size.Height));
						t2.Size = t2.Bound.Size;
						lines.Insert(i, t2);
						currText.SetText(strSpLine[1]);
						currText.Size = this.MeasureString(currText.Text, currText.Font);
						if (oldDrawPosY < currText.Size.Height)
							oldDrawPosY = currText.Size.Height;
						drawPos.X = this._boundBox.X;
						drawPos.Y = drawPos.Y + (oldDrawPosY == Single.MinValue ? this._lineHeight : oldDrawPosY);
						oldDrawPosY = Single.MinValue;
					}
				}
			}
		}
	}

	private void AlignHorizontally(ArrayList lines, bool center)
	{
		int lineStart = 0;
		float lineY = float.MaxValue;
		float lineWidth = 0f;
		float offset;

		for (int i = 0; i < lines.Count; i++)
		{
			TextRun text = (TextRun)lines[i];
			if (text.Option == Border.Wrap)
				continue;

			// A larger Y than the previous piece means the pieces from lineStart up to i form a
			// finished line.
			if (text.Bound.Y > lineY)
			{
				// Walks back from the line's end and removes Space widths until it reaches a Text
				// piece, so trailing blanks do not count in the width.
				for (int j = i - 1; j > lineStart; j--)
				{
					TextRun tail = (TextRun)lines[j];
					if (tail.Option == Border.Text)
						break;
					if (tail.Option == Border.Space)
						lineWidth -= tail.Size.Width;
				}

				if (center)
					offset = (this._boundBox.Width - lineWidth) / 2f;
				else
					offset = this._boundBox.Width - lineWidth;

				for (int j = lineStart; j < i; j++)
				{
					TextRun run = (TextRun)lines[j];
					if (run.Option == Border.Text)
						run.Bound.X += offset;
				}

				lineWidth = 0f;
				lineStart = i;
			}

			lineWidth += text.Size.Width;
			lineY = text.Bound.Y;
		}

		// The last line never triggers the Y change, so it is measured and shifted here after the
		// loop.
		for (int j = lines.Count - 1; j > lineStart; j--)
		{
			TextRun tail = (TextRun)lines[j];
			if (tail.Option == Border.Text)
				break;
			if (tail.Option == Border.Space)
				lineWidth -= tail.Size.Width;
		}

		if (center)
			offset = (this._boundBox.Width - lineWidth) / 2f;
		else
			offset = this._boundBox.Width - lineWidth;

		for (int j = lineStart; j < lines.Count; j++)
		{
			TextRun run = (TextRun)lines[j];
			if (run.Option == Border.Text)
				run.Bound.X += offset;
		}
	}

	/// <summary>
	/// Walks the list backward and adds up the line heights. A line's height is the tallest Text
	/// piece on it, and a Wrap not followed by Text counts as one _lineHeight. The total is then
	/// offset by half of the free height or all of it. With a box 100 high and 40 of lines, Text
	/// moves down 30 centered or 60 far.
	/// </summary>
	private void AlignVertically(ArrayList lines, bool center)
	{
		float lineHeight = float.MinValue;
		float lineY = float.MinValue;
		float totalHeight = 0f;

		for (int i = lines.Count - 1; i >= 0; i--)
		{
			TextRun text = (TextRun)lines[i];
			if (text.Option == Border.Wrap)
			{
				// A Wrap at the very end of the list adds no height.
				if (i < lines.Count - 1)
				{
					if (((TextRun)lines[i + 1]).Option == Border.Text)
						totalHeight += lineHeight;
					else
						totalHeight += this._lineHeight;
				}
				lineHeight = float.MinValue;
				lineY = float.MinValue;
			}
			else if (text.Option == Border.Text)
			{
				// Walking backward, a smaller Y than the previous piece means a new line has
				// begun. The height of the line just finished is added to the total.
				if (text.Bound.Y < lineY)
				{
					totalHeight += lineHeight;
					lineHeight = float.MinValue;
				}
				lineY = text.Bound.Y;
				if (text.Size.Height > lineHeight)
					lineHeight = text.Size.Height;
			}
		}

		// Adds the topmost line, which no later break has counted.
		if (lineHeight != float.MinValue)
			totalHeight += lineHeight;

		float offset;
		if (center)
			offset = (this._boundBox.Height - totalHeight) / 2f;
		else
			offset = this._boundBox.Height - totalHeight;

		for (int i = lines.Count - 1; i >= 0; i--)
		{
			TextRun text = (TextRun)lines[i];
			if (text.Option == Border.Text)
				text.Bound.Y += offset;
		}
	}

	/// <summary>
	/// On each line with mixed piece heights, moves every Text piece but the tallest down by the
	/// tallest font's ascent minus the piece's ascent minus the tallest font's leading, times the
	/// height scale. Each ascent is the font height times cell ascent divided by em height. Lines
	/// whose pieces are all the same height are left alone.
	/// </summary>
	private void AlignBaselines(ArrayList lines)
	{
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lineY = float.MaxValue;
		TextRun tallest = null;

		for (int i = 0; i < lines.Count; i++)
		{
			TextRun text = (TextRun)lines[i];
			if (text.Option != Border.Text)
				continue;

			// Runs of a line are shifted only when the next line is found. Their shift therefore
			// does not change the Y values already used to find that line.
			if (text.Bound.Y > lineY)
			{
				if (minHeight != maxHeight)
				{
					Font font = tallest.Font;
					float fAscent = this.GetFontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					float fDescent = this.GetFontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					float fLineSpacing = this.GetFontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					float fLeading = fLineSpacing - fAscent - fDescent;
					for (int j = lineStart; j < i; j++)
					{
						TextRun run = (TextRun)lines[j];
						if (run.Option != Border.Text || run == tallest)
							continue;
						Font runFont = run.Font;
						float runHeight = this.GetFontHeight(runFont);
						float runAscent = runHeight * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
						run.Bound.Y += (fAscent - runAscent - fLeading) * this._fHeightScale;
					}
				}
				lineStart = i;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}

			lineY = text.Bound.Y;
			if (text.Size.Height < minHeight)
				minHeight = text.Size.Height;
			if (text.Size.Height > maxHeight)
			{
				maxHeight = text.Size.Height;
				tallest = text;
			}
		}

		// The last line is handled after the loop. It is skipped when its heights are uniform or
		// when no Text piece was seen.
		if (minHeight == maxHeight)
			return;
		if (minHeight == float.MaxValue)
			return;
		if (maxHeight == float.MinValue)
			return;
		if (tallest == null)
			return;

		Font lastFont = tallest.Font;
		float lastHeight = this.GetFontHeight(lastFont);
		float lastAscent = lastHeight * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastDescent = lastHeight * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastLineSpacing = lastHeight * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastLeading = lastLineSpacing - lastAscent - lastDescent;
		for (int j = lineStart; j < lines.Count; j++)
		{
			TextRun run = (TextRun)lines[j];
			if (run.Option != Border.Text || run == tallest)
				continue;
			Font runFont = run.Font;
			float runHeight = this.GetFontHeight(runFont);
			float runAscent = runHeight * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			run.Bound.Y += (lastAscent - runAscent - lastLeading) * this._fHeightScale;
		}
	}

	/// <summary>
	/// Line height of the font from the context metrics, rounded up to a whole number but returned
	/// as a float.
	/// </summary>
	private float GetFontHeight(Font font)
	{
		return (int)Math.Ceiling(this._igraph.Metrics.GetHeight(font));
	}
}
