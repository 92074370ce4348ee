/*
 * Lays out a list of styled text runs inside a rectangle and draws them through a RenderContext2.
 * RenderRuns first splits the runs into Text, Separator and LineBreak pieces and measures each one
 * (SplitRuns). It then gives every piece a position by flowing left to right with optional
 * wrapping (LayoutLines), shifts whole lines for horizontal and vertical alignment, and finally
 * moves mixed-size runs onto a common baseline. Positions are stored in each run's Bounds and
 * sizes in its Extent, so each pass reads what the pass before it wrote, and the order of the
 * passes matters. The context field is assigned at the start of RenderRuns, and every measurement
 * depends on it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// Lays out and paints the runs of a shape's text in its box (named LabelPainter3: LabelPainter is the
/// chart label helper of LabelPainter.2.cs ... LabelPainter.22.cs).
/// </summary>
internal class LabelPainter3 {
	/// <summary>
	/// Set by RenderRuns; MeasureRun and GetFontPixelSize read it, so they only work once a render
	/// call has started.
	/// </summary>
	private RenderContext2 context;
	private System.Drawing.RectangleF bounds;
	private NodeList alignment;
	private	System.Drawing.Font font;
	/// <summary>
	/// Height of "M" in the base font times scaleY, recomputed on each render; it is the row
	/// advance when no run has set a row height, and the height of an empty line in
	/// AlignVertically.
	/// </summary>
	private float lineHeight;
	/// <summary>
	/// Every width measured in SplitRuns is multiplied by scaleX and every height by scaleY;
	/// ShiftToBaseline also multiplies its shift by scaleY.
	/// </summary>
	private float scaleX = 1f;
	private float scaleY = 1f;
	/// <summary>
	/// Runs from the style; SplitRuns and LayoutLines insert and remove entries in this list in
	/// place, and layout writes positions back into each run.
	/// </summary>
	private	System.Collections.ArrayList	runs;
	/// <summary>
	/// When false, LayoutLines places runs one after another on a row, and only LineBreak runs
	/// start a new row.
	/// </summary>
	internal bool WrapText = true;
	internal Level2 Overflow;
	internal Level2 HorizontalOverflow = Level2.Modern;
	
	/// <summary>
	/// Uses a scale of 1 on both axes.
	/// </summary>
	public	LabelPainter3(System.Drawing.RectangleF bounds, NodeList alignment, ShapeStyle5 style) : this(bounds, alignment, style, 1f, 1f) {
	}


	public	LabelPainter3(System.Drawing.RectangleF bounds, NodeList alignment, ShapeStyle5 style, float scaleX, float scaleY) {
		this.bounds = bounds;
		this.alignment = alignment;
		runs = style.GetTextRuns();
		font = style.GetFont();
		WrapText = style.WrapText;
		HorizontalOverflow = style.HorizontalOverflow;
		Overflow = style.Overflow;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	/// <summary>
	/// Always clips to the box.
	/// </summary>
	public	void	Render(RenderContext2 context) {
		RenderRuns(context, true);
	}

	/// <summary>RenderRuns under the name the label layout calls.</summary>
	internal void Paint(RenderContext2 context, bool clip) {
		RenderRuns(context, clip);
	}

	/// <summary>
	/// Returns without drawing when the box has no area or there are no runs. Every alignment
	/// combination runs LayoutLines first and AlignBaselines last. AlignHorizontally and
	/// AlignVertically find lines by comparing run Y values, and AlignBaselines makes those values
	/// unequal within a line. Near vertical alignment keeps rows at the top, Far moves them to the
	/// bottom, and any other value centres them; horizontal alignment is chosen the same way.
	/// </summary>
	public	void	RenderRuns(RenderContext2 context, bool clip) {
		this.context		= context;
		// The measured height of "M" becomes the default row advance.
		float height		= this.context.MeasureString("M", font).Height * scaleY;
		lineHeight			= height;

		if (HasArea()) {
			if (runs == null || runs.Count <= 0) {
				return;
			}

			SplitRuns(runs);
			switch (alignment.GetVerticalAlignment())
			{
			    case StringAlignment.Near:
				    switch (alignment.GetHorizontalAlignment())
				    {
					    case StringAlignment.Near:
						    LayoutLines(runs);
						    AlignBaselines(runs);
						    break;
					    case StringAlignment.Center:
						    LayoutLines(runs);
						    AlignHorizontally(runs, true);
						    AlignBaselines(runs);
						    break;
					    default:
						    LayoutLines(runs);
						    AlignHorizontally(runs, false);
						    AlignBaselines(runs);
						    break;
				    }
				    break;
			    case StringAlignment.Far:
				    switch (alignment.GetHorizontalAlignment())
				    {
					    case StringAlignment.Near:
						    LayoutLines(runs);
						    AlignVertically(runs, false);
						    AlignBaselines(runs);
						    break;
					    case StringAlignment.Center:
						    LayoutLines(runs);
						    AlignHorizontally(runs, true);
						    AlignVertically(runs, false);
						    AlignBaselines(runs);
						    break;
					    default:
						    LayoutLines(runs);
						    AlignHorizontally(runs, false);
						    AlignVertically(runs, false);
						    AlignBaselines(runs);
						    break;
				    }
				    break;
			    default:
				    switch (alignment.GetHorizontalAlignment())
				    {
					    case StringAlignment.Near:
						    LayoutLines(runs);
						    AlignVertically(runs, true);
						    AlignBaselines(runs);
						    break;
					    case StringAlignment.Center:
						    LayoutLines(runs);
						    AlignHorizontally(runs, true);
						    AlignVertically(runs, true);
						    AlignBaselines(runs);
						    break;
					    default:
						    LayoutLines(runs);
						    AlignHorizontally(runs, false);
						    AlignVertically(runs, true);
						    AlignBaselines(runs);
						    break;
				    }
				    break;
			}
			// The clip box is the text box moved 4 units left with the same width, so its right
			// edge also moves left by 4.
			RectangleF layoutRectangle = new RectangleF(this.bounds.X - 4,this.bounds.Y,this.bounds.Width,this.bounds.Height);
			if (clip)
				this.context.SetClip(layoutRectangle);
			System.Collections.IEnumerator enumerator = this.runs.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TextRun4 run = (TextRun4) enumerator.Current;
					// Only Text runs are drawn; separators and line breaks contribute only through
					// the positions they gave other runs.
					if (run.Kind != RunKind2.Text)
						continue;
					Font runFont = run.GetFont();
					int pixelSize = GetFontPixelSize(runFont);
					// pixelSize and the family metrics are all ints, so this is integer arithmetic
					// and truncates: pixel size 20, cell ascent 1850 and em height 2000 give 37000
					// / 2000 = 18, not 18.5.
					float ascent = pixelSize * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
					float descent = pixelSize * runFont.FontFamily.GetCellDescent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
					float spacing = pixelSize * runFont.FontFamily.GetLineSpacing(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
					// Moves the run left by the font's leading, that is, line spacing minus ascent
					// and descent.
					run.Bounds.X -= spacing - ascent - descent;
					// GenericTypographic drops the default padding GDI+ adds around glyphs, so
					// text starts at the run's location.
					StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
					this.context.DrawString(run.GetText(), run.GetFont(), new SolidBrush(run.GetColor()), run.Bounds.Location, stringFormat);
				}
			}
			finally
			{
				if (enumerator is IDisposable)
					(enumerator as IDisposable).Dispose();
			}
			// The clip is reset even when clip is false.
			this.context.ResetClip();

		}
	}

	private bool HasArea() {
		if (bounds.Height <= 0 || bounds.Width <= 0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Makes three passes over the list. The first breaks each run at matches of the first pattern
	/// into Text runs with LineBreak runs between them. The second cuts runs at each match of the
	/// second pattern into Text and Separator runs. The third stores a scaled size in every run's
	/// Extent. Each split inserts the pieces before the original run, then removes the original and
	/// adjusts the index so the loop carries on after the pieces.
	/// </summary>
	private void SplitRuns(ArrayList runs) {
		TextRun4 resultSlice;
		Regex regex	= new Regex("\u4e00-\u9fa5");
		for (int index1 = 0; index1 < runs.Count; ++index1) {
			TextRun4 run = (TextRun4) runs[index1];
			string[] strArray = regex.Split(run.GetText());
			// Runs with no match are left untouched.
			if (strArray.Length <= 1)
				continue;
			for (int index2 = 0; index2 < strArray.Length; ++index2) {
				// Empty pieces produce no Text run, but a LineBreak still goes between every pair
				// of pieces: pieces "A", "" and "B" yield A, LineBreak, LineBreak, B.
				if (strArray[index2] != "") {
					resultSlice = new TextRun4(strArray[index2], run.GetFont(), run.GetColor(), RunKind2.Text);
					resultSlice.FontSize = run.FontSize;
					runs.Insert(index1, resultSlice);
					++index1;
				}
				if (index2 != strArray.Length - 1) {
					resultSlice = new TextRun4("", run.GetFont(), run.GetColor(), RunKind2.LineBreak);
					resultSlice.FontSize = run.FontSize;
					runs.Insert(index1, resultSlice);
					++index1;
				}
			}
			// index1 now points at the original run, which follows its pieces; removing it and
			// stepping back makes the loop's increment land on the next unprocessed run.
			runs.RemoveAt(index1);
			--index1;
		}

		Regex regex2 = new Regex("[\x21-\x2f\x3a-\x40\x5b-\x60\x7b-\x7e\u3000-\u301f\uff01-\uff01f]");

		for (int runIndex = 0; runIndex < runs.Count; ++runIndex) {
			TextRun4 run2 = (TextRun4) runs[runIndex];
			MatchCollection matchCollection = regex2.Matches(run2.GetText());
			if (matchCollection.Count <= 0)
				continue;

			int start = 0;
			for (int matchIndex = 0; matchIndex < matchCollection.Count; ++matchIndex) {
				Match match = matchCollection[matchIndex];
				// Text before the match, if any, becomes a Text run.
				if (match.Index > start) {
					resultSlice = new TextRun4(run2.GetText().Substring(start, match.Index - start), run2.GetFont(), run2.GetColor(), RunKind2.Text);
					resultSlice.FontSize = run2.FontSize;
					runs.Insert(runIndex, resultSlice);
					++runIndex;
				}
				resultSlice = new TextRun4(match.Value, run2.GetFont(), run2.GetColor(), RunKind2.Separator);
				resultSlice.FontSize = run2.FontSize;
				// The matched text is inserted as one Separator run per character.
				if (resultSlice.GetText().Contains("")) {
					for (int charIndex = 0; charIndex < resultSlice.GetText().Length; ++charIndex) {
						runs.Insert(runIndex, new TextRun4(Convert.ToString(resultSlice.GetText()[charIndex]), run2.GetFont(), run2.GetColor(), RunKind2.Separator));
						++runIndex;
					}
				} else {
					runs.Insert(runIndex, resultSlice);
					++runIndex;
				}
				start = match.Index + match.Value.Length;
				// Text after the last match becomes a final Text run; nothing is added when the
				// match ends the text.
				if (matchIndex == matchCollection.Count - 1 && start <= run2.GetText().Length - 1) {
					resultSlice = new TextRun4(run2.GetText().Substring(start, run2.GetText().Length - start), run2.GetFont(), run2.GetColor(), RunKind2.Text);
					resultSlice.FontSize = run2.FontSize;
					runs.Insert(runIndex, resultSlice);
					++runIndex;
				}
			}
			runs.RemoveAt(runIndex);
			--runIndex;
		}

		for (int index = 0; index < runs.Count; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			// LineBreak runs and non-empty separators take their height from measuring an empty
			// string; a separator's width is then replaced by the width of its own text.
			if (run.Kind == RunKind2.LineBreak || (run.Kind == RunKind2.Separator && run.GetText() != "")) {
				SizeF size = MeasureRun("", run.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				if (run.Kind == RunKind2.Separator && run.GetText() != "") {
					SizeF textSize = MeasureRun(run.GetText(), run.GetFont());
					size.Width = textSize.Width * scaleX;
				}
				run.Extent = size;
			} else if (run.Kind == RunKind2.Separator && run.GetText() == "") {
				// An empty Separator gets the width that takes the text behind it to the next
				// multiple of 96. That text runs back to the previous empty run or LineBreak. With
				// 130 scaled units of text, 130 % 96 = 34 and the width is 62; at exactly 192 the
				// width is a full 96, not 0.
				string lineText = "";
				for (int previousIndex = index - 1; previousIndex >= 0; --previousIndex) {
					TextRun4 previous = (TextRun4) runs[previousIndex];
					if (previous.GetText() == "" || previous.Kind == RunKind2.LineBreak)
						break;
					lineText += previous.GetText();
				}
				SizeF size = MeasureRun(lineText, run.GetFont());
				size.Width *= scaleX;
				size.Width = 96f - size.Width % 96f;
				size.Height *= scaleY;
				run.Extent = size;
			} else {
				// All other runs are measured from their own text and scaled.
				SizeF size = MeasureRun(run.GetText(), run.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				run.Extent = size;
			}
		}
	}

	/// <summary>
	/// Returns the longest prefix of text whose measured width stays within width, plus the
	/// remainder, measuring one prefix longer at each step. If "abc" fits but "abcd" does not,
	/// "abcdef" gives "abc" and "def". If even the first character is too wide, the head is empty
	/// and the tail is the whole text. One-character text is returned whole without measuring.
	/// </summary>
	private string[] SplitToFit(string text, float width, System.Drawing.Font font) {
		if (text == null || text.Length < 1) {
			return new string[2] {
				"",
				""
			};
		}
		if (text.Length == 1) {
			return new string[2] {
				text,
				""
			};
		}
		string[] dataResult = new string[2];
		for (int count = 1; count <= text.Length; ++count) {
			System.Drawing.SizeF size = this.MeasureRun(text.Substring(0, count), font);
			if (size.Width > width) {
				dataResult[0] = text.Substring(0, count - 1);
				dataResult[1] = text.Substring(count - 1, text.Length - dataResult[0].Length);
				break;
			}
		}
		return dataResult;
	}

	private System.Drawing.SizeF	MeasureRun(string text, System.Drawing.Font font) {
		// The size comes back unscaled; callers apply scaleX and scaleY themselves.
		return LabelLayout3.MeasureText(this.context, text, font, new System.Drawing.SizeF(2147483647f, 2147483647f));
	}

	/// <summary>
	/// Flows runs from the box's top-left corner and writes each run's Bounds. position is the pen,
	/// and rowHeight is the tallest run on the current row; float.MinValue means none yet, so a new
	/// row then advances by lineHeight or by the break's own height. Split runs are inserted during
	/// the loop. Inner loops that place several runs step index back by one, so the outer ++index
	/// lands on the first unplaced run.
	/// </summary>
	private void	LayoutLines(ArrayList runs) {
		PointF position = bounds.Location;
		float rowHeight = float.MinValue;
		for (int index = 0; index < runs.Count; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			float available = bounds.Right - position.X;
			// A LineBreak spans the full width of its row, then moves the pen to the start of the
			// next row; with WrapText off it also falls into the next branch and is placed again
			// at the new pen.
			if (run.Kind == RunKind2.LineBreak) {
				run.Bounds = new RectangleF(bounds.X, position.Y, bounds.Width, run.Extent.Height);
				position.X = bounds.Location.X;
				position.Y += rowHeight == float.MinValue ? run.Extent.Height : rowHeight;
				rowHeight = float.MinValue;
			}
			if (!WrapText) {
				run.Bounds.Location = position;
				run.Bounds.Size = run.Extent;
				position.X += run.Extent.Width;
			} else if (run.Kind == RunKind2.Separator) {
				// A separator that fits goes on the row; one that does not is cut to the remaining
				// width and ends the row.
				if (run.Extent.Width < available) {
					run.Bounds.Location = position;
					run.Bounds.Size = run.Extent;
					position.X += run.Extent.Width;
					if (rowHeight < run.Extent.Height)
						rowHeight = run.Extent.Height;
				} else {
					run.Extent.Width = available;
					run.Bounds.Location = position;
					run.Bounds.Size = run.Extent;
					position.X = bounds.X;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				}
			} else if (run.Kind == RunKind2.Text) {
				TextRun4 previous = null;
				TextRun4 next = null;
				if (index > 0)
					previous = (TextRun4) runs[index - 1];
				if (index + 1 < runs.Count)
					next = (TextRun4) runs[index + 1];
				// Text after a separator starts a word. Following Text runs join it until one is
				// not Text, starts with a character IsCjk accepts, or makes the word wider than
				// the remaining row width. end is one past the last run that joined.
				if (previous != null && previous.Kind == RunKind2.Separator) {
					if (run.Extent.Width <= available) {
						float wordWidth = run.Extent.Width;
						int end = index + 1;
						while (end < runs.Count) {
							next = (TextRun4) runs[end];
							if (next.Kind != RunKind2.Text || IsCjk(next.GetText()))
								break;
							wordWidth += next.Extent.Width;
							if (wordWidth > available)
								break;
							++end;
						}
						// The whole word fits, so its runs are placed side by side.
						if (wordWidth < available) {
							for (; index < end; ++index) {
								next = (TextRun4) runs[index];
								next.Bounds.Location = position;
								next.Bounds.Size = next.Extent;
								if (rowHeight < next.Extent.Height)
									rowHeight = next.Extent.Height;
								position.X += next.Extent.Width;
							}
							--index;
						} else if (wordWidth == available) {
							for (; index < end; ++index) {
								next = (TextRun4) runs[index];
								next.Bounds.Location = position;
								next.Bounds.Size = next.Extent;
								if (rowHeight < next.Extent.Height)
									rowHeight = next.Extent.Height;
								position.X += next.Extent.Width;
							}
							--index;
							position.Y += next.Extent.Height;
							rowHeight = float.MinValue;
						} else if (position.X != bounds.X) {
							position.X = bounds.X;
							position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
							rowHeight = float.MinValue;
							--index;
						} else {
							// The word is too wide even on an empty row. Its runs are placed one
							// by one, and the run that overflows is split with SplitToFit against
							// the full box width. The head is inserted before it and the rest
							// continues on the next row.
							for (; index < end; ++index) {
								next = (TextRun4) runs[index];
								available -= next.Extent.Width;
								if (available < 0f) {
									if (position.X != bounds.X) {
										position.X = bounds.X;
										position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
										rowHeight = float.MinValue;
										break;
									}
									string[] parts = SplitToFit(next.GetText(), bounds.Width, next.GetFont());
									TextRun4 head = new TextRun4(parts[0], next.GetFont(), next.GetColor(), RunKind2.Text);
									head.Bounds = new RectangleF(position, new SizeF(available, next.Extent.Height));
									head.Extent = head.Bounds.Size;
									runs.Insert(index, head);
									next.SetText(parts[1]);
									next.Extent = MeasureRun(next.GetText(), next.GetFont());
									if (rowHeight < next.Extent.Height)
										rowHeight = next.Extent.Height;
									position.X = bounds.X;
									position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
									rowHeight = float.MinValue;
								}
								next.Bounds.Location = position;
								next.Bounds.Size = next.Extent;
								if (rowHeight < next.Extent.Height)
									rowHeight = next.Extent.Height;
								position.X += next.Extent.Width;
							}
						}
					} else {
						// The run is wider than the space left: move to a new row and place it
						// there; if it still does not fit, move down again so the next run starts
						// below it.
						position.X = bounds.X;
						position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
						rowHeight = run.Extent.Height;
						available = bounds.Right - position.X;
						run.Bounds.Location = position;
						run.Bounds.Size = run.Extent;
						if (run.Extent.Width < available) {
							position.X += run.Extent.Width;
						} else {
							position.X = bounds.X;
							position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
							rowHeight = float.MinValue;
						}
					}
				} else if (run.Extent.Width < available) {
					// A Text run that fits and does not follow a separator. A FontSize above -1
					// fixes the row height at 1.5 times that size and caps the run's height:
					// FontSize 10 gives 15, so an Extent height of 18 becomes 15.
					run.Bounds.Location = position;
					if (run.FontSize > -1f) {
						rowHeight = run.FontSize * 1.5f;
						if (rowHeight < run.Extent.Height)
							run.Extent.Height = rowHeight;
					} else if (rowHeight < run.Extent.Height) {
						rowHeight = run.Extent.Height;
					}
					run.Bounds.Size = run.Extent;
					// The pen advances only if this run plus the first character of the next run
					// still fits before the right edge; otherwise the row ends here, advancing by
					// this run's height.
					if (next == null) {
						position.X += run.Extent.Width;
					} else if (next.GetText().Length > 0) {
						SizeF firstChar = MeasureRun(next.GetText().Substring(0, 1), run.GetFont());
						if (position.X + firstChar.Width + run.Extent.Width < bounds.Right) {
							position.X += run.Extent.Width;
						} else {
							position.X = bounds.Location.X;
							position.Y += run.Extent.Height;
						}
					}
				} else if (run.Extent.Width == available) {
					// The run exactly fills the row, so the next run starts on a new row.
					run.Bounds.Location = position;
					run.Bounds.Size = run.Extent;
					if (rowHeight < run.Extent.Height)
						rowHeight = run.Extent.Height;
					position.X += run.Extent.Width;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				} else {
					// Too wide for the space left. The part that fits is inserted at index with
					// the remaining width, which moves the shortened run to index + 1, where the
					// loop's next step lays it out on the new row.
					string[] parts = SplitToFit(run.GetText(), available, run.GetFont());
					TextRun4 head = new TextRun4(parts[0], run.GetFont(), run.GetColor(), RunKind2.Text);
					head.Bounds = new RectangleF(position, new SizeF(available, run.Extent.Height));
					head.Extent = head.Bounds.Size;
					head.FontSize = run.FontSize;
					runs.Insert(index, head);
					run.SetText(parts[1]);
					run.Extent = MeasureRun(run.GetText(), run.GetFont());
					if (run.FontSize > -1f) {
						rowHeight = run.FontSize * 1.5f;
						if (rowHeight < run.Extent.Height)
							run.Extent.Height = rowHeight;
					} else if (rowHeight < run.Extent.Height) {
						rowHeight = run.Extent.Height;
					}
					position.X = bounds.X;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				}
			}
		}
	}

	/// <summary>
	/// Walks the non-LineBreak runs and treats a run whose top is below the previous run's top as
	/// the start of a new line. It sums each line's run widths before passing the line to
	/// OffsetLine. It has to run before AlignBaselines, which gives runs in one line different Y
	/// values.
	/// </summary>
	private void	AlignHorizontally(ArrayList runs, bool center) {
		int lineStart = 0;
		float lineY = float.MaxValue;
		float lineWidth = 0.0f;
		for (int index = 0; index < runs.Count; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind == RunKind2.LineBreak)
				continue;
			if (run.Bounds.Y > lineY) {
				OffsetLine(runs, lineStart, index, lineWidth, center);
				lineWidth = 0f;
				lineStart = index;
			}
			lineWidth += run.Extent.Width;
			lineY = run.Bounds.Y;
		}
		OffsetLine(runs, lineStart, runs.Count, lineWidth, center);
	}

	/// <summary>
	/// Trailing Separator runs, found by scanning back from the end until a Text run without
	/// reaching start, are taken out of the width; only Text runs are moved. For a box 200 wide and
	/// a line of 120 ending in a separator 10 wide, the width is 110, so the centred offset is 45
	/// and the right offset is 90.
	/// </summary>
	private void	OffsetLine(ArrayList runs, int start, int end, float width, bool center) {
		for (int index = end - 1; index > start; --index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind == RunKind2.Text)
				break;
			if (run.Kind == RunKind2.Separator)
				width -= run.Extent.Width;
		}
		float offset = center ? (bounds.Width - width) / 2f : bounds.Width - width;
		for (int index = start; index < end; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind == RunKind2.Text)
				run.Bounds.X += offset;
		}
	}

	/// <summary>
	/// Groups Text runs into lines by Y and shifts a line only when its runs' heights differ, using
	/// the tallest run of that line as the reference; lines whose runs share one height are left
	/// alone.
	/// </summary>
	private void	AlignBaselines(ArrayList runs) {
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lineY = float.MaxValue;
		TextRun4 tallest = null;
		for (int index = 0; index < runs.Count; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind != RunKind2.Text)
				continue;
			if (run.Bounds.Y > lineY) {
				if (minHeight != maxHeight)
					ShiftToBaseline(runs, lineStart, index, tallest);
				lineStart = index;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}
			lineY = run.Bounds.Y;
			if (run.Extent.Height < minHeight)
				minHeight = run.Extent.Height;
			if (run.Extent.Height > maxHeight) {
				maxHeight = run.Extent.Height;
				tallest = run;
			}
		}
		// Handles the last line after the loop; the extra checks skip the case where there is no
		// Text run at all.
		if (minHeight != maxHeight && minHeight != float.MaxValue && maxHeight != float.MinValue && tallest != null)
			ShiftToBaseline(runs, lineStart, runs.Count, tallest);
	}

	/// <summary>
	/// Moves every other Text run in the range down by the tallest font's ascent minus the run's
	/// own ascent minus the tallest font's leading, times scaleY. With a tallest ascent of 18 and
	/// leading of 2, a run with ascent 9 moves by 7 at scale 1. pixelSize is a float here, so these
	/// metrics are not truncated.
	/// </summary>
	private void	ShiftToBaseline(ArrayList runs, int start, int end, TextRun4 tallest) {
		Font tallestFont = tallest.GetFont();
		float pixelSize = GetFontPixelSize(tallestFont);
		float ascent = pixelSize * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
		float descent = pixelSize * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
		float spacing = pixelSize * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
		float leading = spacing - ascent - descent;
		for (int index = start; index < end; ++index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind != RunKind2.Text || run == tallest)
				continue;
			Font runFont = run.GetFont();
			float runPixelSize = GetFontPixelSize(runFont);
			float runAscent = runPixelSize * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			run.Bounds.Y += (ascent - runAscent - leading) * scaleY;
		}
	}

	/// <summary>
	/// Sums row heights walking backwards. A Text run higher than the one after it starts a new
	/// row, and a LineBreak closes the current row: it adds that row's height if Text follows the
	/// break, or lineHeight for an empty line. Every Text run then moves by half the leftover
	/// height when centred, or all of it otherwise. For a box 100 high with rows totalling 40, that
	/// is 30 or 60.
	/// </summary>
	private void	AlignVertically(ArrayList runs, bool center) {
		float rowHeight = float.MinValue;
		float rowY = float.MinValue;
		float totalHeight = 0.0f;
		for (int index = runs.Count - 1; index >= 0; --index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind == RunKind2.LineBreak) {
				if (index < runs.Count - 1) {
					if (((TextRun4) runs[index + 1]).Kind == RunKind2.Text)
						totalHeight += rowHeight;
					else
						totalHeight += lineHeight;
				}
				rowHeight = float.MinValue;
				rowY = float.MinValue;
			} else if (run.Kind == RunKind2.Text) {
				if (run.Bounds.Y < rowY) {
					totalHeight += rowHeight;
					rowHeight = float.MinValue;
				}
				rowY = run.Bounds.Y;
				if (run.Extent.Height > rowHeight)
					rowHeight = run.Extent.Height;
			}
		}
		if (rowHeight != float.MinValue)
			totalHeight += rowHeight;
		float offset = center ? (bounds.Height - totalHeight) / 2f : bounds.Height - totalHeight;
		for (int index = runs.Count - 1; index >= 0; --index) {
			TextRun4 run = (TextRun4) runs[index];
			if (run.Kind == RunKind2.Text)
				run.Bounds.Y += offset;
		}
	}

	/// <summary>
	/// The context's converter gives the font's pixel size, which LabelLayout3.RoundUp turns into
	/// an int.
	/// </summary>
	private int GetFontPixelSize(System.Drawing.Font font) {
		return LabelLayout3.RoundUp(this.context.GetConverter().ToPixelSize(font));
	}

	/// <summary>
	/// Looks only at the first character; an empty string makes text[0] throw.
	/// </summary>
	private bool IsCjk(string text) {
		return text[0] >= 19968 && text[0] <= 40869;
	}
}
