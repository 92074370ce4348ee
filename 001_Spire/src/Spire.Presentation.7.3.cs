/*
 * Draws underline shapes and text strings through a ShapeRenderer3, and measures the same strings
 * so they can be laid out. DrawUnderline turns an underline kind into a widened GraphicsPath and
 * passes it to the renderer with an optional fill and outline. DrawText and MeasureText split a
 * string at the Unicode override marks U+202E and U+202D and the terminator U+202C. DrawSegment
 * and MeasureSegment then walk each piece in runs the current font supports, recursing into
 * fallback fonts for the rest. All text ends up in DrawWithWidths or MeasureWithWidths, which
 * apply a per-font character width table from nnr when one exists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class HyperlinkRenderer
{
	/// <summary>
	/// Thickness and offsets scale with unit = size / divisor. For example, size 24 and divisor 2
	/// give unit 12, so a Single line has pen width 0.84 and sits 1.2 below the baseline. Kinds at
	/// or below None, and a divisor of zero or less, draw nothing.
	/// </summary>
	private void DrawUnderline(ShapeRenderer3 renderer, SlideTransitionState state, TextUnderlineType underline, int divisor, float size, FillFormat fill, TextLineFormat lineFormat, ShapeFill shapeFill, float left, float right, float baseline)
	{
		if (underline <= TextUnderlineType.None)
		{
			return;
		}
		if (divisor <= 0)
		{
			return;
		}
		float unit = size / divisor;
		GraphicsPath path = new GraphicsPath();
		// Default width for any underline kind the switch does not list; such kinds get a solid
		// straight line.
		float penWidth = unit / 20f;
		float[] compoundArray = null;
		float[] dashPattern = null;
		// NaN marks a straight line; only the three wavy kinds set a real height.
		float waveHeight = float.NaN;
		switch (underline)
		{
		case TextUnderlineType.Words:
		case TextUnderlineType.Single:
			penWidth = unit * 0.07f;
			break;
		case TextUnderlineType.Double:
			penWidth = unit * 0.13f;
			compoundArray = nme;
			break;
		case TextUnderlineType.Heavy:
			penWidth = unit * 0.13f;
			break;
		case TextUnderlineType.Dotted:
			penWidth = unit * 0.07f;
			dashPattern = nlu;
			break;
		case TextUnderlineType.HeavyDotted:
			penWidth = unit * 0.13f;
			dashPattern = nlv;
			break;
		case TextUnderlineType.Dashed:
			penWidth = unit * 0.07f;
			dashPattern = nlw;
			break;
		case TextUnderlineType.HeavyDashed:
			penWidth = unit * 0.13f;
			dashPattern = nlx;
			break;
		case TextUnderlineType.LongDashed:
			penWidth = unit * 0.07f;
			dashPattern = nly;
			break;
		case TextUnderlineType.HeavyLongDashed:
			penWidth = unit * 0.13f;
			dashPattern = nlz;
			break;
		case TextUnderlineType.DotDash:
			penWidth = unit * 0.07f;
			dashPattern = nma;
			break;
		case TextUnderlineType.HeavyDotDash:
			penWidth = unit * 0.13f;
			dashPattern = nmb;
			break;
		case TextUnderlineType.DotDotDash:
			penWidth = unit * 0.07f;
			dashPattern = nmc;
			break;
		case TextUnderlineType.HeavyDotDotDash:
			penWidth = unit * 0.13f;
			dashPattern = nmd;
			break;
		case TextUnderlineType.Wavy:
			penWidth = unit * 0.01f;
			// With unit 12, Wavy gives a pen of 0.12 and a wave height of 1.44, so each zigzag
			// spans 2.88 horizontally.
			waveHeight = unit * 0.13f - penWidth;
			break;
		case TextUnderlineType.HeavyWavy:
			penWidth = unit * 0.02f;
			waveHeight = unit * 0.13f - penWidth;
			break;
		case TextUnderlineType.DoubleWavy:
			penWidth = unit * 0.07f;
			compoundArray = nmf;
			waveHeight = unit * 0.13f - penWidth;
			break;
		}
		Pen pen = new Pen(Color.Black, penWidth);
		if (compoundArray != null)
		{
			pen.CompoundArray = compoundArray;
		}
		if (dashPattern != null)
		{
			pen.DashPattern = dashPattern;
		}
		// Shifts the line below the text baseline by a tenth of a unit.
		baseline += unit / 10f;
		if (!float.IsNaN(waveHeight))
		{
			float x = left;
			float half = waveHeight / 2f;
			float step = waveHeight * 2f;
			// Each pass adds one stroke down and one stroke up between baseline ± half. The loop
			// runs while x is left of right, so the last zigzag can end up to one step past right.
			while (x < right)
			{
				path.AddLine(x, baseline - half, x + waveHeight, baseline + half);
				path.AddLine(x + waveHeight, baseline + half, x + step, baseline - half);
				x += step;
			}
		}
		else
		{
			path.AddLine(left, baseline, right, baseline);
		}
		// Widening turns the stroke into an outline shape, so width, dashes and compound lines
		// become geometry that the renderer fills rather than strokes.
		path.Widen(pen);
		// The supplied shapeFill is used unless an explicit fill is given; that fill is wrapped in
		// a new ShapeFill bound to the transition state.
		ShapeFill pathFill = shapeFill;
		if (fill != null)
		{
			ShapeContext fillContext = new ShapeContext(nng, renderer.ggw(), null, nnh, state);
			CellFillFormat[] fills = new CellFillFormat[1];
			fills[0] = new FillFormatAdapter(fill, nna);
			pathFill = new ShapeFill(fillContext, fills);
		}
		LineFormat2 outline = null;
		// An outline is built only when the line format has a real fill type; otherwise null is
		// passed.
		if (lineFormat != null && lineFormat.FillFormat.FillType > FillFormatType.None)
		{
			ShapeContext lineContext = new ShapeContext(nng, renderer.ggw(), null, nnh, state);
			LineFormatBase[] lines = new LineFormatBase[1];
			lines[0] = new LineColorBinding(lineFormat, nna);
			outline = new LineFormat2(lineContext, lines);
		}
		renderer.__n5feceb66ffc86f38d952786c(path, outline, pathFill);
	}

	/// <summary>
	/// When the primary font covers every character, the whole string goes straight to
	/// DrawWithWidths. Otherwise it is drawn piece by piece, and offset tracks where the next piece
	/// starts.
	/// </summary>
	private void DrawText(ShapeRenderer3 renderer, string text, RectangleF bounds, TextStyle2 style)
	{
		FontHolder holder = style.gtl();
		int supported = holder.rer(text, 0, text.Length);
		if (supported == text.Length)
		{
			DrawWithWidths(renderer, text, bounds, style);
			return;
		}
		// Slot 0 holds the caller's style. Slots 1..n stay null until a segment call first needs
		// the fallback font at that level.
		string[] fontNames = FontFallbackTable.GetFallbackFonts(style.gth(), style.gti());
		TextStyle2[] styles = new TextStyle2[fontNames.Length + 1];
		styles[0] = style;
		int end = 0;
		int start = 0;
		float offset = 0f;
		while (start < text.Length)
		{
			// Collects plain text up to the next right-to-left (U+202E) or left-to-right (U+202D)
			// override mark.
			while (end < text.Length && text[end] != '\u202E' && text[end] != '\u202D')
			{
				end++;
			}
			if (start < end)
			{
				offset += DrawSegment(renderer, text, 0, start, end - start, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), 0, styles, fontNames, null);
			}
			start = end;
			// Extends the override span through its closing U+202C when one is present. The inner
			// text drawn later skips the opening mark and the span's final character.
			while (end < text.Length && text[end] != '\u202C')
			{
				end++;
			}
			if (end < text.Length)
			{
				end++;
			}
			// Reached only at the end of the string, where the outer test then stops the loop.
			if (start >= end)
			{
				continue;
			}
			ArrayList runs = new ArrayList();
			// DrawSegment does not draw right-to-left spans directly; it collects their runs,
			// which are drawn below.
			int direction = text[start] == '\u202E' ? -1 : 1;
			offset += DrawSegment(renderer, text, direction, start + 1, end - start - 2, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), 0, styles, fontNames, runs);
			start = end;
			// Runs are popped from the end, so the last run of the text is drawn first and sits
			// leftmost.
			while (runs.Count > 0)
			{
				FontRun run = (FontRun)runs[runs.Count - 1];
				runs.RemoveAt(runs.Count - 1);
				// FontRun's length field holds the end index passed in, so length minus start is
				// the run's character count.
				string runText = string.Format(AnimationEffectCollection.b("", 15), run.text.Substring(run.start, run.length - run.start));
				SizeF runSize = MeasureWithWidths(runText, styles[0]);
				DrawWithWidths(renderer, runText, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), run.font);
				offset += runSize.Width;
			}
		}
	}

	/// <summary>
	/// Draws text[start, start+length) with styles[level] and returns the width it used. rer gives
	/// the end of the run the font can render, and res gives the end of the following run it
	/// cannot. Unrenderable runs recurse to the next fallback level; past the last level they are
	/// drawn with the current style anyway. Direction 0 draws plainly, a positive direction wraps
	/// each part in a format string, and a negative one queues FontRun entries in runs.
	/// </summary>
	private float DrawSegment(ShapeRenderer3 renderer, string text, int direction, int start, int length, RectangleF bounds, int level, TextStyle2[] styles, string[] fontNames, ArrayList runs)
	{
		TextStyle2 style = styles[level];
		if (style == null)
		{
			// Creates the fallback style on first use by cloning the primary style and passing
			// fontNames[level - 1]. Level 0 is never null here.
			styles[level] = style = (TextStyle2)styles[0].Clone();
			style.gsr(fontNames[level - 1]);
		}
		FontHolder holder = style.gtl();
		int end = start + length;
		float left = bounds.X;
		float width = 0f;
		while (start < end)
		{
			int next = holder.rer(text, start, end - start);
			if (start < next)
			{
				// A zero-width joiner (U+200D) just before the run is pulled into it, so it is
				// drawn with the characters it joins.
				if (start > 0 && text[start - 1] == '\u200D')
				{
					start--;
				}
				if (direction == 0)
				{
					string part = text.Substring(start, next - start);
					SizeF partSize = MeasureWithWidths(part, style);
					width += partSize.Width;
					DrawWithWidths(renderer, part, new RectangleF(left, bounds.Y, partSize.Width, bounds.Height), style);
					left += partSize.Width;
				}
				else if (direction > 0)
				{
					string part = string.Format(AnimationEffectCollection.b("", 18), text.Substring(start, next - start));
					SizeF partSize = MeasureWithWidths(part, style);
					width += partSize.Width;
					DrawWithWidths(renderer, part, new RectangleF(left, bounds.Y, partSize.Width, bounds.Height), style);
					left += partSize.Width;
				}
				else
				{
					runs.Add(new FontRun(text, start, next, style));
				}
				start = next;
			}
			if (start >= end)
			{
				continue;
			}
			next = holder.res(text, start, end - start);
			if (level + 1 < styles.Length)
			{
				// The recursive call gets only the unsupported span, so deeper levels never see
				// text the current font can draw.
				float segmentWidth = DrawSegment(renderer, text, direction, start, next - start, new RectangleF(left, bounds.Y, bounds.Width - width, bounds.Height), level + 1, styles, fontNames, runs);
				left += segmentWidth;
				width += segmentWidth;
			}
			else if (direction == 0)
			{
				string part = text.Substring(start, next - start);
				// The part is measured with the primary style but drawn with the last fallback
				// style.
				SizeF partSize = MeasureWithWidths(part, styles[0]);
				width += partSize.Width;
				DrawWithWidths(renderer, part, new RectangleF(left, bounds.Y, partSize.Width, bounds.Height), style);
				left += partSize.Width;
			}
			else if (direction > 0)
			{
				string part = string.Format(AnimationEffectCollection.b("", 18), text.Substring(start, next - start));
				SizeF partSize = MeasureWithWidths(part, styles[0]);
				width += partSize.Width;
				DrawWithWidths(renderer, part, new RectangleF(left, bounds.Y, partSize.Width, bounds.Height), style);
				left += partSize.Width;
			}
			else
			{
				runs.Add(new FontRun(text, start, next, style));
			}
			start = next;
		}
		return width;
	}

	/// <summary>
	/// Without a width table for the style's key in nnr, the text is drawn in one call. Otherwise
	/// ReadWord advances index word by word, and each word may get a cloned style set through gsr
	/// to the table value times gtf().
	/// </summary>
	private void DrawWithWidths(ShapeRenderer3 renderer, string text, RectangleF bounds, TextStyle2 style)
	{
		CharWidthTable widths = style.gth() != null ? (CharWidthTable)nnr[style.gth()] : null;
		float left = bounds.X;
		if (widths == null)
		{
			renderer.__n5feceb66ffc86f38d952786c(text, bounds, style);
			return;
		}
		int index = 0;
		while (index < text.Length)
		{
			string word = widths.ReadWord(text, ref index);
			float charWidth = widths.GetWidth(word[0]) * style.gtf();
			TextStyle2 wordStyle = style;
			// A NaN from the table means the word keeps the original style.
			if (!float.IsNaN(charWidth))
			{
				wordStyle = (TextStyle2)style.Clone();
				wordStyle.gsr(charWidth);
			}
			SizeF wordSize = nni.__n5feceb66ffc86f38d952786c(word, new PointF(0f, 0f), wordStyle);
			renderer.__n5feceb66ffc86f38d952786c(word, new RectangleF(left, bounds.Y, wordSize.Width, bounds.Height), wordStyle);
			left += wordSize.Width;
		}
	}

	/// <summary>
	/// Splits the text the same way DrawText does, but returns the total width and the height of
	/// the tallest piece. Override spans are measured alike whatever their direction, since order
	/// does not change the total.
	/// </summary>
	private SizeF MeasureText(string text, TextStyle2 style)
	{
		FontHolder holder = style.gtl();
		int supported = holder.rer(text, 0, text.Length);
		if (supported == text.Length)
		{
			return MeasureWithWidths(text, style);
		}
		string[] fontNames = FontFallbackTable.GetFallbackFonts(style.gth(), style.gti());
		TextStyle2[] styles = new TextStyle2[fontNames.Length + 1];
		styles[0] = style;
		int end = 0;
		int start = 0;
		float width = 0f;
		float height = 0f;
		while (start < text.Length)
		{
			while (end < text.Length && text[end] != '\u202E' && text[end] != '\u202D')
			{
				end++;
			}
			if (start < end)
			{
				SizeF plainSize = MeasureSegment(text, start, end - start, 0, styles, fontNames);
				width += plainSize.Width;
				if (plainSize.Height > height)
				{
					height = plainSize.Height;
				}
			}
			start = end;
			while (end < text.Length && text[end] != '\u202C')
			{
				end++;
			}
			if (end < text.Length)
			{
				end++;
			}
			if (start < end)
			{
				SizeF overrideSize = MeasureSegment(text, start + 1, end - start - 2, 0, styles, fontNames);
				width += overrideSize.Width;
				if (overrideSize.Height > height)
				{
					height = overrideSize.Height;
				}
				start = end;
			}
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Width adds up every run, but height comes only from the fallback spans, not from runs the
	/// current font supports. Fallback styles are created lazily in the styles array, as in
	/// DrawSegment.
	/// </summary>
	private SizeF MeasureSegment(string text, int start, int length, int level, TextStyle2[] styles, string[] fontNames)
	{
		TextStyle2 style = styles[level];
		if (style == null)
		{
			styles[level] = style = (TextStyle2)styles[0].Clone();
			style.gsr(fontNames[level - 1]);
		}
		FontHolder holder = style.gtl();
		int end = start + length;
		float width = 0f;
		float height = 0f;
		while (start < end)
		{
			int next = holder.rer(text, start, end - start);
			if (start < next)
			{
				string part = text.Substring(start, next - start);
				SizeF partSize = MeasureWithWidths(part, style);
				width += partSize.Width;
				start = next;
			}
			if (start >= end)
			{
				continue;
			}
			next = holder.res(text, start, end - start);
			if (level + 1 < styles.Length)
			{
				SizeF segmentSize = MeasureSegment(text, start, next - start, level + 1, styles, fontNames);
				width += segmentSize.Width;
				if (height < segmentSize.Height)
				{
					height = segmentSize.Height;
				}
			}
			else
			{
				string missing = text.Substring(start, next - start);
				SizeF missingSize = MeasureWithWidths(missing, styles[0]);
				width += missingSize.Width;
				if (height < missingSize.Height)
				{
					height = missingSize.Height;
				}
			}
			start = next;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Measuring counterpart of DrawWithWidths: it splits words and overrides styles the same way,
	/// sums the widths and keeps the largest height.
	/// </summary>
	private SizeF MeasureWithWidths(string text, TextStyle2 style)
	{
		CharWidthTable widths;
		if (style.gth() != null)
		{
			widths = (CharWidthTable)nnr[style.gth()];
		}
		else
		{
			widths = null;
		}
		if (widths == null)
		{
			return nni.__n5feceb66ffc86f38d952786c(text, new PointF(0f, 0f), style);
		}
		SizeF size = new SizeF(0f, 0f);
		int index = 0;
		while (index < text.Length)
		{
			string word = widths.ReadWord(text, ref index);
			float charWidth = widths.GetWidth(word[0]) * style.gtf();
			TextStyle2 wordStyle = style;
			if (!float.IsNaN(charWidth))
			{
				wordStyle = (TextStyle2)style.Clone();
				wordStyle.gsr(charWidth);
			}
			SizeF wordSize = nni.__n5feceb66ffc86f38d952786c(word, new PointF(0f, 0f), wordStyle);
			size.Width += wordSize.Width;
			size.Height = Math.Max(size.Height, wordSize.Height);
		}
		return size;
	}
}
