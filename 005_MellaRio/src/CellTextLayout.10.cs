/*
 * Lays out and draws a cell's rich text inside a rectangle. Render measures a sample line height
 * and then, in order: splits the fragment list on newlines and bracketed fields, measures each
 * piece, flows the pieces into rows, shifts them for horizontal and vertical alignment, lines up
 * baselines, and draws the text pieces clipped to the bounds. Every step edits the same ArrayList
 * of TextFragment objects in place. That list is shared state, so each pass depends on the Bounds
 * and Size values the earlier passes wrote. The context field is set only by Render, so the
 * measuring helpers work only during a Render call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTextLayout
{
	/// <summary>
	/// Set at the start of Render and read by MeasureText and GetFontPixelSize.
	/// </summary>
	private RenderContext2 context;
	private RectangleF bounds;
	private TextAlignmentOptions alignment;
	private Font font;
	/// <summary>
	/// Height of one sample line times scaleY. A row advances by this amount when no fragment has
	/// set its height yet.
	/// </summary>
	private float lineHeight;
	private float scaleX;
	private float scaleY;
	/// <summary>
	/// The caller's list, which Render rewrites by inserting and removing fragments.
	/// </summary>
	private ArrayList fragments;

	/// <summary>
	/// Uses a scale of 1 on both axes.
	/// </summary>
	public CellTextLayout(RectangleF bounds, TextAlignmentOptions alignment, ArrayList fragments, Font font)
		: this(bounds, alignment, fragments, font, 1f, 1f)
	{
	}

	public CellTextLayout(RectangleF bounds, TextAlignmentOptions alignment, ArrayList fragments, Font font, float scaleX, float scaleY)
	{
		this.bounds = bounds;
		this.alignment = alignment;
		this.fragments = fragments;
		this.font = font;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	public void Render(RenderContext2 context)
	{
		this.context = context;
		// The sample string comes from RecordTableEnumerator.b. Only its measured height is used.
		SizeF sampleSize = context.MeasureString(RecordTableEnumerator.b("", 1), font);
		lineHeight = sampleSize.Height * scaleY;

		// The line height is computed before these early exits, so it is set even when nothing is
		// drawn.
		if (!HasArea())
			return;
		if (fragments == null || fragments.Count <= 0)
			return;

		SplitFragments(fragments);

		StringAlignment horizontal = alignment.GetHorizontalAlignment();
		StringAlignment vertical = alignment.GetVerticalAlignment();
		LayoutLines(fragments);
		if (horizontal != StringAlignment.Near)
			AlignHorizontally(fragments, horizontal == StringAlignment.Center);
		if (vertical != StringAlignment.Near)
			AlignVertically(fragments, vertical == StringAlignment.Center);
		AlignBaselines(fragments);

		// The clip has the cell's width but starts 4 units left of the cell, so it also ends 4
		// units short of the right edge.
		RectangleF clip = new RectangleF(bounds.X - 4f, bounds.Y, bounds.Width, bounds.Height);
		context.SetClip(clip);
		foreach (TextFragment fragment in fragments)
		{
			if (fragment.Kind != FragmentKind.Text)
				continue;

			Font fragmentFont = fragment.GetFont();
			int pixelSize = GetFontPixelSize(fragmentFont);
			// Converts font design units to pixels as pixelSize * metric / emHeight. For example,
			// an ascent of 1854 with an em height of 2048 at 16 px gives about 14.5 px.
			float ascent = pixelSize * fragmentFont.FontFamily.GetCellAscent(fragmentFont.Style) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style);
			float descent = pixelSize * fragmentFont.FontFamily.GetCellDescent(fragmentFont.Style) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style);
			float lineSpacing = pixelSize * fragmentFont.FontFamily.GetLineSpacing(fragmentFont.Style) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style);
			// Moves each piece left by the font's leading, which is line spacing minus ascent
			// minus descent.
			fragment.Bounds.X -= lineSpacing - ascent - descent;

			StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
			context.DrawString(fragment.GetText(), fragment.GetFont(), new SolidBrush(fragment.GetColor()), fragment.Bounds.Location, sf);
		}
		context.ResetClip();
	}

	private bool HasArea()
	{
		return !(bounds.Width <= 0f) && !(bounds.Height <= 0f);
	}

	/// <summary>
	/// Runs three passes. The first splits on newlines, the second cuts out bracketed fields, and
	/// the third stores a scaled Size on every fragment. Each pass inserts the new pieces before
	/// the original at index i and then removes the original.
	/// </summary>
	private void SplitFragments(ArrayList restack)
	{
		Regex reg = new Regex(@"\n");
		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment item = (TextFragment)restack[i];
			// "ab\ncd" gives ["ab","cd"], which becomes Text "ab", LineBreak, Text "cd". Empty
			// parts produce no Text piece, but a LineBreak is still added between each pair of
			// parts.
			string[] parts = reg.Split(item.GetText());
			if (parts.Length <= 1)
				continue;

			for (int j = 0; j < parts.Length; j++)
			{
				if (parts[j] != "")
				{
					restack.Insert(i, new TextFragment(parts[j], item.GetFont(), item.GetColor(), FragmentKind.Text));
					i++;
				}
				if (j != parts.Length - 1)
				{
					restack.Insert(i, new TextFragment("", item.GetFont(), item.GetColor(), FragmentKind.LineBreak));
					i++;
				}
			}
			// After the inserts, i points at the original fragment. Removing it and stepping back
			// makes the loop continue with the element that followed it.
			restack.RemoveAt(i);
			i--;
		}

		// The pattern is greedy, so "[a]x[b]" matches once as the whole string instead of as two
		// fields.
		Regex fieldPattern = new Regex(@"\[(.+)\]");
		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment draw = (TextFragment)restack[i];
			MatchCollection matched = fieldPattern.Matches(draw.GetText());
			if (matched.Count <= 0)
				continue;

			// "Sum [A1] ok" becomes Text "Sum ", Field "[A1]", Text " ok". start tracks the first
			// character after the previous match.
			int start = 0;
			for (int m = 0; m < matched.Count; m++)
			{
				if (matched[m].Index > start)
				{
					string before = draw.GetText().Substring(start, matched[m].Index - start);
					restack.Insert(i, new TextFragment(before, draw.GetFont(), draw.GetColor(), FragmentKind.Text));
					i++;
				}

				restack.Insert(i, new TextFragment(matched[m].Value, draw.GetFont(), draw.GetColor(), FragmentKind.Field));
				i++;
				start = matched[m].Index + matched[m].Value.Length;

				// Text is left over only when start is still inside the string, which is what this
				// check tests.
				if (m == matched.Count - 1 && start <= draw.GetText().Length - 1)
				{
					string rest = draw.GetText().Substring(start, draw.GetText().Length - start);
					restack.Insert(i, new TextFragment(rest, draw.GetFont(), draw.GetColor(), FragmentKind.Text));
					i++;
				}
			}
			restack.RemoveAt(i);
			i--;
		}

		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment item = (TextFragment)restack[i];
			if (item.Kind == FragmentKind.LineBreak)
			{
				// A line break is sized from the string returned by RecordTableEnumerator.b with
				// argument 17. Only its height is used when a row holds nothing else.
				SizeF size = MeasureText(RecordTableEnumerator.b("", 17), item.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				item.Size = size;
			}
			else if (item.Kind != FragmentKind.Field)
			{
				SizeF size = MeasureText(item.GetText(), item.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				item.Size = size;
			}
			else if (item.GetText() != RecordTableEnumerator.b("", 17))
			{
				SizeF size = MeasureText(RecordTableEnumerator.b("", 17), item.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				if (item.GetText() != RecordTableEnumerator.b("", 17))
					size.Width = MeasureText(item.GetText(), item.GetFont()).Width * scaleX;
				item.Size = size;
			}
			else if (item.GetText() != RecordTableEnumerator.b("", 17))
			{
				SizeF size = MeasureText(item.GetText(), item.GetFont());
				size.Width *= scaleX;
				size.Height *= scaleY;
				item.Size = size;
			}
			else
			{
				// In this branch the field's text equals that string. Its width is taken from the
				// text before it, back to the previous such field or line break, rounded up to the
				// next multiple of 100. For a preceding width of 130 the field gets 100 - 30 = 70.
				string preceding = "";
				for (int j = i - 1; j >= 0; j--)
				{
					TextFragment previous = (TextFragment)restack[j];
					if (previous.GetText() == RecordTableEnumerator.b("", 17) || previous.Kind == FragmentKind.LineBreak)
						break;
					preceding += previous.GetText();
				}

				SizeF size = MeasureText(preceding, item.GetFont());
				size.Width *= scaleX;
				size.Width = 100f - size.Width % 100f;
				size.Height *= scaleY;
				item.Size = size;
			}
		}
	}

	/// <summary>
	/// Grows a prefix one character at a time until it is measured wider than width. parts[0] is
	/// the longest prefix that fits, or one character if even that does not fit. Empty or
	/// one-character input returns at once without measuring.
	/// </summary>
	private string[] SplitToWidth(string str, float width, Font font)
	{
		if (str == null || str.Length < 1)
			return new string[] { "", "" };

		string[] array = new string[2];
		if (str.Length == 1)
			return new string[] { str, "" };

		for (int i = 1; i <= str.Length; i++)
		{
			string temp = str.Substring(0, i);
			SizeF size = MeasureText(temp, font);
			if (size.Width > width)
			{
				int cut = i > 1 ? i - 1 : 1;
				array[0] = str.Substring(0, cut);
				array[1] = str.Substring((i - 2 > 0) ? (i - 2) : cut);
				return array;
			}
		}
		return array;
	}

	private SizeF MeasureText(string text, Font font)
	{
		// Measures against an effectively unbounded area, so the text is never wrapped during
		// measuring.
		SizeF result = BrushFactory3.MeasureString(context, text, font, new SizeF(2147483647f, 2147483647f));
		return result;
	}

	/// <summary>
	/// Flows fragments left to right from the top-left corner of the bounds. position is the cursor
	/// and rowHeight is the tallest fragment in the current row, with float.MinValue meaning the
	/// row is empty. Each advance adds rowHeight, or lineHeight when the row is empty.
	/// </summary>
	private void LayoutLines(ArrayList restack)
	{
		PointF position = bounds.Location;
		float rowHeight = float.MinValue;
		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment cell = (TextFragment)restack[i];
			float available = bounds.Right - position.X;

			if (cell.Kind == FragmentKind.LineBreak)
			{
				// A line break spans the full width and moves the cursor to the start of the next
				// row.
				cell.Bounds = new RectangleF(bounds.X, position.Y, bounds.Width, cell.Size.Height);
				position.X = bounds.Location.X;
				position.Y += rowHeight == float.MinValue ? cell.Size.Height : rowHeight;
				rowHeight = float.MinValue;
			}
			else if (cell.Kind == FragmentKind.Field)
			{
				if (cell.Size.Width < available)
				{
					cell.Bounds.Location = position;
					cell.Bounds.Size = cell.Size;
					position.X += cell.Size.Width;
					if (rowHeight < cell.Size.Height)
						rowHeight = cell.Size.Height;
				}
				else
				{
					// A field that does not fit is shrunk to the space left and placed anyway, and
					// the row then wraps after it.
					cell.Size.Width = available;
					cell.Bounds.Location = position;
					cell.Bounds.Size = cell.Size;
					position.X = bounds.X;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				}
			}
			else if (cell.Kind == FragmentKind.Text)
			{
				TextFragment previous = i > 0 ? (TextFragment)restack[i - 1] : null;
				// Text that follows a field is kept together with the run of later Text fragments.
				// The run stops at the first non-Text fragment or at text that IsCjkText reports
				// as CJK, so the whole run either fits on the row or wraps together.
				if (previous != null && previous.Kind == FragmentKind.Field)
				{
					if (cell.Size.Width <= available)
					{
						float runWidth = cell.Size.Width;
						int end = i + 1;
						for (; end < restack.Count; end++)
						{
							TextFragment following = (TextFragment)restack[end];
							if (following.Kind != FragmentKind.Text || IsCjkText(following.GetText()))
								break;
							runWidth += following.Size.Width;
							if (runWidth > available)
								break;
						}

						if (runWidth < available)
						{
							for (; i < end; i++)
							{
								TextFragment item = (TextFragment)restack[i];
								item.Bounds.Location = position;
								item.Bounds.Size = item.Size;
								if (rowHeight < item.Size.Height)
									rowHeight = item.Size.Height;
								position.X += item.Size.Width;
							}
							// The inner loop leaves i one past the run, so i is stepped back here
							// to let the outer loop's increment land correctly.
							i--;
						}
						else if (runWidth == available)
						{
							TextFragment item = null;
							for (; i < end; i++)
							{
								item = (TextFragment)restack[i];
								item.Bounds.Location = position;
								item.Bounds.Size = item.Size;
								if (rowHeight < item.Size.Height)
									rowHeight = item.Size.Height;
								position.X += item.Size.Width;
							}
							i--;
							position.Y += item.Size.Height;
							rowHeight = float.MinValue;
						}
						else if (position.X != bounds.X)
						{
							position.X = bounds.X;
							position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
							rowHeight = float.MinValue;
							// The run does not fit mid-row. The cursor wraps, and i is stepped
							// back so the same fragment is laid out again at the start of the new
							// row.
							i--;
						}
						else
						{
							// Already at the start of a row and still too wide, so the run's
							// pieces are placed one by one. Any piece that overflows is split with
							// SplitToWidth against the full width.
							for (; i < end; i++)
							{
								TextFragment item = (TextFragment)restack[i];
								available -= item.Size.Width;
								if (available < 0f)
								{
									if (position.X != bounds.X)
									{
										position.X = bounds.X;
										position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
										rowHeight = float.MinValue;
										break;
									}

									string[] parts = SplitToWidth(item.GetText(), bounds.Width, item.GetFont());
									TextFragment head = new TextFragment(parts[0], item.GetFont(), item.GetColor(), FragmentKind.Text);
									head.Bounds = new RectangleF(position, new SizeF(available, item.Size.Height));
									head.Size = head.Bounds.Size;
									restack.Insert(i, head);
									item.SetText(parts[1]);
									item.Size = MeasureText(item.GetText(), item.GetFont());
									if (rowHeight < item.Size.Height)
										rowHeight = item.Size.Height;
									position.X = bounds.X;
									position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
									rowHeight = float.MinValue;
								}

								item.Bounds.Location = position;
								item.Bounds.Size = item.Size;
								if (rowHeight < item.Size.Height)
									rowHeight = item.Size.Height;
								position.X += item.Size.Width;
							}
						}
					}
					else
					{
						position.X = bounds.X;
						position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
						rowHeight = cell.Size.Height;
						available = bounds.Right - position.X;
						cell.Bounds.Location = position;
						cell.Bounds.Size = cell.Size;
						if (cell.Size.Width < available)
						{
							position.X += cell.Size.Width;
						}
						else
						{
							position.X = bounds.X;
							position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
							rowHeight = float.MinValue;
						}
					}
				}
				else if (cell.Size.Width < available)
				{
					cell.Bounds.Location = position;
					cell.Bounds.Size = cell.Size;
					if (rowHeight < cell.Size.Height)
						rowHeight = cell.Size.Height;
					position.X += cell.Size.Width;
				}
				else if (cell.Size.Width == available)
				{
					cell.Bounds.Location = position;
					cell.Bounds.Size = cell.Size;
					if (rowHeight < cell.Size.Height)
						rowHeight = cell.Size.Height;
					position.X += cell.Size.Width;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				}
				else
				{
					// Splits an overlong fragment. The head is inserted at i and placed in the
					// remaining space. The original, now at i+1, keeps the rest, is measured
					// again, and is laid out on the next row when the loop reaches it.
					string[] parts = SplitToWidth(cell.GetText(), available, cell.GetFont());
					TextFragment head = new TextFragment(parts[0], cell.GetFont(), cell.GetColor(), FragmentKind.Text);
					head.Bounds = new RectangleF(position, new SizeF(available, cell.Size.Height));
					head.Size = head.Bounds.Size;
					restack.Insert(i, head);
					cell.SetText(parts[1]);
					cell.Size = MeasureText(cell.GetText(), cell.GetFont());
					if (rowHeight < cell.Size.Height)
						rowHeight = cell.Size.Height;
					position.X = bounds.X;
					position.Y += rowHeight == float.MinValue ? lineHeight : rowHeight;
					rowHeight = float.MinValue;
				}
			}
		}
	}

	/// <summary>
	/// Groups Text fragments into lines by a rise in Bounds.Y and shifts each line by the free
	/// width. Centering uses half of it: with a width of 200 and a line of 120, the offset is 40
	/// when centered and 80 when right-aligned.
	/// </summary>
	private void AlignHorizontally(ArrayList restack, bool center)
	{
		int lineStart = 0;
		float lineY = float.MaxValue;
		float lineWidth = 0f;
		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment draw = (TextFragment)restack[i];
			if (draw.Kind == FragmentKind.LineBreak)
				continue;

			if (draw.Bounds.Y > lineY)
			{
				// Fields at the end of a line are left out of its width, and only Text pieces
				// move. The walk stops above lineStart, so the first fragment of the line is never
				// checked.
				for (int last = i - 1; last > lineStart; last--)
				{
					TextFragment trailing = (TextFragment)restack[last];
					if (trailing.Kind == FragmentKind.Text)
						break;
					if (trailing.Kind == FragmentKind.Field)
						lineWidth -= trailing.Size.Width;
				}

				float offset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
				for (int j = lineStart; j < i; j++)
				{
					TextFragment item = (TextFragment)restack[j];
					if (item.Kind == FragmentKind.Text)
						item.Bounds.X += offset;
				}

				lineWidth = 0f;
				lineStart = i;
			}

			lineWidth += draw.Size.Width;
			lineY = draw.Bounds.Y;
		}

		// The final line has no following line to trigger it, so it is aligned after the loop.
		for (int last = restack.Count - 1; last > lineStart; last--)
		{
			TextFragment trailing = (TextFragment)restack[last];
			if (trailing.Kind == FragmentKind.Text)
				break;
			if (trailing.Kind == FragmentKind.Field)
				lineWidth -= trailing.Size.Width;
		}

		float lastOffset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
		for (int j = lineStart; j < restack.Count; j++)
		{
			TextFragment item = (TextFragment)restack[j];
			if (item.Kind == FragmentKind.Text)
				item.Bounds.X += lastOffset;
		}
	}

	/// <summary>
	/// Walks backward and adds up row heights. A line break adds lineHeight when the item after it
	/// is not Text, and otherwise adds that row's height. Only Text pieces are then shifted: with a
	/// height of 100 and a total of 30, the offset is 35 when centered and 70 when bottom-aligned.
	/// </summary>
	private void AlignVertically(ArrayList restack, bool center)
	{
		float rowHeight = float.MinValue;
		float rowY = float.MinValue;
		float totalHeight = 0f;
		for (int i = restack.Count - 1; i >= 0; i--)
		{
			TextFragment item = (TextFragment)restack[i];
			if (item.Kind == FragmentKind.LineBreak)
			{
				if (i < restack.Count - 1)
				{
					if (((TextFragment)restack[i + 1]).Kind != FragmentKind.Text)
						totalHeight += lineHeight;
					else
						totalHeight += rowHeight;
				}
				rowHeight = float.MinValue;
				rowY = float.MinValue;
			}
			else if (item.Kind == FragmentKind.Text)
			{
				// Walking backward, a lower Y means a new row has started, so the finished row's
				// height is added.
				if (item.Bounds.Y < rowY)
				{
					totalHeight += rowHeight;
					rowHeight = float.MinValue;
				}
				rowY = item.Bounds.Y;
				if (item.Size.Height > rowHeight)
					rowHeight = item.Size.Height;
			}
		}

		if (rowHeight != float.MinValue)
			totalHeight += rowHeight;

		float offset = center ? (bounds.Height - totalHeight) / 2f : bounds.Height - totalHeight;
		for (int i = restack.Count - 1; i >= 0; i--)
		{
			TextFragment item = (TextFragment)restack[i];
			if (item.Kind == FragmentKind.Text)
				item.Bounds.Y += offset;
		}
	}

	/// <summary>
	/// For each line that mixes fragment heights, shifts the other Text pieces to the baseline of
	/// the tallest one. Lines where every height is the same are left alone.
	/// </summary>
	private void AlignBaselines(ArrayList restack)
	{
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lineY = float.MaxValue;
		TextFragment tallest = null;
		for (int i = 0; i < restack.Count; i++)
		{
			TextFragment item = (TextFragment)restack[i];
			if (item.Kind != FragmentKind.Text)
				continue;

			if (item.Bounds.Y > lineY)
			{
				if (minHeight != maxHeight)
					AlignToBaseline(restack, lineStart, i, tallest);
				lineStart = i;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}

			lineY = item.Bounds.Y;
			if (item.Size.Height < minHeight)
				minHeight = item.Size.Height;
			if (item.Size.Height > maxHeight)
			{
				maxHeight = item.Size.Height;
				tallest = item;
			}
		}

		// The extra checks keep the last line from being aligned when no Text fragment was seen.
		if (minHeight != maxHeight && minHeight != float.MaxValue && maxHeight != float.MinValue && tallest != null)
			AlignToBaseline(restack, lineStart, restack.Count, tallest);
	}

	private void AlignToBaseline(ArrayList restack, int start, int end, TextFragment reference)
	{
		Font referenceFont = reference.GetFont();
		int referenceSize = GetFontPixelSize(referenceFont);
		float referenceAscent = referenceSize * referenceFont.FontFamily.GetCellAscent(referenceFont.Style) / referenceFont.FontFamily.GetEmHeight(referenceFont.Style);
		float referenceDescent = referenceSize * referenceFont.FontFamily.GetCellDescent(referenceFont.Style) / referenceFont.FontFamily.GetEmHeight(referenceFont.Style);
		float referenceSpacing = referenceSize * referenceFont.FontFamily.GetLineSpacing(referenceFont.Style) / referenceFont.FontFamily.GetEmHeight(referenceFont.Style);
		float leading = referenceSpacing - referenceAscent - referenceDescent;

		for (int i = start; i < end; i++)
		{
			TextFragment item = (TextFragment)restack[i];
			if (item.Kind != FragmentKind.Text || ReferenceEquals(item, reference))
				continue;

			Font itemFont = item.GetFont();
			int pixelSize = GetFontPixelSize(itemFont);
			float ascent = pixelSize * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
			// Moves a piece down by the difference between the reference ascent and its own
			// ascent, minus the reference leading, scaled by scaleY.
			item.Bounds.Y += (referenceAscent - ascent - leading) * scaleY;
		}
	}

	private int GetFontPixelSize(Font textFont)
	{
		// Rounds the font height given by the context's unit converter to whole pixels.
		return BrushFactory3.Round((double)context.GetUnitConverter().GetFontHeight(textFont));
	}

	private bool IsCjkText(string text)
	{
		// Returns true only when the code of the first character is strictly between 19968 and
		// 40869. The text must not be empty, since text[0] on an empty string throws.
		if (text[0] <= 19968)
			return false;
		if (text[0] >= 40869)
			return false;
		return true;
	}
}
