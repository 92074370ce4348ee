/*
 * Lays out and draws a list of TextRun objects inside a rectangle. Render first breaks the
 * caller's runs into Text, LineBreak and Tab pieces and gives each a scaled Size (SplitRuns). It
 * then places them line by line with wrapping (WrapRuns), shifts them for the horizontal and
 * vertical alignment taken from the TextFormat, lines up mixed font sizes on a common baseline,
 * and draws each Text run clipped to the rectangle. Every pass edits the same ArrayList in place
 * and passes layout on through each run's Size and Bounds; later passes find lines only by
 * comparing Bounds.Y values. The drawing context is stored by Render and used by all measuring, so
 * nothing can be measured before Render has set it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class TextCellLayout
{
	/// <summary>
	/// Layout rectangle: its left edge is where every wrapped line restarts, and its width and
	/// height set the wrapping limit and the alignment offsets.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Assigned only in Render; Measure and GetPixelSize read it.
	/// </summary>
	private ShapeContext context;

	private TextFormat format;

	private Font font;

	/// <summary>
	/// Height of a space in the layout font times scaleY, used to advance a line that has no run
	/// height recorded yet.
	/// </summary>
	private float lineHeight;

	/// <summary>
	/// Multiplier applied to measured widths in SplitRuns.
	/// </summary>
	private float scaleX;

	/// <summary>
	/// Multiplier applied to measured heights and to baseline shifts.
	/// </summary>
	private float scaleY;

	/// <summary>
	/// The caller's list, changed in place: runs are inserted and removed, and Size and Bounds are
	/// written on each one.
	/// </summary>
	private ArrayList runs;

	/// <summary>
	/// Uses a scale of 1 in both directions.
	/// </summary>
	public TextCellLayout(RectangleF _rect, TextFormat _format, ArrayList _lines, Font _fnt)
		: this(_rect, _format, _lines, _fnt, 1f, 1f)
	{
	}

	public TextCellLayout(RectangleF _rect, TextFormat _format, ArrayList _lines, Font _fnt, float _scaleX, float _scaleY)
	{
		bounds = _rect;
		format = _format;
		runs = _lines;
		font = _fnt;
		scaleX = _scaleX;
		scaleY = _scaleY;
	}

	public void Render(ShapeContext _g)
	{
		context = _g;
		// Measured before the empty check, so lineHeight is set even when nothing is drawn.
		SizeF sizeF = context.MeasureString(" ", font);
		lineHeight = sizeF.Height * scaleY;
		// Nothing is laid out for a zero or negative width or height, or for a null or empty run
		// list.
		if (!HasArea() || runs == null || runs.Count <= 0)
		{
			return;
		}
		SplitRuns(runs);
		StringAlignment alignment = format.GetAlignment();
		StringAlignment lineAlignment = format.GetLineAlignment();
		// Wrapping needs the Sizes from SplitRuns, and the alignment passes must follow it because
		// they group runs into lines by Bounds.Y.
		WrapRuns(runs);
		if (alignment != StringAlignment.Near)
		{
			AlignHorizontally(runs, alignment == StringAlignment.Center);
		}
		if (lineAlignment != StringAlignment.Near)
		{
			// Center passes true and Far passes false, so Far places the text block against the
			// bottom edge.
			AlignVertically(runs, lineAlignment != StringAlignment.Far);
		}
		AlignBaselines(runs);
		// The clip starts 4 units left of the rectangle but keeps its width, so its right edge
		// also sits 4 units further left.
		RectangleF rect2 = new RectangleF(bounds.X - 4f, bounds.Y, bounds.Width, bounds.Height);
		context.SetClip(rect2);
		foreach (TextRun current in runs)
		{
			if (current.Kind != RunKind.Text)
			{
				continue;
			}
			Font runFont = current.GetFont();
			int num = GetPixelSize(runFont);
			// Font design units become pixels through their ratio to the em height; for example,
			// an ascent of 1600 in a 2048 em at 16 pixels gives 12.5.
			float num2 = num * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			float num3 = num * runFont.FontFamily.GetCellDescent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			float num4 = num * runFont.FontFamily.GetLineSpacing(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			// Moves the run left by the font's leading, its line spacing minus ascent and descent.
			current.Bounds.X -= num4 - num2 - num3;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			context.DrawString(current.GetText(), runFont, new SolidBrush(current.GetColor()), current.Bounds.Location, stringFormat);
		}
		context.ResetClip();
	}

	private bool HasArea()
	{
		if (!(bounds.Height <= 0f))
		{
			return !(bounds.Width <= 0f);
		}
		return false;
	}

	/// <summary>
	/// Makes three passes over the list: split runs at the first pattern into Text pieces separated
	/// by LineBreak runs, split Text at the second pattern's matches into Tab runs, then measure
	/// every run.
	/// </summary>
	private void SplitRuns(ArrayList _lines)
	{
		Regex regex = new Regex("");
		for (int i = 0; i < _lines.Count; i++)
		{
			TextRun run = (TextRun)_lines[i];
			string[] array = regex.Split(run.GetText());
			// A run with no split point stays as it is; otherwise its pieces go in before it, with
			// i stepped past each one.
			if (array.Length <= 1)
			{
				continue;
			}
			for (int num2 = 0; num2 < array.Length; num2++)
			{
				if (array[num2] != "")
				{
					_lines.Insert(i, new TextRun(array[num2], run.GetFont(), run.GetColor(), RunKind.Text));
					i++;
				}
				if (num2 != array.Length - 1)
				{
					_lines.Insert(i, new TextRun("", run.GetFont(), run.GetColor(), RunKind.LineBreak));
					i++;
				}
			}
			// i now points at the original run, which sits after its pieces; removing it and
			// stepping back makes the next iteration see the run that followed it. Three pieces,
			// for example, give up to three Text runs with two LineBreak runs between them.
			_lines.RemoveAt(i);
			i--;
		}
		Regex regex2 = new Regex("");
		for (int index = 0; index < _lines.Count; index++)
		{
			TextRun run2 = (TextRun)_lines[index];
			MatchCollection matchCollection = regex2.Matches(run2.GetText());
			if (matchCollection.Count <= 0)
			{
				continue;
			}
			// startIndex marks the end of the previous match, so text between matches and after
			// the last one becomes Text runs and each match becomes a Tab run holding the matched
			// text.
			int startIndex = 0;
			for (int num3 = 0; num3 < matchCollection.Count; num3++)
			{
				if (matchCollection[num3].Index > startIndex)
				{
					string text3 = run2.GetText().Substring(startIndex, matchCollection[num3].Index - startIndex);
					_lines.Insert(index, new TextRun(text3, run2.GetFont(), run2.GetColor(), RunKind.Text));
					index++;
				}
				_lines.Insert(index, new TextRun(matchCollection[num3].Value, run2.GetFont(), run2.GetColor(), RunKind.Tab));
				index++;
				startIndex = matchCollection[num3].Index + matchCollection[num3].Value.Length;
				if (num3 == matchCollection.Count - 1 && startIndex <= run2.GetText().Length - 1)
				{
					string text5 = run2.GetText().Substring(startIndex, run2.GetText().Length - startIndex);
					_lines.Insert(index, new TextRun(text5, run2.GetFont(), run2.GetColor(), RunKind.Text));
					index++;
				}
			}
			_lines.RemoveAt(index);
			index--;
		}
		for (int j = 0; j < _lines.Count; j++)
		{
			TextRun run3 = (TextRun)_lines[j];
			if (run3.Kind == RunKind.LineBreak || (run3.Kind == RunKind.Tab && run3.GetText() != ""))
			{
				// Height comes from measuring the fixed string; a Tab in this branch then takes
				// its width from its own text.
				SizeF sizeF = Measure("", run3.GetFont());
				sizeF.Width *= scaleX;
				sizeF.Height *= scaleY;
				if (run3.Kind == RunKind.Tab)
				{
					sizeF.Width = Measure(run3.GetText(), run3.GetFont()).Width * scaleX;
				}
				run3.Size = sizeF;
			}
			else if (run3.Kind == RunKind.Tab)
			{
				// The other Tab runs reach the next multiple of 100 in scaled units. Text of the
				// preceding runs, back to a LineBreak or a run failing the text check, is
				// measured; a width of 130 gives a tab of 70, ending at 200, and exactly 100 gives
				// a full 100.
				string preceding = "";
				for (int k = j - 1; k >= 0; k--)
				{
					TextRun previous = (TextRun)_lines[k];
					if (previous.GetText() == "" || previous.Kind == RunKind.LineBreak)
					{
						break;
					}
					preceding += previous.GetText();
				}
				SizeF tabSize = Measure(preceding, run3.GetFont());
				tabSize.Width *= scaleX;
				tabSize.Width = 100f - tabSize.Width % 100f;
				tabSize.Height *= scaleY;
				run3.Size = tabSize;
			}
			else
			{
				SizeF sizeF2 = Measure(run3.GetText(), run3.GetFont());
				sizeF2.Width *= scaleX;
				sizeF2.Height *= scaleY;
				run3.Size = sizeF2;
			}
		}
	}

	/// <summary>
	/// Measures ever longer prefixes to find the first length whose width exceeds maxWidth, and the
	/// head is the prefix one character shorter; if "ab" fits and "abc" does not, num is 3 and the
	/// head is "ab". Null or empty text gives two empty parts, and a single character comes back
	/// whole even when it is too wide.
	/// </summary>
	private string[] SplitToFit(string text, float maxWidth, Font textFont)
	{
		if (text == null || text.Length < 1)
		{
			return new string[2]
			{
				"",
				""
			};
		}
		if (text.Length == 1)
		{
			return new string[2]
			{
				text,
				""
			};
		}
		string[] array = new string[2];
		for (int num = 1; num <= text.Length; num++)
		{
			string text2 = text.Substring(0, num);
			if (Measure(text2, textFont).Width > maxWidth)
			{
				array[0] = text.Substring(0, num - 1);
				array[1] = ((num - 2 <= 0) ? text.Substring(num - 1) : text.Substring(num - 2));
				return array;
			}
		}
		return array;
	}

	private SizeF Measure(string _txt, Font _fnt)
	{
		// The near-unbounded size keeps the measurement from wrapping; the result is unscaled, so
		// callers apply scaleX and scaleY themselves.
		return ShapeRenderer.MeasureString(context, _txt, _fnt, new SizeF(int.MaxValue, int.MaxValue));
	}

	/// <summary>
	/// Tests only the first character against U+4E00 and U+9FA5, both exclusive, so it needs a
	/// non-empty string.
	/// </summary>
	private bool IsCjk(string _str)
	{
		if (_str[0] > '\u4E00')
		{
			return _str[0] < '\u9FA5';
		}
		return false;
	}

	private void WrapRuns(ArrayList hlby)
	{
		PointF location = bounds.Location;
		// location is the pen and num the tallest run height on the current line; float.MinValue
		// means none yet, so the line advances by lineHeight or the run's own height instead. num2
		// is the width left on the line.
		float num = float.MinValue;
		for (int i = 0; i < hlby.Count; i++)
		{
			TextRun run = (TextRun)hlby[i];
			float num2 = bounds.Right - location.X;
			if (run.Kind == RunKind.LineBreak)
			{
				// A LineBreak spans the full width at the current line and moves the pen to the
				// start of the next one.
				run.Bounds = new RectangleF(bounds.X, location.Y, bounds.Width, run.Size.Height);
				location.X = bounds.Location.X;
				location.Y += ((num == float.MinValue) ? run.Size.Height : num);
				num = float.MinValue;
			}
			else if (run.Kind == RunKind.Tab)
			{
				if (run.Size.Width < num2)
				{
					run.Bounds.Location = location;
					run.Bounds.Size = run.Size;
					location.X += run.Size.Width;
					if (num < run.Size.Height)
					{
						num = run.Size.Height;
					}
				}
				else
				{
					// A tab that does not fit is cut to the remaining width and ends the line.
					run.Size.Width = num2;
					run.Bounds.Location = location;
					run.Bounds.Size = run.Size;
					location.X = bounds.X;
					location.Y += ((num == float.MinValue) ? lineHeight : num);
					num = float.MinValue;
				}
			}
			else if (run.Kind == RunKind.Text)
			{
				// Text right after a Tab starts a word group: it and the following Text runs, up
				// to a non-Text or CJK run or the first overflow, are kept together where
				// possible.
				bool afterTab = i > 0 && ((TextRun)hlby[i - 1]).Kind == RunKind.Tab;
				TextRun next = null;
				if (afterTab)
				{
					if (run.Size.Width <= num2)
					{
						float num3 = run.Size.Width;
						int num4 = i + 1;
						while (num4 < hlby.Count)
						{
							next = (TextRun)hlby[num4];
							if (next.Kind != RunKind.Text || IsCjk(next.GetText()))
							{
								break;
							}
							num3 += next.Size.Width;
							if (num3 > num2)
							{
								break;
							}
							num4++;
						}
						// The group fits, so every run in it is placed; the final i-- leaves i on
						// the last placed run for the loop's increment.
						if (num3 < num2)
						{
							for (; i < num4; i++)
							{
								next = (TextRun)hlby[i];
								next.Bounds.Location = location;
								next.Bounds.Size = next.Size;
								if (num < next.Size.Height)
								{
									num = next.Size.Height;
								}
								location.X += next.Size.Width;
							}
							i--;
						}
						else if (num3 == num2)
						{
							for (; i < num4; i++)
							{
								next = (TextRun)hlby[i];
								next.Bounds.Location = location;
								next.Bounds.Size = next.Size;
								if (num < next.Size.Height)
								{
									num = next.Size.Height;
								}
								location.X += next.Size.Width;
							}
							i--;
							location.Y += next.Size.Height;
							num = float.MinValue;
						}
						else if (location.X != bounds.X)
						{
							location.X = bounds.X;
							location.Y += ((num == float.MinValue) ? lineHeight : num);
							num = float.MinValue;
							i--;
						}
						else
						{
							while (i < num4)
							{
								next = (TextRun)hlby[i];
								num2 -= next.Size.Width;
								if (num2 < 0f)
								{
									if (location.X != bounds.X)
									{
										location.X = bounds.X;
										location.Y += ((num == float.MinValue) ? lineHeight : num);
										num = float.MinValue;
										break;
									}
									string[] array = SplitToFit(next.GetText(), bounds.Width, next.GetFont());
									TextRun head = new TextRun(array[0], next.GetFont(), next.GetColor(), RunKind.Text);
									head.Bounds = new RectangleF(location, new SizeF(num2, next.Size.Height));
									head.Size = head.Bounds.Size;
									hlby.Insert(i, head);
									next.SetText(array[1]);
									next.Size = Measure(next.GetText(), next.GetFont());
									if (num < next.Size.Height)
									{
										num = next.Size.Height;
									}
									location.X = bounds.X;
									location.Y += ((num == float.MinValue) ? lineHeight : num);
									num = float.MinValue;
								}
								next.Bounds.Location = location;
								next.Bounds.Size = next.Size;
								if (num < next.Size.Height)
								{
									num = next.Size.Height;
								}
								location.X += next.Size.Width;
								i++;
							}
						}
					}
					else
					{
						// The run alone is wider than the space left: it starts a new line, and if
						// it is not narrower than the full width, the pen moves down again after
						// it.
						location.X = bounds.X;
						location.Y += ((num == float.MinValue) ? lineHeight : num);
						num = run.Size.Height;
						num2 = bounds.Right - location.X;
						run.Bounds.Location = location;
						run.Bounds.Size = run.Size;
						if (run.Size.Width < num2)
						{
							location.X += run.Size.Width;
						}
						else
						{
							location.X = bounds.X;
							location.Y += ((num == float.MinValue) ? lineHeight : num);
							num = float.MinValue;
						}
					}
				}
				else if (run.Size.Width < num2)
				{
					run.Bounds.Location = location;
					run.Bounds.Size = run.Size;
					if (num < run.Size.Height)
					{
						num = run.Size.Height;
					}
					location.X += run.Size.Width;
				}
				else if (run.Size.Width == num2)
				{
					run.Bounds.Location = location;
					run.Bounds.Size = run.Size;
					if (num < run.Size.Height)
					{
						num = run.Size.Height;
					}
					location.X += run.Size.Width;
					location.Y += ((num == float.MinValue) ? lineHeight : num);
					num = float.MinValue;
				}
				else
				{
					// Overflow: a head that fits the remaining width is inserted at i. The
					// original keeps the rest and, now at i+1, is handled by the next iteration on
					// the new line; with 50 left and a run 80 wide, the head is measured against
					// 50.
					string[] array2 = SplitToFit(run.GetText(), num2, run.GetFont());
					TextRun head2 = new TextRun(array2[0], run.GetFont(), run.GetColor(), RunKind.Text);
					head2.Bounds = new RectangleF(location, new SizeF(num2, run.Size.Height));
					head2.Size = head2.Bounds.Size;
					hlby.Insert(i, head2);
					run.SetText(array2[1]);
					run.Size = Measure(run.GetText(), run.GetFont());
					if (num < run.Size.Height)
					{
						num = run.Size.Height;
					}
					location.X = bounds.X;
					location.Y += ((num == float.MinValue) ? lineHeight : num);
					num = float.MinValue;
				}
			}
		}
	}

	/// <summary>
	/// A line ends when a run's Bounds.Y exceeds the previous run's. lineWidth sums the Size.Width
	/// of its non-LineBreak runs minus any trailing Tab runs found walking back to a Text run. Only
	/// Text runs move: by the whole spare width for Far or half of it for Center, so a width of 200
	/// and a line of 120 give 80 or 40.
	/// </summary>
	private void AlignHorizontally(ArrayList hlby, bool center)
	{
		int lineStart = 0;
		float lineY = float.MaxValue;
		float lineWidth = 0f;
		for (int i = 0; i < hlby.Count; i++)
		{
			TextRun run = (TextRun)hlby[i];
			if (run.Kind == RunKind.LineBreak)
			{
				continue;
			}
			if (run.Bounds.Y > lineY)
			{
				for (int j = i - 1; j > lineStart; j--)
				{
					TextRun trailing = (TextRun)hlby[j];
					if (trailing.Kind == RunKind.Text)
					{
						break;
					}
					if (trailing.Kind == RunKind.Tab)
					{
						lineWidth -= trailing.Size.Width;
					}
				}
				float offset = center ? ((bounds.Width - lineWidth) / 2f) : (bounds.Width - lineWidth);
				for (int k = lineStart; k < i; k++)
				{
					TextRun lineRun = (TextRun)hlby[k];
					if (lineRun.Kind == RunKind.Text)
					{
						lineRun.Bounds.X += offset;
					}
				}
				lineWidth = 0f;
				lineStart = i;
			}
			lineWidth += run.Size.Width;
			lineY = run.Bounds.Y;
		}
		// The last line has no following run to close it, so it is aligned after the loop.
		for (int j = hlby.Count - 1; j > lineStart; j--)
		{
			TextRun trailing = (TextRun)hlby[j];
			if (trailing.Kind == RunKind.Text)
			{
				break;
			}
			if (trailing.Kind == RunKind.Tab)
			{
				lineWidth -= trailing.Size.Width;
			}
		}
		float lastOffset = center ? ((bounds.Width - lineWidth) / 2f) : (bounds.Width - lineWidth);
		for (int k = lineStart; k < hlby.Count; k++)
		{
			TextRun lineRun = (TextRun)hlby[k];
			if (lineRun.Kind == RunKind.Text)
			{
				lineRun.Bounds.X += lastOffset;
			}
		}
	}

	/// <summary>
	/// Groups Text runs into lines by Bounds.Y. When heights on a line differ, each other Text run
	/// moves down by the tallest run's ascent minus its own ascent minus the tallest's leading,
	/// times scaleY; ascents of 20 and 12 with a leading of 2 give 6 * scaleY.
	/// </summary>
	private void AlignBaselines(ArrayList hlby)
	{
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lineY = float.MaxValue;
		TextRun tallest = null;
		for (int i = 0; i < hlby.Count; i++)
		{
			TextRun run = (TextRun)hlby[i];
			if (run.Kind != RunKind.Text)
			{
				continue;
			}
			if (run.Bounds.Y > lineY)
			{
				if (minHeight != maxHeight)
				{
					Font tallestFont = tallest.GetFont();
					float pixelSize = GetPixelSize(tallestFont);
					float ascent = pixelSize * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float descent = pixelSize * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float spacing = pixelSize * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float leading = spacing - ascent - descent;
					for (int j = lineStart; j < i; j++)
					{
						TextRun lineRun = (TextRun)hlby[j];
						if (lineRun.Kind != RunKind.Text || lineRun == tallest)
						{
							continue;
						}
						Font runFont = lineRun.GetFont();
						float runPixelSize = GetPixelSize(runFont);
						float runAscent = runPixelSize * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
						lineRun.Bounds.Y += (ascent - runAscent - leading) * scaleY;
					}
				}
				lineStart = i;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}
			lineY = run.Bounds.Y;
			if (run.Size.Height < minHeight)
			{
				minHeight = run.Size.Height;
			}
			if (run.Size.Height > maxHeight)
			{
				maxHeight = run.Size.Height;
				tallest = run;
			}
		}
		// The last line is handled here, and is skipped when it has one height or no Text runs.
		if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
		{
			return;
		}
		Font lastFont = tallest.GetFont();
		float lastPixelSize = GetPixelSize(lastFont);
		float lastAscent = lastPixelSize * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastDescent = lastPixelSize * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastSpacing = lastPixelSize * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastLeading = lastSpacing - lastAscent - lastDescent;
		for (int j = lineStart; j < hlby.Count; j++)
		{
			TextRun lineRun = (TextRun)hlby[j];
			if (lineRun.Kind != RunKind.Text || lineRun == tallest)
			{
				continue;
			}
			Font runFont = lineRun.GetFont();
			float runPixelSize = GetPixelSize(runFont);
			float runAscent = runPixelSize * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
			lineRun.Bounds.Y += (lastAscent - runAscent - lastLeading) * scaleY;
		}
	}

	/// <summary>
	/// Walks from the last run to the first, summing line heights. Each Text line adds its tallest
	/// run, and a LineBreak followed by a non-Text run adds lineHeight. The spare height, or half
	/// of it for center, is then added to every Text run's Y; a height of 100 with text totalling
	/// 40 gives 60 or 30.
	/// </summary>
	private void AlignVertically(ArrayList hlby, bool center)
	{
		float lineMax = float.MinValue;
		float lineY = float.MinValue;
		float totalHeight = 0f;
		for (int i = hlby.Count - 1; i >= 0; i--)
		{
			TextRun run = (TextRun)hlby[i];
			if (run.Kind == RunKind.LineBreak)
			{
				if (i < hlby.Count - 1)
				{
					if (((TextRun)hlby[i + 1]).Kind != RunKind.Text)
					{
						totalHeight += lineHeight;
					}
					else
					{
						totalHeight += lineMax;
					}
				}
				lineMax = float.MinValue;
				lineY = float.MinValue;
			}
			else if (run.Kind == RunKind.Text)
			{
				// Going backwards, a smaller Y means an earlier line has begun, so the finished
				// line's tallest height is added.
				if (run.Bounds.Y < lineY)
				{
					totalHeight += lineMax;
					lineMax = float.MinValue;
				}
				lineY = run.Bounds.Y;
				if (run.Size.Height > lineMax)
				{
					lineMax = run.Size.Height;
				}
			}
		}
		if (lineMax != float.MinValue)
		{
			totalHeight += lineMax;
		}
		float offset = center ? ((bounds.Height - totalHeight) / 2f) : (bounds.Height - totalHeight);
		for (int j = hlby.Count - 1; j >= 0; j--)
		{
			TextRun run2 = (TextRun)hlby[j];
			if (run2.Kind == RunKind.Text)
			{
				run2.Bounds.Y += offset;
			}
		}
	}

	/// <summary>
	/// Font size from the context's converter, rounded by ShapeRenderer.Round; all ascent, descent
	/// and spacing conversions to pixels use it.
	/// </summary>
	private int GetPixelSize(Font fontToMeasure)
	{
		return ShapeRenderer.Round(context.GetConverter().GetFontSize(fontToMeasure));
	}
}
